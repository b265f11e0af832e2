/*
 * Each frame, makes this RectTransform copy another one's anchored position and size, plus a size
 * offset.
 */
using UnityEngine;

public class GUIRectMimic : MonoBehaviour {
    public RectTransform sourceRect;
    public Vector2 sizeOffset;

    void Awake() {
        // Calling Update here applies the copy before the first frame is drawn.
        Update();
    }

    // Update is called once per frame
    void Update () {
        ((RectTransform)transform).anchoredPosition = sourceRect.anchoredPosition;
        ((RectTransform)transform).sizeDelta = sourceRect.sizeDelta + sizeOffset;
    }
}
