/*
 * Pairs a level's fixed definition with its changing star and challenge counts.
 */
using UnityEngine;

class GameLvInfo {
	public GameLvStaticInfo staticInfo;
	public GameLvdynamicInfo dynamicInfo;
}
