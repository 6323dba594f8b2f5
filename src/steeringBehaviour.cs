/*
 * Steering behaviours that each return a vector from CalculateForce, using m_Boid's position and
 * m_Weight from the ISteeringBehaviour base. The two separation behaviours average push-away
 * vectors from nearby members of the enemy or friendly container. FollowLeader turns toward a
 * point ahead of its target and scales its output down near that point. Seek turns toward its
 * target and also moves the BreakableShape's forward point. Every behaviour except Seek draws its
 * result as a green debug line.
 */
using UnityEngine;

public class EnemySeparation : ISteeringBehaviour
{
    public float m_TestRange = 2.0f;
    public EnemySeparation(float a_Range, float a_Weight)
    {
        m_TestRange = a_Range;
        m_Weight = a_Weight;
    }

    public override Vector3 CalculateForce()
    {
        Vector3 tOutput = Vector3.zero;

        int iCount = 0;
        // GetAllEnemy removes destroyed entries before copying the list.
        GameObject[] allList = EnemyContainer.Instance.GetAllEnemy();

        //Check for all in sight
        foreach (GameObject friend in allList)
        {
            // Inactive enemies add nothing and do not count toward the average.
            if (!(friend.active))
            {
                // is not alive, do not seek this enemy
                continue;
            }
            Vector3 dist = m_Boid.transform.position - friend.transform.position;
            float inRadius = 3.5f;
            float outRadius = 4.5f;
            // Between 3.5 and 4.5 units the term has length 3.5 + (d − 3.5)/1, which equals d;
            // e.g. 4.0 at 4.0 units.
            if (dist.magnitude <= outRadius && dist.magnitude > inRadius)
            {
                float tMag = dist.magnitude - inRadius;
                tMag /= (outRadius - inRadius);
                tOutput += dist.normalized * inRadius + dist.normalized * tMag;

                ++iCount;
            }
            else if (dist.magnitude <= inRadius)
            {
                // Within 3.5 units the raw offset is added, so the push is shorter for closer
                // neighbours.
                tOutput += dist;

                ++iCount;
            }
        }
        if (iCount > 0)
        {
            // The push is averaged over contributing neighbours, and stays zero when none are in
            // range.
            tOutput *= (1.0f / iCount);
        }

        Debug.DrawLine(m_Boid.transform.position, m_Boid.transform.position + tOutput, Color.green);

        return tOutput;
    }
}
public class FollowLeader : ISteeringBehaviour
{
    public Vector3 m_vTarget = Vector3.zero;
    public GameObject m_oTarget;
    public float m_TurningSpeed;
    private BreakableShape m_BShapeRef;
    public float m_fSlowdownRadius = 15.0f;
    public float m_fArriveRadius = 7.5f;
    
    public FollowLeader(Vector3 a_Target, float a_TurningSpeed, BreakableShape a_BShape)
    {
        m_vTarget = a_Target;
        m_oTarget = null;
        m_TurningSpeed = a_TurningSpeed;
        m_BShapeRef = a_BShape;
    }

    public FollowLeader(GameObject a_oTarget, float a_TurningSpeed, BreakableShape a_BShape)
    {
        m_vTarget = Vector3.zero;
        m_oTarget = a_oTarget;
        m_TurningSpeed = a_TurningSpeed;
        m_BShapeRef = a_BShape;
    }

    public override Vector3 CalculateForce()
    {
        Vector3 tOutput = Vector3.zero;
        Vector3 tDesired;

        if (m_oTarget == null)
        {
            tDesired = m_vTarget - m_Boid.transform.position;
        }
        else
        {
            tDesired = m_oTarget.transform.position - m_Boid.transform.position;

			// Below is the line to change for the running behind leader, put him in 1*m_fArriveRadius, 0 for your normal follow
            tDesired += m_oTarget.GetComponent<BreakableShape>().GetForwardPointVector()*1*m_fArriveRadius;
        }
        // Flattening to the horizontal plane keeps height differences from steering.
        tDesired.y = 0;
        Vector3 boidForward = tDesired.normalized;

        // This blends forward + (desired − forward) × m_TurningSpeed: with 0 the heading stays on
        // the current forward, and with 1 it points straight at the goal.
        boidForward -= m_BShapeRef.GetForwardPointVector();
        boidForward *= m_TurningSpeed;

        boidForward = m_BShapeRef.GetForwardPointVector() + boidForward;
        boidForward.Normalize();

        tOutput = boidForward;

        Vector3 dist = tDesired;
        float tMag = 1.0f;
        // The scale is 1 beyond 15 units, linear between 7.5 and 15 (11.25 gives 0.5), and 0
        // inside 7.5.
        if (dist.magnitude <= m_fSlowdownRadius && dist.magnitude > m_fArriveRadius)
        {
			tMag = dist.magnitude - m_fArriveRadius;
			tMag /= m_fSlowdownRadius - m_fArriveRadius;
        }
        else if (dist.magnitude < m_fArriveRadius)
        {
            tMag = 0.0f;
        }

        tOutput *= tMag;

        Debug.DrawLine(m_Boid.transform.position, m_Boid.transform.position + tOutput, Color.green);

        return tOutput;
    }
}
public class FriendlySeperation : ISteeringBehaviour
{
    public float m_TestRange = 2.0f;
    public FriendlySeperation(float a_Range, float a_Weight)
    {
        m_TestRange = a_Range;
        m_Weight = a_Weight;
    }

    public override Vector3 CalculateForce()
    {
        Vector3 tOutput = Vector3.zero;

        int iCount = 0;
        GameObject[] allList = FriendlyContainer.Instance.GetAllFriendly();

        //Check for all in sight
        foreach (GameObject friend in allList)
        {
            Vector3 dist = m_Boid.transform.position - friend.transform.position;
            float inRadius = 1.5f;
            float outRadius = 4.5f;
            // Between 1.5 and 4.5 units the extra term falls off as (1 − (d − 1.5)/3)²; e.g. at
            // 3.0 units it is 0.25, giving length 1.75, and at 4.5 it is 0.
            if (dist.magnitude <= outRadius && dist.magnitude > inRadius)
            {
                float tMag = dist.magnitude - inRadius;
                tMag /= (outRadius - inRadius);
                tMag *= -1;
                tMag ++;
                tMag *= tMag;
                tOutput += dist.normalized * inRadius + dist.normalized * tMag;

                ++iCount;
            }
            else if (dist.magnitude <= inRadius)
            {
                // Within 1.5 units the raw offset is added instead.
                tOutput += dist;

                ++iCount;
            }
        }
        if (iCount > 0)
        {
            tOutput *= (1.0f / iCount);
        }

        Debug.DrawLine(m_Boid.transform.position, m_Boid.transform.position + tOutput, Color.green);

        return tOutput;
    }
}
public class Seek : ISteeringBehaviour
{
    public Vector3 m_vTarget = Vector3.zero;
    public GameObject m_oTarget;
    public float m_Speed;
    public float m_TurningSpeed;
    private BreakableShape m_BShapeRef;

    public Seek(Vector3 a_Target, float a_TurningSpeed, float a_Speed, BreakableShape a_BShape)
    {
        m_vTarget = a_Target;
        m_oTarget = null;
        m_TurningSpeed = a_TurningSpeed;
        m_Speed = a_Speed;
        m_BShapeRef = a_BShape;
    }

    public Seek(GameObject a_oTarget, float a_TurningSpeed, float a_Speed, BreakableShape a_BShape)
    {
        m_vTarget = Vector3.zero;
        m_oTarget = a_oTarget;
        m_TurningSpeed = a_TurningSpeed;
        m_Speed = a_Speed;
        m_BShapeRef = a_BShape;
    }

    public void SetTarget(Vector3 a_vTarget)
    {
        m_vTarget = a_vTarget;
    }

    /// <summary>
    /// A set object target takes precedence over m_vTarget; passing null switches back to the
    /// vector target.
    /// </summary>
    public void SetTarget(GameObject a_oTarget)
    {
        m_oTarget = a_oTarget;
    }

    public override Vector3 CalculateForce()
    {
        Vector3 tOutput = Vector3.zero;
        Vector3 tDesired;

        if (m_oTarget == null)
        {
            tDesired = m_vTarget - m_Boid.transform.position;
        }
        else
        {
            tDesired = m_oTarget.transform.position - m_Boid.transform.position;
        }
        tDesired.y = 0;
        tDesired.Normalize();

        // Get direction closest to
        m_BShapeRef.SetForwardPointClosestTo(tDesired);

        // This is the same blend as FollowLeader, against the forward point just chosen, and the
        // normalized result has unit length unless the blend cancels to zero.
        tDesired -= m_BShapeRef.GetForwardPointVector();
        tDesired *= m_TurningSpeed;

        Vector3 boidForward = tDesired + m_BShapeRef.GetForwardPointVector();
        boidForward.Normalize();

        tOutput = boidForward;

        return tOutput;
    }
}
