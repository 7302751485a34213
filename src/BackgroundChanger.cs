/*
 * Blends a sky material between three textures (day, evening, night) according to a ScrollRect's
 * horizontal position. Awake caches the material, the shader property id and two normalized
 * thresholds. Start loads the textures from an asset bundle and moves to the band that matches the
 * starting position. Update starts a 0.5-second blend whenever the position crosses a threshold.
 * The lerp field is shared: Update reads it as the current band, and the running Lerp coroutine
 * overwrites it every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundChanger : MonoBehaviour {

    public ScrollRect scrollRect;

    Material skyMaterial;
    float threshold40;
    float threshold80;

    float lerp;

    int material_TexLerp;

    void Awake() {
        skyMaterial = transform.GetChild(0).GetComponent<Image>().material;

        material_TexLerp = Shader.PropertyToID("_TexLerp");

        // Stage count minus one is the number of gaps between nodes, so node i sits at i / sum.
        // With 101 stages, sum is 100, threshold40 is 0.395 and threshold80 is 0.795, which falls
        // between the nodes at 0.39 and 0.40 and between the nodes at 0.79 and 0.80.
        var sum = GameDataManager.GameData.StageCount - 1;
        threshold40 = 39.5f / sum;
        threshold80 = 79.5f / sum;
    }

    void Start() {

        // Textures are assigned in the callback once the bundle loads, and the band choice below
        // does not wait for it.
        AssetBundleManager.Instance.LoadAssetBundle("StageSelectBackground", (assetBundle) => {
            skyMaterial.SetTexture("_FirstTex", assetBundle.LoadAsset<Sprite>("DayTime").texture);
            skyMaterial.SetTexture("_SecondTex", assetBundle.LoadAsset<Sprite>("Evening").texture);
            skyMaterial.SetTexture("_ThirdTex", assetBundle.LoadAsset<Sprite>("Night").texture);
        });

        var horizontalNormalizedPosition = scrollRect.horizontalNormalizedPosition;

        if (horizontalNormalizedPosition < threshold40) {
            lerp = 0;
        } else if (horizontalNormalizedPosition < threshold80) {
            lerp = 1;
        } else {
            lerp = 2;
        }

        // Animates only when the material's current _TexLerp is more than 0.1 away from the
        // target; the 0.01 duration makes the change nearly instant.
        if(Mathf.Abs(lerp - skyMaterial.GetFloat(material_TexLerp)) > 0.1f) {
            StartCoroutine(Lerp(skyMaterial, lerp, 0.01f));
        }
    }

    void Update () {
        var horizontalNormalizedPosition = scrollRect.horizontalNormalizedPosition;

        // Each branch needs lerp at or past the matching band value. The assignment before
        // StartCoroutine is overwritten at once, because StartCoroutine runs Lerp up to its first
        // yield within the same call.
        if (lerp <= 0 && threshold40 <= horizontalNormalizedPosition && horizontalNormalizedPosition <= threshold80) {
            lerp = 0;
            StartCoroutine(Lerp(skyMaterial, 1, 0.5f));
        } else if (lerp >= 1 && threshold40   > horizontalNormalizedPosition) {
            lerp = 1;
            StartCoroutine(Lerp(skyMaterial, 0, 0.5f));
        } else if (lerp <= 1 && threshold80 <= horizontalNormalizedPosition) {
            lerp = 1;
            StartCoroutine(Lerp(skyMaterial, 2, 0.5f));
        } else if (lerp >= 2 && threshold80   > horizontalNormalizedPosition) {
            lerp = 2;
            StartCoroutine(Lerp(skyMaterial, 1, 0.5f));
        }
    }

    /// <summary>
    /// Starts from the material's current value and advances t by smoothDeltaTime / duration, so
    /// 0.5 at 60 fps takes about 30 frames. Mathf.Lerp clamps t, so the last step lands exactly on
    /// to.
    /// </summary>
    IEnumerator Lerp(Material m, float to, float duration) {
        var from = m.GetFloat(material_TexLerp);
        var t = 0f;

        while (t < 1) {
            t += Time.smoothDeltaTime / duration;
            lerp = Mathf.Lerp(from, to, t);
            m.SetFloat(material_TexLerp, lerp);
            yield return null;
        }
    }
}
