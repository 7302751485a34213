/*
 * Plays a sound effect by name, adding the "Sounds/SE/" path prefix.
 */
using UnityEngine;

public class SoundEventReceiver : MonoBehaviour
{

    // "SE/" は省略する
    public void OnPlaySE(string filename)
    {
        SoundManager.Instance.PlaySE(string.Format("Sounds/SE/{0}", filename));
    }
}
