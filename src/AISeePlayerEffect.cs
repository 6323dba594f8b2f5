/*
 * When triggered, sends a SawPlayer message to this object and all its parents, without requiring
 * any of them to handle it.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AISeePlayerEffect : Effect
{
    public override string Type() 
    {
        return "EnemySeePlayer";
    }

    public override void happen() {

        SendMessageUpwards("SawPlayer", SendMessageOptions.DontRequireReceiver);

    }
}
