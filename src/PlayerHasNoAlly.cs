using UnityEngine;

public class PlayerHasNoAlly : Cause {
    public override string Type() {
        return "PlayerHasNoAlly";
    }

    //same as player has ally, but returns the opposite
    public override bool check()
    {
        // Also true when there are no Friendly objects at all.
        Object[] list = FindObjectsOfType(typeof(Friendly));
        foreach (Friendly f in list) {
            if (f.isFollowingPlayer()) {
                
                return false;
            }
        }
        return true; 
        
    }
}
