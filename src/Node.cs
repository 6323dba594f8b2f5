/*
 * A waypoint for AStarGraph that holds its outgoing links and the search fields AStarGraph
 * overwrites. Because it runs in edit mode, it names itself from a shared static counter on Start
 * and redraws its links as debug lines every Update.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class Node : MonoBehaviour {
	
	//For AStar
	public float m_fTravelCost;
	public Node m_PreviousNode;
	
	
	//For Node Linker
	[SerializeField]
	public List<Link> m_Links;
	
	private static int m_iNumNodes = 0;
    
	public void Start() {		
		if(m_iNumNodes < 0){
			m_iNumNodes = 0;
		}
		// The counter drops on each OnDestroy, so a new node takes one above the current count,
		// e.g. "Node 3" when the counter stands at 2.
		m_iNumNodes += 1;
		gameObject.name = "Node " + m_iNumNodes.ToString();
		
		DrawLinks();
	}
	
	void Update(){
		
		DrawLinks();
		
	}
	
	void OnDestroy(){
		m_iNumNodes --;
	}
	
	public void AddLink(Node a_Node){
		
		// Links are one-way and unique by target; linking both directions needs AddLink on each
		// node.
		for(int i = 0; i < m_Links.Count; i++){
			if(m_Links[i].m_To == a_Node){
				Debug.Log(gameObject.name.ToString() + " already has link to " + a_Node.name.ToString() + ".");
				return;
			}
		}
		
		Link newLink = new Link();
			newLink.m_From = this;
			newLink.m_To = a_Node;
		m_Links.Add(newLink);
		DrawLinks();
	}
	
	public void ClearLinkTo(Node a_Node){
		for(int i = 0; i < m_Links.Count; i++){
			if(m_Links[i].m_To == a_Node){
				m_Links.Remove(m_Links[i]);
			}
		}
	}
	
	public void ClearAllLinks(){
		for(int i = 0; i < m_Links.Count; i++){
			if(m_Links[i] != null){
				// Each target removes its link back to this node before this node's own list is
				// emptied.
				m_Links[i].m_To.ClearLinkTo(this);
			}
		}
		
		m_Links.Clear();
	}
	
	private void DrawLinks() {
		// Debug.DrawLine draws for a single frame here, hence the call from every Update.
		if(Application.isEditor){
			for(int i = 0; i < m_Links.Count; i++){
				if(m_Links[i].m_From != null && m_Links[i].m_To != null)
				Debug.DrawLine(m_Links[i].m_From.transform.position, m_Links[i].m_To.transform.position);
			}
		}
	}
}
