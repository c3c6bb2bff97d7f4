/*
 * Holds a global path-finding flag that other code sets and reads through static accessors. Its
 * component animates three dots that appear one by one in a repeating cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PathFinding : MonoBehaviour {

	private static bool m_IsPathFinding = false;
	public static void SetPathFinding(bool isPathFinding) {
		m_IsPathFinding = isPathFinding;
	}
	public static bool GetPathFinding() {
		return m_IsPathFinding;
	}

	public static List<string> GetResName() {
		return new List<string> {
			"Task/UI_PathFinding",
			
		};
	}

	new void OnDestroy() {
		UIManager.RemoveDict<UI_PathFinding>();
		UICommon.ReleaseAssetFromDict(UI_PathFinding.GetResName());
	}

	new void Awake(){
		UICommon.ScreenAutoFit (gameObject, true);
	}
	// Use this for initialization
	void Start () {
		this.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		// Dots are stored in reverse name order, so doudou3 appears first.
		m_SprDot [0] = this.transform.Find("xunlu/doudou3").gameObject;
		m_SprDot [1] = this.transform.Find("xunlu/doudou2").gameObject;
		m_SprDot [2] = this.transform.Find("xunlu/doudou1").gameObject;

		for (int i = 0; i < 3; i++) {
			m_SprDot [i].SetActive (false);
		}
	}

	private static bool m_IsPathFinding2 = false;

	private float m_Time = 0;
	private int m_Count = 0;

	private GameObject[] m_SprDot = new GameObject[3];

	// Update is called once per frame
	void Update () {
		m_Time += Time.deltaTime;
		if (m_Time > 0.5) {
			// m_Count cycles 0, 1, 2, 3, advancing once each time more than half a second has
			// passed.
			m_Count = (m_Count + 1) % 4;
			m_Time = 0;
		}
		for (int i = 0; i < 3; i++) {
			// Dot i is shown while i < m_Count, so zero to three dots are visible.
			m_SprDot [i].SetActive (i < m_Count);
		}
	}
}
