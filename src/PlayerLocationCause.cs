/*
 * Holds while the player, recognised by its PlayerMovementScript, is inside this trigger.
 */
using UnityEngine;

public class PlayerLocationCause : Cause {
    public override string Type() {
        return "PlayerLocation";
    }

    private bool playerInside;

    void OnTriggerEnter(Collider other) {
        if (other.GetComponent<PlayerMovementScript>() != null) {
            playerInside = true;
        }
    }

    /// <summary>
    /// Only the player's own exit clears the flag; other colliders entering or leaving have no
    /// effect.
    /// </summary>
    void OnTriggerExit(Collider other) {
        if (other.GetComponent<PlayerMovementScript>() != null) {
            playerInside = false;
        }
    }

    public override bool check() {
        return playerInside;
    }
}
