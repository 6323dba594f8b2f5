/*
 * Holds while an object with a RainTimer is inside this trigger.
 */
using UnityEngine;

public class RainLocationCause : Cause {
    public override string Type() {
        return "RainLocation";
    }

    private bool rainInside;

    void OnTriggerEnter(Collider other) {
        if (other.GetComponent<RainTimer>() != null) {
            rainInside = true;
        }
    }

    /// <summary>
    /// Any RainTimer leaving clears the flag, even if another is still inside.
    /// </summary>
    void OnTriggerExit(Collider other) {
        if (other.GetComponent<RainTimer>() != null) {
            rainInside = false;
        }
    }

    public override bool check() {
        return rainInside;
    }
}
