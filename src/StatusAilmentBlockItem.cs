/*
 * Keeps the base trigger behavior with no effect of its own.
 */
using UnityEngine;

public class StatusAilmentBlockItem : StatusAilmentBlock {

}
