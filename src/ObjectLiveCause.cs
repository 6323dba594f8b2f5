/*
 * Holds while obj is set and not yet destroyed, as judged by Unity's null check.
 */
using UnityEngine;

public class ObjectLiveCause:Cause {
    public GameObject obj;

    public override string Type(){
        return "Live";
    }

    public override bool check(){
        return !(obj == null);
    }
}
