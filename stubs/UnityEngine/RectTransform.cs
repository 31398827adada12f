// Stand-in for the Unity engine: RectTransform, the anchored rectangle of a UI object, and the screen
// rectangle that follows from it.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchoredPosition = Vector2.zero;
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Scale(offset, Vector2.one - m_Pivot);
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Scale(offset, m_Pivot);
            }
        }

        /// <summary>The rectangle in local units around the pivot; a root canvas spans the screen.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = IsRootCanvas(out Canvas canvas)
                    ? new Vector2(Screen.width, Screen.height) / canvas.scaleFactor
                    : Scale(ParentSize(), m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>The pivot in screen pixels.</summary>
        public override Vector3 position
        {
            get
            {
                Rect screenRect = ScreenRect();
                return new Vector3(screenRect.x + m_Pivot.x * screenRect.width, screenRect.y + m_Pivot.y * screenRect.height, localPosition.z);
            }
            set
            {
                Vector3 offset = value - position;
                // Only the x and y of the change move the object here, so a new z is dropped; in
                // Unity a change of z would also reach the local position.
                m_AnchoredPosition += new Vector2(offset.x, offset.y) / PixelsPerUnit();
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 anchoredSize = Scale(ParentSize(), m_AnchorMax - m_AnchorMin);
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size - anchoredSize.x;
            }
            else
            {
                m_SizeDelta.y = size - anchoredSize.y;
            }
        }

        /// <summary>The rectangle in screen pixels, from the parents' rectangles and the anchors.</summary>
        internal Rect ScreenRect()
        {
            if (IsRootCanvas(out Canvas canvas))
            {
                return new Rect(0, 0, Screen.width, Screen.height);
            }

            // Unlike Unity, the scale and rotation of this object and its ancestors are not
            // applied here; in Unity they change where a rectangle's corners lie on the screen.
            RectTransform parentRect = parent as RectTransform;
            Rect parentScreen = parentRect == null ? new Rect(0, 0, 0, 0) : parentRect.ScreenRect();
            float pixelsPerUnit = PixelsPerUnit();

            Vector2 anchorLow = parentScreen.min + Scale(parentScreen.size, m_AnchorMin);
            Vector2 anchorHigh = parentScreen.min + Scale(parentScreen.size, m_AnchorMax);
            Vector2 size = anchorHigh - anchorLow + m_SizeDelta * pixelsPerUnit;
            Vector2 pivotPoint = anchorLow + Scale(anchorHigh - anchorLow, m_Pivot) + m_AnchoredPosition * pixelsPerUnit;
            return new Rect(pivotPoint.x - m_Pivot.x * size.x, pivotPoint.y - m_Pivot.y * size.y, size.x, size.y);
        }

        private bool IsRootCanvas(out Canvas canvas)
        {
            canvas = GetComponent<Canvas>();
            return canvas != null && !(parent is RectTransform);
        }

        private Vector2 ParentSize()
        {
            RectTransform parentRect = parent as RectTransform;
            return parentRect == null ? Vector2.zero : parentRect.rect.size;
        }

        private float PixelsPerUnit()
        {
            for (Transform ancestor = this; ancestor != null; ancestor = ancestor.parent)
            {
                Canvas canvas = ancestor.GetComponent<Canvas>();
                if (canvas != null)
                {
                    return canvas.scaleFactor;
                }
            }
            return 1;
        }

        private static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
