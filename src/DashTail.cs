using UnityEngine;

/// <summary>
/// Spawns a trail when dashing starts and leaves it behind to fade out when dashing stops.
/// </summary>
public class DashTail : MonoBehaviour {

    // Variables
    public GameObject m_TrailPrefab;

    private PlayerMovementScript m_PMovement;
    private Enemy m_Enemy;
    private Friendly m_Friendly;
    /// <summary>
    /// Holds the last seen dash state and starts false, so a dash already active on the first frame
    /// still spawns a trail.
    /// </summary>
    private bool m_bDashChanged = false;    // Used to cache if our Dashing has changed

    private GameObject m_Trail;
    
    void Start()
    {
        // Grab our controllers
        m_PMovement = GetComponent<PlayerMovementScript>();
        m_Enemy = GetComponent<Enemy>();
        m_Friendly = GetComponent<Friendly>();
    }

	// Update is called once per frame
    void Update()
    {
        // Grab our dashing state
        bool bDashIsDashing = false;

        // Only the first controller found is read, checked in the order player, enemy, friendly.
        if (m_PMovement != null)
        {
            bDashIsDashing = m_PMovement.IsDashing();
        }
        else if (m_Enemy != null)
        {
            bDashIsDashing = m_Enemy.IsDashing();
        }
        else if (m_Friendly != null)
        {
            bDashIsDashing = m_Friendly.IsDashing();
        }

        // check if our dash has changed
        if (m_bDashChanged != bDashIsDashing)
        {
            m_bDashChanged = bDashIsDashing;

            // If we are starting dash create the effect
            if (bDashIsDashing)
            {
                m_Trail = (GameObject)Instantiate(m_TrailPrefab);  
                // The trail is placed before parenting so it sits at the owner's centre.
                m_Trail.transform.position = transform.position;
                m_Trail.transform.parent = transform;
            }
            else //Otherwise start removal delay
            {
                // Detaching lets the trail stay where it is while the owner moves on. The prefab
                // needs a DestroyDelay.
                m_Trail.transform.parent = null;
                m_Trail.GetComponent<DestroyDelay>().StartDelay(1.0f);
            }
        }
    }
}
