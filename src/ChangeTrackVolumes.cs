/*
 * Fades named layers of one track on the MultiTrackSound controller to new volumes. Each happen
 * looks the controller up again by tag, then makes one fadeTo call per entry in trackChanges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class ChangeTrackVolumes : Effect
{

    public string trackName;
    public List<AudioTrackChange> trackChanges;
    protected MultiTrackController controller;

    public override string Type()
    {
        return "ChangeTrackVolumes";
    }

    public override void happen()
    {
        if (GameObject.FindWithTag("MultiTrackSound"))
        {
            controller = GameObject.FindWithTag("MultiTrackSound").GetComponent<MultiTrackController>();
        }

        // If no tagged object exists this time, a controller found by an earlier call is still
        // used.
        if (controller == null) return;
        foreach (AudioTrackChange atc in trackChanges)
        {
            controller.fadeTo(trackName, atc.name, atc.newVolume);
        }

    }
}
