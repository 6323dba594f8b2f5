/*
 * Tracks the Enemy components whose colliders are inside this trigger, so Friendly can pick attack
 * targets. Each enter adds an entry and each exit removes one, so an enemy entering twice is
 * listed twice. GetEnemies first drops entries whose objects were destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendlyAttackTrigger : MonoBehaviour
{
    private List<Enemy> m_EnemiesInside;

	// Use this for initialization
	void Awake()
	{
        m_EnemiesInside = new List<Enemy>();
	}

    void OnTriggerEnter(Collider a_Other)
    {
        Enemy obj = a_Other.gameObject.GetComponent<Enemy>();

        if (obj != null)
            m_EnemiesInside.Add(obj);
    }

    void OnTriggerExit(Collider a_Other)
    {
        Enemy obj = a_Other.gameObject.GetComponent<Enemy>();

        if (obj != null)
            m_EnemiesInside.Remove(obj);
    }
	
	// Update is called once per frame
	void Update()
	{

	}

    public List<Enemy> GetEnemies()
    {
        RemoveAllNull();

        return m_EnemiesInside;
    }

    private void RemoveAllNull()
    {
        // Indices are collected first so that the list is not changed while it is scanned.
        List<int> iRemove = new List<int>();
        for (int i = 0; i < m_EnemiesInside.Count; ++i)
        {
            if (m_EnemiesInside[i] == null || m_EnemiesInside[i].gameObject == null)
                iRemove.Add(i);
        }

        // Remove from the back so earlier indices stay valid
        iRemove.Reverse();

        foreach (int i in iRemove)
        {
            if (i < m_EnemiesInside.Count)
                m_EnemiesInside.RemoveAt(i);
        }
    }
}
