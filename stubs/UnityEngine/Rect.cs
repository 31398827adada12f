// Stand-in for the Unity engine: Rect (axis-aligned 2D rectangle).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float xValue;
        private float yValue;
        private float widthValue;
        private float heightValue;

        public Rect(float x, float y, float width, float height)
        {
            xValue = x;
            yValue = y;
            widthValue = width;
            heightValue = height;
        }

        public float x { get => xValue; set => xValue = value; }
        public float y { get => yValue; set => yValue = value; }
        public float width { get => widthValue; set => widthValue = value; }
        public float height { get => heightValue; set => heightValue = value; }

        public Vector2 position
        {
            get => new Vector2(xValue, yValue);
            set { xValue = value.x; yValue = value.y; }
        }

        public Vector2 size
        {
            get => new Vector2(widthValue, heightValue);
            set { widthValue = value.x; heightValue = value.y; }
        }

        /// <summary>The centre point; setting it moves the rectangle, keeping its size.</summary>
        public Vector2 center
        {
            get => new Vector2(xValue + widthValue / 2f, yValue + heightValue / 2f);
            set { xValue = value.x - widthValue / 2f; yValue = value.y - heightValue / 2f; }
        }

        /// <summary>Left edge; setting it keeps xMax fixed.</summary>
        public float xMin
        {
            get => xValue;
            set { float oldMax = xMax; xValue = value; widthValue = oldMax - xValue; }
        }

        /// <summary>Bottom edge; setting it keeps yMax fixed.</summary>
        public float yMin
        {
            get => yValue;
            set { float oldMax = yMax; yValue = value; heightValue = oldMax - yValue; }
        }

        /// <summary>Right edge; setting it keeps xMin fixed.</summary>
        public float xMax
        {
            get => xValue + widthValue;
            set => widthValue = value - xValue;
        }

        /// <summary>Top edge; setting it keeps yMin fixed.</summary>
        public float yMax
        {
            get => yValue + heightValue;
            set => heightValue = value - yValue;
        }

        public Vector2 min
        {
            get => new Vector2(xMin, yMin);
            set { xMin = value.x; yMin = value.y; }
        }

        public Vector2 max
        {
            get => new Vector2(xMax, yMax);
            set { xMax = value.x; yMax = value.y; }
        }

        /// <summary>True when xMin &lt;= point.x &lt; xMax and yMin &lt;= point.y &lt; yMax.</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + xValue.ToString("F2", c) + ", y:" + yValue.ToString("F2", c) + ", width:"
                + widthValue.ToString("F2", c) + ", height:" + heightValue.ToString("F2", c) + ")";
        }
    }
}
