/*
 * When triggered, deactivates each target together with all its children. Entries that are empty
 * or already destroyed are skipped.
 */
using UnityEngine;
using System.Xml.Serialization;

public class DisableGameObjectEffect : Effect
{
    public GameObject[] targets;

    public override string Type()
    {
        return "DisableGameObject";
    }

    public override void happen()
    {
        foreach (GameObject go in targets)
        {
            if (go != null)
            {
                go.SetActiveRecursively(false);
            }
        }
    }
}
