/*
 * Holds once per period. A check made after more than period seconds have passed returns true and
 * restarts the wait.
 */
using UnityEngine;

public class PeriodicActivationCause : Cause {
    public float period = 2;
    private float lastActive;

    public override string Type() {
        return "PeriodicActivation";
    }

    void Start() {
        lastActive = Time.time;
    }

    public override bool check() {
        // Example: period 2, started at 0. A check at 2.1 returns true, and the next true needs a
        // check after 4.1. Nothing fires while timeScale is 0.
        if (Time.time - lastActive > period && Time.timeScale > 0) {
            lastActive = Time.time;
            return true;
        }
        return false;
    }
}
