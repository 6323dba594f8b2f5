using UnityEngine;

public class Commentary : MonoBehaviour {
    
  
#region Singleton set up

    public bool m_bEnabled = false;

    private static Commentary m_Instance = null;
    public static Commentary Instance
    {
        //If an object is being requested but none exists, create one and use that
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("Commentary").AddComponent<Commentary>();
            }

            return m_Instance;
        }

    }
    /// <summary>
    /// An instance placed in the scene replaces any instance made earlier by the getter.
    /// </summary>
    void Awake()
    {
        m_Instance = this;
    }

#endregion

	// Use this for initialization
	void Start ()
    {

        // Keeps the toggle across scene loads.
        DontDestroyOnLoad(this);

	}
	

    public bool IsEnabled()
    {
        return m_bEnabled;
    }

    public void SetEnabled(bool a_bEnabled)
    {
        m_bEnabled = a_bEnabled;
    }

   

}
