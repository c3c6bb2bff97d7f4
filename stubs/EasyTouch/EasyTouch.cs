// Replacement for EasyTouch (touch gestures): the static touch events that the game subscribes to and the Gesture
// they carry. No screen is read in the stand-in: the host raises them for a touch at a screen point (Touch).
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public Vector2 deltaPosition;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;

	// stand-in only: a finger put down at that screen point and lifted there; what the interface does as it is lifted
	// (its release and click) comes before the touch ends
	public static void Touch(Vector2 position, System.Action lifted = null)
	{
		Gesture gesture = new Gesture { position = position };
		On_TouchStart?.Invoke(gesture);
		On_TouchDown?.Invoke(gesture);
		lifted?.Invoke();
		On_TouchUp?.Invoke(gesture);
	}
}
