using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShapeTests : EngineTest
{
    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    /// <summary>A top-down camera, and a PrefabManager with a piece and a core prefab.</summary>
    internal static void Level()
    {
        MainCamera(new Vector3(0, 20, 0), Quaternion.Euler(90, 0, 0));
        PrefabManager prefabs = new GameObject("PrefabManager").AddComponent<PrefabManager>();
        prefabs.m_BreakableShape = Host.Prefab("Piece");
        prefabs.m_BreakableShape.AddComponent<Rigidbody>();
        prefabs.m_BreakableShape.AddComponent<BreakableShape>();
        prefabs.m_ShapeCore = Host.Prefab("Core");
        DynamicShape core = prefabs.m_ShapeCore.AddComponent<DynamicShape>();
        core.generateOnStart = core.isRegular = true;
        core.numberOfSides = 6;
        core.size = 0.3f;
    }

    internal static BreakableShape Shape(string name, Vector3 position, int sides, float size, bool hasCore)
    {
        GameObject go = Make(name, position);
        go.transform.rotation = Quaternion.Euler(90, 0, 0);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.drag = 4;
        body.angularDrag = 25;
        BreakableShape shape = go.AddComponent<BreakableShape>();
        shape.generateOnStart = shape.isRegular = true;
        shape.numberOfSides = sides;
        shape.angleOffset = 45;
        shape.size = size;
        shape.hasCore = hasCore;
        return shape;
    }

    internal static PlayerMovementScript Player(Vector3 position)
    {
        BreakableShape shape = Shape("Player", position, 3, 1, true);
        shape.tag = "Player";
        shape.isRegular = false;
        shape.irregularPoints = new List<Vector2> { new Vector2(1.2f, 0), new Vector2(-0.6f, 0.8f), new Vector2(-0.6f, -0.8f) };
        return shape.gameObject.AddComponent<PlayerMovementScript>();
    }

    static void AimAt(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.SetMouse(screen.x, screen.y);
    }

    [Fact]
    public void CreateMeshWritesARegularPolygonOrTheHullOfIrregularPointsIntoTheSpline()
    {
        DynamicShape shape = null;
        Host.Build(() => shape = new GameObject("Shape").AddComponent<DynamicShape>());
        RageSpline spline = shape.GetComponent<RageSpline>();
        shape.isRegular = true;
        shape.numberOfSides = 5;
        shape.size = 2;
        shape.createMesh();
        Assert.Equal(5, spline.GetPointCount());
        for (int i = 0; i < 5; ++i)
            Assert.Equal(2f, ((Vector2)spline.GetPosition(i)).magnitude, 4);

        shape.isRegular = false;
        shape.irregularPoints = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(4.1f, 3.1f), new Vector2(2, 1), new Vector2(0, 3) };
        shape.createMesh();
        List<Vector2> points = new List<Vector2>();
        for (int i = 0; i < spline.GetPointCount(); ++i)
            points.Add(spline.GetPosition(i));
        Assert.Equal(4, points.Count);
        Assert.DoesNotContain(new Vector2(2, 1), points);
        Assert.Contains(new Vector2(0, 3), points);
        Assert.Equal(0.5f, spline.GetPosition(0).z);
        Assert.NotNull(shape.GetComponent<MeshCollider>());
        GameObject copy = (GameObject)Object.Instantiate(shape.gameObject);
        Assert.Equal(4, copy.GetComponent<RageSpline>().GetPointCount());
    }

    [Fact]
    public void ADashIntoAShapeSplitsItAlongTheImpactAndACutThroughTheCoreDestroysIt()
    {
        PlayerMovementScript player = null;
        BreakableShape block = null;
        Host.Build(() =>
        {
            Level();
            player = Player(new Vector3(0, 0, -3));
            block = Shape("Block", new Vector3(0.4f, 0, 2), 4, 1.5f, false);
        });
        Host.Frames(40);
        AimAt(block.transform.position);
        Input.Press("Dash");
        for (int i = 0; i < 30 && block; ++i)
            Host.Frame();

        Assert.True(block == null);
        Host.Frame();
        List<BreakableShape> pieces = new List<BreakableShape>();
        foreach (BreakableShape s in Object.FindObjectsOfType(typeof(BreakableShape)))
            if (s.tag == "Corpse") pieces.Add(s);
        Assert.Equal(2, pieces.Count);
        Assert.Equal(10, Score.Instance.GetScore());
        Assert.Equal(4.5f, pieces[0].rigidbody.mass + pieces[1].rigidbody.mass, 2);
        List<Vector2> cut = pieces[0].m_points.FindAll(p => pieces[1].m_points.Exists(q => (q - p).sqrMagnitude < 1e-6f));
        Assert.Equal(2, cut.Count);
        Vector2 along = cut[1] - cut[0];
        foreach (BreakableShape piece in pieces)
        {
            float side = 0;
            foreach (Vector2 p in piece.m_points)
            {
                float d = along.x * (p.y - cut[0].y) - along.y * (p.x - cut[0].x);
                Assert.True(side * d >= -1e-4f);
                if (System.Math.Abs(d) > 1e-4f) side = d;
            }
        }

        Host.Frames(110);
        Assert.InRange(pieces[0].GetComponent<RageSpline>().GetFillColor1().g, 0.5f, 0.51f);

        BreakableShape cored = null;
        Host.Build(() => cored = Shape("Cored", new Vector3(0, 0, 4), 4, 1.5f, true));
        Host.Frames(20);
        cored.Split(cored.transform.position, Vector3.forward);
        Host.Frame();
        Assert.True(cored == null);
        Assert.Equal(110, Score.Instance.GetScore());
    }

    [Fact]
    public void AShapeSplitsWhenItsTargetIsGone()
    {
        BreakableShape shell = null;
        GameObject target = null;
        Host.Build(() =>
        {
            Level();
            shell = Shape("Shell", Vector3.zero, 6, 2, false);
            target = new GameObject("Target");
            shell.gameObject.AddComponent<SplitWhenTargetDead>().m_Target = target;
        });
        Host.Frames(5);
        Assert.True(shell != null);
        Object.Destroy(target);
        Host.Frames(3);
        Assert.True(shell == null);
        Assert.Equal(2, Object.FindObjectsOfType(typeof(BreakableShape)).Length);
    }

    [Fact]
    public void SplitThisBreaksTheSideTheOtherHitsWithACornerButNeverAPlayerOnAFriendOrByAnInvinciblePlayer()
    {
        PlayerMovementScript player = null;
        BreakableShape a = null, b = null, friend = null;
        Host.Build(() =>
        {
            Level();
            player = Player(new Vector3(0, 0, -10));
            a = Shape("A", new Vector3(0, 0, 0), 4, 1, false);
            b = Shape("B", new Vector3(0, 0, 1.8f), 3, 1, false);
            friend = Shape("Friend", new Vector3(5, 0, 0), 4, 1, false);
            friend.gameObject.AddComponent<Friendly>();
        });
        Host.Frames(40);
        Vector3 tipOfB = b.transform.localToWorldMatrix.MultiplyPoint(b.m_points.Find(p => p.y < -0.9f));
        Collision hitByB = new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = tipOfB } } };
        Assert.True((bool)Call(a, "SplitThis", hitByB));
        Collision hitByA = new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = tipOfB } } };
        Assert.False((bool)Call(b, "SplitThis", hitByA));

        BreakableShape playerShape = player.GetComponent<BreakableShape>();
        Collision hitByFriend = new Collision { gameObject = friend.gameObject, contacts = new[] { new ContactPoint { point = friend.transform.position } } };
        Assert.False((bool)Call(playerShape, "SplitThis", hitByFriend));

        AimAt(new Vector3(0, 0, 0));
        Input.Press("Dash");
        Host.Frame();
        player.SetInvinThisDash();
        Vector3 tipOfPlayer = player.transform.localToWorldMatrix.MultiplyPoint(playerShape.GetForwardPoint());
        Collision hitByPlayer = new Collision { gameObject = player.gameObject, contacts = new[] { new ContactPoint { point = tipOfPlayer } } };
        Assert.False((bool)Call(a, "SplitThis", hitByPlayer));
    }
}
