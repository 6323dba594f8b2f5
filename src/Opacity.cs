/*
 * Queues analytics events and player feedback from anywhere in the game and posts them as web
 * forms to a fixed server. A single persistent instance, created on first use of Instance, runs a
 * coroutine that wakes every five seconds. On each cycle it opens a session if none is active,
 * then drains the feedback queue and the event queue. An item leaves its queue only after a post
 * without a transport error, so failed items are retried on the next cycle. The user ID returned
 * by the server is kept in PlayerPrefs and sent back when later sessions start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Opacity : MonoBehaviour 
{
	
	/// <summary>
	/// Filled by callers and passed to SubmitFeedback. The email is sent to the user endpoint
	/// before the text and measures are posted.
	/// </summary>
	public class FeedbackData
	{
		public string m_Email = string.Empty;
		public string m_Text = string.Empty;
		public Dictionary<string, float> m_Measures = new Dictionary<string, float>();
	}
	
	/// <summary>
	/// The time comes from GetSessionTime when the event is submitted, not when it is posted.
	/// </summary>
	private struct EventData
	{
		public string m_EventName;
		public float m_SessionTime;
		public Dictionary<string, float> m_Measures;
	}
	

	public const string m_Domain 					= "http://opacity.studio.example/";
	public const string m_FeedbackPath 				= "resonance/feedback/submit/";
	public const string m_FeedbackURL 				= m_Domain + m_FeedbackPath;
	public const string m_UserEmailPath 			= "resonance/user/setemail/";
	public const string m_UserEmailURL 				= m_Domain + m_UserEmailPath;
	public const string m_UserSystemInfoPath		= "resonance/user/setsysteminfo/";
	public const string m_UserSystemInfoURL			= m_Domain + m_UserSystemInfoPath;
	public const string m_EventSubmitPath 			= "resonance/event/submit/";
	public const string m_EventSubmitURL 			= m_Domain + m_EventSubmitPath;
	public const string m_InitSessionPath 			= "resonance/session/init/";
	public const string m_InitSessionURL 			= m_Domain + m_InitSessionPath;
	/// <summary>
	/// Seconds between upload cycles in OpacityUpdate.
	/// </summary>
	public const float 	m_UpdateFreq				= 5f;
	
	private const string	m_UserIDKey				= "OpacityUserID";
	
	private static        Opacity 				m_Instance 			= null;

	public static Opacity Instance
	{
		get
		{
			if( m_Instance == null )
			{
				// AddComponent runs Awake at once, which registers the new component as m_Instance
				// and starts the upload loop.
				m_Instance = new GameObject("Opacity").AddComponent<Opacity>();
			}
			
			return m_Instance;
		}
	}

	private bool 					m_SessionActive 			= false;
	
	/// <summary>
	/// Sent as user_id until a stored ID is loaded from PlayerPrefs or the server assigns one.
	/// </summary>
	private string 					m_UserID					= "-1";
	private int						m_GameID					= -1; 
	private string					m_Version					= "NotSet";
	
	private string					m_CurrentLevel 				= string.Empty;
	private string 					m_SessionID 				= string.Empty;
	
	private List<FeedbackData> 		m_FeedbackStack 			= null;
	private List<EventData>			m_EventStack				= null;

	private float			m_LastTSSU		        = 0; 
	private float			m_Delta			        = 0;
	private float			m_SessionTimer	        = 0;

	#region Unity callback functions
	
	private void Awake() 
	{
		// A second copy destroys its whole GameObject and returns here, so only one upload loop
		// ever runs.
		if( m_Instance != null && m_Instance != this ) 
		{
			Destroy( this.gameObject );
			return;
		} 
		else 
		{
			m_Instance = this;
		}
		
		// DontDestroyOnLoad works on root objects, so the object is detached first. After that it
		// survives scene loads together with its queues.
		this.transform.parent = null;
		DontDestroyOnLoad( m_Instance.gameObject );
		
		m_GameID 			= OpacityConstants.Instance.GetGameID();
		m_Version			= OpacityConstants.Instance.GetVersionName();
		
		m_FeedbackStack 	= new List<FeedbackData>();
		m_EventStack		= new List<EventData>();
		
		InitTimer();
		
		StartCoroutine( OpacityUpdate() );
	}
	
	#endregion
	
	#region public methods
	
	public static void SetLevelName( string a_LevelName )
	{
		Instance.m_CurrentLevel = a_LevelName;
	}
	
	public static void SubmitFeedback( FeedbackData a_Feedback )
	{
		Instance.m_FeedbackStack.Add( a_Feedback );
	}
	
	public static void SubmitEvent( string a_EventName, Dictionary<string, float> a_Measures )
	{
		EventData e = new EventData();
		e.m_EventName 	= a_EventName;
		e.m_Measures  	= a_Measures;
		e.m_SessionTime = Instance.GetSessionTime();
		
		Instance.m_EventStack.Add(e);
	}
	
	/// <summary>
	/// Uses the event name as the only measure key. For example, SubmitEvent("LevelStart", 0) posts
	/// the field measure_LevelStart=0.
	/// </summary>
	public static void SubmitEvent( string a_EventName, float a_SingleMeasure )
	{
		Dictionary<string, float> measures = new Dictionary<string, float>();
		measures.Add(a_EventName, a_SingleMeasure);
		SubmitEvent( a_EventName, measures );
	}
	
	#endregion
	
	#region private methods

	private IEnumerator OpacityUpdate()
	{
		while(true)
		{
			if( !m_SessionActive )
			{
				// A session is retried on every cycle until InitSession succeeds. Nothing is
				// posted in the meantime, so the queues keep growing.
				yield return StartCoroutine( InitOpacity() );
			}

			if( m_SessionActive )
			{
				yield return StartCoroutine( PostFeedbackList() );
				yield return StartCoroutine( PostEventStack() );
			}
			
			yield return new WaitForSeconds(m_UpdateFreq);
		}
	}
	
	private IEnumerator PostEventStack()
	{
		if( m_EventStack == null || m_EventStack.Count == 0 )
			yield break;
		
		// Walks the list backwards so that RemoveAt(i) only shifts entries that were already
		// visited.
		for( int i = m_EventStack.Count - 1; i >= 0; i-- )
		{
			EventData data = m_EventStack[i];
			
			IEnumerator e = PostEvent( data );
			// Steps the inner coroutine by hand and passes each yielded WWW up to Unity, so Unity
			// waits for the request. The last yielded value is kept and read as the success flag.
			while( e.MoveNext() )
			    yield return e.Current;
			bool bSuccess = ( bool )e.Current;
			
			if( bSuccess )
			    m_EventStack.RemoveAt(i);
		}
	}
	
	private IEnumerator PostFeedbackList()
	{
		if( m_FeedbackStack == null || m_FeedbackStack.Count == 0 )
			yield break;
		
		for( int i = m_FeedbackStack.Count - 1; i >= 0; i-- )
		{
			FeedbackData feedback = m_FeedbackStack[i];
			
			// Sends the item's email before each feedback post. A null email skips that request.
			yield return StartCoroutine( SetUserEmail( feedback.m_Email ) );
			
			IEnumerator e = PostFeedback( feedback.m_Text, feedback.m_Measures );
			while( e.MoveNext() )
			    yield return e.Current;
			bool bSuccess = ( bool )e.Current;
			
			if( bSuccess )
			    m_FeedbackStack.RemoveAt(i);
		}
	}
	
	private IEnumerator PostEvent( EventData a_Event )
	{
		if( !m_SessionActive )
		    yield return false;
		
		WWWForm form = new WWWForm();
		
		form.AddField("event_name", a_Event.m_EventName);
		form.AddField("session_id", m_SessionID);
		form.AddField("level_name", m_CurrentLevel);
		form.AddField("session_time",	a_Event.m_SessionTime.ToString() );
		
		if( a_Event.m_Measures != null )
		{
			foreach( KeyValuePair<string, float> keyval in a_Event.m_Measures )
			{
				form.AddField("measure_" + keyval.Key, keyval.Value.ToString() );
			}
		}
		
		WWW post = new WWW( m_EventSubmitURL, form );
		yield return post;
		
		if( post.error != null )
		{
			Debug.LogWarning( "Event post error: " + post.error );
			yield return false;
		}
		else
		{
			yield return true;
		}
	}
	
	private IEnumerator PostFeedback( string a_Text, Dictionary<string, float> a_Measures )
	{
		if( !m_SessionActive )
		    yield return false;
		
		WWWForm form = new WWWForm();
		
		form.AddField("session_id",		m_SessionID);
		form.AddField("level_name",		m_CurrentLevel);
		form.AddField("text", 			a_Text);
		
		foreach( KeyValuePair<string, float> keyval in a_Measures )
		{
			form.AddField("measure_" + keyval.Key, keyval.Value.ToString() );
		}
		
		WWW post = new WWW( m_FeedbackURL, form );
		yield return post;
		
		if( post.error != null )
		{
			Debug.LogWarning( "Feedback post error: " + post.error );
			yield return false;
		}
		else
		{
			yield return true;
		}
	}
	
	private IEnumerator InitOpacity()
	{
		// When no ID is stored, the default "-1" is sent, and the server's reply sets a new ID.
		if( PlayerPrefs.HasKey( m_UserIDKey ) )
		{
			m_UserID = PlayerPrefs.GetString( m_UserIDKey );
		}

		yield return StartCoroutine( InitSession() );
		
		if( m_SessionActive )
		{
			Debug.Log( "Opacity. UserID: " + m_UserID + " SessionID: " + m_SessionID );
		}
		
	}
	
	private IEnumerator InitSession()
	{
		WWWForm form = new WWWForm();
		form.AddField("game_id",	m_GameID);
		form.AddField("version_name", m_Version);
		form.AddField("user_id",	m_UserID);
		
		WWW post = new WWW( m_InitSessionURL, form );
		yield return post;
		
		if( post.error != null )
		{
			Debug.LogWarning( "Init session error: " + post.error );
			yield break;
		}
		
		// The reply must hold a user ID and a session ID separated by a colon. For example,
		// "12:34" gives user "12" and session "34". Extra parts are ignored, and a reply without a
		// colon leaves the session inactive.
		string[] sReturn = post.text.Split(':');
		
		if( sReturn.Length >= 2 )
		{
			SetUserID( sReturn[0] );
			// System info is sent under the new user ID before the session is marked active.
			yield return StartCoroutine( UpdateUserSystemInfo() );
			m_SessionID = sReturn[1];
			m_SessionActive = true;
		}
	}
	
	private IEnumerator SetUserEmail( string a_Email )
	{
		if( !m_SessionActive || a_Email == null ) 
			yield break;
		
		WWWForm form = new WWWForm();
		form.AddField("user_id",	m_UserID);
		form.AddField("email",		a_Email);
		
		WWW post = new WWW( m_UserEmailURL, form );
		yield return post;
		
		if( post.error != null )
		{
			Debug.LogWarning( "User system info error: " + post.error );
			yield break;
		}
	}
	
	private IEnumerator UpdateUserSystemInfo()
	{
		if( m_UserID == null || m_UserID == string.Empty ) 
		    yield break;
		
		WWWForm form = new WWWForm();
		form.AddField("user_id",		m_UserID);
		form.AddField("device_model",	SystemInfo.deviceModel);
		form.AddField("device_type",	SystemInfo.deviceType.ToString());
		form.AddField("os",				SystemInfo.operatingSystem);
		form.AddField("cpu_count",		SystemInfo.processorCount);
		form.AddField("cpu_type",		SystemInfo.processorType);
		form.AddField("gpu_name",		SystemInfo.graphicsDeviceName);
		form.AddField("gpu_vendor",		SystemInfo.graphicsDeviceVendor);
		form.AddField("gpu_shader_level",	SystemInfo.graphicsShaderLevel);
		form.AddField("gpu_mem",		SystemInfo.graphicsMemorySize);
		form.AddField("ram",			SystemInfo.systemMemorySize);
		form.AddField("res",			(Screen.currentResolution.width).ToString() + "x" + (Screen.currentResolution.height).ToString());
		
		WWW post = new WWW( m_UserSystemInfoURL, form );
		yield return post;
		
		if( post.error != null )
		{
			Debug.LogWarning( "User system info error: " + post.error );
			yield break;
		}
	}

	private void InitTimer()
	{
		m_LastTSSU		= Time.realtimeSinceStartup;
		m_Delta			= 0;
		m_SessionTimer	= 0;
	}

	private float GetSessionTime()
	{
		// Adds the real time elapsed since the previous call or since InitTimer. The total
		// therefore keeps counting while Time.timeScale is 0.
		m_Delta = Time.realtimeSinceStartup - m_LastTSSU;
		m_LastTSSU = Time.realtimeSinceStartup;
		             m_SessionTimer += m_Delta;
		
		return m_SessionTimer;
	}
	
	private void SetUserID( string a_UserID )
	{
		m_UserID = a_UserID;
		// Stored so that the next launch's InitOpacity sends the same ID.
		PlayerPrefs.SetString( m_UserIDKey, m_UserID );
	}
	
	#endregion
}
