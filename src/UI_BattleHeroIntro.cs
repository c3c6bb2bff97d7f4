/*
 * Shows a boss introduction popup over a gray backdrop. Awake hides its panels. Init fills the
 * labels from the table row and starts a popup. That popup then builds a looping 3D model of the
 * boss and fades in the bottom bar and name, then the side panels a second later. Closing by
 * button or Escape runs the stored callback once and destroys the UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BattleHeroIntro : MonoBehaviour
{
	GameObject m_BtnClose;
	GameObject m_ObjLeft;
	GameObject m_ObjRight;
	GameObject m_ObjBottom;

	UILabel m_LabelJob;
	UILabel m_LabelSkill;
	UILabel m_LabelName;

	System.Action m_Callback;

	public static List<string> GetResName()
	{
		return new List<string>() { "BattleItem/UI_BattleHeroIntro" };
	}

	public void Init(int index, System.Action callback)
	{
		tbl_BossIntroduction tbl = GameData.GetBossIntroduction(index);
		// With no table row, Init returns before storing the callback, so Finish just destroys the
		// UI.
		if (tbl == null) return;
		m_Callback = callback;

		m_LabelJob.text = tbl.Tips1;
		m_LabelSkill.text = tbl.Tips2;
		m_LabelName.text = tbl.Name;
		NGuiHelper.SetScore(transform.Find("left2/tupian").GetComponent<UISprite>(), tbl.Potential);

		NGuiHelper.NGuiPopup(this.gameObject, new ActionCallback(delegate ()
		{
			List<UICommon.UI3DData> m_UIInfo = new List<UICommon.UI3DData>();
			UICommon.UI3DData temp = new UICommon.UI3DData();

			temp.ModelID = 0;
			temp.IsCharacter = true;
			temp.ModelID = tbl.MonsterID;
			temp.WeaponID = HeroWrapper.FindHeroInfo(tbl.MonsterID).WeaponLookID;
			temp.Pos = new Vector3(0, -0.2f, 0);
			temp.Z = tbl.BossZ;
			// The model's yaw is the table's RotationY turned by -90 degrees.
			temp.Rot = new Vector3(0, tbl.RotationY - 90, 0);
			temp.IsLoop = true;
			temp.name = tbl.MonsterID.ToString();
			// A single attack followed by three "standZD" entries, played in a loop.
			temp.ActionName = new List<string>() { "attack", "standZD", "standZD", "standZD" };
			m_UIInfo.Add(temp);

			UICommon.CreateUI3DModel(m_UIInfo, this);

			m_ObjBottom.SetActive(true);
			m_LabelName.gameObject.SetActive(true);
			NGuiHelper.NGuiFadeIn(m_ObjBottom, 0.5f, 1);
			NGuiHelper.NGuiFadeIn(m_LabelName.gameObject, 0.5f, 1);
			// The side panels appear one second after the bottom bar and name begin fading in.
			iAction.AddActionCallbackDelay(this.gameObject, 1f, delegate ()
			{
				m_ObjLeft.SetActive(true);
				m_ObjRight.SetActive(true);
				NGuiHelper.NGuiFadeIn(m_ObjLeft, 0.5f, 1);
				NGuiHelper.NGuiFadeIn(m_ObjRight, 0.5f, 1);

			});
		}));
	}

	// Use this for initialization
	void Awake()
	{
		UICommon.ScreenAutoFit(this.gameObject, true);

		UIManager.GrayShadeBg(-1, this.gameObject);
		m_BtnClose = transform.Find("close").gameObject;
		UIEventListener.Get(m_BtnClose).onClick = BtnClick;

		m_LabelJob = transform.Find("left/dw_sm").GetComponent<UILabel>();
		m_LabelSkill = transform.Find("right/ts_sm").GetComponent<UILabel>();
		m_LabelName = transform.Find("redian_wenzi").GetComponent<UILabel>();

		m_ObjLeft = transform.Find("left").gameObject;
		m_ObjRight = transform.Find("right").gameObject;
		m_ObjBottom = transform.Find("tujian_bg_FBarH").gameObject;

		m_ObjLeft.SetActive(false);
		m_ObjRight.SetActive(false);
		m_ObjBottom.SetActive(false);
		m_LabelName.gameObject.SetActive(false);
	}

	void Update()
	{
		// The handler is set again every frame so the back key closes this popup through Finish.
		UIManager.SetEscapeCallback<UI_BattleHeroIntro>(delegate ()
		{
			Finish();
		});
	}

	void OnDestroy()
	{
		UICommon.ReleaseAssetFromDict(GetResName());
	}


	void BtnClick(GameObject obj)
	{
		if (obj == m_BtnClose)
		{
			Finish();
		}
	}

	void Finish()
	{
		// The callback is cleared after it runs, so repeated close requests can't invoke it twice.
		if (m_Callback != null)
		{
			m_Callback();
			m_Callback = null;
		}
		UIManager.DestroyBattleHeroIntro();
	}
}
