/*
 * Shows the rewards of a finished consignation as a grid of cloned item cells, with the basic
 * rewards on the first row and each earned extra reward on a second row. Initdata builds the cells
 * and records each item's id and count in parallel lists, which OnPress reads to show a tip for
 * the pressed icon. Cells for certain reward looks with rarity 3 or more start covered by a "pic"
 * sprite, and these cells switch the OK label to the localized "open" text. The first OK press
 * uncovers them and replays a firework effect on each cell, and the next press closes the panel.
 * On destroy the panel releases its assets and reopens the entrust screen, showing a level-up
 * panel first when the player's level has risen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_EntrustReward : MonoBehaviour
{
    /// <summary>
    /// Holds the cloned cells in creation order. Index i here matches m_ItemIds, m_ItemNums and,
    /// once the effects load, m_EffectObjs.
    /// </summary>
    List<GameObject> m_ItemObjs = new List<GameObject>();
    /// <summary>
    /// Holds one firework effect object per cell. It is filled only in the CreateUI3DExpEffect
    /// callback and stays empty until that callback runs.
    /// </summary>
    List<GameObject> m_EffectObjs = new List<GameObject>();
    GameObject m_ItemObj = null;
    /// <summary>
    /// Step between rows (y only) and between columns (x only), measured in Awake from marker
    /// nodes.
    /// </summary>
    Vector3 m_RowOffset;
    Vector3 m_ColOffset;
    List<int> m_ItemIds = new List<int>();
    List<int> m_ItemNums = new List<int>();

    UILabel m_uiLabelTag;
    UILabel m_uiLabelOK;

    private bool m_IsEntustl = true;

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, this.gameObject);
        GameObject btnReturn = transform.Find("ok/ok_btn").gameObject;
        // The OK button has two roles, chosen by comparing its label with the localized "open"
        // text. Initdata sets that text only when at least one cell is covered.
        UIEventListener.Get(btnReturn).onClick = (GameObject obj) =>
        {
            if (m_uiLabelOK.text.Equals(GameData.GetLocalText("UI_EntrustReward", "open")))
            {
                m_uiLabelOK.text = GameData.GetLocalText("UI_EntrustReward", "confirm");
                // Uncovers every cell whose pic is still showing. Toggling the effect off and then
                // on restarts its one-shot playback. This needs an entry in m_EffectObjs for each
                // cell, so the effect callback must already have run.
                for (int i = 0; i < m_ItemObjs.Count; i++)
                {
                    GameObject pic = m_ItemObjs[i].transform.Find("pic").gameObject;
                    if (pic.activeInHierarchy)
                    {
                        pic.SetActive(false);
                        m_EffectObjs[i].SetActive(false);
                        m_EffectObjs[i].SetActive(true);
                    }
                }
            }
            else
            {
                returnBack();
            }
        };

        // The label is looked up after the click handler is assigned, but the handler only reads
        // it when clicked.
        m_uiLabelOK = transform.Find("ok/ok_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(m_uiLabelOK, 2, Color.black, "FZHTJW");

        UILabel tag1 = transform.Find("tag1").GetComponent<UILabel>();
        NGuiHelper.NGuiRebindFont(tag1.transform, "Fonts/FZYHJT");

        m_uiLabelTag = transform.Find("tag2").GetComponent<UILabel>();
        m_uiLabelTag.text = GameData.GetLocalText("UI_EntrustReward", "extraBonus");
        NGuiHelper.NGuiRebindFont(m_uiLabelTag.transform, "Fonts/FZYHJT");

        // The template cell stays hidden, and Initdata clones it for each reward.
        m_ItemObj = transform.Find("item").gameObject;
        m_ItemObj.SetActive(false);

        // Each offset is the distance from the template to the col_pos or row_pos marker. For
        // example, template x 0 and col_pos x 100 put the third cell at x 200.
        m_ColOffset = new Vector3(transform.Find("col_pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        m_RowOffset = new Vector3(0, transform.Find("row_pos").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
        // The number label and the collider are set up on the template before any clone exists, so
        // every clone copies these settings. The collider lets the icon receive press events.
        UILabel uiNum = transform.Find("item/num").GetComponent<UILabel>();
        uiNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiNum.pivot = UIWidget.Pivot.Right;
        uiNum.alignment = NGUIText.Alignment.Right;

        UISprite icon = transform.Find("item/icon").GetComponent<UISprite>();
        icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 1);

        UICommon.SetUILayerCurtain(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        UI_Taitou.InitDate(this.gameObject, GameData.GetLocalText("UI_EntrustReward", "getBonus"));
    }

    void returnBack()
    {
        UIManager.DestroyEntrustReward();
    }

    // Update is called once per frame
    void Update()
    {
        // Re-registers the escape callback every frame, so Escape always closes this panel through
        // returnBack.
        UIManager.SetEscapeCallback<UI_EntrustReward>(() =>
        {
            returnBack();
        });
    }

    public void Initdata(PELVATIA_Consignation consignation, int[][] BasicRewards, int[][] ExRewards)
    {
        // Builds one display item for each DropTime entry that is not -1, consuming that many
        // consecutive rows of BasicRewards. The count is summed and the id is taken from the last
        // row. With DropTime {2, -1, 3}, rows 0-1 form the first item and rows 2-4 form the
        // second.
        tbl_ConsignationInfo mConsignationInfo = GameData.GetConsignationInfo(consignation.ID);
        List<int> nums = new List<int>();
        List<PELVATIA_MailItem> visaul_items = new List<PELVATIA_MailItem>();

        int index = 0;
        for (int i = 0; i < mConsignationInfo.DropTime.Length; i++)
        {
            if (mConsignationInfo.DropTime[i] == -1)
            {
                continue;
            }
            int id = 0, num = 0;
            for (int p = 0; p < mConsignationInfo.DropTime[i]; p++)
            {
                id = BasicRewards[p + index][0];
                num += BasicRewards[p + index][1];
            }
            visaul_items.Add(new PELVATIA_MailItem(id, num));
            index += mConsignationInfo.DropTime[i];
        }

        // Pairs the n-th BasicReward entry that is not -1 with visaul_items[n]. BasicReward
        // therefore must not have more non -1 entries than DropTime.
        int rewardIndex = 0;
        for (int i = 0; i < mConsignationInfo.BasicReward.Length; i++)
        {
            if (mConsignationInfo.BasicReward[i] == -1)
            {
                continue;
            }
            GameObject obj = Object.Instantiate(m_ItemObj) as GameObject;
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = UnityEngine.Vector3.one;
            // Basic cells sit on the template's row, shifted one column per cell.
            obj.transform.localPosition = m_ItemObj.transform.localPosition + rewardIndex * m_ColOffset;
            obj.SetActive(true);
            tbl_ConsignationReward mConsignationReward = GameData.GetConsignationReward(mConsignationInfo.BasicReward[i]);
            //显示
            UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(icon, visaul_items[rewardIndex].id);
            NGuiHelper.SetSpriteMask2(icon, "mask_Sprite");
            UISprite frame = obj.transform.Find("frame").GetComponent<UISprite>();
            NGuiHelper.ChangeSmallFrameByID(frame, visaul_items[rewardIndex].id);
            UILabel num = obj.transform.Find("num").GetComponent<UILabel>();
            num.text = "X" + visaul_items[rewardIndex].count;

            UISprite icon_bg = obj.transform.Find("icon_bg").GetComponent<UISprite>();
            NGuiHelper.ChangeIconBackground(icon_bg, visaul_items[rewardIndex].id);

            // A cell is covered only when its reward look is in this set and the item's rarity is
            // 3 or more. The raised depth draws the cover above the cell's other sprites.
            if ((mConsignationReward.LookID == 56305 ||
                mConsignationReward.LookID == 56308 ||
                mConsignationReward.LookID == 56321 ||
                mConsignationReward.LookID == 56316 ||
                mConsignationReward.LookID == 56322 ||
                mConsignationReward.LookID == 56317 ||
                mConsignationReward.LookID == 56306 ||
                mConsignationReward.LookID == 56311 ||
                mConsignationReward.LookID == 56307 ||
                mConsignationReward.LookID == 56318) && ResWrapper.GetRare(visaul_items[rewardIndex].id) >= 3)
            {
                obj.transform.Find("pic").GetComponent<UISprite>().depth = 2000;
                m_uiLabelOK.text = GameData.GetLocalText("UI_EntrustReward", "open");
            }
            else
            {
                obj.transform.Find("pic").gameObject.SetActive(false);
            }
            m_ItemIds.Add(visaul_items[rewardIndex].id);
            m_ItemNums.Add(visaul_items[rewardIndex].count);
            UIEventListener.Get(icon.gameObject).onPress = OnPress;
            m_ItemObjs.Add(obj);
            rewardIndex++;
        }
        // Reset so it now counts the extra cells that are shown. It also indexes ExRewards, which
        // holds one row per earned extra reward, in order.
        rewardIndex = 0;
        if (consignation.ExReward != null)
        {
            for (int i = 0; i < consignation.ExReward.Length; i++)
            {
                // Condition is indexed alongside ExReward, so it must be at least as long.
                if (consignation.Condition[i] == -1)
                {
                    continue;
                }
                tbl_ConsignationReward mConsignationReward = GameData.GetConsignationReward(consignation.ExReward[i]);
                // Bit i of consignation.Reward marks extra reward i as earned. For example, Reward
                // 5 (binary 101) shows slots 0 and 2 only.
                bool enableExReward = (consignation.Reward & (1 << i)) != 0 ? true : false;
                if (enableExReward == false)
                {
                    continue;
                }
                GameObject obj = Object.Instantiate(m_ItemObj) as GameObject;
                obj.transform.parent = m_ItemObj.transform.parent;
                obj.transform.localScale = UnityEngine.Vector3.one;
                // Extra cells go one row below the basic cells.
                obj.transform.localPosition = m_ItemObj.transform.localPosition + m_RowOffset + rewardIndex * m_ColOffset;
                obj.SetActive(true);
                //显示
                int number = 0;
                // Extra rewards 1 and 2 are a percentage of the matching basic item. An ExRewards
                // row {id, 50} against a basic count of 7 gives (int)(0.5 * 7) = 3. If no basic
                // item has that id, the count stays 0.
                if (consignation.ExReward[i] == 1 || consignation.ExReward[i] == 2)
                {
                    float percent = ExRewards[rewardIndex][1] / 100.0f;
                    for (int j = 0; j < visaul_items.Count; j++)
                    {
                        if (ExRewards[rewardIndex][0] == visaul_items[j].id)
                        {
                            number = (int)(percent * visaul_items[j].count);
                            break;
                        }
                    }
                }
                else
                {
                    // Other extras multiply the row's amount by the table's ExRewardNumber for
                    // slot i.
                    number = ExRewards[rewardIndex][1] * GameData.GetConsignationInfo(consignation.ID).ExRewardNumber[i];
                }

                UISprite icon = obj.transform.Find("icon").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByID(icon, ExRewards[rewardIndex][0]);
                UISprite frame = obj.transform.Find("frame").GetComponent<UISprite>();
                NGuiHelper.ChangeSmallFrameByID(frame, ExRewards[rewardIndex][0]);
                UILabel num = obj.transform.Find("num").GetComponent<UILabel>();
                num.text = "X" + number;

                UISprite icon_bg = obj.transform.Find("icon_bg").GetComponent<UISprite>();
                NGuiHelper.ChangeIconBackground(icon_bg, ExRewards[rewardIndex][0]);

                if ((mConsignationReward.LookID == 56305 ||
                    mConsignationReward.LookID == 56308 ||
                    mConsignationReward.LookID == 56321 ||
                    mConsignationReward.LookID == 56316 ||
                    mConsignationReward.LookID == 56322 ||
                    mConsignationReward.LookID == 56317 ||
                    mConsignationReward.LookID == 56306 ||
                    mConsignationReward.LookID == 56311 ||
                    mConsignationReward.LookID == 56307 ||
                    mConsignationReward.LookID == 56318) && ResWrapper.GetRare(ExRewards[rewardIndex][0]) >= 3)
                {
                    obj.transform.Find("pic").GetComponent<UISprite>().depth = 2000;
                    m_uiLabelOK.text = GameData.GetLocalText("UI_EntrustReward", "open");
                }
                else
                {
                    obj.transform.Find("pic").gameObject.SetActive(false);
                }
                m_ItemIds.Add(ExRewards[rewardIndex][0]);
                m_ItemNums.Add(number);
                UIEventListener.Get(icon.gameObject).onPress = OnPress;
                m_ItemObjs.Add(obj);
                rewardIndex++;
            }
        }


        // Creates one non-looping effect description per cell, placed at the cell's cover. Each is
        // named by the cell's index so the callback can find it again.
        List<UICommon.UI3DData> uiData = new List<UICommon.UI3DData>();
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            UICommon.UI3DData data = new UICommon.UI3DData();
            data.ModelPath = "Prefabs/Cutscenes/Islands/Islands_yanhua_baozha_1";
            data.Pos = m_ItemObjs[i].transform.Find("pic").position;
            data.IsLoop = false;
            data.Z = 337.23544f;
            data.Rot = new Vector3(0, 0, 0);

            data.ActionName = new List<string>();
            data.name = "" + i;
            data.IsHide = true;
            uiData.Add(data);
        }
        // The callback finds each effect as a sibling of the returned object, using that index
        // name. It hides each effect until the OK press replays it.
        UICommon.CreateUI3DExpEffect(uiData, this, null, (obj) =>
        {
            for (int i = 0; i < m_ItemObjs.Count; i++)
            {
                m_EffectObjs.Add(obj.transform.parent.Find("" + i).gameObject);
                m_EffectObjs[i].SetActive(false);
            }
        });

        // Hides the extra-reward heading when no extra cell was shown.
        if (rewardIndex == 0)
        {
            m_uiLabelTag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a tip with the pressed cell's recorded id and count, except while that cell is still
    /// covered. Ids strictly between 10000 and 20000 use ShowSignInHeroTips instead. Releasing the
    /// press hides all tips.
    /// </summary>
    void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            GameObject iconObj = m_ItemObjs[i].transform.Find("icon").gameObject;
            if (go == iconObj && state)
            {
                if (go.transform.parent.Find("pic").gameObject.activeInHierarchy)
                {
                    return;
                }
                if (m_ItemIds[i] > 10000 && m_ItemIds[i] < 20000)
                {
                    UI_PicTips.ShowSignInHeroTips(go, m_ItemIds[i], "", PicTipsBgType.HorizontalBottomLeft,
                            new Vector3(-35, 9, 0));
                }
                else
                {
                    UI_PicTips.ShowSimpleTips(go, m_ItemIds[i], m_ItemNums[i],
                        PicTipsBgType.HorizontalBottomLeft, new Vector3(-35, 9, 0));
                }
                break;
            }
        }
        if (state == false)
        {
            UI_PicTips.OffAllTips();
        }
    }

    /// <summary>
    /// Lists the assets this panel loads, including the header's, so OnDestroy can release the same
    /// list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("Entrust/UI_EntrustReward");
        list.AddRange(UI_Taitou.GetResName());
        return list;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_EntrustReward>();
        UICommon.ReleaseAssetFromDict(GetResName());

        // Returns to the entrust screen. When the player's level is above UI_Entrust.m_PlayerLv,
        // the level-up panel shows first and the return runs in its callback; otherwise the return
        // runs at once. In both paths the limit hint appears once and its flag is cleared.
        if (m_IsEntustl)
        {
            UIManager.DestroyEntrustHeroList();
            if (UI_Entrust.m_PlayerLv < HeroWrapper.Player.level)
            {
                UIManager.GetHeroLvUp().InitData(UI_Entrust.m_PlayerLv, HeroWrapper.Player.level, HeroLevelUpOpenType.Normal,
                () =>
                {
                    if (UI_Entrust.m_LimitFlag)
                    {
                        UI_Entrust.m_LimitFlag = false;
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustReward", "getEntrust"));
                    }
                    var entrust = UIManager.GetEntrust();
                    entrust.SetUIActive();
                    entrust.InitUI();
                });
            }
            else
            {
                if (UI_Entrust.m_LimitFlag)
                {
                    UI_Entrust.m_LimitFlag = false;
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustReward", "getEntrust"));
                }
                var entrust = UIManager.GetEntrust();
                entrust.SetUIActive();
                entrust.InitUI();
            }
        }
    }
}
