/*
 * Every m_cfShakeTime seconds Update calls Shake, which sets a jitter amplitude; Update then
 * nudges x and z randomly each frame until a coroutine clears the amplitude and restores the
 * position saved in Start.
 */
using UnityEngine;
using System.Collections;

public class ShakeObject : MonoBehaviour {
    
    private Vector3 m_vOrigPos = Vector3.zero;
    private float m_fTimer = 0;
    private const float m_cfShakeTime = 1; // seconds between shakes
    private float m_fShakeCounter = 0; // how much shaking
    
	// Use this for initialization
	void Start () {
        m_vOrigPos = transform.position;
		
	}
	
	// Update is called once per frame
	void Update () {
        m_fTimer += Time.deltaTime;
        if(m_fTimer >= m_cfShakeTime)
        {
            Shake(0.03f, 0.3f);
            m_fTimer = 0;
        }
        if(m_fShakeCounter > 0)
        {
            // Gives an offset in [-a, a]; with 0.03, at most 0.03 per axis per frame.
            float fShakeX = Random.value * m_fShakeCounter * 2 - m_fShakeCounter;
            float fShakeZ = Random.value * m_fShakeCounter * 2 - m_fShakeCounter;

            // Offsets add onto the current position, so it drifts until reset.
            Vector3 vNewPos = transform.position;
            vNewPos.x += fShakeX;
            vNewPos.z += fShakeZ;
            transform.position = vNewPos;
        }
	}

    public void Shake(float a_fAmount, float a_fDuration)
    {
        m_fShakeCounter = a_fAmount;
        StartCoroutine(CRshake(a_fDuration));
    }

    IEnumerator CRshake(float a_fDuration)
    {
        yield return new WaitForSeconds(a_fDuration);
        m_fShakeCounter = 0;
        transform.position = m_vOrigPos;
    }
}
