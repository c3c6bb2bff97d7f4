/*
 * Lets the player pick a tower floor to sweep up to. Awake derives the highest selectable floor
 * from PlayerData, caps it at GameConfig.maxTowerLv and prefills the input with it. Update copies
 * the typed text into m_labLayer each frame. Ok validates that value and stores the result in the
 * static s_InputLayerNum and s_IsSweepPass for other code to read. It then runs the callback given
 * to Init and destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class UI_EchoChromeSweep : MonoBehaviour
{
    UILabel m_labMaxSweep;                                                                  //最大扫荡层数
    UILabel m_labLayer;                                                                     //输入的层数
    UILabel m_labInput;

    UIButton m_btnOk;                                                                       //确定按钮
    UIButton m_btnClose;                                                                    //关闭按钮

    /// <summary>
    /// Static so the chosen floor outlives this window; defaults to the maximum floor.
    /// </summary>
    public static int s_InputLayerNum = 0;
    int maxlayer;

    /// <summary>
    /// Set by Ok. It is true when the chosen floor is below maxlayer, or equals it while
    /// MaxTowerStar is not 3.
    /// </summary>
    public static bool s_IsSweepPass;

    EchoChromeSweepCallback m_Callback;

    public static List<string> GetResName()
    {
        return new List<string>() { "EchoChrome/UI_EchoChromeSweep"};
    }

    void Awake()
    {
        UIManager.GrayShade(-1, gameObject);

        // Example: MaxTowerLayer 300010 gives 11 with three stars and 10 otherwise. A value of
        // 300001 or lower without three stars gives 1.
        if (PlayerData.MaxTowerLayer <= 300001 && PlayerData.MaxTowerStar != 3)            //初始化最大层数
        {
            maxlayer = 1;
        }
        else if (PlayerData.MaxTowerStar == 3)
        {
            maxlayer = PlayerData.MaxTowerLayer - 300000 + 1;
        }
        else
        {
            maxlayer = PlayerData.MaxTowerLayer - 300000;
        }

        // Overrides either branch above, capping the result at GameConfig.maxTowerLv once the
        // stored layer reaches that limit plus 300000.
        if (PlayerData.MaxTowerLayer >= GameConfig.maxTowerLv + 300000)                     //大于密特层数最大限制
        {
            maxlayer = GameConfig.maxTowerLv;
        }

        transform.Find("search/search_dialog/name").GetComponent<UIInput>().validation = UIInput.Validation.Username;       //输入验证方式
        // At most three characters can be typed.
        transform.Find("search/search_dialog/name").GetComponent<UIInput>().characterLimit = 3;

        m_labMaxSweep = transform.Find("search/zuiduocengshu").GetComponent<UILabel>();     //最大层数label                     
        m_labLayer = transform.Find("search/search_dialog/inputID").GetComponent<UILabel>();
        m_labLayer.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_labInput = transform.Find("search/search_dialog/name/Label").GetComponent<UILabel>();
        // The input's own label is hidden. Its text is copied each frame in Update and shown
        // through m_labLayer.
        m_labInput.gameObject.SetActive(false);

        s_InputLayerNum = maxlayer;
        transform.Find("search/search_dialog/name").GetComponent<UIInput>().value = maxlayer.ToString();

        m_btnOk = transform.Find("search/ok_btn/ok").GetComponent<UIButton>();                   //button
        m_btnClose = transform.Find("search/back").GetComponent<UIButton>();

        m_labMaxSweep.text = string.Format(GameData.GetLocalText("UI_EchoChromeSweep", "LastMaxFloor"), maxlayer.ToString());

        UIEventListener.Get(m_btnOk.gameObject).onClick = Ok;                               //按钮处理
        UIEventListener.Get(m_btnClose.gameObject).onClick = Close;

    }

    void Start()
    {
    }

    /// <summary>
    /// The callback is optional; Ok skips it when it is null.
    /// </summary>
    public void Init(EchoChromeSweepCallback callback)
    {
        m_Callback = callback;
    }

    void Close(GameObject go)
    {
        returnBack();
    }

    /// <summary>
    /// Accepts only non-empty, all-digit text that is above UI_EchoChromeMain.s_NowFloor and at
    /// most maxlayer. With maxlayer 11 and three stars, input 5 stores 4 and marks pass, while
    /// input 11 stores 11 without pass. Without three stars, input 11 stores 11 with pass.
    /// </summary>
    void Ok(GameObject go)
    {
        if (m_labLayer.text != string.Empty && validateNum(m_labLayer.text) && int.Parse(m_labLayer.text) > UI_EchoChromeMain.s_NowFloor
            && int.Parse(m_labLayer.text) <= maxlayer)
        {
            if (int.Parse(m_labLayer.text) < maxlayer)
            {
                s_InputLayerNum = int.Parse(m_labLayer.text) - 1;
                s_IsSweepPass = true;
            }
            else if (int.Parse(m_labLayer.text) == maxlayer && PlayerData.MaxTowerStar != 3)
            {
                s_InputLayerNum = int.Parse(m_labLayer.text);
                s_IsSweepPass = true;
            }
            else
            {
                s_InputLayerNum = int.Parse(m_labLayer.text);
                s_IsSweepPass = false;
            }
        }
        else
        {

            // Rejected input resets the field and the stored floor to the maximum and shows a
            // hint. The window stays open and the callback does not run.
            transform.Find("search/search_dialog/name").GetComponent<UIInput>().value = maxlayer.ToString();
            s_InputLayerNum = maxlayer;

            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_EchoChromeSweep", "WrongFloor"));
            return;
        }

        // Runs before the window is destroyed, so the callback sees the static results just set.
        if (m_Callback != null)
        {
            m_Callback();
        }

        UIManager.DestroyEchoChromeSweep();
    }

    public static bool validateNum(string strNum)       //数字验证
    {
        // The pattern also matches the empty string, which is why Ok checks for empty text first.
        return Regex.IsMatch(strNum, "^[0-9]*$");

    }


    void returnBack()
    {
        UIManager.DestroyEchoChromeSweep();
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_EchoChromeSweep>(
        () =>
        {
            returnBack();
        });

        // Keeps m_labLayer in step with the hidden input label, so Ok reads the current entry.
        m_labLayer.text = m_labInput.text;
    }
}
