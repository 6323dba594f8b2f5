/*
 * Plays a random collision clip on hitting objects tagged Wall.
 */
using UnityEngine;

public class WallCollisionSound : TagCollisionSound {
	public override string targetTag() {
		return "Wall";
	}
}
