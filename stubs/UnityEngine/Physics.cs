// Stand-in for the Unity engine: plain physics (bodies move by their velocities, no solver), colliders with
// exact raycasts, contact and trigger messages from overlapping bounds, the orthographic camera and mouse messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>Unity's default cap on angular speed, radians per second.</summary>
        const float m_cfMaxAngularVelocity = 7f;

        [SerializeField] float m_Mass = 1;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] Vector3 m_CenterOfMass;
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public Vector3 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value.magnitude > m_cfMaxAngularVelocity ? value.normalized * m_cfMaxAngularVelocity : value; }
        }

        public void AddForce(Vector3 force) { m_Velocity += force / m_Mass * Time.fixedDeltaTime; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        /// <summary>
        /// Torque is divided by mass here, unlike Unity, which applies the body's inertia tensor,
        /// so a body's shape and size do not change how fast it spins up.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity = m_AngularVelocity + torque / m_Mass * Time.fixedDeltaTime; }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            AddTorque(Vector3.Cross(position - transform.localToWorldMatrix.MultiplyPoint(m_CenterOfMass), force));
        }

        /// <summary>
        /// No gravity is applied here, unlike Unity, where bodies fall by default because
        /// useGravity starts true, and nothing pushes overlapping bodies apart.
        /// </summary>
        internal void Integrate(float dt)
        {
            m_Velocity *= Mathf.Clamp01(1 - m_Drag * dt);
            m_AngularVelocity *= Mathf.Clamp01(1 - m_AngularDrag * dt);
            transform.position += m_Velocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity) * transform.rotation;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_IsTrigger;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The body that moves this collider: on its object or a parent.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        /// <summary>Exact hit of the shape in its object's space; a ray from inside finds nothing.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            float t;
            if (!LocalRaycast(toLocal.MultiplyPoint(ray.origin), toLocal.MultiplyVector(ray.direction), out t) || t > distance)
                return false;
            hitInfo.point = ray.GetPoint(t);
            hitInfo.distance = t;
            hitInfo.collider = this;
            return true;
        }

        internal abstract bool LocalRaycast(Vector3 o, Vector3 d, out float t);
        internal abstract void WorldBounds(out Vector3 min, out Vector3 max);

        /// <summary>The world box around a box of its object's space.</summary>
        internal void BoxBounds(Vector3 lo, Vector3 hi, out Vector3 min, out Vector3 max)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = m.MultiplyPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }

        internal static bool SlabRaycast(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(a, b));
                tmax = Math.Min(tmax, Math.Max(a, b));
            }
            t = tmin;
            return tmax >= tmin && tmin >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override void WorldBounds(out Vector3 min, out Vector3 max) { BoxBounds(-m_Size / 2, m_Size / 2, out min, out max); }

        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            return SlabRaycast(o, d, -m_Size / 2, m_Size / 2, out t);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        /// <summary>The centre plus or minus the radius times the largest scale, whatever the rotation.</summary>
        internal override void WorldBounds(out Vector3 min, out Vector3 max)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            float scale = Math.Max(m.MultiplyVector(Vector3.right).magnitude, Math.Max(m.MultiplyVector(Vector3.up).magnitude, m.MultiplyVector(Vector3.forward).magnitude));
            Vector3 r = Vector3.one * (m_Radius * scale);
            min = transform.position - r;
            max = transform.position + r;
        }

        /// <summary>
        /// Under a non-uniform scale this ray meets an ellipsoid, unlike Unity, which keeps a
        /// sphere whose radius is scaled by the largest axis, as WorldBounds does.
        /// </summary>
        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(o, d), c = Vector3.Dot(o, o) - m_Radius * m_Radius;
            float disc = b * b - 4 * a * c;
            t = 0;
            if (disc < 0 || c < 0) return false;
            t = (-b - (float)Math.Sqrt(disc)) / (2 * a);
            return t >= 0;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    /// <summary>Triangles are hit from their front, whose normal is (v1 - v0) x (v2 - v0).</summary>
    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        internal override void WorldBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 lo = Vector3.zero, hi = Vector3.zero;
            if (m_Mesh != null && m_Mesh.vertices.Length > 0)
            {
                lo = hi = m_Mesh.vertices[0];
                foreach (Vector3 v in m_Mesh.vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
            }
            BoxBounds(lo, hi, out min, out max);
        }

        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            t = float.MaxValue;
            if (m_Mesh == null) return false;
            Vector3[] v = m_Mesh.vertices;
            int[] tri = m_Mesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                if (Vector3.Dot(Vector3.Cross(e1, e2), d) >= 0) continue;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0 || u + w > 1) continue;
                float hit = Vector3.Dot(e2, q) / det;
                if (hit >= 0 && hit < t) t = hit;
            }
            return t != float.MaxValue;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
        public Vector3 impactForceSum;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        static Collider s_MouseOver;

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                RaycastHit hit;
                if (c.Raycast(ray, out hit, distance)) hits.Add(hit);
            }
            return hits.ToArray();
        }

        /// <summary>Moves the bodies, then sends the messages for overlaps that began, go on and ended.</summary>
        internal static void Step()
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Integrate(Time.fixedDeltaTime);
            Object[] all = Object.FindObjectsOfType(typeof(Collider));
            Vector3[] min = new Vector3[all.Length], max = new Vector3[all.Length];
            Rigidbody[] body = new Rigidbody[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                ((Collider)all[i]).WorldBounds(out min[i], out max[i]);
                body[i] = ((Collider)all[i]).attachedRigidbody;
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    if ((body[i] == null && body[j] == null) || body[i] == body[j]) continue;
                    if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y || min[i].z > max[j].z || min[j].z > max[i].z) continue;
                    Collider a = (Collider)all[i], b = (Collider)all[j];
                    now.Add((a, b));
                    // The contact is the centre of the overlap of the two world boxes, not a point
                    // on the shapes' surfaces as in Unity.
                    Vector3 point = (Vector3.Max(min[i], min[j]) + Vector3.Min(max[i], max[j])) / 2;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A trigger pair that stays overlapping gets no OnTriggerStay here, unlike
                    // Unity, which sends it each physics step.
                    if (!s_Touching.Contains((a, b)))
                    {
                        if (trigger) { Deliver(a, "OnTriggerEnter", b); Deliver(b, "OnTriggerEnter", a); }
                        else { Deliver(a, "OnCollisionEnter", Hit(a, b, point)); Deliver(b, "OnCollisionEnter", Hit(b, a, point)); }
                    }
                    else if (!trigger)
                    {
                        Deliver(a, "OnCollisionStay", Hit(a, b, point));
                        Deliver(b, "OnCollisionStay", Hit(b, a, point));
                    }
                }
            // Only trigger pairs get an exit message here; Unity also sends OnCollisionExit when a
            // contact ends.
            foreach ((Collider a, Collider b) in s_Touching)
                if (!now.Contains((a, b)) && a && b && (a.isTrigger || b.isTrigger))
                {
                    Deliver(a, "OnTriggerExit", b);
                    Deliver(b, "OnTriggerExit", a);
                }
            s_Touching = now;
        }

        static Collision Hit(Collider self, Collider other, Vector3 point)
        {
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            Vector3 relative = (mine != null ? mine.velocity : Vector3.zero) - (theirs != null ? theirs.velocity : Vector3.zero);
            return new Collision
            {
                gameObject = theirs != null ? theirs.gameObject : other.gameObject,
                transform = theirs != null ? theirs.transform : other.transform,
                rigidbody = theirs,
                contacts = new ContactPoint[] { new ContactPoint { point = point } },
                impactForceSum = relative * (theirs != null ? theirs.mass : 1)
            };
        }

        /// <summary>To the collider's object and, when another, the object of the body that carries it.</summary>
        static void Deliver(Collider to, string message, object arg)
        {
            if (!to) return;
            Host.Send(to.gameObject, message, arg);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) Host.Send(body.gameObject, message, arg);
        }

        static Collider UnderScreenPoint(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Ray ray = cam.ScreenPointToRay(screen);
            Collider best = null;
            float bestDist = float.MaxValue;
            foreach (RaycastHit h in RaycastAll(ray, float.MaxValue))
                if (h.distance < bestDist) { bestDist = h.distance; best = h.collider; }
            return best;
        }

        /// <summary>OnMouseEnter, Over and Exit for the collider under the mouse; a click sends OnMouseDown and Up.</summary>
        internal static void MouseMessages()
        {
            Collider over = UnderScreenPoint(Input.mousePosition);
            if (s_MouseOver != over)
            {
                if (s_MouseOver) Host.Send(s_MouseOver.gameObject, "OnMouseExit", null);
                if (over) Host.Send(over.gameObject, "OnMouseEnter", null);
                s_MouseOver = over;
            }
            if (over) Host.Send(over.gameObject, "OnMouseOver", null);
            if (Input.clickThisFrame.HasValue)
            {
                Vector2 c = Input.clickThisFrame.Value;
                Collider clicked = UnderScreenPoint(new Vector3(c.x, Screen.height - c.y, 0));
                if (clicked)
                {
                    // Down and Up go out together on the click's frame here, whereas Unity sends
                    // OnMouseDown on press and OnMouseUp on release, which can be frames apart.
                    Host.Send(clicked.gameObject, "OnMouseDown", null);
                    Host.Send(clicked.gameObject, "OnMouseUp", null);
                }
            }
        }

        internal static void Reset()
        {
            s_Touching.Clear();
            s_MouseOver = null;
        }
    }

    /// <summary>An orthographic camera looking along its own +Z.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera is always orthographic here, unlike Unity, whose cameras are perspective
        /// unless orthographic is set.
        /// </summary>
        [SerializeField] float m_OrthographicSize = 5;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (m_OrthographicSize * aspect) + 1) / 2 * Screen.width, (local.y / m_OrthographicSize + 1) / 2 * Screen.height, local.z);
        }

        internal Ray ScreenPointToRay(Vector3 p)
        {
            Quaternion r = transform.rotation;
            Vector3 origin = transform.position
                + r * Vector3.right * ((p.x / Screen.width * 2 - 1) * m_OrthographicSize * aspect)
                + r * Vector3.up * ((p.y / Screen.height * 2 - 1) * m_OrthographicSize);
            return new Ray(origin, r * Vector3.forward);
        }
    }
}
