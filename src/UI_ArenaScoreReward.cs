/*
 * Builds a vertical list of arena score milestones from the reward table: a fixed header row
 * showing score 0 and holding the claim-all button, then one row per table entry. Each row shows
 * up to five reward icons and a reached, claimable or claimed state, judged from
 * PlayerData.ArenaPoint and a per-index flag under key 104. Claims go through ArenaPointAward. On
 * success it sets the claimed flags, shows a reward dialog and redraws the affected rows. InitData
 * relies on Awake having already prepared the template row it clones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists score milestones from the reward table. Reached rewards can be claimed one at a time or
/// all at once.
/// </summary>
public class UI_ArenaScoreReward : MonoBehaviour {

    private GameObject m_BtnBack;// 关闭
    private GameObject m_BtnOneKey;// 一键领取

    private GameObject m_ObjItem;
    private GameObject m_ObjItemFirst;
    private UIScrollView m_ScrollView;

    /// <summary>
    /// Position i matches m_ScoreRewardList[i]. RefreshData, the previous-row lookup in
    /// SetRewardObj and the button search in BtnClick all depend on that alignment.
    /// </summary>
    private List<GameObject> m_ObjItemList = new List<GameObject>();
    private List<tbl_ArenaScoreReward> m_ScoreRewardList;

    private bool m_OneKeyFlag;
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Arena/UI_ArenaScoreReward", 
        };
    }
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ArenaScoreReward>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake () {

        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        // 滚动
        m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        m_ScrollView.movement = UIScrollView.Movement.Vertical;

        //初始化Item数据
        m_ObjItem = transform.Find("items/ScrollView/item").gameObject;
        //宝箱
        m_ObjItem.transform.Find("jfxs/ht").gameObject.SetActive(false);
        // The "claimed" stamp is tilted 18 degrees.
        m_ObjItem.transform.Find("icon/ylq_zu/yilingqu").localRotation = Quaternion.Euler(new Vector3(0, 0, 18));

        //图标
        GameObject iconTemplate = m_ObjItem.transform.Find("icon/icon").gameObject;
        iconTemplate.SetActive(false);
        // Horizontal gap between the template icon and the icon_pos marker. Example: a template at
        // x = -100 and a marker at x = -20 give slot i at -100 + 80i.
        float Offset = m_ObjItem.transform.Find("icon/icon_pos").localPosition.x - iconTemplate.transform.localPosition.x;
        // Makes five icon slots spaced by the template's icon_pos offset. SetRewardObj fills up to
        // five and hides the rest, so rewards past five never show.
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = NGuiHelper.CopyObj(iconTemplate, "item"+i);
            obj.SetActive(true);
            obj.transform.localPosition = iconTemplate.transform.localPosition + new Vector3(Offset * i, 0, 0);
        }

        //领取按钮
        m_ObjItem.transform.Find("lbl").gameObject.SetActive(false);

        // The template is hidden before any copy is made, so the header and every row clone start
        // inactive and are switched on explicitly.
        m_ObjItem.SetActive(false);

        //第一个Item
        m_ObjItemFirst = NGuiHelper.CopyObj(m_ObjItem, "First");
        // The header takes the template's own position, which makes it step 0 of the row layout
        // used in InitData.
        m_ObjItemFirst.transform.localPosition = m_ObjItem.transform.localPosition;
        m_ObjItemFirst.SetActive(true);
        //宝箱
        UILabel Point = m_ObjItemFirst.transform.Find("jfxs/mingci_shuzi").GetComponent<UILabel>();
        // The header shows 0 as the starting point of the score track; it has no rewards of its
        // own.
        Point.text = "0";
        //一键领取
        m_ObjItemFirst.transform.Find("lbl").gameObject.SetActive(true);
        // Only the header has the claim-all button, because the template's "lbl" group was hidden
        // before the rows were cloned.
        m_BtnOneKey = m_ObjItemFirst.transform.Find("lbl/yjlq_zu/yjlq").gameObject;
        UIEventListener.Get(m_BtnOneKey).onClick = this.BtnClick;
    }

    void Start()
    {
        UIManager.SetDepth(m_ScrollView.gameObject);
    }

    public void InitData()
    {
        // Rows follow the table's order, and the claim-all loop in ArenaPointAward depends on that
        // order too.
        m_ScoreRewardList = GameData.GetAllArenaScoreReward();

        //当前积分
        SetCurScore();

        // Vertical step from the template to the "pos" marker. Example: a template at y = 0 and a
        // marker at y = -120 put row 0 at -120 and row 1 at -240.
        float Offset1 = transform.Find("items/ScrollView/pos").localPosition.y - m_ObjItem.transform.localPosition.y;
        for (int i = 0; i < m_ScoreRewardList.Count; i++)
        {
            GameObject obj = NGuiHelper.CopyObj(m_ObjItem, "Item"+i);
            // Row i sits at step i+1, because step 0 belongs to the header row.
            obj.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(0,Offset1 * (i + 1), 0);
            // SetRewardObj runs before this row is added to m_ObjItemList. That works because it
            // only looks back at index - 1, which is already in the list.
            SetRewardObj(obj, m_ScoreRewardList[i], i);

            obj.SetActive(true);
            m_ObjItemList.Add(obj);
        }
    }

    /// <summary>
    /// m_OneKeyFlag is cleared here and set again by each reached, unclaimed row.
    /// </summary>
    private void RefreshData()
    {
        m_OneKeyFlag = false;
        for (int i = 0; i < m_ObjItemList.Count; i++)
        {
            SetRewardObj(m_ObjItemList[i], m_ScoreRewardList[i], i);
        }
    }

    private void SetRewardObj(GameObject obj, tbl_ArenaScoreReward info, int index)
    {
        // Clicks are matched by object reference, not by this name.
        obj.name = index.ToString();
        //分数
        UILabel Point = obj.transform.Find("jfxs/mingci_shuzi").GetComponent<UILabel>();      
        Point.text = info.Score.ToString();
        
        for (int i = 0; i < 5; i++)
        {
            GameObject icon = obj.transform.Find("icon/item" + i).gameObject;
            // Slots past RewardID.Length are hidden, so an empty RewardID array leaves all five
            // slots hidden.
            if (i < info.RewardID.Length)
            {
                icon.SetActive(true);
                UISprite icon_icon = icon.transform.Find("icon").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByID(icon_icon, info.RewardID[i]);
                UISprite icon_pinzhi = icon.transform.Find("kuang").GetComponent<UISprite>();
                NGuiHelper.ChangeSmallFrameByID(icon_pinzhi, info.RewardID[i]);
                UISprite icon_bg = icon.transform.Find("di").GetComponent<UISprite>();
                NGuiHelper.ChangeIconBackground(icon_bg, info.RewardID[i]);
                UILabel icon_num = icon.transform.Find("num").GetComponent<UILabel>();
                // RewardNum is indexed in parallel with RewardID, so it needs at least as many
                // entries.
                icon_num.text = "x" + info.RewardNum[i];
                UI_ItemTips.SetItemTips(icon_icon.gameObject, info.RewardID[i], info.RewardNum[i]);                
            }
            else
            {
                icon.SetActive(false);
            }
            
        }

        // "ht" is the link drawn on the row above; it shows only once this milestone's score is
        // reached. The header row is the "row above" for index 0.
        GameObject ht;
        if (index == 0)
            ht = m_ObjItemFirst.transform.Find("jfxs/ht").gameObject;
        else
            ht = m_ObjItemList[index - 1].transform.Find("jfxs/ht").gameObject;

        // A milestone counts as reached once ArenaPoint is at least Score. Example: 500 points
        // reaches a 500 milestone, while 499 points leave it locked.
        if (PlayerData.ArenaPoint < info.Score)
        {
            obj.transform.Find("jfxs/fg").gameObject.SetActive(false);
            obj.transform.Find("icon/weidacheng").gameObject.SetActive(true);
            ht.SetActive(false);
            obj.transform.Find("icon/lq_zu").gameObject.SetActive(false);
            obj.transform.Find("icon/ylq_zu").gameObject.SetActive(false);
        }
        else
        {
            obj.transform.Find("jfxs/fg").gameObject.SetActive(true);
            obj.transform.Find("icon/weidacheng").gameObject.SetActive(false);
            ht.SetActive(true);
            // Flag key 104 with the milestone index records whether that reward has been claimed.
            if (PlayerData.GetFlagByKeyAndId(104, index))
            {
                obj.transform.Find("icon/ylq_zu").gameObject.SetActive(true);
                obj.transform.Find("icon/lq_zu").gameObject.SetActive(false);
            }
            else
            {
                m_OneKeyFlag = true;
                obj.transform.Find("icon/ylq_zu").gameObject.SetActive(false);
                obj.transform.Find("icon/lq_zu").gameObject.SetActive(true);
                // Assigning onClick replaces any earlier handler, so redrawing a row does not
                // stack listeners. Only reached, unclaimed rows get one.
                UIEventListener.Get(obj.transform.Find("icon/lq_zu/lq").gameObject).onClick = this.BtnClick;
            }
        }
    }

    private void SetCurScore()
    {
        UILabel Point = transform.Find("sxsj").GetComponent<UILabel>();
        Point.text = string.Format(GameData.GetLocalText("UI_ArenaScoreReward", "CurPoint"), PlayerData.ArenaPoint);
    }

    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log ("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnOneKey)
        {
            Debug.Log("m_BtnOneKey");
            // Index -1 asks the server to claim every reached milestone.
            ArenaPointAward(-1);
        }
        else
        {
            for (int i = 0; i < m_ObjItemList.Count; i++)
            {
                // Each row's own claim button is compared, so the loop index i is the milestone
                // index sent to the server.
                if (obj == m_ObjItemList[i].transform.Find("icon/lq_zu/lq").gameObject)
                {
                    Debug.Log("m_ObjItemList;"+i);
                    ArenaPointAward(i);
                    break;
                }
            }
        }
    }

    void returnBack()
    {
        UIManager.DestroyArenaScoreReward();
    }

    void Update ()
	{
        // The escape callback is registered on every frame while this screen exists, so the back
        // key closes it.
        UIManager.SetEscapeCallback<UI_ArenaScoreReward>(()=>{
            returnBack();
        });
	}

    private void ArenaPointAward(int index)
    {
        // index is a milestone position in m_ScoreRewardList, or -1 for all reached milestones.
        HttpCmd _cmd = HttpCmd.CmdArenaPointAward(index);
        StartCoroutine(HttpBase.SendMsg(_cmd, (ret, strJson) =>
        {
            Debug.Log("CmdArenaPointAward: " + strJson);
            
            if (ret == HttpResult.Success)
            {
                // A transport failure, where ret is not Success, falls through silently with no
                // hint or redraw.
                PELVATIA_CommonItem result = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    // The server's item changes are applied before any local claimed flags are
                    // set.
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    // An empty Multi list means there was nothing to claim, so no flags are set.
                    if (result.ItemChange.Multi.Count>0)
                    {
                        if (index == -1)
                        {
                            // Stops at the first unreached score, so this assumes the table is
                            // sorted by ascending Score.
                            for (int n = 0; n < m_ScoreRewardList.Count; n++)
                            {
                                if (m_ScoreRewardList[n].Score <= PlayerData.ArenaPoint)
                                {
                                    // Every reached milestone gets its flag set, including ones
                                    // that were already claimed; setting a flag again has no
                                    // effect on the display.
                                    PlayerData.SetFlagByKeyAndId(104, n);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            PlayerData.SetFlagByKeyAndId(104, index);
                        }

                        List<int> idList = new List<int>();
                        List<int> numList = new List<int>();
                        // The dialog lists whatever PlayerData.BattleRewardsItemsAll holds after
                        // UpdateItemChange, with each key used as an item id and each value as its
                        // count.
                        foreach (KeyValuePair<int, int> reward in PlayerData.BattleRewardsItemsAll)
                        {
                            idList.Add(reward.Key);
                            numList.Add(reward.Value);
                        }
                        UI_ConfirmDialog.RewardDialog(idList, numList, GameData.GetLocalText("UI_PvPDailyReward", "GetReward"));
                        if (index == -1)
                        {
                            // A claim-all can change many rows, so every row is redrawn. A single
                            // claim only redraws its own row, which also updates its link on the
                            // row above.
                            RefreshData();
                        }
                        else
                        {
                            SetRewardObj(m_ObjItemList[index], m_ScoreRewardList[index], index);
                        }
                    }else{
                        // No parent object is passed for this hint, unlike the replay screen's
                        // hint, which uses its own gameObject.
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ArenaScoreReward", "NoPointReward"));
                    }
                }
                else
                {
                    // Any other rt value is only logged, and the rows keep their current state.
                    Debug.Log(result.err);
                }
            }
        }));
    }
}
