/*
 * Builds a polygon outline in local x/y and applies it to the attached RageSpline. The outline is
 * either a regular n-gon or the irregularPoints list. createMesh gets the points, removes
 * near-duplicates, orders them as a convex hull, and then makes the spline hold exactly those
 * points. Subclasses use the protected helpers to split the outline (AngleDir) and to reject
 * pieces whose area is too small.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(RageSpline))]

public class DynamicShape : MonoBehaviour
{
    protected const float m_cfMinPointSqrDist = 0.04f;
    protected const float m_cfMinSurfaceArea = 0.1f;

    public bool generateOnStart;
    public bool isRegular = false;
    public int numberOfSides;
    public float angleOffset;
    public List<Vector2> irregularPoints = new List<Vector2>();

    protected IRageSpline rageSpline;

    public float size = 1;
    

    [HideInInspector]
    public List<Vector2> m_points = new List<Vector2>();


    void Start()
    {
        // Copies the list so that objects cloned from a prefab do not share the same points list.
        irregularPoints = new List<Vector2>(irregularPoints);
        rageSpline = GetComponent<RageSpline>();

        if (generateOnStart)
        {
            createMesh();
        }
    }

    public void createMesh()
    {
        if (rageSpline == null)
            rageSpline = GetComponent<RageSpline>();

        if (!calculate2DPoints())
            return;

        m_points = removeDuplicates(m_points);


        if (m_points.Count < 3)
        {
            return;
        }

        m_points = orderPoints(m_points);
        rageSpline.SetPhysicsColliderCount(m_points.Count);

        // Overwrites the spline's points that already exist, removes the extras, and then appends
        // the points still missing.
        int i = 0;
        while (i != rageSpline.GetPointCount())
        {
            if (i < m_points.Count)
            {
                Vector3 spot = new Vector3(m_points[i].x, m_points[i].y, 0.5f);
                rageSpline.SetPoint(i, spot);
                ++i;
            }
            else
            {
                rageSpline.RemovePoint(i);
            }
        }

        for (; i < m_points.Count; ++i)
        {
            Vector3 spot = new Vector3(m_points[i].x, m_points[i].y, 0.5f);
            rageSpline.AddPoint(rageSpline.GetPointCount(), spot);
        }
        if (m_points.Count < 3)
            return;

        rageSpline.SetVertexCount(m_points.Count);
        rageSpline.SetPhysicsColliderCount(m_points.Count);

        rageSpline.RefreshMesh();
    }

    /// <summary>
    /// Returns false, leaving m_points unchanged, if there are fewer than 3 sides or points.
    /// Example: 4 sides, offset 0, size 1 gives the points (1, 0), (0, 1), (-1, 0) and (0, -1).
    /// </summary>
    public bool calculate2DPoints()
    {
        if (isRegular)
        {
            if (numberOfSides < 3)
            {
                return false;
            }

            //Clear Points
            m_points.Clear();

            //generate new
            for (int i = 0; i != numberOfSides; ++i)
            {
                float angle = 360f / numberOfSides * i + angleOffset;
                angle *= Mathf.Deg2Rad;

                Vector2 temp = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * size;

                m_points.Add(temp);
            }

        }
        else
        {
            if (irregularPoints.Count < 3)
            {
                return false;
            }

            //Clear Points
            m_points.Clear();
            m_points.AddRange(irregularPoints);
        }

        return true;
    }


    /// <summary>
    /// Two points count as duplicates when they are less than 0.2 apart, a squared distance under
    /// 0.04. For each such pair, the first point of the pair is marked unless either point is
    /// already marked. Each mark removes the first equal entry. The list passed in is changed and
    /// returned.
    /// </summary>
    protected List<Vector2> removeDuplicates(List<Vector2> a_points)
    {
        List<Vector2> duplicates = new List<Vector2>();

        for (int i = 0; i < a_points.Count; i++)
        {
            for (int j = 0; j < a_points.Count; j++)
            {
                if (i != j)
                {
                    Vector2 temp = a_points[i] - a_points[j];

                    float mag = temp.sqrMagnitude;

                    if (mag < m_cfMinPointSqrDist)
                    {
                        if (!duplicates.Contains(a_points[i]) && !duplicates.Contains(a_points[j]))
                        {
                            duplicates.Add(a_points[i]);
                        }
                    }
                }
            }
        }

        foreach (Vector2 dup in duplicates)
        {
            a_points.Remove(dup);
        }

        return a_points;
    }

    /// <summary>
    /// Wraps a hull around the points, starting at the lowest y. From the current point it takes
    /// the first candidate with no other point on the negative AngleDir side, and it stops when it
    /// comes back to the start. Points inside the hull are dropped. The order is reversed at the
    /// end.
    /// </summary>
    protected List<Vector2> orderPoints(List<Vector2> a_points)
    {
        int numOfPoints = a_points.Count;
        List<Vector2> orderedPoints = new List<Vector2>();

        Vector2 startPoint = a_points[0];

        for (int i = 0; i != numOfPoints; ++i)
        {
            if (a_points[i].y < startPoint.y)
            {
                startPoint = a_points[i];
            }
        }

        Vector2 finalPoint = startPoint;

        orderedPoints.Add(finalPoint);

        do 
        { 
            bool success = true;
            for (int i = 0; i < numOfPoints; ++i)
            {
                Vector2 bestGuess = a_points[i];

                if (bestGuess == startPoint)
                {
                    continue;
                }

                Vector2 guessDir = bestGuess - startPoint;

                guessDir.Normalize();

                success = true;

                for (int j = 0; j < numOfPoints && success; ++j)
                {
                    if (i != j && a_points[j] != startPoint)
                    {
                        Vector2 testDir = a_points[j] - startPoint;

                        float testAngle = AngleDir(guessDir, testDir);

                        if (testAngle < 0)
                        {
                            success = false;
                        }
                    }
                }

                if (success)
                {
                    if (a_points[i] == finalPoint)
                    {
                        startPoint = a_points[i];
                    }
                    else
                    {
                        orderedPoints.Add(a_points[i]);
                        startPoint = a_points[i];
                    }
                    break;
                }
            }
        }
        while (startPoint != finalPoint);



        orderedPoints = FlashFunctions.ReverseList<Vector2>(orderedPoints);

        a_points = orderedPoints;

        return a_points;
    }



    /// <summary>
    /// Dots targetDir with fwd turned 90 degrees counter-clockwise. It returns -1 for a positive
    /// dot, 1 for a negative one and 0 when the two are collinear. Example: fwd (1, 0) with target
    /// (0, 1) gives a dot of 1, so it returns -1.
    /// </summary>
    protected float AngleDir(Vector2 fwd, Vector2 targetDir)
    {
        Vector2 right = new Vector2(-fwd.y, fwd.x);
        float dir = Vector2.Dot(right, targetDir);

        if (dir > 0)
        {
            return -1;
        }
        else if (dir < 0)
        {
            return 1;
        }

        return 0;
    }


    /// <summary>
    /// Orders a copy of the points, not the caller's list, and fans it into Count-2 triangles. The
    /// summed area is returned through the out parameter, and the shape is too small below 0.1.
    /// </summary>
    protected bool ShapeTooSmall(List<Vector2> a_Points, out float a_fSurfaceArea)
    {
        a_Points = orderPoints(a_Points);
        Vector3[] theVertices = CreateVertices(a_Points);
        int tris = a_Points.Count - 2;

        int[] theTriangles = Triangles2D(tris);

        a_fSurfaceArea = SurfaceArea(theVertices, theTriangles);

        if (a_fSurfaceArea < m_cfMinSurfaceArea)
        {
            return true;
        }

        return false;
    }

    protected float SurfaceArea(Vector3[] a_Verts, int[] a_iaTris)
    {

        float fReturn = 0;


        for (int i = 0; i < a_iaTris.Length / 3; ++i)
        {
            int iOne = a_iaTris[i * 3];
            int iTwo = a_iaTris[i * 3 + 1];
            int iThree = a_iaTris[i * 3 + 2];

            Vector3 v1 = a_Verts[iOne];
            Vector3 v2 = a_Verts[iTwo];
            Vector3 v3 = a_Verts[iThree];

            // Twice the triangle's area on the x/z plane, taken from the cross product. Example:
            // (0,0), (1,0), (0,1) gives 1, which is halved to 0.5.
            float f = (v1.x - v3.x) * (v2.z - v1.z) - (v1.x - v2.x) * (v3.z - v1.z);

            f = Mathf.Abs(f);

            f *= 0.5f;

            fReturn += f;
        }

        return fReturn;
    }


    
    
    
    /// <summary>
    /// Builds a fan from vertex 0. For example, 2 triangles give 0,1,2,0,2,3.
    /// </summary>
    private int[] Triangles2D(int a_iNumTriangles)
    {
        int[] a_iaReturn = new int[a_iNumTriangles * 3];
        int i = 1;
        for (int p = 0; p < a_iNumTriangles * 3; p += 3)
        {
            a_iaReturn[p] = 0;
            a_iaReturn[p + 1] = i;
            i += 1;
            a_iaReturn[p + 2] = i;

        }


        return a_iaReturn;
}
    
    
    
    
    
    /// <summary>
    /// Puts each point's y into z, so SurfaceArea measures on the x/z plane.
    /// </summary>
    private Vector3[] CreateVertices(List<Vector2> a_Points)
    {

        Vector3[] Vertices = new Vector3[a_Points.Count];

        for (int i = 0; i < Vertices.Length; ++i)
        {
            Vertices[i] = new Vector3(a_Points[i].x, 0, a_Points[i].y);
        }

        return Vertices;


    }
}
