/*
 * Moves the sparrow along X by speed units per second and destroys it once x leaves the range -15
 * to 15.
 */
using UnityEngine;

/// <summary>
/// すずめ
/// </summary>
public class Sparrow : MonoBehaviour
{
    public float speed = -1.0f;

    void Update()
    {
        transform.AddPositionX(speed * Time.smoothDeltaTime);
        if (transform.position.x < -15.0f || 15.0f < transform.position.x)
            Destroy(gameObject);
    }
}
