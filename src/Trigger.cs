/*
 * Links cause components to effect components found on this object and its children. Each frame,
 * while activations remain or activateInfinitely is set, the causes are checked. When all of them
 * pass, or when there are none, every one-shot effect fires and one activation is used up. Ongoing
 * effects are checked again in the same frame against the same causes, and while the trigger is
 * active they are told to happen or to stop.
 */
using UnityEngine;

public class Trigger : MonoBehaviour {
    protected Cause[] causes;
    protected Effect[] effects;
    protected OngoingEffect[] ongoingEffects;
	public bool activateInfinitely;
	public int activationsAllowed = 1;
    
    private void Start () {
        this.causes = GetComponentsInChildren<Cause>();
        this.effects = GetComponentsInChildren<Effect>();
        this.ongoingEffects = GetComponentsInChildren<OngoingEffect>();
    }

    public bool isOngoing() {
        return this.ongoingEffects.Length > 0;
    }

    private void Update()
    {
        checkAndExecute();
        // With activationsAllowed at 1, the frame that fires drops it to 0 before this call runs,
        // so ongoing effects are left as they are unless activateInfinitely is set.
        checkOngoing();
    }

    private string type()
    {
        return causeList() + " -> " + effectList();
    }

    private void checkAndExecute() {
		if ( this.activationsAllowed > 0 || this.activateInfinitely ) {
			bool aggregateState = true;
			if (this.causes.Length > 0) {
				// Check if all causes are true.
				foreach (Cause cause in this.causes) {
		            if (!cause.check()) {
		                aggregateState = false;
		                break;
					}
				}
			}

			if (aggregateState) {
				foreach (Effect effect in this.effects)
				{
					effect.happen();
				}

				// This also runs when activateInfinitely is set, so the count can go below zero,
				// and the flag alone keeps the trigger active.
				this.activationsAllowed--;
			}
		}
    }
    
    private void checkOngoing()
    {
		if ( this.activationsAllowed > 0 || this.activateInfinitely ) {
			bool aggregateState = true;
			if (this.causes.Length > 0) {
				// Check if all causes are true.
				foreach (Cause cause in this.causes) {
		            if (!cause.check()) {
		                aggregateState = false;
		                break;
					}
				}
			}
			
			if ( aggregateState ) {
				foreach (OngoingEffect effect in this.ongoingEffects) {
					effect.happen();
				}
			}
			else {
				foreach (OngoingEffect effect in this.ongoingEffects) {
					effect.stopHappening();
				}
			}
		}
	}
    
    public string effectList()
    {
        string list = System.String.Empty;
        foreach (Effect e in effects)
        {
            list += e.Type() + ", ";
        }
        return list.Substring(0, list.Length - 2);
    }

    public string causeList()
    {
        string list = System.String.Empty;
        if (causes.Length == 0)
        {
            return "NoCauses";
        }
        foreach (Cause c in causes)
        {
            list += c.Type() + ", ";
        }
        return list.Substring(0, list.Length - 2);
    }
}
