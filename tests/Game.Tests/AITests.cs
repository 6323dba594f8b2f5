using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AITests : EngineTest
{
    PlayerMovementScript m_Player;

    void Level(Vector3 playerAt)
    {
        ShapeTests.Level();
        m_Player = ShapeTests.Player(playerAt);
        m_Player.enabled = false;
    }

    static Enemy MakeEnemy(Vector3 position, params Node[] patrol)
    {
        Enemy enemy = ShapeTests.Shape("Enemy", position, 4, 1.2f, true).gameObject.AddComponent<Enemy>();
        enemy.m_PatrolNodes = patrol;
        return enemy;
    }

    static GameObject SeekTarget(BoidEntity boid)
    {
        Seek seek = (Seek)boid.GetSteeringBehaviour(typeof(Seek));
        return seek == null ? null : seek.m_oTarget;
    }

    [Fact]
    public void EnemyPatrolsItsNodesChasesThePlayerItSeesUnlessAWallIsBetweenAndBacksOffAfterAHit()
    {
        Node a = null, b = null;
        Enemy enemy = null, blind = null;
        Host.Build(() =>
        {
            Level(new Vector3(0, 0, -20));
            a = Make("a", new Vector3(0, 0, 0)).AddComponent<Node>();
            b = Make("b", new Vector3(3, 0, 0)).AddComponent<Node>();
            a.AddLink(b);
            b.AddLink(a);
            enemy = MakeEnemy(Vector3.zero, a, b);
            blind = MakeEnemy(new Vector3(-10, 0, -20));
            blind.m_bSeeThroughObjects = false;
            Make("Wall", new Vector3(-5, 0, -20)).AddComponent<BoxCollider>().size = new Vector3(1, 100, 10);
        });
        Host.Frames(2);
        Assert.Equal(b.gameObject, SeekTarget(enemy));
        for (int i = 0; i < 3000 && SeekTarget(enemy) == b.gameObject; ++i)
            Host.Frame();
        Assert.True(Vector3.Distance(enemy.transform.position, b.transform.position) < 1);
        Assert.Equal(a.gameObject, SeekTarget(enemy));

        enemy.SawPlayer();
        Assert.Equal(m_Player.gameObject, SeekTarget(enemy));
        for (int i = 0; i < 20; ++i)
            blind.SawPlayer();
        Assert.Null(SeekTarget(blind));
        Object.Destroy(GameObject.FindObjectsOfType(typeof(BoxCollider))[0]);
        Host.Frame();
        for (int i = 0; i < 20; ++i)
            blind.SawPlayer();
        Assert.Equal(m_Player.gameObject, SeekTarget(blind));

        for (int i = 0; i < 600 && !blind.IsDashing(); ++i)
            Host.Frame();
        Vector3 charge = blind.rigidbody.velocity;
        Assert.True(Vector3.Angle(charge, m_Player.transform.position - blind.transform.position) < 45);
        for (int i = 0; i < 100 && Vector3.Dot(blind.rigidbody.velocity, charge) > 0; ++i)
            Host.Frame();
        Assert.True(Vector3.Distance(blind.transform.position, m_Player.transform.position) < 3);
    }

    [Fact]
    public void FriendlyWaitsFollowsAttacksAnEnemyInThePlayersTriggerAndComesBack()
    {
        Friendly friendly = null;
        FriendlyAttackTrigger attack = null;
        Enemy enemy = null;
        Host.Build(() =>
        {
            Level(Vector3.zero);
            GameObject zone = Make("AttackTrigger", Vector3.zero);
            zone.transform.parent = m_Player.transform;
            zone.AddComponent<SphereCollider>().radius = 8;
            zone.GetComponent<SphereCollider>().isTrigger = true;
            attack = zone.AddComponent<FriendlyAttackTrigger>();
            friendly = ShapeTests.Shape("Friendly", new Vector3(-10, 0, 0), 5, 0.8f, true).gameObject.AddComponent<Friendly>();
            friendly.m_FollowColour = Color.green;
            friendly.m_AttackColour = Color.red;
            enemy = MakeEnemy(new Vector3(20, 0, 0));
        });
        Host.Frames(50);
        Assert.False(friendly.isFollowingPlayer());
        Assert.Equal(new Vector3(-10, 0, 0), friendly.transform.position);

        friendly.SawPlayer();
        Host.Frames(100);
        Assert.True(friendly.isFollowingPlayer());
        Assert.True(friendly.transform.position.x > -9);
        Assert.Equal(Color.green, friendly.GetComponent<RageSpline>().GetFillColor1());

        enemy.transform.position = new Vector3(0, 0, 6);
        for (int i = 0; i < 100 && !friendly.GetComponent<RageSpline>().GetFillColor1().Equals(Color.red); ++i)
            Host.Frame();
        Assert.Equal(enemy, attack.GetEnemies()[0]);
        Assert.Equal(Color.red, friendly.GetComponent<RageSpline>().GetFillColor1());
        Assert.Equal(enemy.gameObject, SeekTarget(friendly));

        Object.Destroy(enemy.gameObject);
        Host.Frames(2);
        Assert.Null(friendly.GetSteeringBehaviour(typeof(Seek)));
        Assert.NotNull(friendly.GetSteeringBehaviour(typeof(FollowLeader)));
        Assert.Equal(Color.green, friendly.GetComponent<RageSpline>().GetFillColor1());
    }

    [Fact]
    public void SteeringSeeksSlowsNearTheLeaderAndSeparatesNeighbours()
    {
        BreakableShape boid = null, leader = null;
        Host.Build(() =>
        {
            Level(new Vector3(0, 0, -30));
            boid = ShapeTests.Shape("Boid", Vector3.zero, 4, 1, true);
            leader = ShapeTests.Shape("Leader", new Vector3(0, 0, 10), 4, 1, true);
        });
        Host.Frame();
        Seek seek = new Seek(new Vector3(0, 0, 5), 0, 1, boid);
        seek.SetBoid(boid.gameObject);
        Assert.Equal(45, Vector3.Angle(seek.CalculateForce(), Vector3.forward), 2);
        Assert.Equal(boid.GetForwardPointVector(), seek.CalculateForce());
        seek.m_TurningSpeed = 1;
        Assert.Equal(Vector3.forward, seek.CalculateForce());

        FollowLeader follow = new FollowLeader(leader.gameObject, 1, boid);
        follow.SetBoid(boid.gameObject);
        Vector3 ahead = leader.GetForwardPointVector() * 7.5f;
        leader.transform.position = new Vector3(0, 0, 11.25f) - ahead;
        Assert.Equal(0.5f, follow.CalculateForce().magnitude, 2);
        leader.transform.position = new Vector3(0, 0, 30) - ahead;
        Assert.Equal(1, follow.CalculateForce().magnitude, 2);
        leader.transform.position = new Vector3(0, 0, 5) - ahead;
        Assert.Equal(0, follow.CalculateForce().magnitude, 2);

        EnemyContainer.Instance.AddEnemy(boid.gameObject);
        EnemyContainer.Instance.AddEnemy(leader.gameObject);
        leader.transform.position = new Vector3(0, 0, 4);
        EnemySeparation apart = new EnemySeparation(2, 1);
        apart.SetBoid(boid.gameObject);
        Assert.Equal(new Vector3(0, 0, -2), apart.CalculateForce());
        FriendlyContainer.Instance.AddFriendly(leader.gameObject);
        FriendlySeperation friends = new FriendlySeperation(2, 1);
        friends.SetBoid(boid.gameObject);
        Assert.Equal(new Vector3(0, 0, -(1.5f + 1f / 36)), friends.CalculateForce());
    }
}
