using UnityEngine;

/// <summary>
/// Scene-held references to shared prefabs, assigned in the Inspector on the placed instance.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    private static PrefabManager m_Instance = null;  // this will contain our singleton pointer.
    public static PrefabManager Instance {
        get {
            // The scene's manager is found even before its own Awake has run.
            if (m_Instance == null)
                m_Instance = (PrefabManager)FindObjectOfType(typeof(PrefabManager));
            if (m_Instance == null)
                m_Instance = new GameObject("PrefabManager").AddComponent<PrefabManager>();
            return m_Instance;
        }
    }

    public GameObject m_BreakableShape;
    public GameObject m_ShapeCore;
    public GameObject m_Friendly;

	// Use this for initialization
	private void Awake()
    {
        m_Instance = this;
	}
	
    public void OnApplicationQuit()
    {
        // Cleared on quit so the lazy getter does not build a new object during shutdown.
        m_Instance = null;
    }
}
