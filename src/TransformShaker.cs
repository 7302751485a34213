using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransformShaker : MonoBehaviour {

    public float shakeTime = 0.5f;
    public float distanceY = 1;

    public int shakeCount = 3;

    Vector3 position;
    int runningShakes;

    public void Shake() {
        StartCoroutine(Lerp());
    }

    /// <summary>
    /// The rest position is captured only when no other shake is running, so a second shake
    /// started mid-shake keeps the first one's rest point.
    /// </summary>
    IEnumerator Lerp() {
        if (runningShakes++ == 0)
            position = transform.position;
        var t = 0f;
        while (t < 1) {
            t += Time.smoothDeltaTime / shakeTime;
            // t runs from 0 to 1, giving shakeCount full sine periods while the amplitude falls
            // linearly from distanceY to 0.
            var angle = Mathf.Lerp(0, Mathf.PI * 2 * shakeCount, t);
            var calcDistanceY = Mathf.Lerp(distanceY, 0, t);

            transform.SetPositionY(position.y + Mathf.Sin(angle) * calcDistanceY);

            yield return null;
        }

        --runningShakes;
        // Snaps back exactly, because the last step can overshoot t = 1.
        transform.position = position;
    }
}
