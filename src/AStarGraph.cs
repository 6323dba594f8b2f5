/*
 * Finds paths over the Node objects in the scene with A*. A lazily created singleton collects
 * every Node, and GetPath snaps both end points to their nearest Node. It then resets the cost and
 * back-pointer fields stored on the Nodes themselves, searches along each Node's links, and walks
 * the back-pointers from goal to start. Because search state lives on shared Node fields,
 * ResetNodeCosts must run before every search.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AStarGraph : MonoBehaviour {
	
	private static AStarGraph m_Instance = null;
	
	public static AStarGraph Instance {
		get {
			//If there is no instance, create one.
			if(m_Instance == null) {
				// Reading Instance before any AStarGraph exists creates one on a new GameObject;
				// its Start has not run yet, so GetPath falls back to scanning nodes itself.
				m_Instance = new GameObject("AStarGraph").AddComponent<AStarGraph>();
			}
			return m_Instance;	
		}
	}
	
	private Node[] m_aNodes;
	// Use this for initialization
	void Start () {
		m_Instance = this;
		GetSceneNodes();
	}
	
	//Calls the FindPath function, cleans up path for output, and has backup plan for no path.
	public List<Node> GetPath(Vector3 a_From, Vector3 a_To){
		
		//Backup plan
		if(m_aNodes == null){
			GetSceneNodes();
		}
		if(m_aNodes.Length <= 0){
			Debug.Log("No nodes in scene.");
			return null;
		}
		
		//Get closest nodes
		Node startNode = GetClosestNode(a_From);
		Node goalNode = GetClosestNode(a_To);
		
		//reset node costs
		ResetNodeCosts();
		
		//Calculate Path with A*
		List<Node> openList = new List<Node>();
		List<Node> closedList = new List<Node>();
		Node current;
		Node neighbor;
		float cost;
		
		openList.Add(startNode);
		
		// Each pass picks the open node with the lowest travel cost plus straight-line distance to
		// the goal by a linear scan (ties keep the earlier node), closes it and relaxes its links;
		// the loop runs until the open list empties rather than stopping at the goal.
		while(openList.Count != 0){
			
			current = openList[0];
			float lowestCost = current.m_fTravelCost + GetHeuristic(current, goalNode);
			for(int j = 0; j < openList.Count; j++){
				float heuristic = GetHeuristic(openList[j], goalNode);
				float checkForLower = openList[j].m_fTravelCost + heuristic;
				if(checkForLower < lowestCost){
					current = openList[j];
					lowestCost = checkForLower;
				}
			}
			
			closedList.Add(current);
			openList.Remove(current);
			
			for(int i = 0; i < current.m_Links.Count; i++){
				Link iLink = current.m_Links[i];
				
				neighbor = iLink.m_To;
				cost = current.m_fTravelCost + iLink.GetCost();
				
				if(!openList.Contains(neighbor) && !closedList.Contains(neighbor)){
					openList.Add (neighbor);
					neighbor.m_fTravelCost = cost;
					neighbor.m_PreviousNode = current;
				}
				else if(cost < neighbor.m_fTravelCost){
					if(!closedList.Contains(neighbor)){
						neighbor.m_fTravelCost = cost;
						neighbor.m_PreviousNode = current;
					}
				}
			}
		}
		
		// The goal's back-pointer is null if the goal was never reached, and also when start and
		// goal are the same node, since the reset cleared it; both cases return null.
		Node pathNode = goalNode.m_PreviousNode;
		
		//Backup Plan
		if(pathNode == null){
			//No path was made from link references.
			return null;
		}
		
		List<Node> aPath = new List<Node>();
		// The list is built goal first, following back-pointers until the start or a node without
		// a predecessor, then handed to FlashFunctions.ReverseList.
		aPath.Add(goalNode);
		while(pathNode != startNode && pathNode.m_PreviousNode != null){
			aPath.Add(pathNode);
			pathNode = pathNode.m_PreviousNode;
		}
		aPath.Add(startNode);
		aPath = FlashFunctions.ReverseList(aPath);
		return aPath;
	}
	
	public Node GetClosestNode(Vector3 a_Position){
		if(m_aNodes.Length <= 0){
			Debug.Log("No nodes in scene.");
			return null;
		}
		
		Node closestNode = m_aNodes[0];
		// Squared distance keeps the same ordering as distance without a square root; ties keep
		// the node earlier in the array.
		float closestNodeDistance = Vector3.SqrMagnitude(closestNode.transform.position - a_Position);
		for(int i = 0; i < m_aNodes.Length; i++){
			Node iNode = m_aNodes[i];
			float iNodeDistance = Vector3.SqrMagnitude(iNode.transform.position - a_Position);
			if(iNodeDistance < closestNodeDistance){
				closestNodeDistance = iNodeDistance;
				closestNode = iNode;
			}
		}
		
		return closestNode;
	}
	
	void ResetNodeCosts(){
		for(int i = 0; i < m_aNodes.Length; i++){
			m_aNodes[i].m_fTravelCost = 0.0f;
			m_aNodes[i].m_PreviousNode = null;
		}
	}
	
	void GetSceneNodes(){
		// Only nodes present at call time are collected; nodes added later are missed until this
		// runs again.
		System.Object[] noObjects = GameObject.FindObjectsOfType(typeof(Node));
		m_aNodes = new Node[noObjects.Length];
		
		for (int i = 0; i < noObjects.Length; i++){
			m_aNodes[i] = (Node)noObjects[i];
		}
	}
	
	float GetHeuristic(Node a_Start, Node a_Goal) {
		// For a node at (0,0,0) and a goal at (3,4,0) this gives 5, while Link.GetCost for that
		// same edge gives 25.
		return (Vector3.Magnitude(a_Start.transform.position - a_Goal.transform.position));
	}
}
