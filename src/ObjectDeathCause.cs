using UnityEngine;

// No more object == trapped between editor sessions :)
#pragma warning disable 0252, 0253
public class ObjectDeathCause : Cause {
    public GameObject obj;

    public override string Type() {
        return "Death";
    }

    /// <summary>
    /// Also true if obj was never assigned in the inspector.
    /// </summary>
    public override bool check() {
        return obj == null;
    }
}
