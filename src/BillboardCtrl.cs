/*
 * Each LateUpdate turns the object to face the main camera, skipping the turn when the two nearly
 * coincide.
 */
using UnityEngine;

public class BillboardCtrl : MonoBehaviour {


	void Start () {
	
	}
	
	void LateUpdate () {
		OnPreRender();
	}

	void OnPreRender () {
		Vector3 dir = Camera.main.transform.position - transform.position;
		float dis = dir.magnitude;
		if (dis > 0.001f)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}

	}
}
