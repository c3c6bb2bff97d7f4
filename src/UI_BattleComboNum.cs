/*
 * Shows a combo counter near a 3D point. ShowCombo picks a tier from 1 to 5 by count. On the first
 * call in a tier it clones that tier's word graphic and the digit group and starts their slide-in;
 * later calls in the same tier only update the digits. SetNum draws up to three digit sprites and
 * arms a 0.8 s timer on a new EndObj. When it fires, AnimEnd fades and slides everything out, and
 * HideComboAnim destroys the clones and resets the flags. The glow frames loop only while
 * m_AnimTime is above zero, and only tiers 4 and 5 raise it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_BattleComboNum : MonoBehaviour
{
    /// <summary>
    /// Starts at -1, so the first ShowCombo always counts as a tier change.
    /// </summary>
    private int m_CurMod = -1;//当前的动画状态
    private int m_ComboNum = -1;//当前连击数
    private bool m_LanFlag = false;//是否是蓝卡

    private GameObject m_EndObj;

    private GameObject m_ObjNum;//combo计数图标
    private GameObject m_CurObj;
    private GameObject m_CurNumObj;

    /// <summary>
    /// Pending six-frame glow cycles: ShowCombo adds one per call in tiers 4 and 5, PlayComboBgAnim
    /// uses one per cycle, and AnimEnd clears it.
    /// </summary>
    private int m_AnimTime;//计数图标动画次数
    /// <summary>
    /// While true, the next ShowCombo must build a new word and digit clone pair. HideComboAnim
    /// sets it back to true.
    /// </summary>
    private bool m_AnimFlag = true;//是否播放普通动画
    private bool m_ComboBgAnimFlag = true;//是否播放combo背光动画
    /// <summary>
    /// Set false by AnimEnd and back to true by HideComboAnim. While it is false, SetNum swaps the
    /// digits without restarting the shrink.
    /// </summary>
    private bool m_AnimEndFlag = true;//放大飞走动画是否播放完成
    private List<GameObject> m_ObjWordList = new List<GameObject>();//combo文字表现图标

    /// <summary>
    /// 图集资源路径列表
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() {
            "Prefabs/UI/BattleItem/UI_BattleComboNum"
        };
    }

    /// <summary>
    /// 对象初始化
    /// </summary>
    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);

        m_ObjNum = transform.Find("combo").gameObject;
        m_ObjNum.SetActive(false);

        // The glow frames in templates 4 and 5 start hidden, and the clones copy that state.
        // PlayComboBgAnim then shows the frames one at a time.
        for(int i=1; i<=6; i++)
        {
            GameObject obj = transform.Find("4/bg4/bg4_" + i).gameObject;
            obj.SetActive(false);
        }
        for (int i = 1; i <= 6; i++)
        {
            GameObject obj = transform.Find("5/bg5/bg5_" + i).gameObject;
            obj.SetActive(false);
        }

        // Children named 1 to 5 are the word templates, so list index equals tier minus one.
        for (int i = 1; i <= 5; i++)
        {
            GameObject obj = transform.Find(i.ToString()).gameObject;
            obj.SetActive(false);
            m_ObjWordList.Add(obj);
        }
        transform.Find("shuzi").gameObject.SetActive(false);
    }

    /// <summary>
    /// 播放连击背光动画
    /// </summary>
    /// <param name="mod">状态类型</param>
    private IEnumerator PlayComboBgAnim(int mod, GameObject _obj)
    {
        // While this flag is false, ShowCombo starts no second loop; extra calls only raise
        // m_AnimTime, which makes this loop run longer.
        m_ComboBgAnimFlag = false;

        GameObject obj = _obj.transform.Find("bg" + mod).gameObject;
        while (m_AnimTime > 0)
        {
            for (int i = 1; i <= 6; i++)
            {
                // HideComboAnim may destroy the clone while the loop waits, and Unity's null check
                // then skips the lookup.
                if (_obj != null)
                {
                    GameObject obj1 = obj.transform.Find("bg" + mod + "_" + i).gameObject;
                    obj1.SetActive(true);
                }
                // Two yields keep each frame shown for two frames, so one cycle of six frames
                // lasts about twelve frames.
                yield return 1;
                yield return 1;
                if (_obj != null)
                {
                    GameObject obj1 = obj.transform.Find("bg" + mod + "_" + i).gameObject;
                    obj1.SetActive(false);
                }
            }
            m_AnimTime--;
        }

        m_ComboBgAnimFlag = true;
    }

    /// <summary>
    /// 显示combo图标
    /// </summary>
    public void ShowCombo(int comboCount, Vector3 pos3d)
	{
        m_ComboNum = comboCount;
        m_LanFlag = true;

        int mod = 0;
        // Example: 25 gives tier 2, 100 gives tier 4, and 120 or more gives tier 5. Anything below
        // 20, including zero or negative, gives tier 1.
        if (comboCount < 20)
        {
            mod = 1;
        }
        else if (comboCount < 40)
        {
            mod = 2;
        }
        else if (comboCount < 80)
        {
            mod = 3;
        }
        else if (comboCount < 120)
        {
            mod = 4;
        }
        else
        {
            mod = 5;
        }

        Vector3 pos = Battle_Manager.ConvPos3dToUI(pos3d);
        this.transform.position = pos + new Vector3(-0.05f, -0.25f, 0f);

        // 和上一次状态不同，隐藏上一次动画，播放新的动画
        if (mod != m_CurMod)
            HideComboAnim();

        // A tier change was handled just above by HideComboAnim, which resets the flags so the
        // branch below builds fresh clones for the new tier.
        m_CurMod = mod;

        if (m_AnimFlag)// 播放普通动画
        {
            m_AnimFlag = false;

            // 复制一个引用，后面动画中销毁
            GameObject obj = Instantiate(m_ObjWordList[m_CurMod - 1]) as GameObject;

            // The template stays hidden and is only copied. The copy is reparented and given the
            // template's local scale and position so that it appears in the template's place.
            obj.transform.parent = m_ObjWordList[m_CurMod - 1].transform.parent;
            obj.transform.localScale = m_ObjWordList[m_CurMod - 1].transform.localScale;
            obj.transform.localPosition = m_ObjWordList[m_CurMod - 1].transform.localPosition;
            obj.SetActive(true);

            m_CurObj = obj;

            // 复制一个数字，用来传递闪入动画结束后播放数字动画
            GameObject numObj = Instantiate(m_ObjNum) as GameObject;
            // The digit clone copies the inactive template. It stays hidden until PlayComboAnim
            // turns it on after its 0.12 s wait.
            numObj.transform.parent = m_ObjNum.transform.parent;
            numObj.transform.localScale = m_ObjNum.transform.localScale;
            numObj.transform.localPosition = m_ObjNum.transform.localPosition;

            m_CurNumObj = numObj;

            StartCoroutine(PlayComboAnim());
            m_AnimTime = 0;
        }
        else
        {
            // Same tier with clones already built: only the digits change, and SetNum re-arms the
            // end timer.
            SetNum(m_ComboNum, m_CurNumObj);
        }

        if (m_CurMod > 3)
        {
            m_AnimTime++;
        }

        if (m_ComboBgAnimFlag)
        {
            // Passing m_CurObj makes the glow frames get looked up inside the current clone.
            StartCoroutine(PlayComboBgAnim(m_CurMod, m_CurObj));
        }
	}

    /// <summary>
    /// 隐藏动画
    /// </summary>
    public void HideComboAnim()
    {
        if (m_CurObj != null)
        {
            // 使用的图片特效是复制出来的对象，闪烁效果的对象也需要复制
            Destroy(m_CurObj);
            m_CurObj = null;
        }

        // 播放数字动画对象也复制出来，销毁时要做相应的处理
        if (m_CurNumObj != null)
        {
            Destroy(m_CurNumObj);
            m_CurNumObj = null;
        }

        m_AnimFlag = true;
        m_ComboBgAnimFlag = true;
        m_AnimEndFlag = true;
    }

    /// <summary>
    /// 播放闪亮动画+逻辑（闪亮动画结束后，开始播放数字动画）
    /// </summary>
    private IEnumerator PlayComboAnim()
    {
        // Both parts are pushed left and then moved back while fading in. chs moves +60, -25 and
        // +25 in three 0.05 s steps, a net +60. bg moves +70 over 0.1 s.
        GameObject bg = m_CurObj.transform.Find("bg" + m_CurMod).gameObject;
        GameObject chs = m_CurObj.transform.Find("chs" + m_CurMod).gameObject;
        chs.SetActive(m_LanFlag);

        chs.transform.localPosition = chs.transform.localPosition + new Vector3(-60f, 0f, 0f);
        bg.transform.localPosition = bg.transform.localPosition + new Vector3(-70f, 0f, 0f);
        iAction.AddAction(chs, new ActionFadeInNGUI(0.05f, 1f, 0f));
        iAction.AddAction(chs, new ActionSequence(new ActionBase[]
            {
                new ActionMoveBy(0.05f, new Vector3(60f, 0f, 0f)),
                new ActionMoveBy(0.05f, new Vector3(-25f, 0f, 0f)),
                new ActionMoveBy(0.05f, new Vector3(25f, 0f, 0f))
            }));

        iAction.AddAction(bg, new ActionFadeInNGUI(0.1f, 1f, 0f));
        iAction.AddAction(bg, new ActionMoveBy(0.1f, new Vector3(70f, 0f, 0f)));

        yield return new WaitForSeconds(0.12f);
        // The null check covers a tier change that destroyed the digit clone during the wait.
        if (m_CurNumObj != null)
        {
            m_CurNumObj.SetActive(true);
            SetNum(m_ComboNum, m_CurNumObj);
        }
    }

    /// <summary>
    /// 数字动画结束后，用闪亮动画结束的时间来播放闪亮动画结束动作，自动播放飞走动作
    /// </summary>
    private IEnumerator AnimEnd()
    {
        // Clearing m_AnimTime stops a running glow loop after its current cycle. The false flag
        // makes later SetNum calls skip the shrink.
        m_AnimTime = 0;
        m_AnimEndFlag = false;

        if (m_CurNumObj != null)
        {
            iAction.AddAction(m_CurNumObj, new ActionMoveBy(0.3f, new Vector3(-60f, 0f, 0f)));
            iAction.AddAction(m_CurNumObj.transform.Find("01").gameObject, new ActionFadeOutNGUI(0.3f, 1f));
            iAction.AddAction(m_CurNumObj.transform.Find("02").gameObject, new ActionFadeOutNGUI(0.3f, 1f));
            iAction.AddAction(m_CurNumObj.transform.Find("03").gameObject, new ActionFadeOutNGUI(0.3f, 1f));
        }

        if (m_CurObj != null)
        {
            GameObject bg = m_CurObj.transform.Find("bg" + m_CurMod).gameObject;
            GameObject chs = m_CurObj.transform.Find("chs" + m_CurMod).gameObject;

            iAction.AddAction(chs, new ActionFadeOutNGUI(0.3f, 1f));
            iAction.AddAction(chs, new ActionMoveBy(0.3f, new Vector3(-60f, 0f, 0f)));

            iAction.AddAction(bg, new ActionFadeOutNGUI(0.3f, 1f));
            // Only bg's move carries the callback, so HideComboAnim runs once, after the 0.3 s
            // exit.
            iAction.AddActionWithCallback(bg, new ActionMoveBy(0.3f, new Vector3(-60f, 0f, 0f)), ()=>
                { this.HideComboAnim(); });
        }

        yield return null;
    }

    /// <summary>
    /// 播放数字动画
    /// </summary>
    private void SetNum(int Num, GameObject obj)
    {
        // Example: 1234 is capped to 999. 57 gives tens 5 and ones 7, so it shows only sprites 02
        // and 03, as 3_5@sprite and 3_7@sprite.
        Num = Num > 999 ? 999 : Num;

        int hundreds = Num / 100;
        int tens = Num / 10 % 10;
        int ones = Num % 10;

        UISprite spr1 = obj.transform.Find("01").GetComponent<UISprite>();
        UISprite spr2 = obj.transform.Find("02").GetComponent<UISprite>();
        UISprite spr3 = obj.transform.Find("03").GetComponent<UISprite>();

        // 根据大于100、 大于10、小于10 三种情况，分别设置数字精灵图片
        if (Num > 99)
        {
            spr1.gameObject.SetActive(true);
            spr2.gameObject.SetActive(true);
            spr3.gameObject.SetActive(true);

            spr1.spriteName = "3_" + hundreds + "@sprite";
            spr2.spriteName = "3_" + tens + "@sprite";
            spr3.spriteName = "3_" + ones + "@sprite";
        }
        else if (Num > 9)
        {
            spr1.gameObject.SetActive(false);
            spr2.gameObject.SetActive(true);
            spr3.gameObject.SetActive(true);

            spr2.spriteName = "3_" + tens + "@sprite";
            spr3.spriteName = "3_" + ones + "@sprite";
        }
        else
        {
            spr1.gameObject.SetActive(false);
            spr2.gameObject.SetActive(false);
            spr3.gameObject.SetActive(true);

            spr3.spriteName = "3_" + ones + "@sprite";
        }

        // 当前一个组合技动画正在播放，下一个组合技连击还在进行时，仅切换数字精灵的图片，
        // 不重复从大变小的动画（即上一次的“闪亮动画结束”位于停止等待状态）
        if (m_AnimEndFlag)
        {
            // Earlier actions on obj are cleared first so they do not stack. The digits are then
            // set to 1.3 scale and shrunk to 1 over 0.3 s.
            iAction.ClearAction(obj, false);
            obj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            iAction.AddAction(obj, new ActionScaleTo(0.3f, Vector3.one));
        }

        // Each call makes a new EndObj and destroys the old one, and the 0.8 s interval that
        // carries the AnimEnd callback is attached to the new object.
        this.GetEndObj();
        iAction.AddActionWithCallback(m_EndObj, new ActionInterval(0.8f), () =>
            { StartCoroutine(AnimEnd()); });
    }


    private void GetEndObj()
    {
        if (m_EndObj != null)
        {
            GameObject.Destroy(m_EndObj);
        }

        m_EndObj = new GameObject();
        m_EndObj.transform.parent = this.transform;
        m_EndObj.name = "EndObj";
    }
}
