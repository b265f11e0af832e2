// Stand-in for UnityEngine.RectTransform (Unity engine): a UI transform with anchors, pivot and size; rect follows the parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Setting sizeDelta, the anchors or the pivot here only stores the value, while Unity also
        /// sends OnRectTransformDimensionsChange to the object's UI components.
        /// </summary>
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        Rect ParentRect => parentField is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        // The point of the parent's rect the anchored position is measured from.
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPositionField - AnchorReference;
            set
            {
                var p = AnchorReference + value;
                localPosition = new Vector3(p.x, p.y, localPositionField.z);
            }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, new Vector2(pr.width, pr.height));
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var delta = value - offsetMax;
                sizeDelta += delta;
                anchoredPosition += Vector2.Scale(delta, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            var s = sizeDelta;
            int i = (int)axis;
            float parentSize = i == 0 ? pr.width : pr.height;
            s[i] = size - parentSize * (anchorMax[i] - anchorMin[i]);
            sizeDelta = s;
        }
    }
}
