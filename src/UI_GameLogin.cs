/*
 * Runs the account login screen. Awake looks up the input fields, buttons and labels by path,
 * styles them, and hides the registration section that lives in the same prefab. Start fills the
 * fields from a saved account file. Update keeps the login button enabled only while both fields
 * hold text. A login click stores the credentials in PlayerData and requests the server list; the
 * register button loads the registration assets, opens that screen and then destroys this one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 登陆界面
/// </summary>
public class UI_GameLogin : MonoBehaviour
{
	private UIInput m_uiInputLoginUserName;		//登录用户名输入框
	private UIInput m_uiInputLoginPassword;		//登录密码输入框
	private GameObject m_BtnLogin;		//登录按钮
	private GameObject m_BtnFastLogin;  //快速登录
	private GameObject m_BtnRegister;	//注册|返回按钮
    private UILabel m_uiLabelLogin;      //登录页面登录文字
    private UILabel m_uiLabelRegister;   //登录页面返回文字
    private UILabel m_uiLabelLoginUserName;  //登录页面 账号 三个字文字
    private UILabel m_uiLabelLoginPassword; //密码文字

    /// <summary>
    /// Font path rebound onto the four localized labels at the end of Awake.
    /// </summary>
    private string font_name = "Fonts/FZYHJT";
	
    /// <summary>
    /// 该函数在脚本停止时被调用,可以清除事件监听
    /// </summary>
    void OnDestroy()									
    {
        UIManager.RemoveDict<UI_GameLogin>();
		UICommon.ReleaseAssetFromDict( GetResName() );
    }

	/// <summary>
	/// 资源释放列表，切勿修改，否则程序异常
	/// </summary>
	public static List<string> GetResName()
	{
		// OnDestroy releases these two prefab paths. UI_GameRegister returns the same list, and
		// the register button loads it before switching screens.
		return new List<string> { 
			"Prefabs/UI/Login/UI_GameLogin",
			"Prefabs/UI/Login/UI_LoginBackground"};
	}
    /// <summary>
    /// 该函数第一次加载时调用,用于初始化变量
    /// </summary>
    void Awake()									
    {
		UICommon.ScreenAutoFit( gameObject, false );
        //************************登录界面********************************
		GameObject login_bg = transform.Find("denglujiemian/zhangjhaoshurukuang1").gameObject;		//登录背景
		
		//大厅登录界面账户
		m_uiInputLoginUserName = transform.Find("denglujiemian/zhangjhaoshurukuang1/mingzi").GetComponent<UIInput>();
		m_uiInputLoginUserName.activeTextColor = new Color(1.0f, 0.9647059f, 0.7764706f, 1.0f);
		m_uiInputLoginUserName.caretColor = Color.black;
        m_uiInputLoginUserName.NeedCheckBlockWord = false;
		// User name field: at most 20 characters, shifted 88 units right, with username validation
		// switched on.
		SetUIInput(m_uiInputLoginUserName, 20, 88, true);

		//大厅登录界面密码
		m_uiInputLoginPassword = transform.Find("denglujiemian/zhangjhaoshurukuang2/mingzii").GetComponent<UIInput>();
		m_uiInputLoginPassword.activeTextColor = new Color(1.0f, 0.9647059f, 0.7764706f, 1.0f);
		m_uiInputLoginPassword.caretColor = Color.black;
        // Password field: at most 16 characters, with the same shift and validation, then masked
        // on the next lines.
        SetUIInput(m_uiInputLoginPassword, 16, 88, true);
		m_uiInputLoginPassword.inputType = UIInput.InputType.Password;
		m_uiInputLoginPassword.transform.localPosition -= new Vector3(0, 5, 0);  //为了 ***** 看起来 居中 而向下偏移
        m_uiInputLoginPassword.NeedCheckBlockWord = false;
	
        Color enabledColor = new Color(0.9764706f, 0.9647059f, 0.043137256f, 1.0f);
        Color outlineColor = new Color(1f, 0.39215687f, 0f, 1f);

        UILabel versionLabel = transform.Find("version").GetComponent<UILabel>();
        // Shown version is the date and the display version joined by a dot.
        versionLabel.text = VerCtrl.Date + "." + VerCtrl.VersionShow;
        NGuiHelper.SetLabelFont(versionLabel, 2, Color.black, "FZHTJW");

		m_BtnLogin = transform.Find("denglujiemian/anniu/login/quick_btn").gameObject;
		m_BtnFastLogin = transform.Find("denglujiemian/anniu/quick/quick_btn").gameObject;
		m_BtnRegister = transform.Find("denglujiemian/anniu/register/fanhui1").gameObject;
		UIEventListener.Get(m_BtnLogin).onClick = BtnClick;
		UIEventListener.Get(m_BtnFastLogin).onClick = BtnClick;
		UIEventListener.Get(m_BtnRegister).onClick = BtnClick;


        m_uiLabelLogin = transform.Find("denglujiemian/anniu/login/login_lbl").GetComponent<UILabel>();
        m_uiLabelRegister = transform.Find("denglujiemian/anniu/register/register_lbl").GetComponent<UILabel>();
        m_uiLabelLoginUserName = transform.Find("denglujiemian/zhanghao_wenzi1").GetComponent<UILabel>();
        m_uiLabelLoginPassword = transform.Find("denglujiemian/mima_wenzi1").GetComponent<UILabel>();
        UILabel m_uiLabelFastLogin = transform.Find("denglujiemian/anniu/quick/quick_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelStyle(m_uiLabelFastLogin, 2, Color.black, enabledColor, outlineColor, "FZHTJW");

        // Hiding the parent hides both the quick-login button and its label. BtnClick still
        // answers a click on it with a hint.
        m_BtnFastLogin.transform.parent.gameObject.SetActive(false);  //快速登录 暂时隐藏
				// The registration section is part of this prefab too; UI_GameRegister hides the
				// login section in the same way.
				transform.Find("zucezhanghao").gameObject.SetActive(false);

        // Texts are set before the fonts are rebound onto the same four labels.
        SetLabelMultiLauguage();
        NGuiHelper.NGuiRebindFont(m_uiLabelLoginUserName.transform, font_name);
        NGuiHelper.NGuiRebindFont(m_uiLabelLoginPassword.transform, font_name);
        NGuiHelper.NGuiRebindFont(m_uiLabelLogin.transform, font_name);
        NGuiHelper.NGuiRebindFont(m_uiLabelRegister.transform, font_name);
    }

    void SetLabelMultiLauguage()
    {
        m_uiLabelLogin.text = GameData.GetLocalText("UI_GameLogin", "login");
        m_uiLabelRegister.text = GameData.GetLocalText("UI_GameLogin", "register");
        m_uiLabelLoginUserName.text = GameData.GetLocalText("UI_GameLogin", "account");
        m_uiLabelLoginPassword.text = GameData.GetLocalText("UI_GameLogin", "password");
    }

	void SetUIInput(UIInput uiInput, int charLimit, int offSet, bool isValidation = false)
	{
		uiInput.characterLimit = charLimit;
		// The offset is added to the current position, so calling this twice on one field would
		// shift it twice.
		uiInput.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
		if(isValidation) {
			uiInput.validation = UIInput.Validation.Username;
		}
		UILabel label = uiInput.transform.Find("Label").GetComponent<UILabel>();
		// The label grows with its text and is centred, with width 180 and font size 24.
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.pivot = UIWidget.Pivot.Center;
        label.alignment = NGUIText.Alignment.Center;
        label.width = 180;
		label.fontSize = 24;
	}

    /// <summary>
    /// 该函数第一次加载时调用,用于初始化变量
    /// </summary>
    void Start()	
    {
        NGuiHelper.NGuiFadeIn(gameObject, 0.5f, 1);
        PlayerData.Init();

        // Saved credentials come from account.txt under the memory path: line one is the user
        // name, line two the password. A null result or fewer than two lines leaves both fields
        // empty.
        List<string> savedAccountInfo = GlobalTools.ReadLinesFromFile(AssetBundleManage.s_MemPath + "/account.txt");
        if (savedAccountInfo != null && savedAccountInfo.Count >= 2)
        {
            m_uiInputLoginUserName.value = savedAccountInfo[0];
            m_uiInputLoginPassword.value = savedAccountInfo[1];
        }
    }
	
    /// <summary>
    /// 该函数每一帧调用刷新界面信息
    /// </summary>
	void Update()									
    {
		// Recomputed every frame. For example, a name with an empty password disables the button,
		// and typing one password character re-enables it.
		m_BtnLogin.GetComponent<UIButton>().isEnabled = m_uiInputLoginUserName.value.Length != 0 && m_uiInputLoginPassword.value.Length != 0;
    }
	
	/// <summary>
    /// 按键响应
    /// </summary>
	/// <param name="obj">Object.</param>
	private void BtnClick( GameObject obj )
	{
		if (obj == m_BtnLogin) {
			// Credentials are stored in PlayerData before the server list is requested, with
			// UI_GameStart.GetServerListCallback handed over as the callback.
			PlayerData.UserName = m_uiInputLoginUserName.value;
			PlayerData.Password = m_uiInputLoginPassword.value;
            UI_GameServer.GetServerList(UI_GameStart.GetServerListCallback);
		} else if (obj == m_BtnRegister) {
			// The register screen is created only after its assets finish loading, and this screen
			// is destroyed right after that call, inside the same callback.
			StartCoroutine(ResourceMgr.LoadResBundle(UI_GameRegister.GetResName(), delegate()
            {
                UIManager.GetGameRegister();
                UIManager.DestroyGameLogin();
            }));
        } else if (obj == m_BtnFastLogin) {
            // Quick login does nothing but show a localized hint.
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GameLogin", "uselessFunc"));
        }
	}
}
