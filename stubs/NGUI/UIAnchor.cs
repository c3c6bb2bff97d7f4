// Replacement for the NGUI interface kit: UIAnchor, which keeps an object at a side of its container. Nothing is
// laid out on a screen; the side, container and offset are held.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { Left, Top, Right, Center }

	public Side side = Side.Center;
	public GameObject container;
	public Vector2 pixelOffset;
}
