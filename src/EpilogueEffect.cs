/*
 * Ends a level with a fade to black, then loads the next level once narration is silent. happen
 * saves the time scale, takes the material of the object tagged Fade (or a spare one) and turns
 * off player movement. Update then raises the alpha each frame. When the NarrationManager reports
 * nothing playing, Update restores the time scale and calls loadNext.
 */
using System.Xml.Serialization;
using UnityEngine;


public class EpilogueEffect : Effect
{
    protected const string submitFeedbackUrl = "levels/feedback";

    protected TestSessionScript session;
    protected TestLevelScript levelPlay;

    protected float previousScale;
    protected Material fade;


    public override string Type()
    {
    	return "Epilogue";
	}

	void Update() {
        if (fade != null) {
            // Alpha rises by 0.01 per frame, so a fade from 0 takes about 100 frames. Once alpha
            // passes 1 it is set back to exactly 1.
            if (fade.color.a < 1.0f)
                fade.color = new Color(0f, 0f, 0f, fade.color.a + 0.01f);
            else if (fade.color.a != 1.0f)
                fade.color = new Color(0f, 0f, 0f, 1f);

            // This runs every frame whatever the alpha is. If narration is already silent, the
            // next level loads on the first Update after happen.
            if (!NarrationManager.Instance.IsCurrentlyPlaying())
            {
                fade = null;
                Time.timeScale = previousScale;

                Debug.Log("Load");
                LevelProgression.Instance.loadNext();
            }
        }
    }

	public override void happen() {
        previousScale = Time.timeScale;      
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
        
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovementScript>();
        player.enabled = false;
	}
}
