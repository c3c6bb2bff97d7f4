// Replacement for the NGUI interface kit: UICamera, the event camera that turns touches into messages. No screen is
// read here: the stand-in-only Touch(go, finger) does what a press and release on that object does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	static GameObject s_Selected;

	// the object selected (the last touched; a field typed into): a new one is told OnSelect(true), the one before OnSelect(false)
	public static GameObject selectedObject
	{
		get { return s_Selected; }
		set
		{
			if (s_Selected == value) return;
			if (s_Selected != null) s_Selected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			s_Selected = value;
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Stand-in only (not NGUI API): a touch on go, at its place, where what lies topmost takes it. An inactive object, or
	// one whose collider is off, is not hit. The finger is handed on (its place, and what NGUI does as it is lifted: the
	// release and click) to the host, which reports it to the others that see the screen (EasyTouch).
	public static void Touch(GameObject go, System.Action<Vector3, System.Action> finger)
	{
		Vector3 place = go.transform.position;
		go = Topmost(go);
		Collider[] colliders = go.GetComponents<Collider>();
		Collider c = colliders.Length > 0 ? colliders[0] : null;
		if (!go.activeInHierarchy || (c != null && !c.enabled)) return;
		// a blank placeholder's collider, which its prefab would hold, is made for the hit: of no size, so that no ray finds it
		if (c == null && go.isPlaceholder) { BoxCollider box = go.AddComponent<BoxCollider>(); box.size = Vector3.zero; c = box; }
		lastHit = new RaycastHit { collider = c, point = go.transform.position };
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		selectedObject = go;
		finger(place, () =>
		{
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		});
	}

	// what lies topmost at go's place: a collider laid over go in a panel of its own inside it (a guide's copy of a button,
	// the one thing that its blocker lets a touch through to), else the topmost collider covering go's place drawn above go:
	// one covering the whole screen (640 high; a later dialog's shade, a guide's blocker), whatever its layer, or any where
	// neither it nor go is a blank placeholder, whose place and depth its prefab would give (a lock laid over a closed
	// difficulty); else go (a guide's copy, sized through the UI camera, which projects no UI point here, comes out
	// infinite: no cover) (stand-in only, public for the host's touch on the 3D scene)
	public static GameObject Topmost(GameObject go)
	{
		foreach (Collider top in go.GetComponentsInChildren<Collider>())
			for (Transform t = top.transform; t != go.transform; t = t.parent)
				if (t.GetComponents<UIPanel>().Length > 0 && top.transform.position == go.transform.position) return top.gameObject;
		GameObject shade = go;
		foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
		{
			Vector3 p = box.transform.InverseTransformPoint(go.transform.position) - box.center;
			if (box.enabled && (box.size.y >= 640f && box.size.x >= 640f * Screen.width / Screen.height || !box.gameObject.isPlaceholder && !go.isPlaceholder) && !float.IsInfinity(box.size.x)
				&& Mathf.Abs(p.x) <= box.size.x / 2f && Mathf.Abs(p.y) <= box.size.y / 2f && Above(box.gameObject, shade)) shade = box.gameObject;
		}
		return shade;
	}

	// whether a is drawn above b, as NGUI lets a touch through its cameras: by a higher camera (the highest UI camera that
	// sees its layer), else in a panel drawn above, else, in the same panel, by a higher widget depth
	static bool Above(GameObject a, GameObject b)
	{
		float ca = CameraDepth(a), cb = CameraDepth(b);
		int pa = Depth(a), pb = Depth(b);
		return ca != cb ? ca > cb : pa != pb ? pa > pb : WidgetDepth(a) > WidgetDepth(b);
	}

	// the depth of the UI camera that draws go: the highest that sees its layer; an object on the Default layer (a new
	// object, or a placeholder prefab's, whose layer is not shipped) is drawn as its nearest parent on another layer, else
	// by its root's camera
	static float CameraDepth(GameObject go)
	{
		Transform t = go.transform;
		while (t.gameObject.layer == 0 && t.parent != null) t = t.parent;
		float depth = float.MinValue, own = float.MinValue;
		foreach (UICamera ui in Object.FindObjectsOfType<UICamera>())
		{
			Camera c = ui.GetComponent<Camera>();
			if (!c.enabled) continue;
			if ((c.cullingMask & (1 << t.gameObject.layer)) != 0) depth = Mathf.Max(depth, c.depth);
			if (t.gameObject.layer == 0 && ui.transform.parent == t) own = c.depth;
		}
		return own != float.MinValue ? own : depth;
	}

	// the depth of go's widget in its panel, as NGUI orders touches: its own, else the lowest of its children's, else 0
	static int WidgetDepth(GameObject go)
	{
		foreach (UIWidget w in go.GetComponents<UIWidget>()) return w.depth;
		int depth = int.MaxValue;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) if (w.enabled) depth = Mathf.Min(depth, w.depth);
		return depth == int.MaxValue ? 0 : depth;
	}

	// the depth of the panel that go is drawn in
	static int Depth(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			foreach (UIPanel panel in t.GetComponents<UIPanel>()) return panel.depth;
		return int.MinValue;
	}
}
