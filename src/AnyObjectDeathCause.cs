/*
 * A cause that holds once any entry of obj is null. Unity's null check treats a destroyed object
 * as null, so this covers destroyed objects as well as empty slots. An empty array gives false.
 */
using UnityEngine;

public class AnyObjectDeathCause : Cause {
    public GameObject[] obj;
    public override string Type() {
        return "AnyDeath";
    }
    public override bool check() {
        foreach (GameObject g in obj) {
            if (g == null) {
                return true;
            }
        }

        return false;
    }
}
