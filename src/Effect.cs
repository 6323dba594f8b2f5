using UnityEngine;

// An Event is a monobehaviour that does something in the game
// The only method is happen() which is called on a specific cause matching
// Examples: disabling elements, flying enemies...
public abstract class Effect : CauseOrEffect {

    // This is the method that gets called when the respective condition is matched.
    // The Effect is an indipendent monobehaviour, just put the mechanic in here
    public abstract void happen();

    //Is used to know if the Effect has to be checked in the next frames
    public virtual bool ongoing() {
        return false;
    }
}
