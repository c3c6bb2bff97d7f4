/*
 * Shows a popup announcing an unlocked or newly combined combo skill. Awake caches the widgets and
 * sets label layouts; the caller then passes a combo id to InitData (unlock) or InitRecipeData
 * (combine), and both look it up with ItemWrapper.FindSickItemInfo. The OK button or Escape
 * destroys the popup through UIManager. OnDestroy then plays UI_ComboSkill's unlock animation if
 * that class still has pending entries, removes this popup from UIManager and releases the
 * resources listed by GetResName.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ComboUnLock : MonoBehaviour {

	/// <summary>
	/// BtnClick compares the clicked object against this field.
	/// </summary>
	private GameObject m_BtnOK;
	private UILabel m_uiLabelName;
	private UISprite m_uiSprIcon;
	private UISprite m_uiSprFrame;
	private UISprite m_uiSprClass;

	private GameObject m_ItemObj;
	private Vector3 m_ItemOffset;

	private UILabel m_uiLabelTriggerName;
	private UISprite m_uiLabelTriggerIcon;
	private UILabel m_uiLabelEffect;


	void Awake() 
	{
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, gameObject, 0.7f);
		m_BtnOK = transform.Find("sure/sure_btn").gameObject;
		UIEventListener.Get(m_BtnOK).onClick = BtnClick;
		UILabel uiLabel = transform.Find("sure/sure_lbl").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(uiLabel, FontLevel.Level_2, Color.black, "FZHTJW");

		m_uiSprIcon = transform.Find("info/icon").GetComponent<UISprite>();
		m_uiSprFrame = transform.Find("info/frame").GetComponent<UISprite>();
		m_uiSprClass = transform.Find("info/class_icon").GetComponent<UISprite>();
		m_uiLabelName = transform.Find("info/name").GetComponent<UILabel>();

		m_uiLabelTriggerName = transform.Find("item/trigger_state").GetComponent<UILabel>();
		// A left pivot with free resizing keeps the left edge fixed and lets the text grow
		// rightward.
		SetUILabel2(m_uiLabelTriggerName);
		UILabel tempUiLabel = transform.Find("item/trigger_tag").GetComponent<UILabel>();
		SetUILabel2(tempUiLabel);
		tempUiLabel.text = GameData.GetLocalText("UI_ComboUnLock", "activateState");
		m_uiLabelTriggerIcon = transform.Find("item/trigger_icon").GetComponent<UISprite>();
		m_uiLabelEffect = transform.Find("trigger/effect").GetComponent<UILabel>();
		SetUILabel3(m_uiLabelEffect);
	}

	private void SetUILabel2(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}
	
	/// <summary>
	/// The width stays fixed and the text grows downward from the top-left corner.
	/// </summary>
	private void SetUILabel3(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		uiLabel.pivot = UIWidget.Pivot.TopLeft;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}

	void Start () 
	{
	}

	private void returnBack()
	{
		UIManager.DestroyComboUnLock();
	}

	void Update() 
	{
		// Registered again every frame, so Escape closes this popup while it updates.
		UIManager.SetEscapeCallback <UI_ComboUnLock>(delegate() {
			this.returnBack();
		});
	}

	/// <summary>
	/// Depends on the widgets cached in Awake. A negative Class hides the class icon instead of
	/// setting it.
	/// </summary>
	public void InitData(int comboId) 
	{
		UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_ComboUnLock", "unlockCombo"));
		tbl_SickSkillInfo comboInfo = ItemWrapper.FindSickItemInfo(comboId);
		m_uiLabelName.text = comboInfo.Name;
		NGuiHelper.ChangeIconByID(m_uiSprIcon, comboId);
		NGuiHelper.ChangeSmallFrameByID(m_uiSprFrame, comboId, -1);
		if(comboInfo.Class < 0)//class
		{
			m_uiSprClass.gameObject.SetActive(false);
		}
		else
		{
			NGuiHelper.ChangeIconByClass(m_uiSprClass, comboInfo.Class);
		}//end class
		m_uiLabelTriggerName.text = GameData.GetAbnormalStateInfo(comboInfo.StateID).StateName;
		NGuiHelper.ChangeAbnormalStateIconByID(m_uiLabelTriggerIcon, comboInfo.StateID);
		m_uiLabelEffect.pivot = UIWidget.Pivot.TopLeft;
		m_uiLabelEffect.overflowMethod = UILabel.Overflow.ResizeHeight;
		m_uiLabelEffect.text = GameData.GetLocalText("UI_ComboUnLock", "skillEffect") + comboInfo.SkillOpen;
	}

	/// <summary>
	/// Combine variant: same fields as InitData, but the name is shifted to x=20 and the class icon
	/// is set even when Class is negative.
	/// </summary>
	public void InitRecipeData(int comboId) 
	{
		UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_ComboUnLock", "combineSuccess"));
		tbl_SickSkillInfo comboInfo = ItemWrapper.FindSickItemInfo(comboId);
		m_uiLabelName.text = comboInfo.Name;
		m_uiLabelName.transform.localPosition = new Vector3(20, 0, 0);
		NGuiHelper.ChangeIconByID(m_uiSprIcon, comboId);
		NGuiHelper.ChangeSmallFrameByID(m_uiSprFrame, comboId, -1);
		NGuiHelper.ChangeIconByClass(m_uiSprClass, comboInfo.Class);
		m_uiLabelTriggerName.text = GameData.GetAbnormalStateInfo(comboInfo.StateID).StateName;
		NGuiHelper.ChangeAbnormalStateIconByID(m_uiLabelTriggerIcon, comboInfo.StateID);
		m_uiLabelEffect.text = GameData.GetLocalText("UI_ComboUnLock", "skillEffect") + comboInfo.SkillOpen;
	}

	private void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
	}
		
	/// <summary>
	/// Only the OK button is handled; clicks from any other object are ignored.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if(obj == m_BtnOK)
		{
			returnBack();
			return;
		}
	}
	
	/// <summary>
	/// Includes UI_Taitou's resources because both init methods build its header. OnDestroy
	/// releases this same list.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> list = new List<string>();
		list.Add("ComboSkill/UI_ComboUnLock");
		list.AddRange(UI_Taitou.GetResName());
		return list;
	}

	private void OnDestroy()
	{
		// Pending entries in UI_ComboSkill.m_NewOpen start its unlock animation with a 0.5 delay
		// after this popup closes.
		if (UI_ComboSkill.m_NewOpen.Count > 0){
			UI_ComboSkill.PlayUnLockAim(0.5f);
		}

		UIManager.RemoveDict<UI_ComboUnLock>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
}
