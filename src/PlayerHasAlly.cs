/*
 * Holds if any active Friendly in the scene reports that it is following the player. With none
 * found it is false.
 */
using UnityEngine;

public class PlayerHasAlly : Cause {
    public override string Type() {
        return "PlayerHasAlly";
    }

    public override bool check() {
        Object[] list = FindObjectsOfType(typeof(Friendly));
        foreach (Friendly f in list) {
            if (f.isFollowingPlayer()) {
                
                return true;
            }
        }
        return false;
    }
}
