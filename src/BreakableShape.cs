/*
 * Makes a 2D polygon shape break in two when it collides with another breakable shape while either
 * one is dashing. OnCollisionEnter picks which of the two shapes breaks, and Split uses two
 * raycasts along the other body's velocity to find where the cut crosses this shape's outline.
 * Split only sorts the vertices into two lists and sets the pending flags; the next Update builds
 * the pieces. If the shape has a core, the core's half stays on this object and the other half is
 * spawned. If the core is hit, or there is no core, both halves are spawned and this object is
 * destroyed. Update also keeps the core facing the forward point and fades plain shapes toward
 * grey.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakableShape : DynamicShape
{
    //////////////////////////
    //  Serialized Members  //
    //////////////////////////
    public bool     hasCore;

    public          AudioClip[]     m_wallSounds;
    public          AudioClip[]     m_RainSounds;
    public          AudioClip[]     m_breakSounds;
    public          AudioClip[]     m_deathSounds;
    public          AudioClip[]     m_corpseSounds;

    //////////////////////////
    //  Unserialized Members  //
    //////////////////////////
    public const float m_cfMinBreakForce = 0.0f;
    /// <summary>
    /// Time a shape needs after a reset before it can break again, so a piece made by a split
    /// cannot break again at once.
    /// </summary>
    private const float m_cfTimeUntilCollideActive = 0.25f;
    /// <summary>
    /// Length of each cut ray. The ray starts half this distance behind the contact point, so the
    /// shape is covered from both sides.
    /// </summary>
    private const float m_cfRayLength = 35.0f;


    private GameObject m_SpawnPrefab = null;
    private GameObject m_Core = null;

    /// <summary>
    /// World position of the last cut, with y set to 0. CreateShape pushes the new pieces away from
    /// this point.
    /// </summary>
    Vector3 m_vSplitPos = Vector3.zero;

    /// <summary>
    /// Time since the last ResetCollisionTimer. m_bCanCollide turns true once this reaches
    /// m_cfTimeUntilCollideActive.
    /// </summary>
    private float m_fTimer = 0.0f;
    private bool  m_bCanCollide = false;

    float m_fCollideSpeed = 400;
    float m_fCollideSpeedBackward = 800;

    /// <summary>
    /// Set by Split and cleared by the next Update, which builds the pending shapes. When
    /// m_bSpawningBoth is also set, both lists are spawned as new objects and this one is
    /// destroyed.
    /// </summary>
    private bool m_bSpawningObject = false;
    private bool m_bSpawningBoth = false;

    /// <summary>
    /// Vertex lists for the two halves of a cut, in this shape's local x/y. Shape1 is always
    /// spawned as a new object. Shape2 either becomes this object's new outline or is spawned too.
    /// </summary>
    List<Vector2> m_vaPointsShape1 = null;
    List<Vector2> m_vaPointsShape2 = null;

    /// <summary>
    /// Index into m_points of the vertex treated as the shape's front. m_fYRotOffset holds that
    /// vertex's angle in degrees.
    /// </summary>
    private int  m_iForwardPoint = 0;
    float m_fYRotOffset = 0.0f;

    /// <summary>
    /// Smallest gap between the two shapes' squared nearest-vertex distances that still lets
    /// SplitThis break this shape. SplitThis replaces it with fPlayerMaxDist on a Player-tagged
    /// object, and the value stays replaced for later calls.
    /// </summary>
    float fMaxDist = 0.05f;
    float fPlayerMaxDist = 0.25f;

    Color m_ColourStart = Color.white;
    Color m_ColourGoal = Color.grey;

    float m_fColourTimer = 0.0f;

    /// <summary>
    /// Rebuilds the outline or copies the spline's existing points into both irregularPoints and
    /// m_points. Shapes without a core are tagged Corpse. The collision timer starts at zero, so a
    /// new shape cannot break during its first quarter second.
    /// </summary>
    void Start () 
    {
        rageSpline = GetComponent<RageSpline>();
        m_SpawnPrefab = PrefabManager.Instance.m_BreakableShape;

        m_ColourStart = rageSpline.GetFillColor1();

        if (generateOnStart) //for creating 2D meshes in the inspector
        {
            createMesh();
        }
        else //if not generated on start points must be created.
        {
            irregularPoints.Clear();

            m_points.Clear();
            for (int i = 0; i < rageSpline.GetPointCount(); ++i)
            {
                Vector3 point = rageSpline.GetPosition(i);
                Vector2 TwoDPoint = new Vector2(point.x, point.y);

                irregularPoints.Add(TwoDPoint);
                m_points.Add(TwoDPoint);
            }
        }

        if (hasCore)
        {
            CreateCore();
        }
        else
        {
            tag = "Corpse";
        }

        // In hard mode, a player's outline is replaced with the points HardMode gives, and the
        // forward point is reset to vertex 0.
        if (gameObject.tag == "Player" && HardMode.Instance.GetPoints() != null && HardMode.Instance.IsEnabled())
        {
            irregularPoints = HardMode.Instance.GetPoints();
            createMesh();
            SetForwardPoint(0);
        }

        ResetCollisionTimer();
	}

    void Update()
    {
        if (m_Core != null)
        {
            // Aims the core's right axis at the forward point, then turns it about that axis by
            // about 90 degrees (1.5705 rad).
            m_Core.transform.right = GetForwardPointVector();
            m_Core.transform.RotateAround(m_Core.transform.right, 1.5705f);
        }
       
        if (!m_bCanCollide && m_fTimer >= m_cfTimeUntilCollideActive)
        {
            m_bCanCollide = true;
        }

        m_fTimer += Time.deltaTime;


        // Applies the cut that Split left pending. The timer is reset first, so this shape or its
        // new outline cannot break again in the same instant.
        if (m_bSpawningObject)
        {
            ResetCollisionTimer();
            CreateShape(m_vaPointsShape1);

            if (m_bSpawningBoth)
            {
                CreateShape(m_vaPointsShape2);
                Destroy(gameObject);
            }
            else
            {
                // This object keeps the core's half. Its forward point is chosen again, as the new
                // vertex nearest the old facing, because the old index may not exist in the new
                // list.
                irregularPoints = m_vaPointsShape2;
                isRegular = false;
                createMesh();
                SetForwardPointClosestTo(GetForwardPointVector());
            }

            m_bSpawningBoth = false;
            m_bSpawningObject = false;
        }

        UpdateColour();

    }

    /// <summary>
    /// Plays a random sound for corpses, walls and rain. It then breaks this shape only if all of
    /// these hold: the shape is out of its cooldown, either body is dashing, the other body is also
    /// a BreakableShape, the impact is above m_cfMinBreakForce, and SplitThis picks this shape. A
    /// Player ignores all collisions while Commentary is enabled.
    /// </summary>
    void OnCollisionEnter(Collision a_Other)
    {
        if (gameObject.tag == "Player" && Commentary.Instance.IsEnabled())
            return;

        if (gameObject.tag == "Corpse" && m_corpseSounds != null && m_corpseSounds.Length > 0)
            AudioSource.PlayClipAtPoint(m_corpseSounds[Random.Range(0, m_corpseSounds.Length)], a_Other.contacts[0].point, 1);
        if (a_Other.gameObject.tag == "Wall")
        {
            if(m_wallSounds != null && m_wallSounds.Length > 0)
            AudioSource.PlayClipAtPoint(m_wallSounds[Random.Range(0, m_wallSounds.Length)], a_Other.contacts[0].point, 1);
        }
        else if(a_Other.gameObject.tag == "Rain")
        {
            if (m_RainSounds != null && m_RainSounds.Length > 0)
                AudioSource.PlayClipAtPoint(m_RainSounds[Random.Range(0, m_RainSounds.Length)], a_Other.contacts[0].point, 1);
        }
        if (m_bCanCollide && IsOneDashing(a_Other) && a_Other.gameObject.GetComponent<BreakableShape>() != null)
        {
            ResetCollisionTimer();

            ContactPoint firstContact = a_Other.contacts[0];

            if (a_Other.impactForceSum.magnitude > m_cfMinBreakForce)
            {
                if (SplitThis(a_Other))
                {
                    Score.Instance.IncreaseScore(10);
                    Vector3 Pos = firstContact.point;
                    // Cuts along the other body's velocity through the first contact point. A zero
                    // velocity makes Split return without cutting.
                    Split(Pos, a_Other.rigidbody.velocity);

                    // Marks the player's current dash so the player does not break from this same
                    // hit.
                    if (a_Other.gameObject.tag == "Player")
                        a_Other.gameObject.GetComponent<PlayerMovementScript>().SetInvinThisDash();
                }
            }

        }
    }



    /// <summary>
    /// Indices at or past m_points.Count are logged and ignored. The offset is atan2(-y, x) in
    /// degrees, folded into (-180, 180]. Example: the point (0, 1) gives atan2(-1, 0), which is -90
    /// degrees.
    /// </summary>
    public void SetForwardPoint(int a_iPoint)
    {
        if (a_iPoint >= m_points.Count)
        {
            Debug.LogError(gameObject.name + " tried to set forward Point out of range.");
            return;
        }

        m_iForwardPoint = a_iPoint;

        Vector3 Point = m_points[m_iForwardPoint];
        m_fYRotOffset = 0;
        m_fYRotOffset += Mathf.Atan2(-Point.y, Point.x) * 180 / Mathf.PI;

        while (m_fYRotOffset <= -180)
            m_fYRotOffset += 360;
        while (m_fYRotOffset > 180)
            m_fYRotOffset -= 360;

    }




    /// <summary>
    /// Steps the forward index up by one and wraps to 0. For example, with 4 points, index 3
    /// becomes 0.
    /// </summary>
    public void ChangeForwardPointLeft()
    {

        int new_i = m_iForwardPoint + 1;

        if (new_i >= m_points.Count)
            new_i = 0;

        SetForwardPoint(new_i);

    }


    /// <summary>
    /// Steps the forward index down by one and wraps to the last vertex. For example, with 4
    /// points, index 0 becomes 3.
    /// </summary>
    public void ChangeForwardPointRight()
    {

        int new_i = m_iForwardPoint - 1;

        if (new_i < 0)
            new_i = m_points.Count - 1;

        SetForwardPoint(new_i);

    }

    /// <summary>
    /// Flattens the world direction onto the XZ plane and moves it into local space. Local y then
    /// goes into z, so the result can be compared with the vertices, which are laid out as (x, 0,
    /// y). The vertex with the smallest angle wins. Because the test is &lt;=, a tie goes to the
    /// later index.
    /// </summary>
    public void SetForwardPointClosestTo(Vector3 a_Dir)
    {
        a_Dir.y = 0;
        a_Dir.Normalize();
        a_Dir = transform.worldToLocalMatrix.MultiplyVector(a_Dir);
        a_Dir.Normalize();
        a_Dir.z = a_Dir.y;
        a_Dir.y = 0;

        Vector3 vBestGuess = Vector3.zero;
        float fLeastAngleDiff = float.MaxValue;
        int i_BestGuess = 0;


        for (int p = 0; p < m_points.Count; ++p)
        {
            vBestGuess = m_points[p];
            vBestGuess.z = vBestGuess.y;
            vBestGuess.y = 0;

            float fAngleDiff = Vector3.Angle(a_Dir, vBestGuess);
           


            if (fAngleDiff <= fLeastAngleDiff)
            {
                fLeastAngleDiff = fAngleDiff;
                i_BestGuess = p;
            }

        }

        SetForwardPoint(i_BestGuess);
    }
    public Vector2 GetForwardPoint()
    {
        return m_points[m_iForwardPoint];
    }

    public float GetYRotOffset()
    {
        return m_fYRotOffset;
    }



   

    /// <summary>
    /// Turns the X axis by the transform's rotation, with m_fYRotOffset added to the yaw, to get
    /// the world direction toward the forward vertex.
    /// </summary>
    public Vector3 GetForwardPointVector()
    {



        Vector3 ForwardVector = new Vector3(1, 0, 0);
        Quaternion qRotClone = transform.rotation;

        Vector3 EulerCopy = qRotClone.eulerAngles;
        EulerCopy = new Vector3(EulerCopy.x, EulerCopy.y + m_fYRotOffset, EulerCopy.z);
        qRotClone.eulerAngles = EulerCopy;

        
        ForwardVector = qRotClone * ForwardVector;

        ForwardVector.Normalize();
        return ForwardVector;
    }


    /// <summary>
    /// The first ray runs forward from the shifted start and the second runs backward from the far
    /// end, so A is where the cut enters the collider and B is where it leaves. Both points are
    /// changed to local x/y. If either ray misses, nothing is split or flagged.
    /// </summary>
    public void Split(Vector3 a_Pos, Vector3 a_Dir)
    {

        if (a_Dir == Vector3.zero)
            return;
        a_Pos.y = 0;
        a_Dir.Normalize();

        m_vSplitPos = a_Pos;

        a_Pos -= a_Dir * m_cfRayLength / 2.0f;


        Vector2 vec2A = (Vector2) Vector3.zero;
        Vector2 vec2B = (Vector2) Vector3.zero;

        bool boolA = false;
        bool boolB = false;

        Ray theRay = new Ray(a_Pos, a_Dir);
        RaycastHit A;
        boolA = collider.Raycast(theRay, out A, m_cfRayLength);

        if (boolA)
        {
            Vector3 d = transform.worldToLocalMatrix.MultiplyPoint(A.point);
            vec2A = new Vector2(d.x, d.y);
        }
     

        theRay = new Ray(a_Pos + (a_Dir * m_cfRayLength), -a_Dir);
        RaycastHit B;
        boolB = collider.Raycast(theRay, out B, m_cfRayLength);

        if (boolB)
        {
            Vector3 d = transform.worldToLocalMatrix.MultiplyPoint(B.point);
            vec2B = new Vector2(d.x, d.y);
        }
     

        if (!boolA || !boolB)
            return;


        List<Vector2> pointsA = new List<Vector2>();
        List<Vector2> pointsB = new List<Vector2>();

        // Each vertex is sorted by which side of the line through A and B it lies on, using
        // AngleDir. Vertices on the line go to pointsA. Both cut points are added to both halves,
        // so the halves share the cut edge.
        Vector2 vecSplitDir = vec2A - vec2B;


        for (int i = 0; i < m_points.Count; ++i)
        {

            float testAngle = AngleDir(vecSplitDir, m_points[i] - vec2A);

            if (testAngle > 0)
            {
                pointsB.Add(m_points[i]);
            }
            else
            {
                pointsA.Add(m_points[i]);
            }

        }



        pointsA.Add(vec2A);
        pointsA.Add(vec2B);
        pointsB.Add(vec2A);
        pointsB.Add(vec2B);

        pointsA = removeDuplicates(pointsA);
        pointsB = removeDuplicates(pointsB);



        bool bCoreHit = false;

        // a_Pos here is already the ray start, half a ray length behind the contact, so this core
        // test follows the same cut line.
        if (hasCore)
            bCoreHit = IsCoreHit(a_Pos, a_Dir);

        
        m_bSpawningObject = true;

        // The core survived the cut. Whichever half lies on the same side as the core becomes
        // shape2 and stays on this object. The break sound plays only if the spawned piece,
        // shape1, is large enough to exist.
        if (!bCoreHit && hasCore)
        {
            m_bSpawningBoth = false;
            Vector2 corepos = new Vector2(m_Core.transform.localPosition.x, m_Core.transform.localPosition.y);

            // Uses the core's local x and y, as the shape points do.
            float testangle = AngleDir(vecSplitDir, corepos - vec2A);

            if (testangle < 0)
            {

                m_vaPointsShape2 = pointsA;
                m_vaPointsShape1 = pointsB;
            }
            else
            {

                m_vaPointsShape2 = pointsB;
                m_vaPointsShape1 = pointsA;
            }

            float tempsurfacearea = 0;
            if (m_breakSounds != null && m_breakSounds.Length > 0 && !ShapeTooSmall(m_vaPointsShape2, out tempsurfacearea))
                AudioSource.PlayClipAtPoint(m_breakSounds[Random.Range(0, m_breakSounds.Length)], a_Pos, 1);
        }
        else
        {
            // The core was cut, or the shape has no core. Both halves will be spawned and this
            // object removed. Breaking a core scores 100, except when the shape is the player.
            if(hasCore && gameObject.tag != "Player")
                Score.Instance.IncreaseScore(100);

                        
            if (m_Core != null && m_deathSounds != null && m_deathSounds.Length > 0)
                AudioSource.PlayClipAtPoint(m_deathSounds[Random.Range(0, m_deathSounds.Length)], m_Core.transform.position, 1);
            m_bSpawningBoth = true;
            m_vaPointsShape1 = pointsB;
            m_vaPointsShape2 = pointsA;
            
            
        }
    }

    /// <summary>
    /// Fades only plain shapes, ones with no player, Enemy or Friendly component. The timer moves
    /// at 0.5 per second, so the fill reaches grey about 2 s after the start. For example, after 1
    /// s the lerp factor is 0.5, halfway there. The fade stops once the colour is within 0.01 of
    /// the goal.
    /// </summary>
    void UpdateColour()
    {
        if (GetComponent<PlayerMovementScript>() == null && GetComponent<Enemy>() == null && GetComponent<Friendly>() == null && rageSpline != null)
        {
            Color cColour = rageSpline.GetFillColor1();

            Vector3 ColVec = new Vector3(cColour.r, cColour.g, cColour.b);
            Vector3 EndVec = new Vector3(m_ColourGoal.r, m_ColourGoal.g, m_ColourGoal.b);

            float fdist = Vector3.Distance(ColVec, EndVec);


            if (fdist > 0.01f)
            {
                m_fColourTimer += Time.deltaTime * 0.5f;

                cColour.r = Mathf.Lerp(m_ColourStart.r, m_ColourGoal.r, m_fColourTimer);
                cColour.g = Mathf.Lerp(m_ColourStart.g, m_ColourGoal.g, m_fColourTimer);
                cColour.b = Mathf.Lerp(m_ColourStart.b, m_ColourGoal.b, m_fColourTimer);

                rageSpline.SetFillColor1(cColour);
                rageSpline.RefreshMesh(true, false, false);
            }
        }
    }

    /// <summary>
    /// Pushes a colliding player along its own forward vector. The force is 400 while vertical
    /// input is positive and -800, a push backward, otherwise.
    /// </summary>
    void PlayerForce(Collision a_Coll)
    {
        //Player
        if (a_Coll.gameObject.tag == "Player")
        {
            BreakableShape Shape = a_Coll.gameObject.GetComponent<BreakableShape>();

            Vector3 ForceVec = Shape.GetForwardPointVector();

            if (Input.GetAxis("Vertical") > 0)
                ForceVec *= m_fCollideSpeed;
            else
                ForceVec *= -m_fCollideSpeedBackward;

            
            a_Coll.gameObject.rigidbody.AddForce(ForceVec);
        }
    }


    /// <summary>
    /// Returns true when this object, or the body it hit, is dashing as a player, an Enemy or a
    /// Friendly.
    /// </summary>
    private bool IsOneDashing(Collision a_Coll)
    {
        bool ABool = false;
        bool BBool = false;

        PlayerMovementScript PMS = this.GetComponent<PlayerMovementScript>();

        if (PMS != null && PMS.IsDashing())
            ABool = true;

        Enemy EMS = this.GetComponent<Enemy>();

        if (EMS != null && EMS.IsDashing())
            ABool = true;

        Friendly FMS = this.GetComponent<Friendly>();

        if (FMS != null && FMS.IsDashing())
            ABool = true;

        PMS = a_Coll.gameObject.GetComponent<PlayerMovementScript>();

        if (PMS != null && PMS.IsDashing())
            BBool = true;

        EMS = a_Coll.gameObject.GetComponent<Enemy>();

        if (EMS != null && EMS.IsDashing())
            ABool = true;

        FMS = a_Coll.gameObject.GetComponent<Friendly>();

        if (FMS != null && FMS.IsDashing())
            ABool = true;

        return ABool || BBool;
    }

    private bool IsCoreHit(Vector3 a_Pos, Vector3 a_Dir)
    {
        Ray theRay = new Ray(a_Pos, a_Dir);
        RaycastHit Hit;
        bool HitBool = m_Core.collider.Raycast(theRay, out Hit, m_cfRayLength);
            
        if (HitBool)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For each shape, finds the squared XZ distance from the contact point to that shape's nearest
    /// vertex. This shape breaks when the other shape's vertex is at least as close, and the gap is
    /// at least fMaxDist. Example: 0.01 against 0.5 gives a gap of 0.49, which is above 0.05, so it
    /// breaks. A Player never breaks against a Friendly, and an invincible player never breaks this
    /// shape.
    /// </summary>
    bool SplitThis(Collision a_Coll)
    {
        Vector3 p = a_Coll.contacts[0].point;
        p.y = 0;
        BreakableShape Shape = a_Coll.gameObject.GetComponent<BreakableShape>();

        List<Vector2> points = Shape.m_points;

        float fOtherDist = float.MaxValue;

        for (int i = 0; i < points.Count; ++i)
        {
            Vector3 a1 = new Vector3(points[i].x, points[i].y, 0);
            a1 = Shape.gameObject.transform.localToWorldMatrix.MultiplyPoint(a1);
            a1.y = 0;

            Vector3 a2 = a1 - p;
            if (a2.sqrMagnitude <= fOtherDist)
            {
        
                fOtherDist = a2.sqrMagnitude;
            }


         }
        

        float fThisDist = float.MaxValue;

        for (int i = 0; i < m_points.Count; ++i)
        {
            Vector3 a1 = new Vector3(m_points[i].x, m_points[i].y, 0);
            a1 = transform.localToWorldMatrix.MultiplyPoint(a1);
            a1.y = 0;

            Vector3 a2 = a1 - p;
            if (a2.sqrMagnitude <= fThisDist)
            {
                
                fThisDist = a2.sqrMagnitude;
            }
        }


        bool res = false;

        float difff = Mathf.Abs(fOtherDist - fThisDist);
        


        if (fOtherDist <= fThisDist)
        {
            res = true;
        }

        if (gameObject.tag == "Player")
            fMaxDist = fPlayerMaxDist;

        if (difff < fMaxDist)
            res = false;

        if (gameObject.tag == "Player" && a_Coll.gameObject.GetComponent<Friendly>() != null)
            res = false;

        if (a_Coll.gameObject.tag == "Player" && a_Coll.gameObject.GetComponent<PlayerMovementScript>().IsInvin())
            res = false;

        return res;
    }


    /// <summary>
    /// The core sits at the shape's x/z with y fixed at 0.5. It is parented to the shape so it
    /// moves with it.
    /// </summary>
    void CreateCore()
    {
        GameObject Core = (GameObject)Instantiate(PrefabManager.Instance.m_ShapeCore);
        Vector3 Pos = transform.position;
        Pos.y = 0.5f;
        Core.transform.position = Pos;
        Core.transform.parent = transform;
        m_Core = Core;
    }


    /// <summary>
    /// Opens the cooldown window again. OnCollisionEnter will not break this shape until Update has
    /// counted m_cfTimeUntilCollideActive.
    /// </summary>
    void ResetCollisionTimer()
    {
        m_fTimer = 0;
        m_bCanCollide = false;
    }

    /// <summary>
    /// Lists with fewer than 3 points, or with an area under the minimum, make nothing. The new
    /// piece copies this transform and colour, and its mass equals its area.
    /// </summary>
    void CreateShape(List<Vector2> a_points)
    {
        if (a_points.Count >= 3)
        {
            Vector2 vTempAve = AverageVec2(a_points);
            Vector3 vTempAveWorld = new Vector3(vTempAve.x, vTempAve.y, 0);
            // Turns the vertex average into world space. The rotation and scale come from
            // MultiplyVector, and the position is added after.
            vTempAveWorld = transform.localToWorldMatrix.MultiplyVector(vTempAveWorld);
            vTempAveWorld += transform.position;
            float fSurfaceArea;

            if (!ShapeTooSmall(a_points, out fSurfaceArea))
            {
                GameObject TempCopy = (GameObject)Instantiate(m_SpawnPrefab, transform.position, transform.rotation);

                DynamicShape TempShape = TempCopy.GetComponent<DynamicShape>();
                TempShape.rigidbody.mass = fSurfaceArea;
                TempShape.irregularPoints = a_points;

                TempShape.isRegular = false;
                TempShape.createMesh();

                Color ThisColour = rageSpline.GetFillColor1();
                

                TempShape.GetComponent<RageSpline>().SetFillColor1(ThisColour);
                TempShape.GetComponent<RageSpline>().RefreshMesh(true, false, false);

                // Pushes the piece away from the split point, toward its own centre.
                TempCopy.rigidbody.AddForceAtPosition(50 * TempShape.rigidbody.mass * (vTempAveWorld - m_vSplitPos).normalized, m_vSplitPos);
            }



        }
    }

   /// <summary>
   /// Callers pass at least 3 points, so the division by Count is never by zero.
   /// </summary>
   Vector2 AverageVec2(List<Vector2> a_Points)
   {
        Vector2 ret = Vector2.zero;
        foreach (Vector2 v in a_Points)
            ret += v;
        ret /= a_Points.Count;
        return ret;
   }



}
