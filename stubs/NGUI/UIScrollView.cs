// Replacement for the NGUI interface kit: UIScrollView, content moved inside a clipping panel, and
// UIDragScrollView, which names the scroll view a child drags. Only presses and releases reach objects in the
// stand-in (UICamera.Touch), so nothing is dragged.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }
	public delegate void OnDragNotification();

	public Movement movement;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// Moves the content; the panel's clip offset moves the other way, so the view stays where it is.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// Moves the content back to where it started: the panel's clip offset returns to zero.
	public void ResetPosition()
	{
		Vector2 offset = panel.clipOffset;
		MoveRelative(new Vector3(offset.x, offset.y, 0f));
	}

	// Follows the touch that is dragging; no touch drags in the stand-in.
	public void Drag()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
