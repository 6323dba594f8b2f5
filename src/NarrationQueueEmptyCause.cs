/*
 * Holds when no narration is playing, but only once m_Delay seconds of scaled time have passed
 * since this component began updating.
 */
using UnityEngine;

public class NarrationQueueEmptyCause : Cause {
    public float m_Delay = 0.2f;
    private float m_fTimer = 0f;
    public override string Type()
    {
        return "NarrationQueueEmptyCause";
    }


    void Update()
    {
        m_fTimer += Time.deltaTime;
    }
    public override bool check()
    {
        bool condition = false;
        // Before the delay it reports false even if nothing plays; 0.2 s is about 12 frames at 60
        // fps.
        if (m_fTimer >= m_Delay)
        {
            condition = !NarrationManager.Instance.IsCurrentlyPlaying();
        }
        return condition;
    }
}
