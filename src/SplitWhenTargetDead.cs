using UnityEngine;

public class SplitWhenTargetDead : MonoBehaviour {

	public GameObject m_Target;

	private BreakableShape m_BreakableShape;

	// Use this for initialization
	void Start () {
	
		m_BreakableShape = GetComponent<BreakableShape>();
	}
	
	// Update is called once per frame
	void Update () {
	
		// A destroyed Target compares equal to null, so the shape splits at its own position in a
		// random direction on every such frame.
		if (m_Target == null && m_BreakableShape != null)
		{
			m_BreakableShape.Split(transform.position, Random.onUnitSphere);
		}
	}
}
