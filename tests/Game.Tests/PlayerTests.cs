/*
 * Checks the player's controls in level1: turning to the mouse, switching the leading point,
 * moving along it, dashing with a cooldown and leaving a trail, and the other key scheme. Aim puts
 * the mouse over a world point, and each check follows a counted run of frames.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The player's controls in level1.
/// </summary>
public class PlayerTests : EngineTest
{
    [Fact]
    public void ThePlayerTurnsToTheMouseMovesAlongItsFacingPointAndDashesAfterTheCooldownLeavingATrail()
    {
        Load("level1");
        PlayerMovementScript player = Find("Player").GetComponent<PlayerMovementScript>();
        BreakableShape shape = player.GetComponent<BreakableShape>();
        Aim(new Vector3(3, 0, 0));
        Host.Frames(20);
        // After 20 frames the forward point faces +x within one degree.
        Assert.True(Vector3.Angle(shape.GetForwardPointVector(), Vector3.right) < 1);
        Vector2 before = shape.GetForwardPoint();
        // Switching points changes which point leads, and the shape turns again so the new one
        // faces the mouse.
        Input.Press("ChangePointRight");
        Host.Frames(20);
        Assert.NotEqual(before, shape.GetForwardPoint());
        Assert.True(Vector3.Angle(shape.GetForwardPointVector(), Vector3.right) < 1);

        Input.SetAxis("Vertical", 1);
        Host.Frames(10);
        Input.SetAxis("Vertical", 0);
        Vector3 moved = player.transform.position;
        // The vertical axis moves along the facing: x past 0.2, with z drift under 5% of x.
        Assert.True(moved.x > 0.2f && System.Math.Abs(moved.z) < 0.05f * moved.x);

        // 40 frames let the dash cooldown pass before dashing toward -z.
        Host.Frames(40);
        Aim(player.transform.position - new Vector3(0, 0, 3));
        Vector3 start = player.transform.position;
        Input.Press("Dash");
        Host.Frame();
        Assert.True(player.IsDashing());
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("dash", player.GetComponent<AudioSource>().clip.name);
        Host.Frames(19);
        Assert.False(player.IsDashing());
        Vector3 dash = player.transform.position - start;
        // The dash ends within 20 frames, covering over 5 units toward -z and mostly straight.
        Assert.True(dash.z < -5 && -dash.z > 5 * System.Math.Abs(dash.x));
        // A second dash right after is refused by the cooldown.
        Input.Press("Dash");
        Host.Frame();
        Assert.False(player.IsDashing());

        // The trail is left at the root where the dash began, stays still, and is gone within 55
        // frames.
        Transform trail = Find("Trail(Clone)").transform;
        Assert.Null(trail.parent);
        Vector3 left = trail.position;
        Host.Frames(30);
        Assert.Equal(left, trail.position);
        Host.Frames(25);
        Assert.Null(Find("Trail(Clone)"));
    }

    [Fact]
    public void TheOtherSchemeMovesByKeysAndDashesForward()
    {
        Load("level1");
        PlayerMovementScript player = Find("Player").GetComponent<PlayerMovementScript>();
        // m_NewControls switches schemes: the horizontal axis pushes velocity along x only, and a
        // dash aims velocity along the forward point.
        player.m_NewControls = true;
        Host.Frames(40);
        Input.SetAxis("Horizontal", 1);
        Host.Frames(10);
        Input.SetAxis("Horizontal", 0);
        Assert.True(player.rigidbody.velocity.x > 0 && player.rigidbody.velocity.z == 0);

        player.rigidbody.velocity = Vector3.zero;
        Input.Press("Dash");
        Host.Frame();
        Assert.True(player.IsDashing());
        Vector3 forward = player.GetComponent<BreakableShape>().GetForwardPointVector();
        Assert.True(Vector3.Angle(player.rigidbody.velocity, forward) < 1);
    }
}
