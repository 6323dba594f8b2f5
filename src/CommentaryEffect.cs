using System;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// The AudioSource on this object holds the commentary clip.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CommentaryEffect : OngoingEffect
{
    private AudioSource commentary;

    public override string Type()
    {
        return "Commentary";
    }

    //Check that the commentary has started playing
    public Boolean _isHappening;
    public bool continuous = true;

    public void Start()
    {
        commentary = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The first call starts playback and tells the container and the music; later calls only run
    /// whileHappening.
    /// </summary>
    public override void happen()
    {
        //if the audio is not playing, play it
        if (!isHappening())
        {
            commentary.Play();
            _isHappening = true;

            //tell NC to counter the layer
            NarrationContainer.Instance.startCommentary();

            //send a message to the multitrack controller to drop the volume of all int them
            if (GameObject.FindGameObjectWithTag("MultiTrackSound") != null)
            {
                GameObject.FindGameObjectWithTag("MultiTrackSound").GetComponent<MultiTrackController>().startCommentary();
            }
        }
        else
        {
            whileHappening();
        }
    }

    /// <summary>
    /// Pause rather than Stop, so calling happen again resumes from the same point.
    /// </summary>
    public override void stopHappening()
    {
        //if the commentary is playing, stop it
        if (isHappening())
        {
            commentary.Pause();
            _isHappening = false;

            //tell NC so it can update
            NarrationContainer.Instance.endCommentary();

            //send a message to the multitrack controller that the commentary has ended
            if (GameObject.FindGameObjectWithTag("MultiTrackSound") != null)
            {
                GameObject.FindGameObjectWithTag("MultiTrackSound").GetComponent<MultiTrackController>().endCommentary();
            }
        }
    }

    public override bool isHappening()
    {
        return _isHappening;
    }
}
