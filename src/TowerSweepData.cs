/*
 * Keeps sweep state in public collections: an int-to-int item map, icon objects, and an integer
 * per icon.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

class TowerSweepData {
	public Dictionary<int, int> itemDict = new Dictionary<int, int>();
	public List<GameObject> mIconlist = new List<GameObject>();
	public Dictionary<GameObject, int> mIconDic = new Dictionary<GameObject, int>();
}
