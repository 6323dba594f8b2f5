/*
 * Base for a steering force acting on one boid. Subclasses compute the force, and callers read a
 * weight that defaults to 1.
 */
using UnityEngine;

public abstract class ISteeringBehaviour {
	
	protected float m_Weight = 1f;
	protected GameObject m_Boid;

	public abstract Vector3 CalculateForce();

	public void SetBoid(GameObject a_Boid)
	{
		m_Boid = a_Boid;
	}

	public float GetWeight()
	{
		return this.m_Weight;
	}
	
}
