using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sums weighted steering forces into a unit direction on the XZ plane, pushes along it, and
/// torques toward it.
/// </summary>
public class BoidEntity : MonoBehaviour {

    // Attributes
    public float m_MoveSpeed = 100.0f;      // Speed at which steering force is applied
    public float m_RotateSpeed = 5.0f;      // Speed at which we rotate towards movement direction
    // Behaviours
    List<ISteeringBehaviour> m_aSteeringBehaviours;

    protected BreakableShape m_BShapeRef;

    //-----------------------------------------------------------------------------
    // Public
    //-----------------------------------------------------------------------------

    // Use this for initialization
    protected void Start () 
    {
        // Create list of all our behaviours
        m_aSteeringBehaviours = new List<ISteeringBehaviour>();

        m_BShapeRef = GetComponent<BreakableShape>();

        if (m_BShapeRef == null)
        {
            Debug.LogError(gameObject.name + " Boid could not find attached BreakableShape.");
        }

        // Make sure BShape is facing the correct direction
        m_BShapeRef.SetForwardPoint(0);
	}
	
	protected void Update () 
    {
        // Used to store our final force calculation
        Vector3 f = Vector3.zero;

        // Go through all our steering behaviours and calculate their force
        foreach (ISteeringBehaviour behaviour in m_aSteeringBehaviours)
        {
            // Weights only matter relative to each other, since the sum is normalized below.
            f += behaviour.CalculateForce() * behaviour.GetWeight();
        }

        // Ignore forces on the Y axis
        f.y = 0;

        // Normalize
        f.Normalize();
        
        // Apply the move speed
        rigidbody.AddForce(f * m_MoveSpeed * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime);

    
        // When the forces cancel or none exist, Normalize leaves zero, so there is no push and no
        // turning.
        if (f != Vector3.zero)// We are moving
        {
            // Look at our direction of force
            Vector3 lookAtPos = f;

            // The shape's offset aligns its drawn front with the transform's yaw before it is
            // compared to the heading.
            float diff = transform.rotation.eulerAngles.y + m_BShapeRef.GetYRotOffset();

            // Calculate our angle differenc
            diff -= Mathf.Atan2(-lookAtPos.z, lookAtPos.x) * 180 / Mathf.PI;
            // Wraps into (-180, 180] so the torque takes the short way. For example, 270 becomes
            // -90.
            while (diff <= -180) { diff += 360; }
            while (diff > 180) { diff -= 360; }

            // Rotate us
            rigidbody.AddTorque(new Vector3(0,  -diff * m_RotateSpeed * PlayerMovementScript.m_sfMoveAdjust * Time.deltaTime, 0));
        }
	}

    // Adds one copy of a SteeringBehaviour the that specified type to steering forces.
    public void AddSteeringBehaviour(ISteeringBehaviour a_Behaviour)
    {
        // Make sure a steering behaviour of this type does not aleady exist
        if (GetSteeringBehaviour(a_Behaviour.GetType()) == null)
        {
            // Each behaviour is tied to one boid, and only one instance per exact runtime type is
            // kept. A subclass counts as a different type.
            a_Behaviour.SetBoid(gameObject);
            m_aSteeringBehaviours.Add(a_Behaviour);
        }
    }

    // Returns the SteeringBehaviour of the specified type
    public ISteeringBehaviour GetSteeringBehaviour(System.Type a_Type)
    {
        foreach(ISteeringBehaviour behaviour in m_aSteeringBehaviours)
        {
            if (behaviour.GetType() == a_Type)
            {
                return behaviour;
            }
        }

        return null;
    }

    // Removes the SteeringBehaviour of the specified type
    public void RemoveBehaviour(System.Type a_Type)
    {
        foreach (ISteeringBehaviour behaviour in m_aSteeringBehaviours)
        {
            if (behaviour.GetType() == a_Type)
            {
                // Returning right after Remove is required, since continuing a foreach over a
                // modified List throws.
                m_aSteeringBehaviours.Remove(behaviour);
                return;
            }
        }
    }


}
