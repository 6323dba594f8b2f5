using UnityEngine;

//A CauseOrEffect monobehaviour is the main building block of the NT
//all causes and effects extend it
public abstract class CauseOrEffect : MonoBehaviour {

    //Get a String representing the type of the subclass
    //Needed for XML Serialisation
    public abstract string Type(); }
