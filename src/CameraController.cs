using UnityEngine;

/// <summary>
/// Follows a target on XZ at a fixed height, clamped to bounds, and can smoothly change the
/// orthographic size.
/// </summary>
public class CameraController : MonoBehaviour {

    public Transform m_Target;
    public float m_Smoothing = 0.4f;
	public float camera_y=20;

    public float m_MinXPos;
    public float m_MaxXPos;
    public float m_MinZPos;
    public float m_MaxZPos;

    private Vector3 m_TargetPos;
    private Vector3 m_SmoothPos;

    private bool m_bZooming = false;
    private float m_fZoomGoal;
    private float m_fZoomSmoothTime;
    private float m_fZoomVel;

	// Use this for initialization
	void Start () 
    {
        // Look for the player if we haven't given a target
        if (m_Target == null)
        {
            // This throws if no object is tagged Player.
            m_Target = GameObject.FindGameObjectWithTag("Player").transform;
        }

        // Move camera to target
        m_SmoothPos = m_Target.position;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Are we Zooming?
        if (m_bZooming)
        {
            UpdateZoom();
        }

        // Save target position
        if (m_Target != null)
        {
            // Update only samples the target. Smoothing and clamping run in FixedUpdate, so the
            // step is per physics tick.
            m_TargetPos = m_Target.position;
        }
	}

    // Update called after physics calculated
    void FixedUpdate()
    {
        // Check for min/max values
        if (m_TargetPos.x <= m_MinXPos)
        {
            m_TargetPos.x = m_MinXPos;
        }

        if (m_TargetPos.x >= m_MaxXPos)
        {
            m_TargetPos.x = m_MaxXPos;
        }

        if (m_TargetPos.z <= m_MinZPos)
        {
            m_TargetPos.z = m_MinZPos;
        }

        if (m_TargetPos.z >= m_MaxZPos)
        {
            m_TargetPos.z = m_MaxZPos;
        }

        // Calc new position
        Vector3 po = m_TargetPos - m_SmoothPos;

        // Update position based off of smoothing
        if (m_Smoothing < 1.0f && m_Smoothing >= 0.0f)
        {
            // Moves a fixed fraction of the remaining gap each tick. With 0.4 and a 10 unit gap it
            // moves 4, then 3.6. A value outside [0, 1) jumps straight to the target.
            float fDist = po.magnitude;
            fDist *= m_Smoothing;

            po.Normalize();
            po *= fDist;
        }

        m_SmoothPos = new Vector3(m_SmoothPos.x + po.x, m_SmoothPos.y, m_SmoothPos.z + po.z);
		// Height never follows the target. It is always camera_y.
		m_SmoothPos.y = camera_y;
        transform.position = m_SmoothPos;
    }

    // Zooms camera in/out
    public void Zoom(float a_fZoomSize, float a_fSmoothTime)
    {
        // Make sure we have a camera to zoom
        if (camera != null)
        {
            // Save values we'll need for zoom update later
            m_bZooming = true;
            // This only sets the goal; UpdateZoom does the easing each frame. orthographicSize
            // only affects orthographic cameras.
            m_fZoomGoal = a_fZoomSize;
            m_fZoomSmoothTime = a_fSmoothTime;
        }
    }

    // Does smooth damp for Zoom
    private void UpdateZoom()
    {
        // Make sure we have a camera to zoom
        if (camera != null)
        {
            float fSize = camera.orthographicSize;

            fSize = Mathf.SmoothDamp(fSize, m_fZoomGoal, ref m_fZoomVel, m_fZoomSmoothTime);

            camera.orthographicSize = fSize;

            // Stops within 0.1 of the goal and keeps the damped value rather than snapping to it.
            if (Mathf.Abs(fSize - m_fZoomGoal) < 0.1f)
            {
                m_bZooming = false;
            }
        }
    }
}
