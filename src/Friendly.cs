/*
 * Drives an allied boid that either patrols a looped A* path or stands still until it sees the
 * player. After that it follows the player and breaks off to dash at enemies inside the player's
 * attack trigger. Start installs separation and, for patrol units, the path and a Seek toward its
 * first node. Update handles the recoil after touching an enemy, runs steering, then either
 * patrols or runs the Following/Attacking state machine; a set patrol path always wins over that
 * state machine. Switching to Attacking swaps FollowLeader for a Seek on the target, returning
 * swaps them back, and each switch recolours the shape.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Friendly : BoidEntity
{
    /// <summary>
    /// Arrival radius for path nodes, the distance from the player at which an attack is abandoned,
    /// and the recoil duration.
    /// </summary>
    private const float m_cfMinArriveDist = 1.0f;
    private const float m_cfDistReturnToPlayer = 200.0f;
    private const float m_cfBackupTime = 0.5f;

    /// <summary>
    /// There is no dash cooldown here: a new dash can begin as soon as the previous one's
    /// m_ChargeTime ends.
    /// </summary>
    public float m_fChargeMulti = 2.0f;
    public float m_ChargeMinDist = 10.0f;
    public float m_ChargeTime = 0.5f;
    /// <summary>
    /// Fill colours applied to the RageSpline component, if present, on entering Following or
    /// Attacking.
    /// </summary>
    public Color m_FollowColour = Color.gray;
    public Color m_AttackColour = Color.gray;

    private enum State
    {
        Attacking,
        Following
    }

    private State m_State = State.Following;
    /// <summary>
    /// True until the player is first seen. While it is true and there is no patrol path, Update
    /// does nothing beyond steering.
    /// </summary>
    private bool m_bStationary = true;

    public Node[] m_PatrolNodes;

    Vector3 m_vBackup = Vector3.zero;
    Vector3 m_vChargeVector = Vector3.zero;
    public bool m_bSeeThroughCorners = true;
    private float m_fRayCastUpdateTime = 0.25f;

    private GameObject m_PlayerRef;
    private List<Node> m_aPath;
    private int m_iCurrNode;
    private GameObject m_AttTarget;
    private float m_fBackupTimer;
    private bool m_bBackup;
    private bool m_bCharging;
    private float m_fChargeTimer;
    private bool m_bIsDashing;
    private float m_fRayCastTimer;

    // Use this for initialization
    void Start()
    {
        base.Start();

        m_PlayerRef = GameObject.FindGameObjectWithTag("Player");

        // Without a player, the friendly is never registered with FriendlyContainer and builds no
        // patrol.
        if (m_PlayerRef == null)
        {
            Debug.LogWarning(this.gameObject.ToString() + " could not find Player by tag.");
            return;
        }

        FriendlyContainer.Instance.AddFriendly(this.gameObject);

        AddSteeringBehaviour(new FriendlySeperation(2, 0.2f));

        if (m_PatrolNodes.Length > 0)
        {
            // A single patrol node clears the player reference, which makes Update strip
            // FollowLeader and Seek every frame. The path is still built, from that node back to
            // itself.
            if (m_PatrolNodes.Length <= 1)
            {
                Debug.LogError(this.name + " is patrolling type but less than 2 patrol nodes.");
                m_PlayerRef = null;
            }

            m_aPath = new List<Node>();

            for (int i = 0; i < m_PatrolNodes.Length; ++i)
            {
                // The final leg returns to the first node, closing the loop.
                if (i == m_PatrolNodes.Length - 1)
                {
                    m_aPath.AddRange(AStarGraph.Instance.GetPath(m_PatrolNodes[i].transform.position,
                                     m_PatrolNodes[0].transform.position));
                }
                else
                {
                    m_aPath.AddRange(AStarGraph.Instance.GetPath(m_PatrolNodes[i].transform.position,
                                     m_PatrolNodes[i + 1].transform.position));
                }
            }

            m_iCurrNode = 0;
            AddSteeringBehaviour(new Seek(m_aPath[m_iCurrNode].gameObject, m_RotateSpeed, m_MoveSpeed, m_BShapeRef));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Mirrors m_bCharging as it stood at the start of the frame.
        if (m_bCharging)
        {
            m_bIsDashing = true;
        }
        else if (!m_bCharging && m_bIsDashing)
        {
            m_bIsDashing = false;
        }

        // Recoil lasts 0.5 s after touching an enemy. During it only the backward push runs, and
        // no speeds or timers change when it ends.
        m_fBackupTimer += Time.deltaTime;
        if (m_bBackup && m_fBackupTimer >= m_cfBackupTime)
        {
            m_bBackup = false;
        }

        if (m_bBackup)
        {
            // The push is opposite the velocity at impact; a friendly at rest gets a zero vector
            // and no push.
            rigidbody.AddForce(m_vBackup * m_MoveSpeed * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);
            return;
        }

        base.Update();

        // With no player, the follow and seek behaviours are removed every frame and nothing else
        // runs.
        if (m_PlayerRef == null)
        {
            RemoveBehaviour(typeof(FollowLeader));
            RemoveBehaviour(typeof(Seek));
            return;
        }



        // A patrol path takes priority, so a patrolling friendly keeps patrolling even after
        // SawPlayer has set it to Following.
        if (m_aPath != null)
        {
            UpdatePatrolling();
        }
        else if (!m_bStationary)
        {
            switch (m_State)
            {
                case (State.Attacking):
                    UpdateAttacking();
                    break;
                case (State.Following):
                    UpdateFollowing();
                    break;
            }
        }

    }

    void OnCollisionEnter(Collision a_Coll)
    {
        // Only collisions with an Enemy start a recoil and cancel a dash.
        Enemy obj = a_Coll.gameObject.GetComponent<Enemy>();
        if (obj != null)
        {
            m_fBackupTimer = 0.0f;
            m_bBackup = true;
            m_bCharging = false;
            m_vBackup = -rigidbody.velocity.normalized;
        }
    }

    /// <summary>
    /// Marks the player as seen and starts following. With m_bSeeThroughCorners every call counts.
    /// Otherwise a raycast runs at most once per 0.25 s of accumulated call time, and only while
    /// patrolling or stationary.
    /// </summary>
    public void SawPlayer()
    {
        bool bSee = false;
        
        if (m_bSeeThroughCorners)
        {
            bSee = true;
        }
        else
        {
            m_fRayCastTimer += Time.deltaTime;

            if ((m_aPath != null || m_bStationary) && m_fRayCastTimer > m_fRayCastUpdateTime)
            {
                m_fRayCastTimer = 0.0f;
                if (m_PlayerRef != null && m_PlayerRef.collider != null)
                {
                    Vector3 vTowardsPlayer = m_PlayerRef.transform.position - transform.position;
                    Ray ray = new Ray(transform.position, vTowardsPlayer);

                    // The nearest non-trigger collider within 50 units along the line to the
                    // player decides sight; the player is seen only if that collider is the
                    // player's own.
                    RaycastHit[] ColliderHits = Physics.RaycastAll(ray, 50.0f);
                    float closestDist = Mathf.Infinity;
                    Collider ClosestCollider = null;
                    Vector3 vPoint = Vector3.zero;
                    for (int i = 0; i < ColliderHits.Length; ++i)
                    {
                        if (!ColliderHits[i].collider.isTrigger)
                        {
                            if (ColliderHits[i].distance < closestDist)
                            {
                                ClosestCollider = ColliderHits[i].collider;
                                closestDist = ColliderHits[i].distance;

                                vPoint = ColliderHits[i].point;
                            }
                        }
                    }

                    // Logs the name of the nearest collider and draws the ray to it in the scene
                    // view for debugging.
                    if (ClosestCollider != null)
                    {
                        Debug.Log(ClosestCollider.gameObject.name);
                        Debug.DrawLine(ray.origin, vPoint);
                    }

                    if (ClosestCollider == m_PlayerRef.collider)
                    {
                        bSee = true;
                    }
                }
            }
        }

        // Each sighting sets Following and adds a FollowLeader, even if the friendly was attacking
        // or already following.
        if (bSee)
        {
            m_State = State.Following;
            AddSteeringBehaviour(new FollowLeader(m_PlayerRef, m_RotateSpeed, m_BShapeRef));
            m_bStationary = false;

            RageSpline rageSpline = this.GetComponent<RageSpline>();
            if (rageSpline)
            {
                rageSpline.SetFillColor1(m_FollowColour);
                rageSpline.RefreshMesh(true, false, false);
            }
        }
    }

    public bool IsDashing()
    {
        return m_bIsDashing;
    }

    /// <summary>
    /// Runs while Attacking. It continues an active dash; otherwise it aims at the target and
    /// dashes when the target is within m_ChargeMinDist and within ±2 degrees. Between dashes,
    /// movement toward the target comes from the Seek added in UpdateFollowing, which base.Update
    /// runs.
    /// </summary>
    void UpdateAttacking()
    {
        if (m_bCharging)
        {
            m_fChargeTimer += Time.deltaTime;
            rigidbody.AddForce(m_vChargeVector * m_MoveSpeed * m_fChargeMulti * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);

            if (m_fChargeTimer >= m_ChargeTime)
                m_bCharging = false;
        }
        else
        {
            if (m_AttTarget != null)
            {
                Vector3 vTownards = m_AttTarget.transform.position - transform.position;
                m_BShapeRef.SetForwardPointClosestTo(vTownards);

                Vector3 vForward = m_BShapeRef.GetForwardPointVector();

                // Signed yaw error in degrees between the current facing and the bearing to the
                // target, wrapped to (-180, 180]. For example, yaw 10 with zero offset and bearing
                // 30 gives -20.
                float yDiff = transform.rotation.eulerAngles.y + m_BShapeRef.GetYRotOffset();
                yDiff -= Mathf.Atan2(-(vTownards.z), vTownards.x) * 180 / Mathf.PI;

                // wrap to (-180, 180]
                while (yDiff <= -180)
                    yDiff += 360;

                // wrap to (-180, 180]
                while (yDiff > 180)
                    yDiff -= 360;

                if (Vector3.Distance(this.transform.position, m_AttTarget.transform.position) < m_ChargeMinDist &&
                    yDiff < 2.0f && yDiff > -2.0f)
                {
                    m_bCharging = true;
                    m_fChargeTimer = 0;
                    m_vChargeVector = m_BShapeRef.GetForwardPointVector();
                }
            }
        }

        // The attack is dropped when the target is destroyed (Unity's null comparison) or the
        // friendly is 200 units or more from the player. Any dash is then cancelled, and the
        // follow behaviour and colour are restored.
        float dist = Vector3.Distance(m_PlayerRef.transform.position, transform.position);
        if (m_AttTarget == null || dist >= m_cfDistReturnToPlayer)
        {
            m_State = State.Following;
            m_AttTarget = null;
            m_bIsDashing = false;
            m_bCharging = false;
            AddSteeringBehaviour(new FollowLeader(m_PlayerRef, m_RotateSpeed, m_BShapeRef));
            RemoveBehaviour(typeof(Seek));

            RageSpline rageSpline = this.GetComponent<RageSpline>();
            if (rageSpline)
            {
                rageSpline.SetFillColor1(m_FollowColour);
                rageSpline.RefreshMesh(true, false, false);
            }
        }

    }

    /// <summary>
    /// Runs while Following. It keeps the shape's forward point toward the player and checks the
    /// player's child FriendlyAttackTrigger, and only the first listed enemy is considered as a
    /// target.
    /// </summary>
    void UpdateFollowing()
    {
        Vector3 vTownards = m_PlayerRef.transform.position - transform.position;
        m_BShapeRef.SetForwardPointClosestTo(vTownards);

        FriendlyAttackTrigger attackTrigger = m_PlayerRef.GetComponentInChildren<FriendlyAttackTrigger>();
        // GetEnemies drops entries whose enemies were destroyed before returning the list.
        List<Enemy> enemiesInside = attackTrigger.GetEnemies();

        if (enemiesInside.Count > 0 && enemiesInside[0] != null)
        {
            bool bSee = false;

            if (m_bSeeThroughCorners)
            {
                bSee = true;
            }
            else
            {
                if (enemiesInside[0].gameObject != null && enemiesInside[0].gameObject.collider != null)
                {
                    Vector3 vTowardsPlayer = enemiesInside[0].gameObject.transform.position - transform.position;
                    Ray ray = new Ray(transform.position, vTowardsPlayer);

                    // Hits are walked in array order, and the walk stops at the first non-trigger
                    // collider. The enemy is visible only if that collider is its own, so a wall
                    // hit first blocks the attack.
                    RaycastHit[] objects= Physics.RaycastAll(ray, 50.0f);

                    bool bHit = false;
                    for (int i = 0; i < objects.Length && !bHit; ++i)
                    {
                        // If is an actuall object or wall
                        if (!objects[i].collider.isTrigger)
                        {
                            // Only attack if enemy is infront of us
                            if (objects[i].collider == enemiesInside[0].gameObject.collider)
                                bSee = true;

                            // Flag to stop looping
                            bHit = true;
                        }
                    }
                }
            }


            if (bSee)
            {
                m_State = State.Attacking;
                // The Seek toward the target replaces FollowLeader; it is added directly here, not
                // through SetSeekTarget.
                m_AttTarget = enemiesInside[0].gameObject;
                RemoveBehaviour(typeof(FollowLeader));
                AddSteeringBehaviour(new Seek(m_AttTarget, m_RotateSpeed, m_MoveSpeed, m_BShapeRef));

                RageSpline rageSpline = this.GetComponent<RageSpline>();
                if (rageSpline)
                {
                    rageSpline.SetFillColor1(m_AttackColour);
                    rageSpline.RefreshMesh(true, false, false);
                }
            }
        }
    }

    private void UpdatePatrolling()
    {
        Vector3 vPos = transform.position;
        vPos.y = 0;

        Vector3 vTarget = m_aPath[m_iCurrNode].transform.position;
        vTarget.y = 0;

        // Arrival is tested on the XZ plane within 1 unit, then the index advances and wraps so
        // the loop repeats.
        if (Vector3.Distance(vPos, vTarget) < m_cfMinArriveDist)
        {
            ++m_iCurrNode;
            if (m_iCurrNode >= m_aPath.Count)
                m_iCurrNode = 0;

            SetSeekTarget(m_aPath[m_iCurrNode].gameObject);
        }
    }

    /// <summary>
    /// Retargets the one Seek behaviour, adding it first if none exists.
    /// </summary>
    private void SetSeekTarget(Vector3 a_vTarget)
    {
        Seek seekBehaviour = (Seek)GetSteeringBehaviour(typeof(Seek));
        if (seekBehaviour == null)
        {
            AddSteeringBehaviour(new Seek(a_vTarget,m_RotateSpeed, m_MoveSpeed, m_BShapeRef));
            seekBehaviour = (Seek)GetSteeringBehaviour(typeof(Seek));
        }

        seekBehaviour.SetTarget(a_vTarget);
    }

    private void SetSeekTarget(GameObject a_oTarget)
    {
        Seek seekBehaviour = (Seek)GetSteeringBehaviour(typeof(Seek));
        if (seekBehaviour == null)
        {
            AddSteeringBehaviour(new Seek(a_oTarget, m_RotateSpeed, m_MoveSpeed, m_BShapeRef));
            seekBehaviour = (Seek)GetSteeringBehaviour(typeof(Seek));
        }

        seekBehaviour.SetTarget(a_oTarget);
    }

    /// <summary>
    /// True once SawPlayer has seen the player; no code in this class sets it back.
    /// </summary>
    public bool isFollowingPlayer()
    {
        return !m_bStationary;
    }
}
