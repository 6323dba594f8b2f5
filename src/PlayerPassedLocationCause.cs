/*
 * Holds from the moment the player first enters this trigger. Leaving never resets it, unlike
 * PlayerLocationCause.
 */
using UnityEngine;

public class PlayerPassedLocationCause : Cause {
    public override string Type() {
        return "PlayerPassedLocation";
    }

    private bool playerPassed;

    void OnTriggerEnter(Collider other) {
        if (other.GetComponent<PlayerMovementScript>() != null) {
            playerPassed = true;
        }
    }
    
    public override bool check() {
        return playerPassed;
    }
}
