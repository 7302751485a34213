using UnityEngine;

/// <summary>
/// 大根のひげ根（障害物）の目印。少女が触れると障害物に当たった扱い。
/// </summary>
public class FibrousRootParent : MonoBehaviour
{
}
