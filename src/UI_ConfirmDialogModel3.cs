/*
 * Shows a modal purchase confirmation whose OK button carries a cost amount and one currency icon.
 * Awake hides all five icons, wires the back, OK and cancel buttons to BtnClick and moves the
 * dialog under the shared "UI Curtain" object. InitUI then sets the texts, the cost and the single
 * icon for the given CoinTypeInfo. OK runs the stored callback before UIManager destroys the
 * dialog, while back and cancel only destroy it. OnDestroy runs the back callback on every close
 * before releasing the asset from GetResName.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_ConfirmDialogModel3 : MonoBehaviour {

	GameObject m_BtnBack = null;
	GameObject m_BtnOK = null;
	UILabel m_uiLabelOK = null;
	UILabel m_uiLabelCost = null;
	//货币图标
	GameObject m_DiamondIcon = null;
	GameObject m_GuildIcon = null;
	GameObject m_DeathHeadIcon = null;
	GameObject m_FameIcon = null;
	GameObject m_JadeIcon = null;

	GameObject m_BtnCancel = null;
	UILabel m_uiLabelTitle = null;
	UILabel m_uiLabelContent = null;

	Confirm_Callback m_Callback = null;
	Confirm_Callback m_BackCallback = null;

	void Awake () {
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, this.gameObject, 0.7f);

		// Gives the background a collider with the sprite's width and height and zero depth.
		transform.Find("bg").gameObject.AddComponent<BoxCollider>().size = new Vector3(transform.Find("bg").GetComponent<UISprite>().width,transform.Find("bg").GetComponent<UISprite>().height);;
		
		m_BtnBack = transform.Find("back").gameObject;
		m_BtnOK = transform.Find("ok_btn/ok").gameObject;
		m_uiLabelOK = transform.Find("ok_btn/ok_lbl").gameObject.GetComponent<UILabel>();
		m_uiLabelCost = transform.Find("ok_btn/money/cost_lbl").gameObject.GetComponent<UILabel>();
		// Each icon starts hidden so that InitUI can turn on just the matching one.
		m_DiamondIcon = transform.Find("ok_btn/money/diamond").gameObject;
		m_DiamondIcon.SetActive(false);
		m_GuildIcon = transform.Find("ok_btn/money/guild").gameObject;
		m_GuildIcon.SetActive(false);
		m_FameIcon = transform.Find("ok_btn/money/fame").gameObject;
		m_FameIcon.SetActive(false);
		m_DeathHeadIcon = transform.Find("ok_btn/money/Pirate_gold").gameObject;
		m_DeathHeadIcon.SetActive(false);
		m_JadeIcon = transform.Find("ok_btn/money/jade").gameObject;
		m_JadeIcon.SetActive(false);
		m_BtnCancel = transform.Find("cancel_btn/cancel").gameObject;
		UILabel lbl_cancel = transform.Find("cancel_btn/cancel_lbl").gameObject.GetComponent<UILabel>();
		m_uiLabelTitle = transform.Find("content/title").gameObject.GetComponent<UILabel>();
		m_uiLabelContent = transform.Find("content/content").gameObject.GetComponent<UILabel>();

		m_uiLabelContent.transform.localPosition += new Vector3(5f,0f,0f);

		SetLabel1(m_uiLabelOK);
		SetLabel1(m_uiLabelTitle);
		// Content starts centered like the other labels; SetContent switches it to left-aligned
		// with ResizeHeight.
		SetLabel1(m_uiLabelContent);
		SetLabel1(m_uiLabelCost);
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		UIEventListener.Get(m_BtnOK).onClick = BtnClick;
		UIEventListener.Get(m_BtnCancel).onClick = BtnClick;
		NGuiHelper.AddSprBoxCollider(transform.Find("bg"));
		
		//捕鱼2 内嵌UI对话框解决方案
		GameObject curtainObj = null;
		// Finds or creates the shared "UI Curtain", reparents the dialog under it and fits it to
		// the screen again before moving the dialog and its children to layer 10.
		if (GameObject.Find("UI Curtain")==null)
		{
			curtainObj =Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
			curtainObj.name = "UI Curtain";
			
		}
		else
		{
			curtainObj=GameObject.Find("UI Curtain").gameObject;
		}
		transform.parent=curtainObj.transform;
		UICommon.ScreenAutoFit(gameObject);
		//捕鱼2 当内嵌UI的时候 需要转化层次关系
		UICommon.SetLayerWithChild(gameObject, 10);
	}
	void SetLabel1(UILabel uiLabel)
	{
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	void SetLabel2(UILabel uiLabel)
	{
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
		uiLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
	}

	void Start () {
	}

	public static List<string> GetResName()
	{
		List<string> resNameList = new List<string>{
			"Tips/UI_ConfirmDialogModel3"
		};
		return resNameList;
	}
	void OnDestroy()
	{
		// m_BackCallback runs on every destruction, including after OK.
		if(m_BackCallback != null)
		{
			m_BackCallback();
		}
		UIManager.RemoveDict<UI_ConfirmDialogModel3>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void returnBack()
	{
		UIManager.DestroyConfirmDialogModel3();
	}

	void Update(){
			// Re-registers the Escape handler each frame. Escape closes the dialog like Cancel,
			// without m_Callback.
			UIManager.SetEscapeCallback<UI_ConfirmDialogModel3> (
					delegate() {
						returnBack();
					}
			);
	}
	public void SetContent()
	{
		SetLabel2(m_uiLabelContent);
	}
	public void InitUI(string title, string content, string BtnDes,int coin,CoinTypeInfo coinType, Confirm_Callback callback = null, Confirm_Callback backCallback = null)
	{
		m_Callback = callback;
		m_BackCallback = backCallback;
		m_uiLabelTitle.text = title;
		m_uiLabelContent.color = Color.white;
		m_uiLabelContent.text = "[faf0b6]"+content+"[-]";
		m_uiLabelOK.text = BtnDes;
		m_uiLabelCost.text = coin.ToString();
		switch (coinType) {
		case CoinTypeInfo.diamond:
			m_DiamondIcon.SetActive(true);
			break;
		case CoinTypeInfo.guild:
			m_GuildIcon.SetActive(true);
			break;
		case CoinTypeInfo.deathhead:
			m_DeathHeadIcon.SetActive(true);
			break;
		case CoinTypeInfo.fame:
			m_FameIcon.SetActive(true);
			break;
		case CoinTypeInfo.jade:
			m_JadeIcon.SetActive(true);
			break;
		}
		
	}

	void BtnClick(GameObject obj)
	{
		// Back and cancel both go through returnBack, so neither runs m_Callback.
		if(obj ==m_BtnBack || obj ==m_BtnCancel)
		{
			returnBack();
		}

		else if(obj ==m_BtnOK )
		{
			if (m_Callback != null)
			{
				m_Callback();
			}
			UIManager.DestroyConfirmDialogModel3();
		}
	}
}
