/*
 * Holds while a non-trigger collider is inside this trigger.
 */
using UnityEngine;

public class LocationCause : Cause {
    public override string Type() {
        return "Location";
    }

    private bool somethingInside;

    void OnTriggerEnter(Collider other) {
        if (!other.isTrigger) {
           somethingInside = true;
        }
    }

    /// <summary>
    /// Any collider leaving, trigger or not, clears the flag, even if others remain inside.
    /// </summary>
    void OnTriggerExit(Collider other) {
        somethingInside = false;
    }

    public override bool check() {
        return somethingInside;
    }
}
