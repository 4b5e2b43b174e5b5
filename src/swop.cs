/*
 * Static audio levels shared across decks: base volume and crossfader gain for each side.
 */
using UnityEngine;

public static class swop
{
	public static bool isAutoNext = false;
	public static float volumeLeft = 1;
	public static float volumeRight = 1;
	public static float multiLeft =1;
	public static float multiRight =1;

}
