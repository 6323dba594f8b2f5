using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of friendly objects, mirroring EnemyContainer; destroyed entries are pruned lazily on
/// read.
/// </summary>
public class FriendlyContainer : MonoBehaviour
{
	private static FriendlyContainer m_Instance = null;  // this will contain our singleton pointer.
	private List<GameObject> m_aFriendly;
	
	public static FriendlyContainer Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("FriendlyContainer").AddComponent<FriendlyContainer>();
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

		m_aFriendly = new List<GameObject>();
	}
	
	// Use this for initialization
	private void Start()
	{
		
	}
	
	public void AddFriendly(GameObject a_Object)
	{
		m_aFriendly.Add(a_Object);
	}

	public GameObject[] GetAllFriendly()
	{
		RemoveAllNull();
		
		return m_aFriendly.ToArray();
	}
	
	/// <summary>
	/// Index only advances on a kept entry, so consecutive destroyed objects are all removed.
	/// </summary>
	private void RemoveAllNull()
	{
		int i = 0;
		while (i < m_aFriendly.Count)
		{
			if (m_aFriendly[i] == null)
			{
				m_aFriendly.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}
}
