/*
 * A confirmation popup that shows a localized message built from a pet name. Awake wires the back,
 * cancel and OK buttons to one click handler. InitData stores the confirm callback and fills in
 * the text. OK runs that callback and then closes the window through UIManager, while back, cancel
 * and Escape only close it. OnDestroy unregisters the window and releases the asset listed by
 * GetResName.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data holder that pairs an item id with a count.
/// </summary>
public class PetMaterial
{
    public int id;
    public int count;
}

/// <summary>
/// 宠物新技能UI
/// </summary>
public class UI_PetNewSkill : MonoBehaviour
{
	/// <summary>
	/// UI的资源列表.
	/// </summary>
	/// <returns>The res name.</returns>
	public static List<string> GetResName ()
	{
		return new List<string> {
			"Pet/UI_PetNewSkill",
		};
	}

	void OnDestroy ()
	{
		UIManager.RemoveDict<UI_PetNewSkill> ();
		UICommon.ReleaseAssetFromDict (GetResName ());
	}

	GameObject m_BtnBack;
	GameObject m_BtnCancle;
	GameObject m_BtnRefer;
	/// <summary>
	/// Set only by InitData and called on OK with no null check, so InitData must run before OK is
	/// pressed.
	/// </summary>
	System.Action ConfirmCallBack = null;

	void Awake ()
	{
		UICommon.ScreenAutoFit (gameObject, true);
		UIManager.GrayShade (-1, gameObject, 0.7f);

		UILabel content = transform.Find ("content/content").GetComponent<UILabel> ();
		content.overflowMethod = UILabel.Overflow.ResizeHeight;
		content.pivot = UIWidget.Pivot.TopLeft;
		// The width is fixed at 477 and the height grows with the text. The top-left pivot makes
		// extra lines extend downward.
		content.SetDimensions (477, 24);

		UILabel content1 = transform.Find ("content/content1").GetComponent<UILabel> ();
        content1.gameObject.SetActive(false);
		UILabel content2 = transform.Find ("content/content2").GetComponent<UILabel> ();
        content2.gameObject.SetActive(false);
		m_BtnBack = transform.Find ("back").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;

		m_BtnCancle = transform.Find ("cancel_btn/cancel").gameObject;
		UIEventListener.Get (m_BtnCancle).onClick = BtnClick;

		m_BtnRefer = transform.Find ("ok_btn/ok").gameObject;
		UIEventListener.Get (m_BtnRefer).onClick = BtnClick;
	}

	/// <summary>
	/// 初始化数据.
	/// </summary>
	/// <param name="Name">Name.</param>
	/// <param name="confirmCallBack">Confirm callback.</param>
	public void InitData (string Name, System.Action confirmCallBack)
	{
		ConfirmCallBack = confirmCallBack;
		UILabel content = transform.Find ("content/content").GetComponent<UILabel> ();
		content.overflowMethod = UILabel.Overflow.ResizeHeight;
		    // The localized template receives Name as its {0} argument.
		    content.text = string.Format (GameData.GetLocalText ("UI_PetNewSkill", "PetNewSkillContent"), Name);
	}

	void Start ()
	{

	}

	void BtnClick (GameObject obj)
	{
		if (obj == m_BtnBack || obj == m_BtnCancle) {
			Debug.Log ("m_BtnBack");
			returnBack ();
		} else if (obj == m_BtnRefer) {
			Debug.Log ("m_BtnRefer");
			// The callback runs before DestroyPetNewSkill, so it executes while this window still
			// exists.
			ConfirmCallBack ();
			// 关闭
			UIManager.DestroyPetNewSkill ();
		}
	}

	void returnBack ()
	{
		// 关闭
		UIManager.DestroyPetNewSkill ();
	}

	void Update ()
	{
		// Registered again every frame, so Escape always closes the window the same way back and
		// cancel do.
		UIManager.SetEscapeCallback<UI_PetNewSkill> (() => {
			returnBack ();
		});
	}
}
