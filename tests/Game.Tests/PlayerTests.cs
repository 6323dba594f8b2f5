using UnityEngine;
using Xunit;

public class PlayerTests : EngineTest
{
    PlayerMovementScript m_Player;
    GameObject m_Trail;

    void Level(bool newControls)
    {
        Host.Build(() =>
        {
            ShapeTests.Level();
            m_Player = ShapeTests.Player(Vector3.zero);
            m_Player.m_RotateSpeed = 360;
            m_Player.m_NewControls = newControls;
            m_Trail = Host.Prefab("Trail");
            m_Trail.AddComponent<DestroyDelay>();
            m_Player.gameObject.AddComponent<DashTail>().m_TrailPrefab = m_Trail;
        });
    }

    void Aim(Vector3 direction)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(m_Player.transform.position + direction * 3);
        Input.SetMouse(screen.x, screen.y);
    }

    [Fact]
    public void ThePlayerTurnsToTheMouseMovesAlongItsFacingPointAndDashesAfterTheCooldown()
    {
        Level(false);
        Aim(Vector3.right);
        Host.Frames(5);
        BreakableShape shape = m_Player.GetComponent<BreakableShape>();
        Assert.True(Vector3.Angle(shape.GetForwardPointVector(), Vector3.right) < 1);
        Vector2 before = shape.GetForwardPoint();
        Input.Press("ChangePointRight");
        Host.Frame();
        Assert.NotEqual(before, shape.GetForwardPoint());
        Assert.True(Vector3.Angle(shape.GetForwardPointVector(), Vector3.right) < 1);

        Input.SetAxis("Vertical", 1);
        Host.Frames(10);
        Input.SetAxis("Vertical", 0);
        Vector3 moved = m_Player.transform.position;
        Assert.True(moved.x > 0.2f && System.Math.Abs(moved.z) < 0.05f * moved.x);

        Host.Frames(40);
        Aim(Vector3.forward);
        Vector3 start = m_Player.transform.position;
        Input.Press("Dash");
        Host.Frame();
        Assert.True(m_Player.IsDashing());
        Host.Frames(19);
        Assert.False(m_Player.IsDashing());
        Vector3 dash = m_Player.transform.position - start;
        Assert.True(dash.z > 5 && dash.z > 5 * System.Math.Abs(dash.x));
        Input.Press("Dash");
        Host.Frame();
        Assert.False(m_Player.IsDashing());
    }

    [Fact]
    public void TheOtherSchemeMovesByKeysAndDashesForward()
    {
        Level(true);
        Aim(Vector3.forward);
        Host.Frames(40);
        Input.SetAxis("Horizontal", 1);
        Host.Frames(10);
        Input.SetAxis("Horizontal", 0);
        Assert.True(m_Player.rigidbody.velocity.x > 0 && m_Player.rigidbody.velocity.z == 0);

        m_Player.rigidbody.velocity = Vector3.zero;
        Input.Press("Dash");
        Host.Frame();
        Assert.True(m_Player.IsDashing());
        Vector3 forward = m_Player.GetComponent<BreakableShape>().GetForwardPointVector();
        Assert.True(Vector3.Angle(m_Player.rigidbody.velocity, forward) < 1);
    }

    [Fact]
    public void DashTailLeavesATrailThatStaysBehindAndGoes()
    {
        Level(false);
        Aim(Vector3.forward);
        Host.Frames(40);
        Input.Press("Dash");
        Host.Frame();
        Transform trail = null;
        foreach (Transform child in m_Player.transform)
            if (child.name == "Trail(Clone)") trail = child;
        Assert.NotNull(trail);
        Host.Frames(20);
        Assert.Null(trail.parent);
        Vector3 left = trail.position;
        Host.Frames(30);
        Assert.Equal(left, trail.position);
        Assert.True(trail.gameObject != null);
        Host.Frames(25);
        Assert.True(trail.gameObject == null);
    }
}
