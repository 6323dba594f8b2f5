// Stand-in for the Unity engine: immediate-mode GUI (each call is recorded as what the frame drew, and the
// host's click is answered in the same frame), GUIText, renderers, materials and textures (blank placeholders).
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : ScriptableObject { }

    public class Font : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank movie of a given length that plays in unscaled time.</summary>
    public class MovieTexture : Texture
    {
        readonly float m_Length;
        float m_Played;
        float m_ResumedAt = -1;

        public MovieTexture(int width, int height, float length) { this.width = width; this.height = height; m_Length = length; }

        float Played { get { return m_Played + (m_ResumedAt >= 0 ? Time.realtimeSinceStartup - m_ResumedAt : 0); } }

        public bool isPlaying { get { return m_ResumedAt >= 0 && Played < m_Length; } }
        public void Play() { if (m_ResumedAt < 0) m_ResumedAt = Time.realtimeSinceStartup; }
        public void Pause() { m_Played = Played; m_ResumedAt = -1; }
        public void Stop() { m_Played = 0; m_ResumedAt = -1; }
    }

    /// <summary>A shader known by its name only.</summary>
    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader here, so the result is never null, unlike Unity, where Find
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        /// <summary>
        /// The shader argument is ignored, so the material keeps white and no texture, whereas
        /// Unity builds the material from that shader.
        /// </summary>
        public Material(Shader shader) { }

        internal Material(Material source)
        {
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public void SetColor(string propertyName, Color c)
        {
            // Only the _Color property is kept and any other name is silently dropped, unlike
            // Unity, which stores the value under whatever property name is given.
            if (propertyName == "_Color") color = c;
        }
    }

    /// <summary>Reading material gives this renderer its own copy, as Unity does.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool m_Instanced;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        public Material material
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_Instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }

    public class GUIText : Behaviour
    {
        [SerializeField] Material m_Material;
        public string text = string.Empty;
        public Vector2 pixelOffset;
        public int fontSize;
        public TextAlignment alignment;
        public TextAnchor anchor;

        public Material material
        {
            get { if (m_Material == null) m_Material = new Material(); return m_Material; }
            set { m_Material = value; }
        }
    }

    /// <summary>One control the frame drew.</summary>
    public class GUIEntry
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        internal float Value;

        public override string ToString()
        {
            string value = Kind == "Toggle" ? (Value != 0 ? " on" : " off") : Kind == "HorizontalSlider" ? " " + Value.ToString("F2") : string.Empty;
            return Kind + " " + Rect + " \"" + Text + "\"" + value;
        }
    }

    public static class GUI
    {
        static List<GUIEntry> s_Drawing = new List<GUIEntry>();
        static Vector2? s_Click;

        /// <summary>
        /// The skin is only stored and changes nothing about what is recorded, while in Unity it
        /// sets how controls look.
        /// </summary>
        public static GUISkin skin { get; set; }
        /// <summary>What the last frame drew, in order.</summary>
        public static List<GUIEntry> Drawn { get; private set; } = new List<GUIEntry>();

        internal static void BeginFrame()
        {
            s_Drawing = new List<GUIEntry>();
            s_Click = Input.clickThisFrame;
            GUILayout.Reset();
        }

        internal static void EndFrame() { Drawn = s_Drawing; }

        internal static void Reset()
        {
            s_Drawing = new List<GUIEntry>();
            Drawn = new List<GUIEntry>();
            s_Click = null;
        }

        internal static GUIEntry Add(string kind, Rect r, string text, float value)
        {
            GUIEntry e = new GUIEntry { Kind = kind, Rect = r, Text = text, Value = value };
            s_Drawing.Add(e);
            return e;
        }

        /// <summary>True once for the first control under this frame's click.</summary>
        static bool Clicked(Rect r)
        {
            if (!s_Click.HasValue || !r.Contains(s_Click.Value)) return false;
            s_Click = null;
            return true;
        }

        public static bool Button(Rect position, string text) { Add("Button", position, text, 0); return Clicked(position); }
        public static void Label(Rect position, string text) { Add("Label", position, text, 0); }
        public static void Box(Rect position, string text) { Add("Box", position, text, 0); }
        public static void DrawTexture(Rect position, Texture image) { Add("Texture", position, image != null ? image.name : string.Empty, 0); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (Clicked(position)) value = !value;
            Add("Toggle", position, text, value ? 1 : 0);
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Vector2? click = s_Click;
            if (Clicked(position)) value = leftValue + (click.Value.x - position.x) / position.width * (rightValue - leftValue);
            Add("HorizontalSlider", position, string.Empty, value);
            return value;
        }
    }

    /// <summary>Controls stacked in rows inside the current area.</summary>
    public static class GUILayout
    {
        const float m_cfRowHeight = 20, m_cfRowSpacing = 4;
        static readonly Stack<Rect> s_Areas = new Stack<Rect>();
        static readonly Stack<float> s_Rows = new Stack<float>();

        internal static void Reset() { s_Areas.Clear(); s_Rows.Clear(); }

        static Rect NextRow()
        {
            Rect area = s_Areas.Count > 0 ? s_Areas.Peek() : new Rect(0, 0, Screen.width, Screen.height);
            float y = s_Rows.Count > 0 ? s_Rows.Pop() : 0;
            s_Rows.Push(y + m_cfRowHeight + m_cfRowSpacing);
            return new Rect(area.x, area.y + y, area.width, m_cfRowHeight);
        }

        public static void BeginArea(Rect screenRect) { s_Areas.Push(screenRect); s_Rows.Push(0); }

        public static void EndArea()
        {
            if (s_Areas.Count > 0) { s_Areas.Pop(); s_Rows.Pop(); }
        }

        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static bool Button(string text) { return GUI.Button(NextRow(), text); }
        public static void Box(string text) { GUI.Box(NextRow(), text); }

        /// <summary>
        /// The text comes back unchanged, so no typing ever reaches the field, unlike Unity, where
        /// the returned string carries the user's edits.
        /// </summary>
        public static string TextField(string text)
        {
            GUI.Add("TextField", NextRow(), text, 0);
            return text;
        }
    }
}
