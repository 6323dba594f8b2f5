/*
 * Makes a shape's core pulse on a repeating double beat. Start stores the initial scale, changes
 * the period randomly by up to ±20% and picks a random start delay of 0 to 0.5 s, so nearby cores
 * fall out of step. Update waits out that delay and then calls Beat each frame.
 */
using UnityEngine;

public class Core : MonoBehaviour {

    Vector3 m_InitialScale;
    public float m_CoreBeatPeriod = 1.0f;
    public float m_CoreBeatTimer;
    public Vector3 m_ExtraExpansion;

    float m_fInitialDelay;
    float m_fDelayTimer;
    bool m_bDelay;

	void Start ()
    {
        m_InitialScale.x = transform.localScale.x;
        m_InitialScale.y = transform.localScale.y;
        m_InitialScale.z = transform.localScale.z;

        m_CoreBeatTimer = 0.0f;

        m_CoreBeatPeriod += Random.Range(-0.2f * m_CoreBeatPeriod, 0.2f * m_CoreBeatPeriod);
        m_ExtraExpansion = new Vector3(0.2f, 0.2f, 0.2f);
        m_fInitialDelay = Random.Range(0.0f, 0.5f);
        m_fDelayTimer = 0.0f;
        m_bDelay = true;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (m_bDelay)
        {
            m_fDelayTimer += Time.deltaTime;
            if (m_fDelayTimer >= m_fInitialDelay)
                m_bDelay = false;
        }
        else
        {
            Beat();
        }
	}


    /// <summary>
    /// The cycle works in fractions of the period. From 0 to 1/3 the core rests. From 1/3 to 1/2 it
    /// grows to the full extra size, and from 1/2 to 2/3 it shrinks back. From 2/3 to 3/4 it grows
    /// to two-thirds of the extra, and from 3/4 to 5/6 it shrinks again. After that it rests.
    /// Example: with a period of 1 at t = 0.5, the scale is the initial scale plus 0.2 on each
    /// axis.
    /// </summary>
    void Beat()
    {
        m_CoreBeatTimer += Time.deltaTime;
        if (m_CoreBeatTimer >= m_CoreBeatPeriod)
        {
            transform.localScale = m_InitialScale;
            m_CoreBeatTimer = 0.0f;
        }
        else if (m_CoreBeatTimer <= m_CoreBeatPeriod / 3.0f)
        {

        }
        else if (m_CoreBeatTimer <= m_CoreBeatPeriod / 2.0f)
        {
            transform.localScale = m_InitialScale + m_ExtraExpansion * (m_CoreBeatTimer - m_CoreBeatPeriod / 3.0f) / (m_CoreBeatPeriod / 2.0f - m_CoreBeatPeriod / 3.0f);
        }
        else if (m_CoreBeatTimer <= 2 * m_CoreBeatPeriod / 3.0f)
        {
            transform.localScale = m_InitialScale + m_ExtraExpansion * (1.0f - (m_CoreBeatTimer - m_CoreBeatPeriod / 2.0f) / (2 * m_CoreBeatPeriod / 3.0f - m_CoreBeatPeriod / 2.0f));
        }
        else if (m_CoreBeatTimer <= 3 * m_CoreBeatPeriod / 4.0f)
        {
            transform.localScale = m_InitialScale + m_ExtraExpansion * (2.0f / 3.0f  * ((m_CoreBeatTimer - 2 * m_CoreBeatPeriod / 3.0f) / (3 * m_CoreBeatPeriod / 4.0f - 2 * m_CoreBeatPeriod / 3.0f)));
        }
        else  if (m_CoreBeatTimer <= 5 * m_CoreBeatPeriod / 6.0f)
        {
            transform.localScale = m_InitialScale + m_ExtraExpansion * (2.0f / 3.0f - 2.0f / 3.0f * ((m_CoreBeatTimer - 3 * m_CoreBeatPeriod / 4.0f) / (5 * m_CoreBeatPeriod / 6.0f - 3 * m_CoreBeatPeriod / 4.0f)));
        }
        else
        {
            transform.localScale = m_InitialScale;
        }

    }
}
