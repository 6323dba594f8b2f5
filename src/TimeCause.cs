/*
 * Holds once more than time seconds of scaled game time have passed since this component began
 * updating. It never resets.
 */
using UnityEngine;

public class TimeCause : Cause {
    public float time;
    protected float currentTime;

    public override string Type() {
        return "Time";
    }

    void Start() {
    }

    void Update() {
        currentTime += Time.deltaTime;
    }

    public override bool check() {
        return currentTime > time;
    }
}
