/*
 * Fills a background strip by cloning its first child at 640-unit steps along x, with enough
 * copies to cover every stage at the ScrollBackground's scale, plus copies left of the origin.
 * When replaceFlipY is set, positions also get a copy mirrored on y.
 */
using UnityEngine;

[RequireComponent(typeof(ScrollBackground))]
public class BackgroundReplicator : MonoBehaviour {

    public bool replaceFlipY;

    void Awake() {
        var sb = GetComponent<ScrollBackground>();

        var stageCount = GameDataManager.GameData.StageCount;
        // With 100 stages and scale 0.5: 100 * 150 * 0.5 / 640 = 11.7, truncated to 11, plus 2
        // gives 13 copies.
        var repeatCount = (int)(stageCount * 150 * sb.scale / 640) + 2;

        var prefab = transform.GetChild(0);

        for (var i = 0; i < repeatCount; ++i) {
            Replace(prefab, i * 640);

            if (replaceFlipY) {
                Replace(prefab, i * 640).SetLocalScaleY(-1);
            }
        }

        Replace(prefab, -1280);
        if (replaceFlipY) {
            Replace(prefab, -1280).SetLocalScaleY(-1);
            Replace(prefab, -640).SetLocalScaleY(-1);
        }
    }

    Transform Replace(Transform prefab, float positionX) {
        var replace = Instantiate(prefab);
        replace.SetParentKeepState(transform);
        replace.localPosition = new Vector3(positionX, 0, 0);
        return replace;
    }
}
