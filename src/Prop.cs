using UnityEngine;

/// <summary>
/// Marks an object as a prop; Rolling only pushes it while activeProp is set.
/// </summary>
public class Prop : MonoBehaviour
{
    public bool activeProp;
}
