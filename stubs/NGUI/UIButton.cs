// Replacement for the NGUI interface kit: UIButtonColor and UIButton, the button state, its colours and its normal
// sprite. A disabled button turns its collider off, so a touch no longer reaches it.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	GameObject m_Target;
	public State state;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;

	public GameObject tweenTarget { get { return m_Target != null ? m_Target : gameObject; } set { m_Target = value; } }
}

public class UIButton : UIButtonColor
{
	string m_NormalSprite;

	public bool isEnabled
	{
		get { Collider c = FirstCollider(); return enabled && (c == null || c.enabled); }
		set
		{
			// a placeholder's button has the collider its prefab gives it
			Collider c = FirstCollider() ?? (gameObject.isPlaceholder ? gameObject.AddComponent<BoxCollider>() : null);
			if (c != null) c.enabled = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	Collider FirstCollider()
	{
		Collider[] colliders = GetComponents<Collider>();
		return colliders.Length > 0 ? colliders[0] : null;
	}

	// The sprite of the target shown in the normal state; setting it shows it.
	public string normalSprite
	{
		get
		{
			if (m_NormalSprite == null)
			{
				UISprite s = tweenTarget.GetComponent<UISprite>();
				if (s != null) m_NormalSprite = s.spriteName;
			}
			return m_NormalSprite;
		}
		set
		{
			m_NormalSprite = value;
			UISprite s = tweenTarget.GetComponent<UISprite>();
			if (s != null) s.spriteName = value;
		}
	}
}
