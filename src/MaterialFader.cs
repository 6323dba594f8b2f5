/*
 * Fades the renderer's material alpha in while the Player is inside this trigger and out when it
 * leaves. Each trigger event resets the shared timer and picks a direction. Update then writes a
 * white colour with the computed alpha each frame until the alpha passes its end value.
 */
using UnityEngine;

public class MaterialFader : MonoBehaviour
{
    public float m_Delay = 5.0f;
    public float m_Duration = 5.0f;

    public float m_FadeInTime = 1.5f;
    public float m_FadeOutTime = 1.5f;

    private float m_fTimer;
    private bool m_bActive;

    private bool m_bFadeIn;
    private bool m_bFadeOut;
    private float m_fFadeScale;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        m_fTimer += Time.deltaTime;

        if (m_bActive)
        {
            if (m_bFadeOut)
            {
                // Alpha is 1 - t / m_FadeOutTime, so with 1.5 s it is 0.5 at 0.75 s. Fading out
                // starts from full opacity whatever the current alpha, and stops after the first
                // frame below 0.
                m_fFadeScale = m_fTimer / m_FadeOutTime;
                m_fFadeScale -= 1;
                m_fFadeScale *= -1;

                Color c = Color.white;
                c.a = m_fFadeScale;

                renderer.material.SetColor("_Color", c);

                if (renderer.material.color.a < 0.0f)
                    m_bActive = false;
            }
            else if (m_bFadeIn)
            {
                // Alpha is t / m_FadeInTime, and the fade stops after the first frame above 1.
                m_fFadeScale = m_fTimer / m_FadeInTime;

                Color c = Color.white;
                c.a = m_fFadeScale;

                renderer.material.SetColor("_Color", c);

                // Completed trigger
                if (renderer.material.color.a > 1.0f)
                    m_bActive = false;
            }
        }
    }

    void OnTriggerEnter(Collider a_Other)
    {
        if (a_Other.tag == "Player")
        {
            FadeIn();
        }
    }

    void OnTriggerExit(Collider a_Other)
    {
        if (a_Other.tag == "Player")
        {
            FadeOut();
        }
    }

    private void FadeIn()
    {
        m_bActive = true;
        m_fTimer = 0;

        m_bFadeIn = true;
        m_fFadeScale = 0.0f;

        m_bFadeOut = false;
    }

    public void FadeOut()
    {
        m_bActive = true;
        m_fTimer = 0;

        m_bFadeOut = true;
        m_fFadeScale = 0.0f;

        m_bFadeIn = false;
    }
}
