/*
 * Shows the end-of-battle screen for a lost or timed-out battle. Awake wires the buttons and hides
 * most parts. It fills a second enhance panel by cloning the first, then plays a popup whose
 * callback reveals the continue button and, for some campaign types, the replay button. Init then
 * picks the overtime or the failure block. The buttons leave for home, the hero list, the
 * equipment screen, a tower rebattle or a server-driven replay.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BattleFailure : MonoBehaviour
{
    GameObject m_OvertimeBlock;
    GameObject m_FailureBlock;
    GameObject m_EnhanceBlock1;
    GameObject m_EnhanceBlock2;
    GameObject m_BtnReplay;

	public static List<string> GetResName()
	{
		return new List<string> () { "Battle/UI_BattleFailure" };
	}

    void Awake()
    {
        // The two bottom button groups are anchored to the screen so they hold their edges at any
        // resolution.
        UICommon.SetAnchorPosByScreen(new List<UIAnchor> { transform.Find("jixumaoxian").GetComponent<UIAnchor>(), transform.Find("huifang").GetComponent<UIAnchor >()}, this.gameObject);
        m_OvertimeBlock = transform.Find("chaoshi").gameObject;
        m_OvertimeBlock.transform.Find("xingdonglan").gameObject.SetActive(false);
        m_OvertimeBlock.SetActive(false);
        m_FailureBlock = transform.Find("shibai").gameObject;
        m_FailureBlock.SetActive(false);
        m_EnhanceBlock1 = transform.Find("tishengzhanli/qianghualan").gameObject;
        m_EnhanceBlock1.transform.Find("jinjie").gameObject.SetActive(false);
        m_EnhanceBlock1.transform.Find("skill").gameObject.SetActive(true);
        // The clone is made after the first panel shows "skill" and hides "jinjie", so it starts
        // the same and then has both toggled. The hidden "qianghua_first" node only supplies its
        // position.
        m_EnhanceBlock2 = Instantiate(m_EnhanceBlock1) as GameObject;
        m_EnhanceBlock2.transform.parent = m_EnhanceBlock1.transform.parent;
        m_EnhanceBlock2.transform.localScale = m_EnhanceBlock1.transform.localScale;
        transform.Find("tishengzhanli/qianghua_first").gameObject.SetActive(false);
        m_EnhanceBlock2.transform.localPosition = transform.Find("tishengzhanli/qianghua_first").localPosition;
        m_EnhanceBlock2.transform.Find("skill").gameObject.SetActive(false);
        m_EnhanceBlock2.transform.Find("jinjie").gameObject.SetActive(true);
        m_BtnReplay = transform.Find("huifang/huifang").gameObject;
        
        // The replay button gets its handler now but stays hidden through its parent until the
        // popup callback.
        UIEventListener.Get(m_BtnReplay).onClick = BtnClick;
        m_BtnReplay.transform.parent.gameObject.SetActive(false);
        transform.Find("qwxssd").gameObject.SetActive(false);

        //继续冒险
        UIEventListener.Get(transform.Find("jixumaoxian/zhizuoyici").gameObject).onClick = delegate (GameObject _obj)
        {
           
            returnBack();
        };

        //强化手动点
        UIEventListener.Get(m_EnhanceBlock1.transform.Find("qianghua/kaishiqianghua").gameObject).onClick = delegate (GameObject _obj)
        {
            // The order is: close this screen, open home, empty the UI stack, then push the target
            // screen, so it becomes the only entry.
            UIManager.DestroyBattleFailure();
            Battle_Manager.OpenHome();
            UIManager.ClearUIStack();
            UIManager.AddLastUI<UI_HeroList>();
        };

        //进阶开始点
        UIEventListener.Get(m_EnhanceBlock2.transform.Find("qianghua/kaishiqianghua").gameObject).onClick = delegate (GameObject _obj)
        {
            // When the equipment system isn't open yet, the click does nothing and the failure
            // screen stays.
            if (!GameData.GetMainUISystemIsOpen<UI_Equipment>())
            {
                return;
            }
            UIManager.DestroyBattleFailure();
            Battle_Manager.OpenHome();
            UIManager.ClearUIStack();
            UIManager.AddLastUI<UI_Equipment>();
        };

        // Continue stays hidden until the popup animation's callback, so it can't be pressed
        // during the popup.
        transform.Find("jixumaoxian").gameObject.SetActive(false);
        NGuiHelper.NGuiPopup(this.gameObject, new ActionCallback(delegate ()
        {
            transform.Find("jixumaoxian").gameObject.SetActive(true);
            // Replay is offered only for PvE, PvP and plunder battles and their replay types.
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE || 
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE_REPLAY ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY)
            {
                transform.Find("huifang").gameObject.SetActive(true);
            }
        }));
    }

    /// <summary>
    /// Closes this screen first. In tower mode it reloads the battle scene of the current tower
    /// stage, named by its map plus "_tower"; in every other mode it opens home.
    /// </summary>
    void returnBack()
    {

        UIManager.DestroyBattleFailure();

        if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
        {
            tbl_StageInfo stageInfo = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
            string mapName = stageInfo.BattleMap + "_tower";
            StageWrapper.LoadBattleScene(mapName, false);
            return;
        }
        
        Battle_Manager.OpenHome();
    }

    void Start()
    {
        // Clears the continuous-fight flag, so a loss ends any chained battles.
        UI_BattleChooseLv3.s_IsContinuousFight = false;
        Tools.PlaySoundByObjPath("BattleFailure");
        NGuiHelper.NGuiRebindFont(m_OvertimeBlock.transform.Find("chaoshi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_FailureBlock.transform.Find("shibai"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_EnhanceBlock1.transform.Find("skill/jinengshengji"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_EnhanceBlock1.transform.Find("qianghua/qianghua_wenzi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_EnhanceBlock2.transform.Find("jinjie/jinjie"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_EnhanceBlock2.transform.Find("qianghua/qianghua_wenzi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(transform.Find("jixumaoxian/jixumaoxian_wenzi"), "Fonts/FZYHJT");
    }




    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnReplay)
        {
            StageReplay(StageWrapper.StageID);
        }
    }

    void Update()
    {
        // The Escape handler is set again every frame; the back key then does the same as the
        // continue button.
        UIManager.SetEscapeCallback<UI_BattleFailure>(delegate()
        {
            returnBack();
        });
    }

    /// <summary>
    /// It must be called after Awake, which hid both blocks; it shows exactly one of them.
    /// </summary>
    public void Init(bool IsOvertime)
    {
        if (IsOvertime)
        {
            m_OvertimeBlock.SetActive(true);
        }
        else
        {
            m_FailureBlock.SetActive(true);
        }
    }

    void StageReplay(int stageid)
    {
        var cmd = HttpCmd.CmdStageReplay(stageid);
        // A transport failure does nothing here. A server answer with a non-success rt shows a
        // no-record hint instead of entering the replay.
        StartCoroutine(HttpBase.SendMsg(cmd, delegate (HttpResult ret, string strJson)
        {
            if (ret == HttpResult.Success)
            {
                Debug.Log("StageReplay: " + strJson);
                var rData = GameJson.ToObject<PELVATIA_PvEBattleReplayResult>(strJson);
                if (rData.rt == (int)HttpResult.Success)
                {
                    StageWrapper.StageEnterPvEReplay(rData);
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleFailure", "NoRecord"));
                }
            }
        }, 0, (float)6,true));
    }
}
