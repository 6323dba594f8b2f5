using UnityEngine;
using System.Collections;

/// <summary>
/// Destroys its object after a delay. Only the first request counts.
/// </summary>
public class DestroyDelay : MonoBehaviour {

    private bool _IsDestroying = false;

    public void StartDelay(float a_Seconds)
    {
        StartCoroutine(Destroy(a_Seconds));
    }

    // Delays destroying us for wait seconds
    IEnumerator Destroy(float a_Wait)
    {
        // Early out if we're alreadyd destroying.
        if (_IsDestroying)
        {
            // Later calls end at once, so the first wait decides when the object goes.
            yield break;
        }
        _IsDestroying = true;

        yield return new WaitForSeconds(a_Wait);

        // This resolves to Object.Destroy and not this coroutine, since the argument is a
        // GameObject rather than a float.
        Destroy(gameObject);
    }
}
