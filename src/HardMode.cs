using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent hard-mode flag plus the point list of the player's shape, kept across scene loads.
/// </summary>
public class HardMode : MonoBehaviour
{
	private bool m_bEnabled;
	private static HardMode m_Instance = null;  // this will contain our singleton pointer.

	private List<Vector2> m_SavedPoints;
	public static HardMode Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("HardMode").AddComponent<HardMode>();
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
	}

    // Use this for initialization
    private void Start()
    {
        // Keeps this object alive across level loads so the flag and saved points survive.
        DontDestroyOnLoad(this);
    }
    
    public List<Vector2> GetPoints()
    {
    	return m_SavedPoints;
    }
    
    public void SetPoints(List<Vector2> a_Points)
    {
    	// Stores the caller's list reference as is, so later changes to that list show here.
    	m_SavedPoints = a_Points;
    }
    
    public bool IsEnabled()
    {
    	return m_bEnabled;
    }
    
    public void SetEnabled(bool a_Enabled)
    {
    	m_bEnabled = a_Enabled;
    }
}
