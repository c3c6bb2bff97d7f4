/*
 * Runs the lucky cat diamond draw popup. OpenLuckeyCat checks for an unexpired event, fetches
 * recent results from the server, loads the UI and calls Init. Init fills the cost, reward cap,
 * countdown and dates from the purchase count kept in the flag map, and starts a self-restarting
 * notice loop. A buy click must pass the time, tier, VIP and diamond checks; BuySendMsg then posts
 * the purchase, records it, plays a five-digit rolling animation that settles on the won amount,
 * and re-runs Init for the next tier. m_IsPlayingAction blocks new buys while the animation runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UI_LuckeyCat : MonoBehaviour 
{
    private GameObject m_BtnClose;              //关闭按钮
    private GameObject m_BtnBuy;                //购买按钮
    private List<GameObject> m_NumObjs = new List<GameObject>();//大量的数字精灵对象
    private UILabel m_LabHaveDay;               //当前剩余天
    private UILabel m_LabHaveTime;              //当前活动剩余时间
    private GameObject m_GoNum;                 //数字模版
    private Transform m_NumPos;                 //数字坐标

    private UILabel m_LabNeedDiamond;           //当前消耗钻石
    private UILabel m_LabHaveDiamond;           //当前拥有钻石
    private UILabel m_LabMaxGetDiamond;         //当前累计次数可获得最大钻石

    private UIPanel m_PanNotice;                //滚动通知区域裁剪面板
    private UILabel m_LabNotice;                //模版
    private List<GameObject> m_NoticeObjs = new List<GameObject>();//实际显示的对象
    private Transform m_NoticePos;              //通知坐标
    private UILabel m_LabActiveTime;            //活动时间
    private float m_NoticeOffectY;              //每条通知的间距

    private NTM_Event m_Event;                  //当前进行中的活动结构
    private tbl_LuckeyCat m_LuckeyCatInfo;      //当前购买需要的钻石及获得的最大钻石数

    private int m_GetDiamond;                   //当前花费钻石购买的动画结果钻石

    private List<NTM_FortuneInfos> m_Notices = new List<NTM_FortuneInfos>();//通知数据
    private bool m_IsPlayingAction;             //正在执行动画
    private bool m_IsPlayingNotice;             //正在播放通知

    /// <summary>
    /// The prefab and the digit font atlas loaded before the popup opens; ChangeNum looks the atlas
    /// up by the same path.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Active/UI_LuckeyCat"
            , "Font/ZhaoCaiMaoFont"
        };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);

        m_BtnClose = transform.Find("guanbi").gameObject;
        m_BtnBuy = transform.Find("zhaocai").gameObject;
        m_LabHaveDay = transform.Find("tianshu").GetComponent<UILabel>();
        m_LabHaveTime = transform.Find("daojishi").GetComponent<UILabel>();
        m_GoNum = transform.Find("shuzi/zu").gameObject;
        m_GoNum.SetActive(false);
        m_NumPos = transform.Find("shuzi/pos1");
        //创建5个数字
        for (int i = 0; i < 5; i++)
        {
            // Five digit slots are cloned from the hidden template and spaced by the gap between
            // pos1 and the template, so slot i sits at template x plus i times that gap.
            GameObject go = Instantiate(m_GoNum);
            go.transform.parent = m_GoNum.transform.parent;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(i * (m_NumPos.transform.localPosition.x - m_GoNum.transform.localPosition.x) + m_GoNum.transform.localPosition.x,
                                                        m_GoNum.transform.localPosition.y,
                                                        0);
            go.SetActive(true);
            m_NumObjs.Add(go);
        }
        m_LabNeedDiamond = transform.Find("xyzs/shuzi").GetComponent<UILabel>();
        m_LabHaveDiamond = transform.Find("syzs/shuzi").GetComponent<UILabel>();
        m_LabMaxGetDiamond = transform.Find("tips/shuliang").GetComponent<UILabel>();
        m_PanNotice = transform.Find("xianshineirong/xinxi").GetComponent<UIPanel>();
        m_LabNotice = transform.Find("xianshineirong/xinxi/nicheng").GetComponent<UILabel>();
        m_LabNotice.gameObject.SetActive(false);
        m_NoticePos = transform.Find("xianshineirong/xinxi/pos1");
        m_LabActiveTime = transform.Find("xianshineirong/huodongshijian/shijian").GetComponent<UILabel>();
        // Spacing between notice rows, positive when the template sits above pos1; ShowNotice
        // places row n at template y minus (n - 1) times it.
        m_NoticeOffectY = m_LabNotice.transform.localPosition.y - m_NoticePos.transform.localPosition.y;

        
        // With the clip region set next, the visible area is 300 by 100 centered at (0, -18.5),
        // spanning y -68.5 to 31.5. A notice created at y -120 therefore starts hidden and fades
        // in softly as it moves up.
        m_PanNotice.clipping = UIDrawCall.Clipping.SoftClip;
        //计算裁剪面板起始点
        
        m_PanNotice.baseClipRegion = new Vector4(0, -18.5f, 300, 100);

        UIEventListener.Get(m_BtnClose).onClick = (btn) =>
                    {
                        returnback();
                    };
        UIEventListener.Get(m_BtnBuy).onClick = (btn) =>
                    {
                        // Checks run in order, and the first failure shows a hint and stops:
                        // animation running, event over, no cost row for the next purchase, VIP
                        // too low, then too few diamonds, which also offers a recharge dialog.
                        if (m_IsPlayingAction)
                        {
                            return;
                        }
                        if (PlayerData.SystemTime > m_Event.EndTime)
                        {
                            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_LuckeyCat", "TimeOver"));
                            return;
                        }
                        // Null means GetLuckeyCatCostByTimes returned no row for the purchase
                        // count plus one.
                        if (m_LuckeyCatInfo == null)
                        {
                            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_LuckeyCat", "TimesOver"));
                            return;
                        }
                        if (PlayerData.VipLevel < m_LuckeyCatInfo.VipLimit)
                        {
                            UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_LuckeyCat", "needviplv"), m_LuckeyCatInfo.VipLimit));
                            return;
                        }
                        if (PlayerData.Diamond < m_LuckeyCatInfo.Cost)
                        {
                            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_ConfirmDialog", "insufficientDiamon"));
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(() =>
                                {
                                    UI_Recharge.SetReturnFlag(true);
                                });
                            return;
                        }
                        BuySendMsg();
                    };
    }

    /// <summary>
    /// 创建通知
    /// </summary>
    private GameObject CreatNotice(NTM_FortuneInfos info)
    {
        // Spawns the row at y -120, below the clip area, for ShowNotice to move into place. It is
        // already appended to m_NoticeObjs here, so the count ShowNotice reads includes it.
        GameObject newobj = Instantiate(m_LabNotice.gameObject);
        newobj.transform.parent = m_LabNotice.transform.parent;
        newobj.transform.localScale = new Vector3(1, 1, 1);
        newobj.transform.localPosition = new Vector3(m_LabNotice.transform.localPosition.x, -120, 0);
        newobj.GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_LuckeyCat", "notice"),info.name,info.diamond);
        newobj.SetActive(true);
        m_NoticeObjs.Add(newobj);
        return newobj;
    }

    /// <summary>
    /// 切换数字图集
    /// </summary>
    private void ChangeNum(UISprite spr, int num)
    {
        string atlasname = "Font/ZhaoCaiMaoFont";
        // If the atlas was not loaded, the sprite is left unchanged; otherwise the sprite name is
        // the digit's text, so 7 selects sprite "7".
        GameObject obj = UICommon.GetAssetFromDict(atlasname);
        if (obj == null)
        {
            Debug.LogError("Find atlas failed.: " + atlasname);
            return;
        }
        UIAtlas atlas = obj.GetComponent<UIAtlas>();
        if (atlas != null)
        {
            spr.atlas = atlas;
        }
        spr.spriteName = num + "";
    }

    /// <summary>
    /// 数字重复循环最后出结果
    /// </summary>
    /// <param name="go">数字对象</param>
    /// <param name="resultDigit">数字</param>
    /// <param name="numindex">第几位</param>
    /// <returns></returns>
    private IEnumerator NumAction(GameObject go, int resultDigit, int numindex)
    {
        UISprite num = go.transform.Find("shuzi").GetComponent<UISprite>();
        // Every 0.02 s the slot shows a random digit; int Random.Range excludes 9, so this is 0 to
        // 8. Slot i settles after 50 + 5i ticks: slot 0 stops at 50 ticks (about 1 s) and slot 4
        // last at 70 (about 1.4 s), so the digits stop from left to right.
        int index = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.02f);
            ChangeNum(num, UnityEngine.Random.Range(0, 9));
            index += 1;
            if (index >= 50 + numindex*5)
            {
                ChangeNum(num, resultDigit);
                // Only the last slot resets the display: 1.2 s after it settles, all five slots go
                // back to 0.
                if (numindex == 4)
                {
                    yield return new WaitForSeconds(1.2f);
                    //播放结束后重置数字
                    for (int i = 0; i < m_NumObjs.Count; i++)
                    {
                        UISprite sprnum = m_NumObjs[i].transform.Find("shuzi").GetComponent<UISprite>();
                        ChangeNum(sprnum, 0);
                    }
                }
                break;
            }            
        }   
    }

    /// <summary>
    /// 播放购买动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayBuyAction()
    {
        // Set before the digits start, so the buy handler rejects clicks until the dialog appears.
        m_IsPlayingAction = true;
        List<int> nums = GetNums();
        for (int i = 0; i < m_NumObjs.Count; i++)
        {
            UISprite num = m_NumObjs[i].transform.Find("shuzi").GetComponent<UISprite>();
            StartCoroutine(NumAction(m_NumObjs[i], nums[i], i));           
        }
        // The 3.5 s wait covers the last slot's roughly 1.4 s roll plus its 1.2 s hold, so the
        // digits are back at 0 when the dialog shows m_GetDiamond under a fixed item ID.
        yield return new WaitForSeconds(3.5f);
        UI_ConfirmDialog.RewardDialog(new int[] { 50003 }, new int[] { m_GetDiamond }, GameData.GetLocalText("UI_BackpackList", "GetAward"));
        m_IsPlayingAction = false;
    }

    /// <summary>
    /// 根据获得的钻石举数字
    /// </summary>
    /// <returns></returns>
    private List<int> GetNums()
    {
        // Left-pads the won amount to five digits, one per slot: 372 gives 0, 0, 3, 7, 2.
        List<int> nums = new List<int>();
        string str = m_GetDiamond + "";
        char[] chars = str.ToCharArray();
        for (int i = 0; i < (5 - chars.Length); i++)
        {
            nums.Add(0);
        }
        for (int i = 0; i < chars.Length; i++)
        {
            nums.Add(int.Parse(chars[i] + ""));
        }
        for (int i = 0; i < nums.Count; i++)
        {
            Debug.Log("nums:" + nums[i]);
        }
        return nums;
    }

    /// <summary>
    /// 购买命令
    /// </summary>
    private void BuySendMsg()
    {
        HttpCmd cmd = HttpCmd.CmdBuyLuckeyCat();
        // Runs on the UI manager's coroutine host rather than this component. On success it
        // records the purchase in the flag map, applies item changes, and stores the won amount
        // and new notices. It then starts the animation and re-runs Init, which reads the raised
        // count to show the next cost. A non-success rt changes nothing.
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("LuckeyCat: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_LuckeyCat r = GameJson.ToObject<PELVATIA_LuckeyCat>(strJson);
                if (r.rt == (int)HttpResult.Success)
                {
                    PlayerData.AddFlagMap(m_Event.EventIndex, 1);
                    PlayerData.UpdateItemChange(r.ItemChange, strJson);
                    m_GetDiamond = r.Diamond;
                    m_Notices.AddRange(new List<NTM_FortuneInfos>(r.FortuneInfos));
                    StartCoroutine(PlayBuyAction());
                    Init(m_Event);
                }
                else
                {
                   
                }
            }
        }, 0, 6.0f, true));
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void returnback()
    {
        UIManager.DestroyLuckeyCat();
    }

    /// <summary>
    /// 判断招财猫界面是否可以打开
    /// </summary>
    /// <returns></returns>
    public static bool IsCanPlayLuckyCat()
    {
        // Returns false if any lucky cat event is past its end time or if none exists; otherwise
        // it returns true only when a cost row exists for purchase count plus one.
        NTM_Event luckeycatevent = null;
        for (int i = 0; i < PlayerData.Events.Length; i++)
        {
            if (PlayerData.Events[i].EventID == (int)NewActionType.LuckeyCat)
            {
                luckeycatevent = PlayerData.Events[i];
                if (PlayerData.SystemTime > PlayerData.Events[i].EndTime)
                {
                    return false;
                }
            }
        }
        if (luckeycatevent == null)
        {
            return false;
        }
        tbl_LuckeyCat info = GameData.GetLuckeyCatCostByTimes(PlayerData.GetFlagMapByKey(luckeycatevent.EventIndex) + 1);
        if (info != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 打开招财猫界面
    /// </summary>
    public static void OpenLuckeyCat()
    {
        // Same event lookup as IsCanPlayLuckyCat, but an expired event shows a hint; resources
        // load only after the notice request succeeds.
        NTM_Event eventcat = null;
        for (int i = 0; i < PlayerData.Events.Length; i++)
        {
            if (PlayerData.Events[i].EventID == (int)NewActionType.LuckeyCat)
            {
                eventcat = PlayerData.Events[i];
                if (PlayerData.SystemTime > PlayerData.Events[i].EndTime)
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_LuckeyCat", "TimeOver"));
                    return;
                }
            }
        }
        if (eventcat == null)
        {
            return;
        }
        HttpCmd cmd = HttpCmd.CmdBuyLuckeyCatNotice();
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("LuckeyCatNotice: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_LuckeyCatNotice r = GameJson.ToObject<PELVATIA_LuckeyCatNotice>(strJson);
                if (r.rt == (int)HttpResult.Success)
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), () =>
                        {
                            // Init starts ShowNotice while m_Notices is still empty, so its first
                            // pass only waits 3 s. Meanwhile the fetched notices are added and the
                            // whole list reversed, and the next pass takes the first entry of the
                            // reversed list.
                            UI_LuckeyCat script = UIManager.GetLuckeyCat();
                            script.Init(eventcat);
                            script.m_Notices.AddRange(new List<NTM_FortuneInfos>(r.FortuneInfos));
                            script.m_Notices.Reverse();
                        }));
                }
                else
                {
                   
                }
            }
        }, 0, 6.0f, true));
    }

    public void Init(NTM_Event luckeycatevent)
    {
        // Re-shown on every Init because the null-tier branch below hides it; a later Init with a
        // cost row brings it back.
        m_LabMaxGetDiamond.transform.parent.gameObject.SetActive(true);
        m_Event = luckeycatevent;
        //根据当前活动次数显示购买花费多少钻石，获得最多多少钻石
        m_LuckeyCatInfo = GameData.GetLuckeyCatCostByTimes(PlayerData.GetFlagMapByKey(m_Event.EventIndex) + 1);
        //剩余天数及时间
        List<int> endtime = GlobalTools.FormatTime4(m_Event.EndTime - PlayerData.SystemTime);
        m_LabHaveDay.text = endtime[0].ToString();
        string sTime = string.Empty;
        if (endtime[1] < 10)
        {
            sTime = "0" + endtime[1];
        }
        else
        {
            sTime = endtime[1] + "";
        }
        sTime = sTime + ":";
        if (endtime[2] < 10)
        {
            sTime = sTime + "0" + endtime[2];
        }
        else
        {
            sTime = sTime + endtime[2];
        }
        m_LabHaveTime.text = sTime;
        //活动时间
        List<int> st = GlobalTools.GetMonthAndDay(m_Event.StartTime);
        List<int> et = GlobalTools.GetMonthAndDay(m_Event.EndTime);
        // Only elements 1 and 2 of each date list go into the text, the start pair first and then
        // the end pair.
        m_LabActiveTime.text = string.Format(GameData.GetLocalText("UI_LuckeyCat", "activetime"),
                st[1],
                st[2],
                et[1],
                et[2]);

        if (m_LuckeyCatInfo != null)
        {
            m_LabNeedDiamond.text = m_LuckeyCatInfo.Cost.ToString();
            m_LabMaxGetDiamond.text = m_LuckeyCatInfo.Show.ToString();
        }
        else
        {
            m_LabNeedDiamond.text = "-";
            m_LabMaxGetDiamond.transform.parent.gameObject.SetActive(false);
        }

        // Init runs again after each purchase, so this flag keeps a second notice loop from
        // starting; it is never cleared, so the one loop keeps running.
        if (!m_IsPlayingNotice)
        {
            StartCoroutine(ShowNotice());
        }
    }

    void Start()
    {
        // One above this popup's panel depth, so the clipped notice panel draws over it.
        m_PanNotice.depth = GetComponent<UIPanel>().depth + 1;
    }

    /// <summary>
    /// 3秒一条，播放滚动通知，只有1条时不滚动直接显示
    /// 3条时开始第4条时上方向上滚动并隐藏
    /// 2条为滚动到正符合位置，没有隐藏过程
    /// </summary>
    IEnumerator ShowNotice()
    {
        // Each pass takes the oldest queued notice at index 0, where num is the rows on screen
        // after adding it. With 1 to 3 rows, the new row moves to template y minus (num - 1)
        // spacing. At 4, every row including the new one moves up one spacing, the new row is also
        // sent to the third slot, and after 0.5 s the top row is destroyed, leaving three.
        m_IsPlayingNotice = true;
        //设置通知内容，创建到最低点
        if (m_Notices.Count != 0)
        {
            GameObject notice = CreatNotice(m_Notices[0]);
            m_Notices.Remove(m_Notices[0]);
            int num = m_NoticeObjs.Count;
            if (num > 0)
            {
                if (num > 3)
                {
                    for (int i = 0; i < m_NoticeObjs.Count; i++)
                    {
                        iAction.AddAction(m_NoticeObjs[i], new ActionMoveBy(0.4f, new Vector3(0, m_NoticeOffectY, 0)));
                    }
                    iAction.AddAction(notice, new ActionMoveTo(0.4f, new Vector3(m_LabNotice.transform.localPosition.x, m_LabNotice.transform.localPosition.y - 2 * m_NoticeOffectY, 0)));
                    yield return new WaitForSeconds(0.5f);
                    Destroy(m_NoticeObjs[0]);
                    m_NoticeObjs.Remove(m_NoticeObjs[0]);
                }
                else
                {
                    iAction.AddAction(notice, new ActionMoveTo(0.4f, new Vector3(m_LabNotice.transform.localPosition.x, m_LabNotice.transform.localPosition.y - (num - 1) * m_NoticeOffectY, 0)));
                }
            }
        }
        // Instead of looping, each pass waits 3 s and starts a fresh coroutine, so the cycle runs
        // until this object is destroyed or disabled.
        yield return new WaitForSeconds(3);
        StartCoroutine(ShowNotice());
    }


    void Update()
    {
        // Re-registered each frame; the owned-diamond label is rewritten only when its text
        // differs from the current balance.
        UIManager.SetEscapeCallback<UI_LuckeyCat>(() =>
                    {
                        returnback();
                    });

        if (m_LabHaveDiamond.gameObject.activeInHierarchy)
        {
            if (m_LabHaveDiamond.text != PlayerData.Diamond + "")
            {
                m_LabHaveDiamond.text = PlayerData.Diamond + "";
            }
        }
    }
}
