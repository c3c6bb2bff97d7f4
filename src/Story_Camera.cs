using UnityEngine;

public class Story_Camera : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Widens the FOV by 60% of the screen adjust excess, e.g. an adjust of 1.5 gives 1.3 times
        // the FOV.
        gameObject.GetComponent<Camera>().fieldOfView *= //原始FOV
            ((Story_Ctrl.s_ScreenAdjust - 1.0f)*0.6f + 1.0f) ;
	}
}
