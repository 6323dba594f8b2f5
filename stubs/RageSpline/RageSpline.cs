// Stand-in for the RageSpline asset: the spline's point list, its colours and fill, and a physics collider
// of the outline's side walls. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public interface IRageSpline
{
    int GetPointCount();
    Vector3 GetPosition(int index);
    void SetPoint(int index, Vector3 position);
    void AddPoint(int index, Vector3 position);
    void RemovePoint(int index);
    void SetVertexCount(int count);
    void SetPhysicsColliderCount(int count);
    void RefreshMesh();
    void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics);
    Color GetFillColor1();
    Color GetFillColor2();
    Color GetOutlineColor1();
    Color GetOutlineColor2();
    void SetFillColor1(Color color);
    void SetFillColor2(Color color);
    void SetOutlineColor1(Color color);
    void SetOutlineColor2(Color color);
    void SetFill(RageSpline.Fill fill);
}

public class RageSpline : MonoBehaviour, IRageSpline
{
    public enum Fill { None, Solid, Gradient, Landscape }

    /// <summary>The collider's walls span this far either side of the spline's plane.</summary>
    private const float m_cfWallHalfHeight = 50.0f;

    [SerializeField] private List<RageSplinePoint> m_Points = new List<RageSplinePoint>();
    [SerializeField] private Color m_FillColor1 = Color.white;
    [SerializeField] private Color m_FillColor2 = Color.white;
    [SerializeField] private Color m_OutlineColor1 = Color.black;
    [SerializeField] private Color m_OutlineColor2 = Color.black;
    [SerializeField] private Fill m_Fill = Fill.Solid;

    public int GetPointCount() { return m_Points.Count; }
    public Vector3 GetPosition(int index) { return m_Points[index].point; }
    public void SetPoint(int index, Vector3 position) { m_Points[index].point = position; }
    public void AddPoint(int index, Vector3 position) { m_Points.Insert(index, new RageSplinePoint(position, Vector3.zero, Vector3.zero, 1f, true)); }
    public void RemovePoint(int index) { m_Points.RemoveAt(index); }
    /// <summary>Nothing is drawn, so the mesh's vertex and collider counts are not kept.</summary>
    public void SetVertexCount(int count) { }
    public void SetPhysicsColliderCount(int count) { }
    public Color GetFillColor1() { return m_FillColor1; }
    public Color GetFillColor2() { return m_FillColor2; }
    public Color GetOutlineColor1() { return m_OutlineColor1; }
    public Color GetOutlineColor2() { return m_OutlineColor2; }
    public void SetFillColor1(Color color) { m_FillColor1 = color; }
    public void SetFillColor2(Color color) { m_FillColor2 = color; }
    public void SetOutlineColor1(Color color) { m_OutlineColor1 = color; }
    public void SetOutlineColor2(Color color) { m_OutlineColor2 = color; }
    public void SetFill(Fill fill) { m_Fill = fill; }
    public Fill GetFill() { return m_Fill; }

    public void RefreshMesh() { RefreshMesh(true, true, true); }

    /// <summary>With refreshPhysics the object gets a MeshCollider whose faces point out of the outline.</summary>
    public void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics)
    {
        // Here the fill and edge flags are ignored and only the collider is built; the RageSpline
        // asset rebuilds its fill and outline meshes from them.
        if (!refreshPhysics || m_Points.Count < 3)
            return;

        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider == null)
            meshCollider = gameObject.AddComponent<MeshCollider>();

        int n = m_Points.Count;
        float area = 0;
        for (int i = 0; i < n; ++i)
        {
            Vector3 a = m_Points[i].point, b = m_Points[(i + 1) % n].point;
            area += a.x * b.y - b.x * a.y;
        }

        Vector3[] vertices = new Vector3[n * 2];
        int[] triangles = new int[n * 6];
        for (int i = 0; i < n; ++i)
        {
            Vector3 p = m_Points[i].point;
            vertices[i * 2] = new Vector3(p.x, p.y, -m_cfWallHalfHeight);
            vertices[i * 2 + 1] = new Vector3(p.x, p.y, m_cfWallHalfHeight);
            int a0 = i * 2, a1 = i * 2 + 1, b0 = (i + 1) % n * 2, b1 = b0 + 1;
            int[] quad = area > 0 ? new int[] { a0, b0, b1, a0, b1, a1 } : new int[] { a0, b1, b0, a0, a1, b1 };
            quad.CopyTo(triangles, i * 6);
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        meshCollider.sharedMesh = mesh;
    }
}
