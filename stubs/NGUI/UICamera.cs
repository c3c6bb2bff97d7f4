// Replacement for the NGUI interface kit: UICamera, the event camera that turns touches into messages. No screen is
// read here: the stand-in-only Touch(go) does what a press and release on that object does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	static GameObject s_Selected;

	// Stand-in only (not NGUI API): a touch on go, at its place, where what lies topmost takes it. An inactive object, or
	// one whose collider is off, is not hit.
	public static void Touch(GameObject go)
	{
		go = Topmost(go);
		Collider[] colliders = go.GetComponents<Collider>();
		Collider c = colliders.Length > 0 ? colliders[0] : null;
		if (!go.activeInHierarchy || (c != null && !c.enabled)) return;
		lastHit = new RaycastHit { collider = c, point = go.transform.position };
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (s_Selected != go)
		{
			if (s_Selected != null) s_Selected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			s_Selected = go;
			go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	// what lies topmost at go's place: a collider laid over go in a panel of its own inside it (a guide's copy of a button,
	// the one thing that its blocker lets a touch through to), else go
	static GameObject Topmost(GameObject go)
	{
		foreach (Collider top in go.GetComponentsInChildren<Collider>())
			for (Transform t = top.transform; t != go.transform; t = t.parent)
				if (t.GetComponents<UIPanel>().Length > 0 && top.transform.position == go.transform.position) return top.gameObject;
		return go;
	}
}
