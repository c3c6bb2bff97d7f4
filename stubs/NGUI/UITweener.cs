// Replacement for the NGUI interface kit: UITweener and the tweens that the game uses (TweenAlpha, TweenPosition,
// TweenRotation, TweenScale). An enabled tween moves its value from `from` to `to` over `duration` in Update,
// once (then it turns itself off), in a loop, or back and forth.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	float m_Factor;
	float m_Direction = 1f;
	public Style style;
	public float duration = 1f;
	public GameObject eventReceiver;

	public Style setStyle { get { return style; } set { style = value; } }

	void Update()
	{
		// The factor moves linearly with no delay or easing, unlike NGUI's UITweener, which shapes
		// it with its method and animationCurve.
		m_Factor += (duration > 0f ? Time.deltaTime / duration : 1f) * m_Direction;
		bool finished = false;
		if (style == Style.Loop) m_Factor -= Mathf.Floor(m_Factor);
		else if (style == Style.PingPong && (m_Factor > 1f || m_Factor < 0f))
		{
			m_Factor = m_Factor > 1f ? 2f - m_Factor : -m_Factor;
			m_Direction = -m_Direction;
		}
		else finished = m_Factor > 1f || m_Factor < 0f;
		m_Factor = Mathf.Clamp01(m_Factor);
		OnUpdate(m_Factor);
		// Finishing only disables the tween and never messages eventReceiver, unlike NGUI, which
		// calls callWhenFinished on it.
		if (finished) enabled = false;
	}

	public void PlayForward()
	{
		m_Direction = 1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		m_Factor = m_Direction < 0f ? 1f : 0f;
		OnUpdate(m_Factor);
	}

	protected abstract void OnUpdate(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.m_Factor = 0f;
		tween.m_Direction = 1f;
		tween.enabled = true;
		return tween;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		UIRect rect = go.GetComponent<UIRect>();
		tween.from = rect != null ? rect.alpha : 1f;
		tween.to = alpha;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}
