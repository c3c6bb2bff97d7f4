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
	// the one thing that its blocker lets a touch through to), else the topmost collider on go's layer covering the whole
	// screen (640 high) and go's place in a panel drawn above go's (a later dialog's shade), else go
	static GameObject Topmost(GameObject go)
	{
		foreach (Collider top in go.GetComponentsInChildren<Collider>())
			for (Transform t = top.transform; t != go.transform; t = t.parent)
				if (t.GetComponents<UIPanel>().Length > 0 && top.transform.position == go.transform.position) return top.gameObject;
		GameObject shade = go;
		foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
		{
			Vector3 p = box.transform.InverseTransformPoint(go.transform.position) - box.center;
			if (box.enabled && box.gameObject.layer == go.layer && box.size.y >= 640f && box.size.x >= 640f * Screen.width / Screen.height
				&& Mathf.Abs(p.x) <= box.size.x / 2f && Mathf.Abs(p.y) <= box.size.y / 2f && Depth(box.gameObject) > Depth(shade)) shade = box.gameObject;
		}
		return shade;
	}

	// the depth of the panel that go is drawn in
	static int Depth(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			foreach (UIPanel panel in t.GetComponents<UIPanel>()) return panel.depth;
		return int.MinValue;
	}
}
