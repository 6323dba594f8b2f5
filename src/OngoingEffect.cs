using System.Xml.Serialization;
using UnityEngine;

//Same as Effect but also keeps hapenning while the cause is true
//For example: keep moving camera
public abstract class OngoingEffect : Effect {

    //gets called in the next loop so long the cause is still true
    public virtual void whileHappening() { }

    //returns true if the Effect is still happening
    public abstract bool isHappening();
    
    //Call this to manually stop an Effect
    public abstract void stopHappening();

    /// <summary>
    /// Always true here; stopHappening must end it by hand.
    /// </summary>
    public override bool ongoing() {
        return true;
    }

}
