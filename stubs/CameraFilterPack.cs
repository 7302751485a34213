// Stand-in for the Camera Filter Pack plug-in (camera effects): components holding the fields the
// game sets; nothing is drawn.
using UnityEngine;

public class CameraFilterPack_Distortion_Dream2 : MonoBehaviour
{
    public float Distortion;
    public float Length;
}

public class CameraFilterPack_Distortion_Wave_Horizontal : MonoBehaviour
{
    public float Length;
}
