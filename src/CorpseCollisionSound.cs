/*
 * Plays a random collision clip on hitting objects tagged Corpse.
 */
using UnityEngine;

public class CorpseCollisionSound : TagCollisionSound {
	public override string targetTag() {
		return "Corpse";
	}
}
