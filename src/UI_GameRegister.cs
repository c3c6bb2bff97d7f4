/*
 * Runs the account registration screen, built from the same prefab as the login screen with the
 * login section and version label hidden. Both input fields show localized placeholder text, which
 * InputSelect clears on focus and restores when a field is left empty. The create button checks
 * the fields in a fixed order and shows the first problem in an error label. If all checks pass,
 * it stores the credentials in PlayerData, fetches the server list and sends a register request
 * for the chosen server. The back button loads the login assets, opens the login screen and
 * destroys this one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 注册界面
/// </summary>
public class UI_GameRegister : MonoBehaviour
{
	private UIInput m_uiInputRegisterUserName;	//注册账号文本框
	private UIInput m_uiInputRegisterPassword;	//注册密码文本框
	private GameObject m_BtnRegisterUser;	//创建账户
	private GameObject m_BtnRegisterBack;	//返回
    private UILabel m_uiLabelUser;   //创建账户文字
    private UILabel m_uiLabelBack;   //返回文字
	private UILabel m_uiLabelUserNameTip;
	private UILabel m_uiLabelPasswordTip;
	private UILabel m_uiLabelErrorTip;
    private UILabel m_uiLabelRegisterUserName;   //账户文字
    private UILabel m_uiLabelRegisterPassword;   //密码文字
    private UILabel m_uiLabelRegisterUser;   //注册文字
	/// <summary>
	/// Placeholder texts are looked up once, when the class is first used. InputSelect and BtnClick
	/// compare field values against them by value to tell a placeholder from typed input.
	/// </summary>
	private static string m_UsernameDefault = GameData.GetLocalText("UI_GameRegister", "accountInput");
	private static string m_PasswordDefault = GameData.GetLocalText("UI_GameRegister", "passwordInput");
	
	/// <summary>
	/// 资源释放列表，切勿修改，否则程序异常
	/// </summary>
	public static List<string> GetResName()
	{
		// Same paths as UI_GameLogin.GetResName; OnDestroy releases them.
		return new List<string> { 
		"Prefabs/UI/Login/UI_GameLogin",
		"Prefabs/UI/Login/UI_LoginBackground"};
	}
	
	/// <summary>
	/// 注册界面销毁前事件
	/// </summary>
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_GameRegister>();
		UICommon.ReleaseAssetFromDict( GetResName() );
    }
    
	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()									
	{
		UICommon.ScreenAutoFit( gameObject, false );
		transform.Find("denglujiemian").gameObject.SetActive(false);
		transform.Find("version").gameObject.SetActive(false);
		//***********************注册界面**********************************
		
		Color enabledColor = new Color(0.9764706f, 0.9647059f, 0.043137256f, 1.0f);
		Color outlineColor = new Color(1f, 0.39215687f, 0f, 1f);
		
		//注册界面账户输入
		m_uiInputRegisterUserName = transform.Find("zucezhanghao/zhanghaoshuru1/mingzi").GetComponent<UIInput>();	
		m_uiInputRegisterUserName.activeTextColor = new Color(1.0f, 0.9647059f, 0.7764706f, 1.0f);
		m_uiInputRegisterUserName.caretColor = Color.black;
        m_uiInputRegisterUserName.NeedCheckBlockWord = false;
		// Limits of 20 and 16 characters match the upper length bounds checked in BtnClick. No
		// validation is set here; InputSelect switches username validation on only once the
		// placeholder is cleared.
		SetUIInput(m_uiInputRegisterUserName, 20, 86);
		// Focus changes on both fields go to InputSelect, which swaps the placeholder in and out.
		UIEventListener.Get(m_uiInputRegisterUserName.gameObject).onSelect = InputSelect;
        
		//注册界面密码输入
		m_uiInputRegisterPassword = transform.Find("zucezhanghao/zhanghaoshuru2/mingzi").GetComponent<UIInput>(); 
		m_uiInputRegisterPassword.activeTextColor = new Color(1.0f, 0.9647059f, 0.7764706f, 1.0f);
		m_uiInputRegisterPassword.caretColor = Color.black;
        m_uiInputRegisterPassword.NeedCheckBlockWord = false;
        SetUIInput(m_uiInputRegisterPassword, 16, 86);  //密码长度需求
		UIEventListener.Get(m_uiInputRegisterPassword.gameObject).onSelect = InputSelect;

		m_BtnRegisterUser = transform.Find("zucezhanghao/chuangjian_button/quick_btn").gameObject;
		m_BtnRegisterBack = transform.Find("zucezhanghao/zhanghaodenglu_button/fanhui1").gameObject;
		UIEventListener.Get(m_BtnRegisterUser).onClick = BtnClick;
		UIEventListener.Get(m_BtnRegisterBack).onClick = BtnClick;
		
		m_uiLabelUserNameTip = transform.Find("zucezhanghao/zhanghaotixing").GetComponent<UILabel>();
		m_uiLabelUserNameTip.text = GameData.GetLocalText("UI_GameRegister", "accountInfo");
		
		m_uiLabelPasswordTip = transform.Find("zucezhanghao/mimatixing").GetComponent<UILabel>();
		m_uiLabelPasswordTip.text = GameData.GetLocalText("UI_GameRegister", "passwordInfo");
		
		m_uiLabelErrorTip = transform.Find("zucezhanghao/mimayouwu").GetComponent<UILabel>();
		// The error label stays hidden until BtnClick finds a problem. Once shown, nothing here
		// hides it again; only its text changes.
		m_uiLabelErrorTip.gameObject.SetActive(false);


        m_uiLabelUser = transform.Find("zucezhanghao/chuangjian_button/chuangjianzhanghaoi_wenzi").GetComponent<UILabel>();
        m_uiLabelBack = transform.Find("zucezhanghao/zhanghaodenglu_button/fanhui_wenzi").GetComponent<UILabel>();
        m_uiLabelRegisterUserName = transform.Find("zucezhanghao/zhanghao_wenzi").GetComponent<UILabel>();
        m_uiLabelRegisterPassword = transform.Find("zucezhanghao/mima_wenzi").GetComponent<UILabel>();
        m_uiLabelRegisterUser = transform.Find("zucezhanghao/chuangjian_button/chuangjianzhanghaoi_wenzi").GetComponent<UILabel>(); 

        SetLabelMultiLauguage();
        string font_name = "Fonts/FZYHJT";
        NGuiHelper.NGuiRebindFont(m_uiLabelRegisterUserName.transform, font_name);
        NGuiHelper.NGuiRebindFont(m_uiLabelRegisterPassword.transform, font_name);
        NGuiHelper.NGuiRebindFont(m_uiLabelBack.transform, font_name);
        NGuiHelper.NGuiRebindFont(m_uiLabelUser.transform, font_name);
    }

    /// <summary>
    /// 设置多语言
    /// </summary>
    void SetLabelMultiLauguage()
    {
        m_uiLabelUser.text = GameData.GetLocalText("UI_GameRegister", "accountCreate");
        m_uiLabelBack.text = GameData.GetLocalText("UI_GameRegister", "back");
        m_uiLabelRegisterUserName.text = GameData.GetLocalText("UI_GameRegister", "account");
        m_uiLabelRegisterPassword.text = GameData.GetLocalText("UI_GameRegister", "password");
        m_uiLabelRegisterUser.text = GameData.GetLocalText("UI_GameRegister", "register");
    }

	void SetUIInput(UIInput uiInput, int charLimit, int offSet, bool isValidation = false)
	{
		uiInput.characterLimit = charLimit;
		uiInput.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
		if (isValidation) {
			uiInput.validation = UIInput.Validation.Username;
		}
		UILabel label = uiInput.transform.Find("Label").GetComponent<UILabel>();
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.pivot = UIWidget.Pivot.Center;
        label.alignment = NGUIText.Alignment.Center;
        label.width = 180;
		label.fontSize = 24;
	}
	
	/// <summary>
	/// 开始
	/// </summary>
	void Start()
	{
		// Fields start with the placeholder texts, which is what InputSelect and BtnClick compare
		// against.
		m_uiInputRegisterUserName.value = m_UsernameDefault;
		m_uiInputRegisterPassword.value = m_PasswordDefault;
	}
	
	private void Register(string user, string pwd, int serverID)
	{
		// Registration request built from the given name and password. The callback runs when the
		// HTTP exchange finishes.
		HttpCmd cmd = HttpCmd.CmdRegister( user, pwd );
		StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson) 
		{
			UnityEngine.Debug.Log("Register: " + strJson);

			// Only a successful HTTP result is handled. Any other result produces nothing beyond
			// the log line above.
			if (ret == HttpResult.Success) 
			{
				PELVATIA_Register protocal = GameJson.ToObject<PELVATIA_Register>( strJson );
                // The server's rt code is compared with the same success value. Success continues
                // with the server chosen earlier; any other code is reported as the account
                // already existing.
                if (protocal.rt == (int)HttpResult.Success)
                {
                    UI_GameStart.GetServerListCallback(serverID);
                }
				else {
					UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GameRegister", "accountExist"));
				}
			}
		}, 0, 6f, true));
    }
    
	/// <summary>
	/// 输入框事件
	/// </summary>
	/// <param name="obj">触发事件的控件</param>
	/// <param name="isSelected">是否选中</param>
	private void InputSelect( GameObject obj, bool isSelected )
	{
		if (isSelected) 
		{
			// On focus in, a field still showing its placeholder is emptied, gets username
			// validation and is redrawn by UpdateLabel. Text the user typed is left alone.
			if(obj == m_uiInputRegisterUserName.gameObject && m_uiInputRegisterUserName.value == m_UsernameDefault) {
				m_uiInputRegisterUserName.value = string.Empty;
				m_uiInputRegisterUserName.validation = UIInput.Validation.Username;
				m_uiInputRegisterUserName.UpdateLabel();
			} else if(obj == m_uiInputRegisterPassword.gameObject && m_uiInputRegisterPassword.value == m_PasswordDefault) {
				m_uiInputRegisterPassword.value = string.Empty;
				m_uiInputRegisterPassword.validation = UIInput.Validation.Username;
				m_uiInputRegisterPassword.UpdateLabel();
			}
		}
		else
		{
			// On focus out, an emptied field gets its placeholder back, written to both the value
			// and the visible label.
			if(obj == m_uiInputRegisterUserName.gameObject && m_uiInputRegisterUserName.value == string.Empty) {
				m_uiInputRegisterUserName.value = m_UsernameDefault;
				m_uiInputRegisterUserName.label.text = m_UsernameDefault;
			} else if(obj == m_uiInputRegisterPassword.gameObject && m_uiInputRegisterPassword.value == string.Empty) {
				m_uiInputRegisterPassword.value = m_PasswordDefault;
				m_uiInputRegisterPassword.label.text = m_PasswordDefault;
			}
		}
	}
	
	/// <summary>
	/// 按键响应
	/// </summary>
	/// <param name="obj">Object.</param>
	private void BtnClick( GameObject obj )
	{
		if( obj == m_BtnRegisterUser )
		{
			// Checks run in this order and only the first failure is shown: empty or placeholder
			// name, empty or placeholder password, name length 4 to 20, password length 6 to 16.
			// For example, the name "abc" with a valid password fails the third check with
			// accountError.
			if(m_uiInputRegisterUserName.value.Equals(string.Empty) || m_uiInputRegisterUserName.value.Equals(m_UsernameDefault))
			{
				m_uiLabelErrorTip.gameObject.SetActive(true);
				m_uiLabelErrorTip.text = GameData.GetLocalText("UI_GameRegister", "accountNull");		//账号不能为空
            }
            else if (m_uiInputRegisterPassword.value.Equals(string.Empty) || m_uiInputRegisterPassword.value.Equals(m_PasswordDefault))
            {
				m_uiLabelErrorTip.gameObject.SetActive(true);
				m_uiLabelErrorTip.text = GameData.GetLocalText("UI_GameRegister", "passwordNull");		//密码不能为空
            }
            else if (m_uiInputRegisterUserName.value.Length < 4 || m_uiInputRegisterUserName.value.Length > 20)
            {
				m_uiLabelErrorTip.gameObject.SetActive(true);
                m_uiLabelErrorTip.text = GameData.GetLocalText("UI_GameRegister", "accountError");		//账号不符合要求
            }
			else if (m_uiInputRegisterPassword.value.Length < 6 || m_uiInputRegisterPassword.value.Length > 16)
			{
				m_uiLabelErrorTip.gameObject.SetActive(true);
				m_uiLabelErrorTip.text = GameData.GetLocalText("UI_GameRegister", "passwordError");		//密码不符合要求
            }
            else
            {
				// Credentials go into PlayerData before the server list request, and the callback
				// reads them back from there, so they must not change in between.
				PlayerData.UserName = m_uiInputRegisterUserName.value;
				PlayerData.Password = m_uiInputRegisterPassword.value;

                // Registration waits until a server is chosen, because Register passes that ID on
                // to continue login after success.
                UI_GameServer.GetServerList(delegate(int serverID)
                {
                    Register(PlayerData.UserName, PlayerData.Password, serverID);
                });
			}
		}	
		else if( obj == m_BtnRegisterBack )
		{
			// The login screen is opened only after its assets finish loading, and this screen is
			// destroyed right after that call.
			StartCoroutine(ResourceMgr.LoadResBundle(UI_GameLogin.GetResName(), delegate()
            {
                UIManager.GetGameLogin();
                UIManager.DestroyGameRegister();
            }));
        }
	}
}
