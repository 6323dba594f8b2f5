/*
 * Plays a random collision clip on hitting objects tagged Rain.
 */
using UnityEngine;

public class RainCollisionSound : TagCollisionSound {
	public override string targetTag() {
		return "Rain";
	}
}
