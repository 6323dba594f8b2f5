using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-wide registry of enemy objects; the Instance getter creates a host object on first use if
/// none exists in the scene.
/// </summary>
public class EnemyContainer : MonoBehaviour
{
    private static EnemyContainer m_Instance = null;  // this will contain our singleton pointer.
	private List<GameObject> m_aEnemy;

    public static EnemyContainer Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("EnemyContainer").AddComponent<EnemyContainer>();
            }
            return m_Instance;
        }
    }
    
    /// <summary>
    ///  convention is to do things that are self related in the Awake function.
    /// </summary>
	private void Awake()
	{
        m_Instance = this;

		m_aEnemy = new List<GameObject>();
	}

    // Use this for initialization
    private void Start()
    {
        
    }
    
    public void AddEnemy(GameObject a_Object)
    {
        m_aEnemy.Add(a_Object);
    }

	public GameObject[] GetAllEnemy()
	{
		// Destroyed objects compare equal to null in Unity, so they are pruned before a snapshot
		// array is handed out.
		RemoveAllNull();
		
		return m_aEnemy.ToArray();
	}
	
	/// <summary>
	/// Walks the list in place, only advancing the index when nothing was removed, so adjacent
	/// destroyed objects are all dropped.
	/// </summary>
	private void RemoveAllNull()
	{
		int i = 0;
		while (i < m_aEnemy.Count)
		{
			if (m_aEnemy[i] == null)
			{
				m_aEnemy.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}
}
