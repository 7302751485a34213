/*
 * On any trigger entry, spawns one sparrow through RadishManager with this speed and Y offset,
 * then destroys itself so it fires once.
 */
using UnityEngine;

/// <summary>
/// すずめスポナー
/// </summary>
public class SparrowSpawner : MonoBehaviour
{
    public float positionY;
    public float speed = -5.0f;

    void OnTriggerEnter(Collider collider)
    {
        // すずめ発生
        RadishManager.Instance.InstantiateSparrow(speed, positionY);
        Destroy(gameObject);
    }
}
