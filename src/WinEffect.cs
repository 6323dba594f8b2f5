/*
 * Ends a won level. happen saves the time scale, freezes the game at 0 and takes the Fade material
 * or a spare one. Update raises the alpha by 0.03 per frame. Once the screen is fully black and no
 * narration plays, Update restores the time scale and loads the next level.
 */
using System.Xml.Serialization;
using UnityEngine;


public class WinEffect : Effect
{
		
	protected const string submitFeedbackUrl = "levels/feedback";
	
	protected TestSessionScript session;
	protected TestLevelScript levelPlay;
	protected string comment = "";
	protected float previousScale;
	protected int funValue;
	protected int challengeValue;
	protected Material fade;
	
    public override string Type()
    {
    	return "Win";
	}
    void Update()
    {
        if (fade != null)
        {
            // The step is per frame, so the fade runs even at timeScale 0; from 0 it takes 34
            // frames.
            if (fade.color.a < 1.0f)
                fade.color = new Color(0f, 0f, 0f, fade.color.a + 0.03f);
            else
            {
                fade.color = new Color(0f, 0f, 0f, 1f);
                // Narration is checked only after the fade is complete, so the load always waits
                // for full black.
                if (!NarrationManager.Instance.IsCurrentlyPlaying())
                {
                    fade = null;
                    Time.timeScale = previousScale;
                    LevelProgression.Instance.loadNext();
                }
                    
            }

        }

    }
   
    public override void happen()
    {
        previousScale = Time.timeScale;      
        Time.timeScale = 0;
        if (GameObject.FindGameObjectWithTag("Fade"))
		{
			fade = GameObject.FindGameObjectWithTag("Fade").renderer.material;	
		}
        else
        {
            // With no Fade object the fade runs on a material nothing draws, so the level still
            // moves on.
            fade = new Material(Shader.Find("Diffuse"));
        }
    }
}
