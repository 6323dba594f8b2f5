using UnityEngine;

/// <summary>
/// Holds the running score and reads and writes the high score in PlayerPrefs.
/// </summary>
[RequireComponent(typeof (GUIText))]
public class Score : MonoBehaviour
{
	private static Score m_Instance = null;  // this will contain our singleton pointer.
	private int m_iScore;
    private const string m_sHighScore = "HighScore";

	public static Score Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("Score").AddComponent<Score>();
			}
			return m_Instance;
		}
	}

	private void Awake()
	{
		m_Instance = this;
	}
	// Use this for initialization
	private void Start()
	{
		// Offset the GUI text vertically from the screen height based on text size
        guiText.pixelOffset = new Vector2(guiText.pixelOffset.x, Screen.height - guiText.fontSize - guiText.pixelOffset.y);
		// Score text is shown only in the arena scene.
		if (Application.loadedLevelName == LevelProgression.Instance.arenaLevel)
		{
			guiText.text = "Score: " + m_iScore.ToString();
		}
	}

	// Update is called once per frame
	private void Update()
	{
	
	}
    public int GetHighScore()
    {
        // Returns 0 when no high score has been stored.
        return PlayerPrefs.GetInt(m_sHighScore);
    }
    public void SetHighScore(int a_iScore)
    {
        // Overwrites unconditionally; callers compare against GetHighScore first if only higher
        // scores should stick.
        PlayerPrefs.SetInt(m_sHighScore, a_iScore);
    }

	public int GetScore()
	{
		return m_iScore;
	}

	public void IncreaseScore(int a_iScore)
	{
		m_iScore += a_iScore;

		if (Application.loadedLevelName == LevelProgression.Instance.arenaLevel)
			guiText.text = "Score: " + m_iScore.ToString();
	}
}
