/*
 * Holds if any listed cause holds; an empty list gives false. Causes are checked in order up to
 * the first true one, so later ones whose check changes state are not run.
 */
using UnityEngine;

public class OrCause:Cause {
    public Cause[] causes;
    
    public override string Type(){
        return "Or";
    }
    
    public override bool check(){
        foreach (Cause cause in causes) {
            if (cause.check()) {
                return true;
            }
        }

        return false;
    }
}
