/*
 * A directed edge between two Nodes whose cost is their squared distance, e.g. 25 for (0,0,0) to
 * (3,4,0).
 */
using UnityEngine;
using System;

[System.Serializable]
public class Link {
	
	public Node m_To;
	public Node m_From;
	
	public Link (){
		
	}
	
	public float GetCost() {
		return Vector3.SqrMagnitude(m_From.transform.position - m_To.transform.position);
	}
}
