// Replacement for the NGUI interface kit: UIInput, a text field. Its value is held and shown on its label (as stars
// for a password); typing is not read here, the value is set.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, Password }
	public enum Validation { None, Integer, Username, Name }

	string m_Value = "";
	UILabel m_Label;
	public InputType inputType;
	public Validation validation;
	public int characterLimit;
	public Color activeTextColor = Color.white;
	public Color caretColor = Color.white;
	public bool NeedCheckBlockWord = true;

	public UILabel label { get { if (m_Label == null) m_Label = GetComponentInChildren<UILabel>(); return m_Label; } set { m_Label = value; } }
	public string value { get { return m_Value; } set { m_Value = value ?? ""; UpdateLabel(); } }

	public void UpdateLabel()
	{
		if (label != null) label.text = inputType == InputType.Password ? new string('*', m_Value.Length) : m_Value;
	}
}
