using UnityEngine;

/// <summary>
/// Removes this object and its children when commentary is turned off.
/// </summary>
public class CommentaryParent : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		if (!Commentary.Instance.IsEnabled()) 
		{
			Destroy (gameObject);
		}
	}
}
