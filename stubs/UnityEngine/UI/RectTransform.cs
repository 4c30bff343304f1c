// Stand-in for the UI sizing side of UnityEngine.RectTransform (Unity engine): anchors, pivot, sizeDelta, rect, corners.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 anchorMin = new(0.5f, 0.5f), anchorMax = new(0.5f, 0.5f), pivot = new(0.5f, 0.5f);
        public Vector2 sizeDelta = new(100f, 100f);

        /// <summary>
        /// A parent that is not a RectTransform counts as a zero rect, so a root's size is just its
        /// sizeDelta; Unity sizes a screen-space canvas root to the screen.
        /// </summary>
        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        // The anchor reference point in the parent's space: the anchors blended by the pivot.
        Vector2 AnchorPoint
        {
            get
            {
                var pr = ParentRect;
                float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set { var a = value + AnchorPoint; localPosition = new Vector3(a.x, a.y, localPosition.z); }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
