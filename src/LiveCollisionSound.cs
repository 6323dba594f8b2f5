/*
 * Plays a random collision clip on hitting objects tagged LivingShape.
 */
using UnityEngine;

public class LiveCollisionSound : TagCollisionSound {
	public override string targetTag() {
		return "LivingShape";
	}
}
