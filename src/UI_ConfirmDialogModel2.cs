/*
 * Shows a modal confirm dialog with a title, body text, an optional hero icon, and either an
 * OK/Cancel pair or a single Go button. Awake finds the child widgets, routes all four buttons
 * through BtnClick and moves the dialog under the shared "UI Curtain" object. A caller then fills
 * it with InitUI or InitUIWithOneButton. The confirm buttons run the stored callback before
 * UIManager destroys the dialog, and OnDestroy runs the back callback on every close and releases
 * the asset listed by GetResName. NetError loads the asset first and then builds the reconnect
 * variant in one step.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_ConfirmDialogModel2 : MonoBehaviour {
	public static string CmdName = null;

	GameObject m_BtnBack = null;
	GameObject m_BtnOK = null;
	UILabel m_uiLabelOK = null;
	
	GameObject m_BtnCancel = null;
	UILabel m_uiLabelTitle = null;
	UILabel m_uiLabelContent = null;
	
	GameObject m_BtnGo = null;
	UILabel m_uiLabelGo = null;
	
	UISprite m_uiSprIcon = null;
	
	Confirm_Callback m_Callback = null;
	float XRatio = (float)Screen.width/1136;
	float YRatio = (float)Screen.height/640;
	Confirm_Callback m_BackCallback = null;
	GameObject m_Gray = null;
	//当登录出断线，点确定要返回
	private bool m_IsNetError = false;
	
	public static int RetryTimes = 0;
	public static float CostTime = -1;
	public static List<string> LastCmds = new List<string>();
	/// <summary>
	/// Draws the text twice at font size 20: white at rect, then red one pixel right and down, so
	/// the red copy lies on top.
	/// </summary>
	private void Label(Rect rect,string str){
		
		GUIStyle style1 = new GUIStyle();
		style1.normal.textColor = Color.white;
		style1.fontSize = 20;
		GUIStyle style2 = new GUIStyle();
		style2.normal.textColor = Color.red;
		style2.fontSize = 20;
		GUI.Label(rect,str,style1);
		rect.x += 1;
		rect.y += 1;
		GUI.Label(rect,str,style2);
		
	}
	
	private void OnGUI(){
	}
	
	void Awake () {
		UICommon.ScreenAutoFit(gameObject);
		// The shade object is kept so that InitUIWithOneButton can destroy it and put a
		// UIManager.CreateUIBg background in its place.
		m_Gray = UIManager.GrayShade(-1, this.gameObject, 0.7f);
		// Reset to empty in OnDestroy, so it holds this dialog's name only while the dialog
		// exists.
		UIManager.s_EscapeHolderClassLock = this.name;
		m_BtnBack = transform.Find("back").gameObject;
		m_BtnOK = transform.Find("ok_btn/ok").gameObject;
		m_uiLabelOK = transform.Find("ok_btn/ok_lbl").gameObject.GetComponent<UILabel>();
		m_BtnCancel = transform.Find("cancel_btn/cancel").gameObject;
		UILabel lbl_cancel = transform.Find("cancel_btn/cancel_lbl").gameObject.GetComponent<UILabel>();
		m_BtnGo = transform.Find("go_btn/go_btn").gameObject;
		m_uiLabelGo = transform.Find("go_btn/go_lbl").gameObject.GetComponent<UILabel>();
		m_uiSprIcon = transform.Find("icon/icon1").gameObject.GetComponent<UISprite>();
		m_uiLabelTitle = transform.Find("content/title").gameObject.GetComponent<UILabel>();
		m_uiLabelContent = transform.Find("content/content").gameObject.GetComponent<UILabel>();
		m_uiLabelContent.transform.localPosition += new Vector3(5f,0f,0f);
		SetLabel1(m_uiLabelOK);
		SetLabel1(m_uiLabelTitle);
		SetLabel2(m_uiLabelContent);
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		UIEventListener.Get(m_BtnOK).onClick = BtnClick;
		UIEventListener.Get(m_BtnGo).onClick = BtnClick;
		UIEventListener.Get(m_BtnCancel).onClick = BtnClick;
		
		//捕鱼2 内嵌UI对话框解决方案
		GameObject curtainObj = null;
		// Reuses the scene's "UI Curtain" if one exists; otherwise it is created from the cached
		// asset and named so that later dialogs find it. ScreenAutoFit runs again after the
		// reparenting.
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
	
	/// <summary>
	/// NetError hands this same list to UICommon.LoadUIRes and OnDestroy releases it, so the load
	/// and the release always name the same asset.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resNameList = new List<string>{
			"Tips/UI_ConfirmDialogModel2"
		};
		return resNameList;
	}
	
	void OnDestroy()
	{
		UIManager.s_EscapeHolderClassLock = string.Empty;
		if(m_BackCallback != null)
		{
			m_BackCallback();
		}
		UIManager.RemoveDict<UI_ConfirmDialogModel2>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	//在这里进行国际化的所有处理
	public void DiffHandle(){
		// Switches the content label from SetLabel2's left pivot with ResizeHeight to centered
		// with ResizeFreely. NetError calls this before it fills in the text.
		SetLabel1(m_uiLabelContent);
		
	}
	
	public void InitUI(string title, string content, string BtnDes, Confirm_Callback callback = null, int btnNum = 2, int HeroId=-1, Confirm_Callback backCallback = null)
	{
		m_Callback = callback;
		m_BackCallback = backCallback;
		m_uiLabelTitle.text = title;
		m_uiLabelContent.text = content;
		
		if(HeroId==-1){
			m_uiSprIcon.transform.parent.gameObject.SetActive(false);
		}else{
			NGuiHelper.ChangeIconByID(m_uiSprIcon,HeroId, "", false, false);
			NGuiHelper.SetSpriteMask2(m_uiSprIcon, "mask_MainUI");
		}
		
		if(btnNum ==1)//只有OK按钮
		{
			m_BtnCancel.transform.parent.gameObject.SetActive(false);
			m_BtnOK.transform.parent.gameObject.SetActive(false);
			m_uiLabelGo.text = BtnDes;
		}
		else
		{
			m_BtnGo.transform.parent.gameObject.SetActive(false);
			m_uiLabelOK.text = BtnDes;
		}
	}
	
	public void InitUIWithOneButton(string title, string content, string BtnDes, bool isClickGray= true, Confirm_Callback callback = null)
	{
		m_Callback = callback;
		m_uiLabelTitle.text = title;
		m_uiLabelContent.text = content;
		m_BtnBack.SetActive(false);
		m_uiSprIcon.transform.parent.gameObject.SetActive(false);
		m_BtnCancel.transform.parent.gameObject.SetActive(false);
		m_BtnOK.transform.parent.gameObject.SetActive(false);
		m_uiLabelGo.text = BtnDes;
		if(!isClickGray)
		{
			GameObject.Destroy(m_Gray);
			UIManager.CreateUIBg(-1, this.gameObject, 0.1f);
		}
	}
	
	//设置是否断线,如果为true说明是点确定要返回主城
	public void SetIsNetError(bool flag)
	{
		m_IsNetError = flag;
	}
	void returnBack()
	{
		// Back and Escape run m_Callback only in net-error mode; otherwise they just close the
		// dialog, the same way Cancel does.
		if(m_IsNetError == false)
		{
			UIManager.DestroyConfirmDialogModel2();
			return ;
		}
		if (m_Callback != null)
		{
			m_Callback();
		}
		UIManager.DestroyConfirmDialogModel2();
	}
	void BtnClick(GameObject obj)
	{
		// Cancel closes without the callback. OK and Go share one path: callback first, then
		// destruction.
		if(obj ==m_BtnBack)
		{
			returnBack();
		}
		else if(obj ==m_BtnCancel)
		{
			UIManager.DestroyConfirmDialogModel2();
		}
		else if(obj ==m_BtnOK || obj==m_BtnGo)
		{			
			if (m_Callback != null)
			{
				m_Callback();
			}
			UIManager.DestroyConfirmDialogModel2();
		}
	}
	void Update()
	{
		// Registers the Escape handler again on every frame.
		UIManager.SetEscapeCallback<UI_ConfirmDialogModel2>
			(
				delegate() {
					returnBack();
				}
				);
	}
	
	//离线断线返回
	public static void NetError(System.Action CallBack=null){
		// Runs once the dialog asset has loaded. After SetDepth, 999 is added to the panel depth
		// to draw it above other panels. Because SetIsNetError(true) is set, Escape also runs the
		// retry callback even though the back button is hidden; a null CallBack makes retry just
		// close the dialog.
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate() {
			UI_ConfirmDialogModel2 confirm =UIManager.GetConfirmDialogModel2();
			UIManager.SetDepth(confirm.gameObject);				
			confirm.gameObject.GetComponent<UIPanel>().depth +=999;
			confirm.DiffHandle();
			confirm.SetIsNetError(true);
			
			confirm.InitUIWithOneButton(GameData.GetLocalText("HttpBase", "NetConnectErr"),
			             GameData.GetLocalText("HttpBase", "NetReconnect"),
			             GameData.GetLocalText("HttpBase", "Retry"),false,() =>{
				if(CallBack != null){
					CallBack();
				}});
		}, null));
	}
}
