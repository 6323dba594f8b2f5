using System.Xml.Serialization;
using UnityEngine;

// NT version of the monobehaviour
//
// Each trigger takes multiple causes and one narration
// If all causes are true the narration will be queued
public class NarrationTrigger : MonoBehaviour {
    public Narration m_Narration;
    public bool activateInfinitely;
    /// <summary>
    /// Counts down on every fire; with activateInfinitely set it can go negative without limiting
    /// anything.
    /// </summary>
    public int activationsAllowed = 1;
    private Cause[] causes;

    void Start() {
        // Causes are collected once at Start, so causes added later are ignored; this object's own
        // causes count too.
        causes = GetComponentsInChildren<Cause>();
        
    }

    void Update() {
        checkAndExecute();
    }

    // This one return a string with the types, useful for debugging
    string type() {
        return causeList() + " -> " + m_Narration.label;
    }

    // Checks if all the causes are true and appends the narration to the queue
    private void checkAndExecute() {
        if (activationsAllowed > 0 || activateInfinitely) {
            bool condition = true;
            // No causes means the condition holds every frame, so the narration is queued each
            // frame it is allowed.
            if (causes.Length > 0) {
                // Stops at the first false cause, so causes later in the list, PeriodicActivation
                // among them, are not checked that frame.
                foreach (Cause c in causes) {
                    if (!c.check()) {
                        condition = false;
                        break;
                    }
                }
            }
            if (condition) {
                if (m_Narration != null)
                {
                    NarrationManager.Instance.Append(m_Narration);
                    // A missing narration uses no activation and logs again every frame.
                    activationsAllowed--;
                }
                else
                {
                    Debug.Log("Blank narration object attached to narrationTrigger, please fix");
                }
                
            }
        }
    }

    // Creates a list of the Types in a String
    public string causeList() {
        string typeString = string.Empty;
        if (causes.Length == 0) {
            return "NoCauses";
        }
        foreach (Cause cod in causes) {
            typeString += cod.Type() + ", ";
        }
        // Cuts the trailing ", ".
        return typeString.Substring(0, typeString.Length - 2);
    }
}
