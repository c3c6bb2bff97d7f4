// Replacement for the NGUI interface kit: NGUITools (adding a copy of a prefab under a parent) and NGUIMath (the box
// that the widgets under a transform cover, from their sizes and pivots).
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}

public static class NGUIMath
{
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) { return Calculate(trans, false, null); }

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return Calculate(trans, false, trans); }

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return Calculate(trans, considerInactive, trans); }

	// The corners of every enabled widget under trans, in world space or in relativeTo's space.
	static Bounds Calculate(Transform trans, bool considerInactive, Transform relativeTo)
	{
		UIWidget[] widgets = System.Array.FindAll(trans.GetComponentsInChildren<UIWidget>(considerInactive), w => considerInactive || w.enabled);
		if (widgets.Length == 0) return new Bounds(relativeTo != null ? Vector3.zero : trans.position, Vector3.zero);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			Vector4 d = w.drawingDimensions;
			foreach (Vector3 corner in new[] { new Vector3(d.x, d.y), new Vector3(d.x, d.w), new Vector3(d.z, d.w), new Vector3(d.z, d.y) })
			{
				Vector3 p = w.transform.TransformPoint(corner);
				if (relativeTo != null) p = relativeTo.InverseTransformPoint(p);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
