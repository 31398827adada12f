using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the simulation's gizmos through GL immediate mode once a frame. Each shape belongs to a draw
/// group and is drawn only while its group is enabled.
/// </summary>
public class GizmoManager : MonoBehaviour
{
    private const int CircleSegments = 24;

    private readonly Dictionary<string, bool> drawGroups = new Dictionary<string, bool>();
    private Material lineMaterial;
    private Color currentColor = Color.white;

    public delegate void GizmoHandler(GizmoManager gizmoManager);

    /// <summary>
    /// Invoked once a frame while the frame is drawn; every subscriber draws its own gizmos.
    /// </summary>
    public GizmoHandler GizmoSubscribers;

    /// <summary>
    /// Set in Awake, so other objects must not use Instance before this component has awoken.
    /// </summary>
    public static GizmoManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Readies drawing for a new simulation. Subscribers added before, such as the scene's
    /// influencers in their Start, are kept.
    /// </summary>
    public void Initialize()
    {
        lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
    }

    public void EnableDrawGroup(string group, bool enable)
    {
        drawGroups[group] = enable;
    }

    /// <summary>
    /// A group that was never set is not drawn.
    /// </summary>
    public bool DrawGroupValue(string group)
    {
        return drawGroups.TryGetValue(group, out bool enabled) && enabled;
    }

    private void OnRenderObject()
    {
        if (lineMaterial == null || GizmoSubscribers == null)
            return;

        lineMaterial.SetPass(0);
        GL.PushMatrix();
        GizmoSubscribers(this);
        GL.PopMatrix();
    }

    public void SetColor(Color color)
    {
        currentColor = color;
    }

    /// <summary>
    /// Size is the sphere's diameter.
    /// </summary>
    public void DrawSolidSphere(Vector3 position, float size, string group)
    {
        if (DrawGroupValue(group))
            DrawSphere(position, size / 2f, 4, 3, GizmoTopology.Solid);
    }

    /// <summary>
    /// Three great circles, one in each axis plane.
    /// </summary>
    public void DrawTricircleSphere(Vector3 position, float size, string group)
    {
        if (DrawGroupValue(group))
            DrawSphere(position, size / 2f, 2, 1, GizmoTopology.Wire);
    }

    /// <summary>
    /// Six meridians and five parallels.
    /// </summary>
    public void DrawPolySphere(Vector3 position, float size, string group)
    {
        if (DrawGroupValue(group))
            DrawSphere(position, size / 2f, 6, 5, GizmoTopology.Wire);
    }

    /// <summary>
    /// The twelve edges of an axis aligned box.
    /// </summary>
    public void DrawWireCube(Vector3 center, Vector3 size, string group)
    {
        if (!DrawGroupValue(group))
            return;

        Vector3 extents = size / 2f;

        GL.Begin(GL.LINES);
        GL.Color(currentColor);
        for (var axis = 0; axis < 3; axis++)
        {
            for (var corner = 0; corner < 4; corner++)
            {
                // Each edge runs along one axis; the other two axes take the four sign combinations.
                float signA = (corner & 1) == 0 ? -1f : 1f;
                float signB = (corner & 2) == 0 ? -1f : 1f;
                Vector3 from = BoxCorner(extents, axis, -1f, signA, signB);
                Vector3 to = BoxCorner(extents, axis, 1f, signA, signB);
                Vertex(center + from);
                Vertex(center + to);
            }
        }
        GL.End();
    }

    /// <summary>
    /// A flat quad of the given width, turned toward the main camera.
    /// </summary>
    public void DrawLine(Vector3 from, Vector3 to, float width, string group)
    {
        if (!DrawGroupValue(group))
            return;

        Vector3 viewDirection = Camera.main != null ? Camera.main.transform.position - from : Vector3.up;
        Vector3 side = Vector3.Cross(to - from, viewDirection).normalized * (width / 2f);

        GL.Begin(GL.QUADS);
        GL.Color(currentColor);
        Vertex(from - side);
        Vertex(from + side);
        Vertex(to + side);
        Vertex(to - side);
        GL.End();
    }

    private static Vector3 BoxCorner(Vector3 extents, int axis, float alongSign, float signA, float signB)
    {
        if (axis == 0)
            return new Vector3(alongSign * extents.x, signA * extents.y, signB * extents.z);
        if (axis == 1)
            return new Vector3(signA * extents.x, alongSign * extents.y, signB * extents.z);
        return new Vector3(signA * extents.x, signB * extents.y, alongSign * extents.z);
    }

    /// <summary>
    /// A wire sphere is drawn as its meridians and parallels; a solid one as the triangles of a grid
    /// of twice as many longitudes as meridians and one more band than parallels.
    /// </summary>
    private void DrawSphere(Vector3 position, float radius, int meridians, int parallels, GizmoTopology topology)
    {
        if (topology == GizmoTopology.Solid)
        {
            int longitudes = meridians * 2;
            int bands = parallels + 1;

            GL.Begin(GL.TRIANGLES);
            GL.Color(currentColor);
            for (var band = 0; band < bands; band++)
            {
                for (var longitude = 0; longitude < longitudes; longitude++)
                {
                    Vector3 a = SpherePoint(band, longitude, bands, longitudes);
                    Vector3 b = SpherePoint(band + 1, longitude, bands, longitudes);
                    Vector3 c = SpherePoint(band + 1, longitude + 1, bands, longitudes);
                    Vector3 d = SpherePoint(band, longitude + 1, bands, longitudes);
                    Vertex(position + a * radius);
                    Vertex(position + b * radius);
                    Vertex(position + c * radius);
                    Vertex(position + a * radius);
                    Vertex(position + c * radius);
                    Vertex(position + d * radius);
                }
            }
            GL.End();
            return;
        }

        GL.Begin(GL.LINES);
        GL.Color(currentColor);
        for (var meridian = 0; meridian < meridians; meridian++)
        {
            // Meridians are great circles through the poles, spread over half a turn.
            float turn = Mathf.PI * meridian / meridians;
            DrawCircle(position, Vector3.up * radius, new Vector3(Mathf.Cos(turn), 0, Mathf.Sin(turn)) * radius);
        }
        for (var parallel = 0; parallel < parallels; parallel++)
        {
            // Parallels are spread evenly between the poles; a single one is the equator.
            float latitude = Mathf.PI * (parallel + 1) / (parallels + 1) - Mathf.PI / 2f;
            Vector3 center = position + Vector3.up * (Mathf.Sin(latitude) * radius);
            float ringRadius = Mathf.Cos(latitude) * radius;
            DrawCircle(center, Vector3.right * ringRadius, Vector3.forward * ringRadius);
        }
        GL.End();
    }

    private static Vector3 SpherePoint(int band, int longitude, int bands, int longitudes)
    {
        float latitude = Mathf.PI * band / bands - Mathf.PI / 2f;
        float turn = 2f * Mathf.PI * longitude / longitudes;
        return new Vector3(Mathf.Cos(latitude) * Mathf.Cos(turn), Mathf.Sin(latitude), Mathf.Cos(latitude) * Mathf.Sin(turn));
    }

    /// <summary>
    /// A circle as line segments, spanned by two perpendicular radius vectors.
    /// </summary>
    private static void DrawCircle(Vector3 center, Vector3 axisA, Vector3 axisB)
    {
        for (var segment = 0; segment < CircleSegments; segment++)
        {
            float angle1 = 2f * Mathf.PI * segment / CircleSegments;
            float angle2 = 2f * Mathf.PI * (segment + 1) / CircleSegments;
            Vertex(center + axisA * Mathf.Cos(angle1) + axisB * Mathf.Sin(angle1));
            Vertex(center + axisA * Mathf.Cos(angle2) + axisB * Mathf.Sin(angle2));
        }
    }

    private static void Vertex(Vector3 point)
    {
        GL.Vertex3(point.x, point.y, point.z);
    }
}
