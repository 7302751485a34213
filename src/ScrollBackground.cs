/*
 * Moves its own RectTransform horizontally with a ScrollRect's content, scaled by scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollBackground : MonoBehaviour {

    public ScrollRect scrollRect;

    float offset;
    public float scale = 1;

    private void Awake() {
        offset = transform.localPosition.x;

        var rect = GetComponent<RectTransform>();
        var pos = rect.anchoredPosition;

        var target = scrollRect.content;

        scrollRect.onValueChanged.AddListener((Vector2 f) => {
            // New x is content x * scale + the local x captured in Awake. The y value keeps what
            // was read in Awake.
            pos.x = target.anchoredPosition.x * scale + offset;
            rect.anchoredPosition = pos;
        });
    }
}
