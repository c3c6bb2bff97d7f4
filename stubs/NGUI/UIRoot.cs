// Replacement for the NGUI interface kit: UIRoot, the interface's root, which scales its tree to 2 / the screen's height
// (its scaling style's default, the screen's own height): the widgets' units are pixels, and the screen is 2 world units
// high, from -1 at the bottom to 1 at the top, as its UI camera sees it.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	void Start()
	{
		transform.localScale = Vector3.one * (2f / Screen.height);
	}
}
