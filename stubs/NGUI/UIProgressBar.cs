// Replacement for the NGUI interface kit: UIProgressBar and UISlider, a 0..1 value with the widgets that show it.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float m_Value = 1f;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public Transform thumb;

	public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}
