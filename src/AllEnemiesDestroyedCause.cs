/*
 * A cause that holds once no active Enemy component is left in the scene. FindObjectsOfType
 * returns only active objects, so disabled enemies do not count.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AllEnemiesDestroyedCause : Cause
{
    public override string Type()
    {
        return "AllEnemiesDestroyed";
    }
    public override bool check() {
        Object[] list = FindObjectsOfType(typeof(Enemy));
        if (list.Length == 0) {
            return true;
        }
        return false;
    }
}
