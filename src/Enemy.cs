/*
 * Drives a hostile boid that first patrols a looped A* path between its patrol nodes at reduced
 * speed and, once it notices the player, chases the player and periodically dashes at them. Start
 * builds the path and installs Seek and separation steering. Update runs each frame: it handles
 * the dash-cooldown speed ramp and the short recoil after touching the player, then either patrols
 * or runs the chase mode chosen by m_State. SawPlayer, called from outside or after bumping a
 * Friendly, is the only switch from patrolling to chasing, and it retargets the shared Seek
 * behaviour onto the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : BoidEntity
{
    /// <summary>
    /// Arrival radius on the XZ plane; once the enemy is this close to the current path node, it
    /// moves on to the next one.
    /// </summary>
    private const float m_MinArriveDist = 1.0f;
    /// <summary>
    /// Seconds the recoil push lasts after hitting the player; when the recoil ends, the dash
    /// cooldown restarts.
    /// </summary>
    private const float m_cfBackupTime = 0.5f;

    /// <summary>
    /// Chase mode used after the player is seen. Simple turns with raw torque and thrusts when
    /// aligned. Seeking lets the steering behaviours move the enemy and only handles dashes itself.
    /// </summary>
    public enum State
    {
        Simple,
        Seeking
    }

    public State m_State = State.Seeking;

    /// <summary>
    /// Waypoints of the patrol loop, visited in array order and wrapping from the last back to the
    /// first. An empty array means no patrol, and a single node is logged as an error.
    /// </summary>
    public Node[] m_PatrolNodes;
    public float m_PatrolMoveSpeed = 2.5f;
    public float m_PatrolRotateSpeed = 0.05f;

    /// <summary>
    /// A dash pushes along a fixed direction with m_ChargeMulti times the normal force for
    /// m_ChargeTime seconds. It only starts when the player is nearer than m_ChargeMinDist.
    /// </summary>
    public float m_ChargeMulti = 2.0f;
    public float m_ChargeTime = 1.0f;
    public float m_ChargeMinDist = 10.0f;

    public float separation = 0.5f;
    public float separation_weight = 1.2f;

    private Vector3 m_vBackup = Vector3.zero;
    private Vector3 m_vChargeVector = Vector3.zero;
    public bool m_bSeeThroughObjects = true;
    private float m_fRayCastUpdateTime = 0.25f;

    /// <summary>
    /// Seconds since the last dash or recoil ended. With the default values it starts equal to the
    /// cooldown, so the first dash can happen at once.
    /// </summary>
    private float m_fDashCoolDownTimer = 2.5f;
    public float m_fDashCoolDown = 2.5f;

    private GameObject m_PlayerRef;
    /// <summary>
    /// Speeds captured in Start before the patrol speeds are applied; the cooldown ramp, the end of
    /// a recoil and SawPlayer all scale or restore from these.
    /// </summary>
    private float m_fOrigMoveSpeed;
    private float m_fOrigRotateSpeed;
    private bool m_bChasingPlayer;

    /// <summary>
    /// Concatenated A* node lists for every leg of the patrol loop; m_iCurrNode indexes into this
    /// list.
    /// </summary>
    List<Node> m_aPath;
    List<int> m_aiPathEndings;
    private int m_iCurrNode;
    private float m_fBackupTimer;
    private bool m_bBackup;
    private bool m_bCharging;
    private float m_fChargeTimer;
    private float m_fRayCastTimer;
    private bool m_bIsDashing;

    // Use this for initialization
    void Start()
    {
        base.Start();

        // Registration comes before the player lookup, so an enemy in a scene without a player is
        // still listed.
        EnemyContainer.Instance.AddEnemy(this.gameObject);

        m_PlayerRef = GameObject.FindGameObjectWithTag("Player");

        // Without a player the enemy stays idle: the patrol is never built, and Update returns
        // right after the recoil handling.
        if (m_PlayerRef == null)
            return;

        m_fOrigMoveSpeed = m_MoveSpeed;
        m_fOrigRotateSpeed = m_RotateSpeed;

        if (m_PatrolNodes.Length > 0)
        {
            // A single node disables the enemy by clearing the player reference, which makes
            // Update return early every frame. The loop below still runs and builds a path from
            // that node to itself.
            if (m_PatrolNodes.Length <= 1)
            {
                Debug.LogError(this.name + " is patrolling type but less than 2 patrol nodes.");
                m_PlayerRef = null;
                m_bChasingPlayer = true;
            }

            m_aPath = new List<Node>();
            m_aiPathEndings = new List<int>();

            for (int i = 0; i < m_PatrolNodes.Length; ++i)
            {
                // The last leg closes the loop back to the first node, so nodes A, B, C give the
                // legs A→B, B→C and C→A.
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

                m_aiPathEndings.Add(i);
            }

            m_iCurrNode = 0;
            // Seek and separation are created before the patrol speeds below are applied, so they
            // are constructed with the original speeds.
            AddSteeringBehaviour(new Seek(m_aPath[m_iCurrNode].gameObject, m_RotateSpeed, m_MoveSpeed, m_BShapeRef));
            AddSteeringBehaviour(new EnemySeparation(separation, separation_weight));

            m_fOrigMoveSpeed = m_MoveSpeed;
            m_fOrigRotateSpeed = m_RotateSpeed;
            // Patrolling runs at the slower patrol speeds until SawPlayer or the end of a recoil
            // restores the originals.
            m_MoveSpeed = m_PatrolMoveSpeed;
            m_RotateSpeed = m_PatrolRotateSpeed;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The cooldown timer grows every frame, including during recoil and while patrolling.
        m_fDashCoolDownTimer += Time.deltaTime;
        // m_bIsDashing mirrors m_bCharging as it stood at the start of this frame, so a dash begun
        // later in the frame is reported from the next frame on.
        if (m_bCharging)
        {
            m_bIsDashing = true;
        } else if (!m_bCharging && m_bIsDashing)
        {
            m_bIsDashing = false;
        }

        // While on cooldown, speeds crawl and then ramp back up over the final second. With a 2.5
        // s cooldown, a timer of 1.0 leaves 1.5 s, giving 10% move and 1% rotate speed; a timer of
        // 2.0 leaves 0.5 s, giving ratio 0.5 and half speed. The ramp scales from the original
        // speeds, so it overrides patrol speeds while it runs. After the cooldown, speeds stay at
        // the last ramp value.
        if (m_fDashCoolDownTimer < m_fDashCoolDown)
        {
            float ratio = m_fDashCoolDown - m_fDashCoolDownTimer;
           
            if (ratio < 1.0f)
            {
                ratio = 1.0f - ratio;           // Increases over time once until it reaches max
                m_MoveSpeed = m_fOrigMoveSpeed * ratio;
                m_RotateSpeed = m_fOrigRotateSpeed * ratio;
            }
            else
            {
                m_MoveSpeed = m_fOrigMoveSpeed * 0.1f;
                m_RotateSpeed = m_fOrigRotateSpeed * 0.01f;
            }
        }

        // The recoil timer also runs constantly; only OnCollisionEnter resets it, and the recoil
        // ends once 0.5 s have passed.
        m_fBackupTimer += Time.deltaTime;
        if (m_bBackup && m_fBackupTimer >= m_cfBackupTime)
        {
            m_bBackup = false;

            // Reset cooldown for attacking
            m_fDashCoolDownTimer = 0;

            // The original speeds are restored here, but the cooldown timer is now zero, so the
            // ramp drops them to crawl speed on the next frame.
            m_MoveSpeed = m_fOrigMoveSpeed;
            m_RotateSpeed = m_fOrigRotateSpeed;
        }

        // During recoil the enemy is pushed opposite its velocity at impact, and all steering,
        // patrol and chase logic is skipped.
        if (m_bBackup)
        {
            rigidbody.AddForce(m_vBackup * m_MoveSpeed * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);
            return;
        }


        if (m_PlayerRef == null)
            return;

        // Steering runs here only while not chasing. In chase mode, UpdateSeeking runs it itself
        // and UpdateSimple does without it.
        if (!m_bChasingPlayer)
        {
            base.Update();
        }

        

        // An enemy with no patrol path that is not yet chasing falls into the switch. Both chase
        // updates do nothing there, so the enemy waits until SawPlayer.
        if (!m_bChasingPlayer && m_aPath != null)
        {
            UpdatePatrolling();
        }
        else
        {
            switch (m_State)
            {
                case (State.Simple):
                    UpdateSimple();
                    break;
                case (State.Seeking):
                    UpdateSeeking();
                    break;
            }
        }
    }

    void OnCollisionEnter(Collision a_Coll)
    {
        // Touching the player cancels any dash and starts a recoil away from it; touching a
        // Friendly counts as spotting the player.
        if (a_Coll.gameObject.tag == "Player")
        {
            m_fBackupTimer = 0;
            m_bBackup = true;
            m_bCharging = false;
            // For an enemy at rest, the normalized zero velocity is zero, so the recoil applies no
            // force.
            m_vBackup = -rigidbody.velocity.normalized;
        }
        // Triggered aggro with friendlies
        else
        {
            Friendly obj = a_Coll.gameObject.GetComponent<Friendly>();
            if (obj != null)
            {
                SawPlayer();
            }
        }
    }

    /// <summary>
    /// Decides whether the player is noticed and, on the first sighting, switches the enemy to
    /// chasing. With m_bSeeThroughObjects, any call counts as a sighting. Otherwise a raycast runs
    /// at most once per 0.25 s of accumulated call time, and only before chasing begins.
    /// </summary>
    public void SawPlayer()
    {
        bool bSee = false;

        if (m_bSeeThroughObjects)
        {
            bSee = true;
        }
        else
        {
            // The timer only advances when SawPlayer is called, by one frame's time per call.
            m_fRayCastTimer += Time.deltaTime;

            if (!m_bChasingPlayer && m_fRayCastTimer > m_fRayCastUpdateTime)
            {
                m_fRayCastTimer = 0.0f;
                if (m_PlayerRef != null && m_PlayerRef.collider != null)
                {
                    Vector3 vTowardsPlayer = m_PlayerRef.transform.position - transform.position;
                    Ray ray = new Ray(transform.position, vTowardsPlayer);

                    // All hits within 50 units toward the player are collected, and the nearest
                    // non-trigger one is taken as what is seen. The player counts as seen only if
                    // that nearest hit is the player's own collider, so a wall in between or a
                    // player beyond 50 units fails.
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

                    if (ClosestCollider == m_PlayerRef.collider)
                    {
                        bSee = true;
                    }
                }


                
            }
        }
        

        if (!m_bChasingPlayer && bSee)
        {
            // When leaving patrol or a cooldown ramp, the original speeds come back before the
            // chase starts.
            if (m_MoveSpeed != m_fOrigMoveSpeed || m_RotateSpeed != m_fOrigRotateSpeed)
            {
                m_MoveSpeed = m_fOrigMoveSpeed;
                m_RotateSpeed = m_fOrigRotateSpeed;
            }

            // The same Seek used for patrolling is retargeted to the player. Once m_bChasingPlayer
            // is set, nothing in this class clears it.
            SetSeekTarget(m_PlayerRef);
            m_bChasingPlayer = true;
        }
    }

    public bool IsDashing()
    {
        return m_bIsDashing;
    }

    // The enemy will patrol slowly between a set of points
    void UpdatePatrolling()
    {
        if (!m_bChasingPlayer)
        {
            Vector3 vPos = transform.position;
            vPos.y = 0;

            // A destroyed path node stalls the patrol at that index, because the enemy keeps
            // returning here without advancing.
            if (m_aPath[m_iCurrNode] == null)
                return;

            Vector3 vTarget = m_aPath[m_iCurrNode].transform.position;
            vTarget.y = 0;

            // Height is ignored, so nodes placed above or below the enemy still count as reached
            // within 1 unit.
            if (Vector3.Distance(vPos, vTarget) < m_MinArriveDist)
            {
                ++m_iCurrNode;
                // The index wraps to the start, so the concatenated loop repeats indefinitely.
                if (m_iCurrNode >= m_aPath.Count)
                    m_iCurrNode = 0;

                SetSeekTarget(m_aPath[m_iCurrNode].gameObject);
            }
        }
    }

    void UpdateSimple()
    {
        if (m_bChasingPlayer)
        {
            // A dash pushes along the direction fixed when it began, at m_ChargeMulti times the
            // normal force. When m_ChargeTime elapses, the cooldown restarts, which triggers the
            // speed ramp in Update.
            if (m_bCharging)
            {
                m_fChargeTimer += Time.deltaTime;
                rigidbody.AddForce(m_vChargeVector * m_MoveSpeed * m_ChargeMulti * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);

                if (m_fChargeTimer >= m_ChargeTime)
                {
                    m_bCharging = false;
                    m_fDashCoolDownTimer = 0;
                }
            }
            else
            {
                Vector3 vTownards = m_PlayerRef.transform.position - transform.position;
                m_BShapeRef.SetForwardPointClosestTo(vTownards);

                Vector3 vForward = m_BShapeRef.GetForwardPointVector();

                // yDiff is the signed angle in degrees between the shape's current facing and the
                // bearing to the player. atan2(-z, x) gives that bearing with zero along +x,
                // growing clockwise seen from above like Unity's yaw; for a player straight along
                // +z it is -90. A yaw of 350 with zero offset gives 350 + 90 = 440, which wraps to
                // 80.
                float yDiff = transform.rotation.eulerAngles.y + m_BShapeRef.GetYRotOffset();
                yDiff -= Mathf.Atan2(-(vTownards.z), vTownards.x) * 180 / Mathf.PI;

                // wrap to (-180, 180]
                while (yDiff <= -180)
                    yDiff += 360;

                // wrap to (-180, 180]
                while (yDiff > 180)
                    yDiff -= 360;

                // Within ±2 degrees the enemy thrusts forward, and it starts a dash if the
                // cooldown is over and the player is nearer than m_ChargeMinDist. Otherwise,
                // torque proportional to the angle turns it toward the player.
                if (yDiff < 2.0f && yDiff > -2.0f)
                {
                    rigidbody.AddForce(vForward * m_MoveSpeed * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);

                    if (m_fDashCoolDownTimer >= m_fDashCoolDown &&
                        Vector3.Distance(this.transform.position, m_PlayerRef.transform.position) < m_ChargeMinDist)
                    {
                        m_bCharging = true;
                        m_fChargeTimer = 0;
                        m_vChargeVector = vForward;
                    }
                }
                else
                {
                    rigidbody.AddTorque(new Vector3(0, -yDiff * m_RotateSpeed * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime, 0));
                }
            }

            
        }
    }

    void UpdateSeeking()
    {
        if (m_bChasingPlayer)
        {
            if (m_bCharging)
            {
                m_fChargeTimer += Time.deltaTime;
                rigidbody.AddForce(m_vChargeVector * m_MoveSpeed * m_ChargeMulti * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);

                if (m_fChargeTimer >= m_ChargeTime)
                {
                    m_bCharging = false;
                    m_fDashCoolDownTimer = 0;
                }
            }
            else
            {
                // Steering runs here because Update skips it while chasing. It is skipped during a
                // dash, so the charge force acts alone.
                base.Update();

                Vector3 vTownards = m_PlayerRef.transform.position - transform.position;
                m_BShapeRef.SetForwardPointClosestTo(vTownards);

                Vector3 vForward = m_BShapeRef.GetForwardPointVector();

                float yDiff = transform.rotation.eulerAngles.y + m_BShapeRef.GetYRotOffset();
                yDiff -= Mathf.Atan2(-(vTownards.z), vTownards.x) * 180 / Mathf.PI;

                // wrap to (-180, 180]
                while (yDiff <= -180)
                    yDiff += 360;

                // wrap to (-180, 180]
                while (yDiff > 180)
                    yDiff -= 360;

                // A dash needs all three conditions: cooldown over, player within m_ChargeMinDist,
                // and facing within ±2 degrees, using the same yDiff as UpdateSimple.
                if (m_fDashCoolDownTimer >= m_fDashCoolDown &&
                    Vector3.Distance(this.transform.position, m_PlayerRef.transform.position) < m_ChargeMinDist &&
                    yDiff < 2.0f && yDiff > -2.0f)
                {
                    m_bCharging = true;
                    m_fChargeTimer = 0;
                    m_vChargeVector = m_BShapeRef.GetForwardPointVector();
                }
            }
        }

    }

    /// <summary>
    /// Reuses the single Seek behaviour and adds one only if none exists, so patrol and chase share
    /// one target slot.
    /// </summary>
    private void SetSeekTarget(Vector3 a_vTarget)
    {
        Seek seekBehaviour = (Seek)GetSteeringBehaviour(typeof(Seek));
        if (seekBehaviour == null)
        {
            AddSteeringBehaviour(new Seek(a_vTarget, m_RotateSpeed, m_MoveSpeed, m_BShapeRef));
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
}
