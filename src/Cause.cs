using UnityEngine;

/// <summary>
/// A Cause holds no state of its own here; subclasses decide what check returns.
/// </summary>
public abstract class Cause : CauseOrEffect {
    //Checks the conditions for a Cause
    //Monobehaviours need a check
    //everything else should override this with the appropriate check
    public abstract bool check();
}
