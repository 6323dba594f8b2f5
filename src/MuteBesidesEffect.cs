/*
 * Silences all sounds on the MultiTrackSound controller, then fades one sound of one track to
 * volumeTarget. The controller is looked up in Start and again in happen if it is still missing.
 */
using System.Xml.Serialization;
using UnityEngine;

public class MuteBesidesEffect : Effect
{
    public override string Type() 
    {
        return "MuteBesides";
    }

    public int trackNumber;
    public int soundNumber;
    public int volumeTarget;
    protected MultiTrackController soundplayer;

	private void Start()
    {
        
        if (GameObject.FindWithTag("MultiTrackSound"))
        {
            soundplayer = GameObject.FindWithTag("MultiTrackSound").GetComponent<MultiTrackController>();
        }
    }

    public override void happen()
    {

        //get a handle on the audio source:
        if (!soundplayer && GameObject.FindWithTag("MultiTrackSound"))
        {
            soundplayer = GameObject.FindWithTag("MultiTrackSound").GetComponent<MultiTrackController>();
        }

        if (soundplayer)
        {
            // MuteAll comes first so that it does not undo the chosen sound's volume set just
            // after.
            soundplayer.MuteAll();
            soundplayer.fadeTo(trackNumber, soundNumber, volumeTarget, 0.0f);
        }

    }
}
