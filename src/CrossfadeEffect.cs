/*
 * Fades one sound of one track on the MultiTrackSound controller to volumeTarget when triggered.
 * The controller is looked up only in Start, so one that appears later is never used.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class CrossfadeEffect : Effect
{
    public override string Type() 
    {
        return "Crossfade";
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

        // Unity's bool conversion of the component is false when it is missing or destroyed.
        if (soundplayer)
        {
            soundplayer.fadeTo(trackNumber, soundNumber, volumeTarget);
        }

    }
}
