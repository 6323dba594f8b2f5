using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUIText))]
public class SubtitleManager : MonoBehaviour {
	private static SubtitleManager m_Instance = null;  // this will contain our singleton pointer.
	public static SubtitleManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("SubtitleManager").AddComponent<SubtitleManager>();
			}
			return m_Instance;
		}
	}
	
	private float m_fTimer;
	
	private SubtitleSet m_Set;
	private int m_iCurrSub;
	
	/// <summary>
	/// The copies sit 2 pixels left, right, above and below the 5-pixel base offset.
	/// </summary>
	private const float m_cfOffsetScale = 2.0f;
	private List<GUIText> offsetTexts = new List<GUIText>();
	
	private void Awake()
	{
		m_Instance = this;

		// Text for subtitles outlined

		transform.position      = new Vector3(0.5f, 0.0f, 0.0f);
		guiText.alignment       = TextAlignment.Center;
		guiText.anchor          = TextAnchor.LowerCenter;
		guiText.pixelOffset     = new Vector2(0.0f, 5.0f);
		guiText.fontSize        = 20;

		for (int i = 0; i != 4; ++i) 
		{
			GUIText mOffsetText = new GameObject("offsetText").AddComponent<GUIText>();
			mOffsetText.transform.parent = transform;
			mOffsetText.transform.position = new Vector3(0.5f, 0.0f, -0.1f);
			mOffsetText.material.color = Color.black;
			mOffsetText.alignment = TextAlignment.Center;
			mOffsetText.anchor = TextAnchor.LowerCenter;
			mOffsetText.fontSize = 20;

			if (i == 0)
			{
				mOffsetText.pixelOffset = new Vector2(m_cfOffsetScale, 5.0f);
			}
			else if (i == 1)
			{
				mOffsetText.pixelOffset = new Vector2(-m_cfOffsetScale, 5.0f);
			}
			else if (i == 2)
			{
				mOffsetText.pixelOffset = new Vector2(0.0f, 5.0f + m_cfOffsetScale);
			}
			else if (i == 3)
			{
				mOffsetText.pixelOffset = new Vector2(0.0f, 5.0f - m_cfOffsetScale);
			}

			offsetTexts.Add(mOffsetText);
		}
	}
	
	private void Update()
	{
		// Time.deltaTime follows Time.timeScale, so this timer stops when timeScale is 0.
		m_fTimer += Time.deltaTime;
		// The empty-text test comes first, so once the index is past the last line m_Subs is not
		// read; a line whose Text is empty also halts the sequence at that line.
		if ((guiText.text != string.Empty) && (m_Set != null) && m_fTimer >= m_Set.m_Subs[m_iCurrSub].TimeOnScreen)
		{
			ActivateNextMessage();
		}
	}
	
	void setText(string s)
	{
		guiText.text = s;
		foreach (GUIText gui in offsetTexts)
		{
			gui.text = s;
		}
	}
	
	public void Play(SubtitleSet a_Set)
	{
		m_Set = a_Set;
        m_iCurrSub = -1;
        m_fTimer = 0.0f;
        ActivateNextMessage();
	}
	
	private void ActivateNextMessage()
	{
		++m_iCurrSub;

		m_fTimer = 0.0f;
        // Past the end the text is cleared and the index stays at Length, which Update's
        // empty-text test depends on.
        if (m_iCurrSub >= m_Set.m_Subs.Length)
        {
            setText(string.Empty);
            return;
        }
        setText(m_Set.m_Subs[m_iCurrSub].Text);
	}
}
