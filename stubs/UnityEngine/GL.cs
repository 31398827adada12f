// Stand-in for the Unity engine: GL immediate mode, Material and Shader. Nothing is drawn: GL records
// what each frame drew, one GLBatch per Begin and End, which the host reads through Player.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One Begin and End: the mode, the colour of its last vertex, how many vertices it had and the box
    /// that holds them (their least and greatest coordinates).
    /// </summary>
    public sealed class GLBatch
    {
        public int Mode { get; internal set; }
        public Color Color { get; internal set; }
        public int VertexCount { get; internal set; }
        public Vector3 Min { get; internal set; }
        public Vector3 Max { get; internal set; }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;
        public const int QUADS = 7;

        internal static List<GLBatch> batches = new List<GLBatch>();
        private static GLBatch current;
        private static Color currentColor = UnityEngine.Color.white;

        public static void Begin(int mode)
        {
            current = new GLBatch { Mode = mode, Color = currentColor };
        }

        public static void Color(Color color)
        {
            currentColor = color;
            if (current != null)
            {
                current.Color = color;
            }
        }

        public static void Vertex3(float x, float y, float z)
        {
            Vector3 vertex = new Vector3(x, y, z);
            current.Min = current.VertexCount == 0 ? vertex : Vector3.Min(current.Min, vertex);
            current.Max = current.VertexCount == 0 ? vertex : Vector3.Max(current.Max, vertex);
            current.VertexCount++;
        }

        public static void End()
        {
            batches.Add(current);
            current = null;
        }

        /// <summary>Vertices are recorded in world space as given, so there is no matrix to keep.</summary>
        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>The built-in shader of that name.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public sealed class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; }

        /// <summary>Makes this material the one GL draws with.</summary>
        public bool SetPass(int pass)
        {
            return shader != null;
        }
    }
}
