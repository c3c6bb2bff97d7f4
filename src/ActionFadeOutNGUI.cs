using UnityEngine;

// Fades to alpha 0 from the start alpha (negative: the alpha it has at Start).
public class ActionFadeOutNGUI : ActionFadeInNGUI
{
	public ActionFadeOutNGUI(float duration, float startAlpha = -1)
		: base(duration, 0, startAlpha)
	{ }
}
