/*
 * A popup panel for the Union/UI_SendTeam resource. Awake fits it to the screen, adds a gray shade
 * behind it and routes the close button and the three apply_btn buttons to BtnClick. The close
 * button and the escape callback both lead to UIManager.DestroySendTeam. OnDestroy then removes
 * the panel from UIManager's dictionary and releases its assets.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI_SendTeam : MonoBehaviour {
	private GameObject m_BtnBack;

	private GameObject m_BtnTower1;
	private GameObject m_BtnTower2;
	private GameObject m_BtnTower3;

	public static List<string> GetResName() {
		return new List<string> () {"Union/UI_SendTeam"};
	}

	private void OnDestroy() {
		UIManager.RemoveDict<UI_SendTeam> ();
		UICommon.ReleaseAssetFromDict (GetResName ());
	}

	private void Awake() {

		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1,gameObject, 0.7f);

		m_BtnBack = transform.Find("guanbi").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = this.BtnClick;

		m_BtnTower1 = transform.Find("apply/apply_btn").gameObject;
		UIEventListener.Get(m_BtnTower1).onClick = this.BtnClick;

		m_BtnTower2 = transform.Find("apply1/apply_btn").gameObject;
		UIEventListener.Get(m_BtnTower2).onClick = this.BtnClick;

		m_BtnTower3 = transform.Find("apply2/apply_btn").gameObject;
		UIEventListener.Get(m_BtnTower3).onClick = this.BtnClick;
	}

	// Use this for initialization
	void Start () {
	}
		
	/// <summary>
	/// Compares the sender against the stored buttons. Only the back button has an effect, and each
	/// tower button just writes its own log line.
	/// </summary>
	private void BtnClick(GameObject obj) 
	{
		if(obj == m_BtnBack)
		{
			Debug.Log("m_BtnBack");
			returnBack();
		}
		else if(obj == m_BtnTower1)
		{
			Debug.Log("m_BtnTower1");
		}
		else if(obj == m_BtnTower2)
		{
			Debug.Log("m_BtnTower2");
		}
		else if(obj == m_BtnTower3)
		{
			Debug.Log("m_BtnTower3");
		}

	}

	private void returnBack()
	{
		UIManager.DestroySendTeam ();
	}

	// Update is called once per frame
	void Update () {
		// Called every frame, so the escape handler is set again while the panel is alive.
		UIManager.SetEscapeCallback<UI_SendTeam> (delegate {
			returnBack ();
		});
	}
}
