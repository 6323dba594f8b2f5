/*
 * Checks how shapes are built and broken in level1: a regular polygon or the hull of given points
 * written into the RageSpline and its collider, and dashes that split a shape, destroy it through
 * the core or miss. Outline reads back the spline's points in order, which is what most checks
 * compare.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Shapes and breaking, in level1.
/// </summary>
public class ShapeTests : EngineTest
{
    static List<Vector2> Outline(GameObject go)
    {
        RageSpline spline = go.GetComponent<RageSpline>();
        List<Vector2> points = new List<Vector2>();
        for (int i = 0; i < spline.GetPointCount(); ++i)
            points.Add(spline.GetPosition(i));
        return points;
    }

    [Fact]
    public void ARegularPolygonOrTheHullOfIrregularPointsIsWrittenIntoTheSplineAndItsCollider()
    {
        Load("level1");
        GameObject block = Find("Block");
        // Block is a regular hexagon with every point 1.5 from its centre, and the player a
        // triangle.
        Assert.Equal(6, Outline(block).Count);
        Assert.All(Outline(block), p => Assert.Equal(1.5f, p.magnitude, 4));
        Assert.Equal(3, Outline(Find("Player")).Count);

        BreakableShape shape = block.GetComponent<BreakableShape>();
        shape.isRegular = false;
        // Six given points: the expected outline keeps four, listed from (4, 0) around to (0, 0).
        shape.irregularPoints = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(4.15f, 2.95f), new Vector2(2, 1), new Vector2(0, 3) };
        shape.createMesh();
        Assert.Equal(new[] { new Vector2(4, 0), new Vector2(4.15f, 2.95f), new Vector2(0, 3), new Vector2(0, 0) }, Outline(block));
        RaycastHit hit;
        // The collider is rebuilt with the outline; a ray from x -5 along +x stops after 5 units.
        Assert.True(block.collider.Raycast(new Ray(new Vector3(-5, 0, 7.5f), Vector3.right), out hit, 20));
        Assert.Equal(5, hit.distance, 3);

        DynamicShape plain = Scenes.Obj("Plain", new Vector3(-20, 0, 20)).AddComponent<DynamicShape>();
        // generateOnStart builds the shape on its first frame with no createMesh call.
        plain.generateOnStart = true;
        plain.irregularPoints = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2) };
        Host.Frame();
        Assert.Equal(3, Outline(plain.gameObject).Count);
    }

    [Fact]
    public void ADashSplitsAShapeAlongTheImpactAndThroughTheCoreDestroysIt()
    {
        Load("level1");
        // Aimed off centre at x 0.7, the dash cuts the block without reaching its core: five
        // points, one Corpse piece, score 10.
        Aim(new Vector3(0.7f, 0, 6));
        Host.Frames(40);
        Input.Press("Dash");
        Host.Frames(30);
        GameObject block = Find("Block");
        Assert.Equal(5, Outline(block).Count);
        Assert.Single(Host.Objects().FindAll(go => go.name == "Piece(Clone)" && go.tag == "Corpse"));
        Assert.Equal(10, Score.Instance.GetScore());
        Host.Frames(100);
        // The piece's fill green settles just above 0.5 after 100 frames.
        Assert.InRange(Find("Piece(Clone)").GetComponent<RageSpline>().GetFillColor1().g, 0.5f, 0.51f);

        Load("level1");
        // Through the centre the block is destroyed: two pieces with masses summing to about
        // 5.846, and 100 more points.
        Aim(new Vector3(0, 0, 6));
        Host.Frames(40);
        Input.Press("Dash");
        Host.Frames(30);
        Assert.Null(Find("Block"));
        List<GameObject> pieces = Host.Objects().FindAll(go => go.name == "Piece(Clone)");
        Assert.Equal(2, pieces.Count);
        Assert.Equal(5.846f, pieces[0].rigidbody.mass + pieces[1].rigidbody.mass, 2);
        Assert.Equal(110, Score.Instance.GetScore());

        // Removing Enemy breaks its Shell into two more pieces, four in all.
        Object.Destroy(Find("Enemy"));
        Host.Frames(3);
        Assert.Null(Find("Shell"));
        Assert.Equal(4, Count("Piece(Clone)"));

        Load("level1");
        // A dash along z 5.6 from x -6 leaves the block at six points.
        Find("Player").transform.position = new Vector3(-6, 0, 5.6f);
        Host.Frames(60);
        Aim(new Vector3(0, 0, 5.6f));
        Host.Frames(40);
        Input.Press("Dash");
        Host.Frames(30);
        Assert.Equal(6, Outline(Find("Block")).Count);
    }
}
