/*
 * Queues a narration when an object tagged Player enters this trigger, once by default or on every
 * entry when m_triggerMultipleTimes is set.
 */
using UnityEngine;

public class tempNarrationTrigger : MonoBehaviour {

	
	public Narration m_Narration;
	public bool m_triggerMultipleTimes;
	
	private bool m_hasTriggered;
	
	
	void OnTriggerEnter(Collider a_Other){
		if(a_Other.tag == "Player" && !m_hasTriggered){
			
			if(!m_triggerMultipleTimes)
				m_hasTriggered = true;
			
			if(m_Narration != null)
			NarrationManager.Instance.Append(m_Narration);
			else 
				Debug.Log("Blank narration object attached to narrationTrigger, please fix");
		}
	}
}
