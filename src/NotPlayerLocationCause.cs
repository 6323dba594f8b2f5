using UnityEngine;

public class NotPlayerLocationCause : Cause {
    public override string Type() {
        return "NotPlayerLocation";
    }

    private bool playerInside;

    /// <summary>
    /// Despite the field name, this is set by anything that is not the player and not a trigger.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        //if this object is not a player and not a trigger
        if (other.GetComponent<PlayerMovementScript>() == null && !other.collider.isTrigger) {
            playerInside = true;
        }
    }

    /// <summary>
    /// Any such body leaving clears the flag, even if another one is still inside.
    /// </summary>
    void OnTriggerExit(Collider other) {
        if (other.GetComponent<PlayerMovementScript>() == null && !other.collider.isTrigger) {
            playerInside = false;
        }
    }

    public override bool check() {
        return playerInside;
    }
}
