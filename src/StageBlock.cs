/*
 * Empty component that marks the stage block prefabs listed in StageData.
 */
using UnityEngine;

public class StageBlock : MonoBehaviour {
}
