/*
 * Tests that load level1 with Load and drive it frame by frame with Host.Frame, checking the A*
 * graph's paths, the Enemy's patrol, chase, dash and retreat, its sight past a wall, and the
 * Friendly's waiting, following and attacking. Each test moves objects by setting their transform
 * positions directly, then runs frames until a state changes or a frame cap is reached, so a
 * behaviour that never happens fails an assert instead of hanging. The current target of a boid is
 * read from its Seek steering behaviour, and the Friendly's state from its RageSpline fill colour.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Paths, the enemy and the friendly, in level1.
/// </summary>
public class AITests : EngineTest
{
    /// <summary>
    /// Gives the GameObject that the boid's Seek behaviour steers toward, or null when the boid has
    /// no Seek at all.
    /// </summary>
    static GameObject SeekTarget(BoidEntity boid)
    {
        Seek seek = (Seek)boid.GetSteeringBehaviour(typeof(Seek));
        return seek == null ? null : seek.m_oTarget;
    }

    static Node NodeAt(float x, float z)
    {
        // The position must match exactly with y at 0; if no Node stands there, Find gives null
        // and GetComponent then throws a NullReferenceException.
        return Host.Objects().Find(go => go.GetComponent<Node>() != null && go.transform.position == new Vector3(x, 0, z)).GetComponent<Node>();
    }

    [Fact]
    public void GetPathFollowsTheLinksToTheNodesNearestBothPointsAndIsNullWithoutOne()
    {
        Load("level1");
        Node a = NodeAt(10, 8), b = NodeAt(18, 8), c = NodeAt(18, 16), d = NodeAt(10, 16);
        // (9,0,7) lies nearest a and (19,0,17) nearest c, so the two calls check that the path
        // runs a, b, c one way and c, d, a back.
        Assert.Equal(new[] { a, b, c }, AStarGraph.Instance.GetPath(new Vector3(9, 0, 7), new Vector3(19, 0, 17)));
        Assert.Equal(new[] { c, d, a }, AStarGraph.Instance.GetPath(new Vector3(19, 0, 17), new Vector3(9, 0, 7)));
        // Once a's link to b is cleared, no path from a to c remains, so a has no other way out
        // toward c.
        a.ClearLinkTo(b);
        Assert.Null(AStarGraph.Instance.GetPath(new Vector3(9, 0, 7), new Vector3(19, 0, 17)));
        Assert.StartsWith("Node ", a.name);
    }

    [Fact]
    public void TheEnemyPatrolsItsNodesChasesThePlayerItSeesChargesAndBacksOffAfterTheHit()
    {
        Load("level1");
        Enemy enemy = Find("Enemy").GetComponent<Enemy>();
        GameObject player = Find("Player");
        Host.Frame();
        Node next = NodeAt(18, 8);
        Assert.Equal(next.gameObject, SeekTarget(enemy));
        // Runs until the Seek target moves on from the first node, with a cap of 3000 frames.
        for (int i = 0; i < 3000 && SeekTarget(enemy) == next.gameObject; ++i)
            Host.Frame();
        Assert.True(Vector3.Distance(enemy.transform.position, next.transform.position) < 1);
        Assert.Equal(NodeAt(18, 16).gameObject, SeekTarget(enemy));

        // Six units to the enemy's side is close enough that one frame switches its Seek target to
        // the player.
        player.transform.position = enemy.transform.position + new Vector3(-6, 0, 0);
        Host.Frame();
        Assert.Equal(player, SeekTarget(enemy));
        for (int i = 0; i < 600 && !enemy.IsDashing(); ++i)
            Host.Frame();
        Vector3 charge = enemy.rigidbody.velocity;
        // The dash velocity must point within 45 degrees of the line to the player.
        Assert.True(Vector3.Angle(charge, player.transform.position - enemy.transform.position) < 45);
        while (enemy.IsDashing())
            Host.Frame();
        float hit = Vector3.Distance(enemy.transform.position, player.transform.position);
        // Forty frames after the dash ends, the enemy must be more than 2 units further from the
        // player than it was at the hit.
        Host.Frames(40);
        Assert.True(Vector3.Distance(enemy.transform.position, player.transform.position) > hit + 2);
    }

    [Fact]
    public void AnEnemyThatCannotSeeThroughObjectsChasesOnlyWithoutAWallBetweenOrWhenAFriendlyTouchesIt()
    {
        Load("level1");
        Enemy enemy = Find("Enemy").GetComponent<Enemy>();
        enemy.m_bSeeThroughObjects = false;
        enemy.gameObject.GetComponentInChildren<Trigger>().activateInfinitely = true;
        GameObject player = Find("Player");
        Host.Frame();
        enemy.transform.position = new Vector3(-12, 0, 10);
        player.transform.position = new Vector3(-19, 0, 10);
        Host.Frames(30);
        Assert.NotEqual(player, SeekTarget(enemy));
        // Moving the Wall far along z clears the line between -12 and -19, and the same 30 frames
        // then start the chase.
        Find("Wall").transform.position = new Vector3(-16, 0, 40);
        Host.Frames(30);
        Assert.Equal(player, SeekTarget(enemy));

        Load("level1");
        enemy = Find("Enemy").GetComponent<Enemy>();
        Host.Frame();
        // Putting the Friendly on the enemy makes it target the player after a single frame.
        Find("Friendly").transform.position = enemy.transform.position;
        Host.Frame();
        Assert.Equal(Find("Player"), SeekTarget(enemy));
    }

    [Fact]
    public void TheFriendlyWaitsFollowsAttacksAnEnemyInThePlayersTriggerAndComesBack()
    {
        Load("level1");
        Friendly friendly = Find("Friendly").GetComponent<Friendly>();
        RageSpline colour = friendly.GetComponent<RageSpline>();
        GameObject player = Find("Player");
        // With the player still away, the friendly has not started following after 50 frames and
        // sits exactly at its start, (-10,0,0).
        Host.Frames(50);
        Assert.False(friendly.isFollowingPlayer());
        Assert.Equal(new Vector3(-10, 0, 0), friendly.transform.position);

        player.transform.position = new Vector3(-6, 0, 0);
        Host.Frame();
        Assert.True(friendly.isFollowingPlayer());
        player.transform.position = new Vector3(-2, 0, -6);
        Host.Frames(100);
        // The point 7.5 units ahead of where the player faces; the friendly must end within 7.6
        // units of it.
        Vector3 ahead = player.transform.position + 7.5f * player.GetComponent<BreakableShape>().GetForwardPointVector();
        Assert.True(Vector3.Distance(friendly.transform.position, ahead) < 7.6f);
        Assert.Equal(Color.green, colour.GetFillColor1());

        Enemy enemy = Find("Enemy").GetComponent<Enemy>();
        enemy.transform.position = player.transform.position + new Vector3(0, 0, 6);
        // Allows up to 100 frames for the fill colour to turn red, the colour the friendly shows
        // while it attacks.
        for (int i = 0; i < 100 && !colour.GetFillColor1().Equals(Color.red); ++i)
            Host.Frame();
        Assert.Equal(enemy, player.GetComponentInChildren<FriendlyAttackTrigger>().GetEnemies()[0]);
        Assert.Equal(Color.red, colour.GetFillColor1());
        Assert.Equal(enemy.gameObject, SeekTarget(friendly));

        Object.Destroy(enemy.gameObject);
        // Two frames after the enemy is destroyed, the friendly must have dropped Seek, be back on
        // FollowLeader and be green again.
        Host.Frames(2);
        Assert.Null(friendly.GetSteeringBehaviour(typeof(Seek)));
        Assert.NotNull(friendly.GetSteeringBehaviour(typeof(FollowLeader)));
        Assert.Equal(Color.green, colour.GetFillColor1());
    }
}
