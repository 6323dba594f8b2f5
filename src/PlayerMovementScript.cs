using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMovementScript : MonoBehaviour
{
	public LayerMask collidesWith = 1 << 8; //Collision mask
	public float       m_MoveSpeed            = 50.0f;
	public float       m_RotateSpeed          = 0.1f;
	public float       m_KeyboardRotateSpeed  = 1.0f;
	public bool        m_NewControls          = false;
	public AudioClip   sprintSound;
    public static float m_sfMoveAdjust = 50.0f;
	
	//Upon starting the game...
	private void Start()
	{
		m_BreakableShape = GetComponent<BreakableShape>(); //Get the breakable shape
		m_BreakableShape.SetForwardPoint( 0 ); //Set it's forward point to 0
		source = GetComponent<AudioSource>();
		FriendlyContainer.Instance.AddFriendly(gameObject);
	}
	
	private void Update()
	{
		if (m_NewControls == false){
		if(Pause.Instance.WasJustUnpaused()){
			m_bInDash = false;
		}
		if( !m_bInDash && !Pause.Instance.IsPaused()){
			// Operator precedence groups this as (Dash && !m_bInDash) || LeftClick || RightClick,
			// so holding either mouse button also starts a dash.
			if(Input.GetButton("Dash") && m_bInDash == false || Input.GetButton("LeftClick") || Input.GetButton("RightClick"))
			{
				// Strictly greater than the 0.75 s cooldown; m_DashTimer keeps counting while not
				// dashing, so the cooldown runs from the start of the last dash.
				if(m_DashTimer > m_DashCD){
					m_DashTimer = 0.0f;
					m_bInDash = true;
					m_vDashVector = GetDashVector();
					if(sprintSound != null){
					source.clip = sprintSound;
					source.volume = 0.15f;
					source.Play();}
					// Only for a plain forward or mouse-aimed dash is the body snapped to face the
					// dash direction; sideways, backward and right-click dashes keep the current
					// facing.
					if(Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") >= 0 && !Input.GetButton("RightClick")){
						float currAngle = m_BreakableShape.GetYRotOffset();
						// Same angle formula as GetRotateAngle, so the snapped facing matches what
						// mouse rotation would produce for that direction.
						currAngle -= Mathf.Atan2(-m_vDashVector.z, m_vDashVector.x) * 180.0f/Mathf.PI;
						// Wraps into (-180, 180]; for example -200 becomes 160.
						while(currAngle <= -180)
						{
							currAngle += (360);
						}
						while(currAngle > 180)
						{
							currAngle -= (360);
						}
						transform.rotation = Quaternion.Euler(new Vector3(90.0f, -currAngle, 0.0f)); 
					}
				}
			}
		}
		if(m_bInDash)
		{
			// The dash force is scaled by Time.deltaTime, so 17000 per second is spread over
			// frames rather than applied per frame.
			rigidbody.AddForce(m_vDashVector * m_DashSpeed * Time.deltaTime);
			m_DashTimer += Time.deltaTime;
			// The timer was reset to 0 when the dash began, so a dash lasts about 0.385 s before
			// normal movement resumes.
			if(m_DashTimer >= m_DashLength)
				m_bInDash = false;
		}
		else
		{
			m_DashTimer +=Time.deltaTime; 
			// Invincibility granted by SetInvinThisDash lasts only until the first frame out of
			// the dash.
			m_bDashInvin = false;
			//Point forward points left and right
			UpdateFacingPoint();
			
			//Only rotate outside of paused state
			if( !Pause.Instance.IsPaused() && Time.timeScale > 0.9f)
			transform.rotation = Quaternion.Euler( new Vector3( 90, -GetRotateAngle(), 0 ) ); //Rotate to where the user's mouse is
			
			//Move forward/rotate horizontal speed is adjusted by time, so it won't be too fast when time is slowed down/stopped
			float moveY = 0.0f;
			float moveX = 0.0f;
			if(Input.GetAxis("Vertical") > 0 || Input.GetButton("LeftClick")){
				moveY ++;
			}
			if(Input.GetAxis("Vertical") < 0 || Input.GetButton("RightClick")){
				moveY += -1;
			}
			moveX = Input.GetAxis("Horizontal");
			// For the first 0.75 s after a dash starts, movement (and rotation in GetRotateAngle)
			// is cut to 60 percent.
			if(m_DashTimer < m_DashCD) //while in dash cooldown
			{
				moveY = moveY * m_DashCDPenalty;//decrease speed
				moveX = moveX * m_DashCDPenalty;
			}
			rigidbody.AddForce( m_BreakableShape.GetForwardPointVector() * moveY * m_MoveSpeed * m_sfMoveAdjust * Time.deltaTime ); //Move in the direction that the body is facing
			Vector3 strafeVector = m_BreakableShape.GetForwardPointVector();//Strafe
			if(Input.GetKeyDown(KeyCode.A) ||
			   Input.GetKeyDown(KeyCode.D))
			{
				m_strafeReverseTimer = 0.0f;
			}
			else if(moveX == 0){
				m_strafeReverseTimer += Time.deltaTime;
			}
			// Rotates the facing vector 90 degrees in the XZ plane, using y as scratch: (x, 0, z)
			// becomes (z, 0, -x).
			strafeVector.y = -strafeVector.x;
			strafeVector.x = strafeVector.z;
			strafeVector.z = strafeVector.y;
			strafeVector.y = 0.0f;
			// isReversed is never set true in this class, so the flip below depends on outside
			// changes.
			if(isReversed == true)
			{
				strafeVector *= -1;
			}
			rigidbody.AddForce( strafeVector * moveX * m_MoveSpeed  * m_sfMoveAdjust * Time.deltaTime ); //Move sideways relative to the facing direction
		}
		}
		else{
			NewControls();
		}
	}
	
	private void OnCollisionStay()
	{
	}
	
	public bool IsDashing()
	{
		return m_bInDash;
	}
	
	/// <summary>
	/// Has an effect only during a dash; the flag is cleared again once the dash ends.
	/// </summary>
	public void SetInvinThisDash()
	{
		if(m_bInDash)
			m_bDashInvin = true;
	}
	
	public bool IsInvin()
	{
		return m_bDashInvin;
	}
	
	private void UpdateFacingPoint()
	{
		if( Input.GetButtonDown( "ChangePointLeft" ) || Input.GetAxis( "Mouse ScrollWheel" ) < 0 ) //Change facing point right
		{
			m_BreakableShape.ChangeForwardPointRight();
		}
		
		if( Input.GetButtonDown( "ChangePointRight" ) || Input.GetAxis( "Mouse ScrollWheel" ) > 0 ) //Change facing point left
		{
			m_BreakableShape.ChangeForwardPointLeft();
		}
	}
	
	//Get the angle to rotate the character
	protected float GetRotateAngle()
	{
		//Get a vector from the player on the screen to the mouse
		Vector2  mouseLocation  = Input.mousePosition;
		Vector3  mouseTmpVector = new Vector3( mouseLocation.x, mouseLocation.y, 0);
		Vector3  playerLocation = Camera.main.WorldToScreenPoint( transform.position );
		Vector3  mouseVector    = mouseTmpVector - playerLocation;
		// Screen y maps to world z, since the camera looks down onto the XZ plane.
		mouseVector.z = mouseVector.y;
		mouseVector.y = 0;
		mouseVector.Normalize();
		
		//Convert vector into point
		float newRotate = m_BreakableShape.GetYRotOffset();
		// With the mouse straight right of the player (1, 0, 0), Atan2 gives 0, so the angle is
		// just the shape's Y offset.
		newRotate -= Mathf.Atan2( -mouseVector.z, mouseVector.x ) * 180.0f/Mathf.PI; //Get angle between two points and normalize it
		
		//Keep angles normalized
		while( newRotate <= -180 ) { newRotate += 360; }
		while( newRotate >  180  ) { newRotate -= 360; }
		
		//If the player prevously rotated more right and is rotating left, change the angle difference
		m_Difference = newRotate - m_PreviousAngle;
		while(m_Difference > 180)
		{ m_Difference -= 360; }
		while(m_Difference <= -180)
		{ m_Difference += 360; }
		
		float tmpRotSpeed = m_RotateSpeed;
		if(m_DashTimer < m_DashCD)
		{
			tmpRotSpeed = tmpRotSpeed*m_DashCDPenalty;
		}
		// Clamps the turn to tmpRotSpeed degrees per call, so rotation speed depends on frame
		// rate; at 0.1 and 60 fps that is 6 degrees per second.
		if( m_Difference > tmpRotSpeed )
		{
			newRotate = m_PreviousAngle + tmpRotSpeed;
		}
		else if( m_Difference < -tmpRotSpeed )
		{
			newRotate = m_PreviousAngle - tmpRotSpeed;
		}
		m_PreviousAngle = newRotate;
		
		return newRotate;
	}
	
	Vector3 GetDashVector()
	{
		Vector3 dashVec = Vector3.zero;
		//Get a vector from the player on the screen to the mouse
		Vector2  mouseLocation  = Input.mousePosition;
		Vector3  mouseTmpVector = new Vector3( mouseLocation.x, mouseLocation.y, 0);
		Vector3  playerLocation = Camera.main.WorldToScreenPoint( transform.position );
		Vector3  mouseVector    = mouseTmpVector - playerLocation;
		mouseVector.z = mouseVector.y;
		mouseVector.y = 0;
		mouseVector.Normalize();
		// With no movement keys the dash follows the mouse, or goes directly away from it on
		// right-click; otherwise keys steer it relative to the mouse direction.
		if(Input.GetAxis("Vertical") == 0 && Input.GetAxis("Horizontal") == 0){
			dashVec = mouseVector;
			if(Input.GetButton("RightClick")){
				dashVec = -mouseVector;
			}
		}
		else
		{
			if(Input.GetAxis("Vertical") != 0){
				dashVec += Input.GetAxis("Vertical")*mouseVector;	
			}
			Vector3 rightVector = mouseVector;
			rightVector.y = -rightVector.x;
			rightVector.x = rightVector.z;
			rightVector.z = rightVector.y;
			rightVector.y = 0.0f;
			if(Input.GetAxis("Horizontal") != 0){
				dashVec += Input.GetAxis("Horizontal")*rightVector;
			}
		}
		// Normalized so diagonal input does not dash farther; a zero vector (mouse on the player)
		// stays zero.
		return dashVec.normalized;
	}
	
	void NewControls()
	{
		if(m_bDashEnabled){
			if(Input.GetButtonDown("Dash") && !m_bInDash)
			{
				Debug.Log("Dash attempt");
				if(m_DashTimer > m_DashCD){
					m_DashTimer = 0.0f;
					m_bInDash = true;
				}
			}
		}
		if(m_bInDash)
		{
			m_vMovement.x = 1;
			// In this scheme a dash always goes along the current forward point, not toward the
			// mouse.
			rigidbody.AddForce(m_BreakableShape.GetForwardPointVector() * m_vMovement.x * m_DashSpeed * Time.deltaTime);
			m_DashTimer += Time.deltaTime;
			if(m_DashTimer >= m_DashLength)
				m_bInDash = false;
		}
		else
		{
			m_DashTimer +=Time.deltaTime;
			
			transform.rotation = Quaternion.Euler( new Vector3( 90, -getRotateAngle(), 0 ) ); //Rotate to where the user's mouse is
			// Assigning a Vector2 sets z to 0 through the implicit conversion, clearing the last
			// frame's input.
			m_vMovement = Vector2.zero;
			if(Input.GetAxis("Vertical") > 0 || Input.GetButton("LeftClick")){
				m_vMovement.z ++;
			}
			if(Input.GetAxis("Vertical") < 0 || Input.GetButton("RightClick")){
				m_vMovement.z += -1;
			}
			// LeftClick adds to both axes, so a mouse button moves diagonally in this scheme.
			if(Input.GetAxis("Horizontal") > 0 || Input.GetButton("LeftClick")){
				m_vMovement.x ++;
			}
			if(Input.GetAxis("Horizontal") < 0 || Input.GetButton("RightClick")){
				m_vMovement.x += -1;
			}
			m_vMovement.Normalize();
			Debug.Log("Move vector is:" + m_vMovement);
			// Unlike the default scheme there is no m_sfMoveAdjust factor, so the same m_MoveSpeed
			// gives much less force.
			rigidbody.AddForce( m_vMovement  * m_MoveSpeed * Time.deltaTime ); //Move in the direction of the input
			
		}
	}
	
	//Get the angle to rotate the character
	protected float getRotateAngle()
	{
		//Get a vector from the player on the screen to the mouse
		Vector2  mouseLocation  = Input.mousePosition;
		Vector3  mouseTmpVector = new Vector3( mouseLocation.x, mouseLocation.y, 0);
		Vector3  playerLocation = Camera.main.WorldToScreenPoint( transform.position );
		Vector3  mouseVector    = mouseTmpVector - playerLocation;
		mouseVector.z = mouseVector.y;
		mouseVector.y = 0;
		mouseVector.Normalize();
		
		//Convert vector into point
		float newRotate = m_BreakableShape.GetYRotOffset();
		newRotate -= Mathf.Atan2( -mouseVector.z, mouseVector.x ) * 180.0f/Mathf.PI; //Get angle between two points and normalize it
		
		//Keep angles normalized
		while( newRotate <= -180 ) { newRotate += 360; }
		while( newRotate >  180  ) { newRotate -= 360; }
		
		//If the player prevously rotated more right and is rotating left, change the angle difference
		m_Difference = newRotate - m_PreviousAngle;
		while(m_Difference > 180)
		{ m_Difference -= 360; }
		while(m_Difference <= -180)
		{ m_Difference += 360; }
		
		if( m_Difference > m_RotateSpeed )
		{
			newRotate = m_PreviousAngle + m_RotateSpeed;
		}
		else if( m_Difference < -m_RotateSpeed )
		{
			newRotate = m_PreviousAngle - m_RotateSpeed;
		}
		m_PreviousAngle = newRotate;
		
		return newRotate;
	}
	private BreakableShape m_BreakableShape;
	private float m_PreviousAngle;
	private float m_Difference;
	
	private bool m_bInDash = false;
	private float m_DashTimer;
	private bool m_bDashInvin;
	private float m_strafeReverseTimer = 0.0f;
	private bool isReversed = false;
	float m_DashLength = 0.385f;
	float m_DashSpeed = 17000.0f;
	/// <summary>
	/// At 0.75 s the cooldown is about twice the 0.385 s dash length, leaving roughly 0.37 s of
	/// penalty after each dash.
	/// </summary>
	float m_DashCD = 0.75f;
	private AudioSource source;
	public float m_DashCDPenalty = 0.6f;
	
	private Vector3 m_vDashVector = Vector3.zero;
	public float m_strafeFlipDelay = 0.2f;
	
	Vector3 m_vMovement = Vector3.zero;
	public bool m_bDashEnabled = true;
}
