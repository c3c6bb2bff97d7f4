/*
 * Shows a popup of reward items in up to two rows of five, built by cloning a hidden template item
 * under the same parent. Awake reads the template and two marker positions to get column and row
 * spacing, so it must run before InitData or InitDataBigWheel. Those methods store the ID and
 * count lists and clone one item per entry. The big-wheel variant also flags doubled rewards,
 * marks non-positive IDs with a separate badge and plays a shrink-in scale. Pressing an item's
 * background shows a tip for the matching list index, and closing by button or escape destroys the
 * popup, after which OnDestroy frees assets and runs the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_BigWheelTenReward : MonoBehaviour
{
    private GameObject m_BtnGet;

    /// <summary>
    /// Holds each item's pressable background in creation order, and OnPress uses its position here
    /// as the index into m_ItemsIDs and m_ItemNums.
    /// </summary>
    private List<GameObject> m_uiSprIcons = new List<GameObject>();
    private GameObject m_ItemObj;

    private Vector3 m_Pos1; // 物品坐标（1行5个物品为1行）  
    private Vector3 m_Pos2; // 物品坐标（2行5个物品为1行）
    private float m_ItemOffsetX;                    // 物品x间隔距离
    private float m_ItemOffsetY;                    // 物品y间隔距离

    /// <summary>
    /// Read by index in createObj only when m_IsBigWheel is set, so it needs at least as many
    /// entries as the ID list.
    /// </summary>
    private List<bool> m_BigWheelRewardIsDouble = new List<bool>(); //大转盘物品是否翻倍

    private List<int> m_ItemsIDs = new List<int>(); // 物品id
    private List<int> m_ItemNums = new List<int>(); // 物品数量

    private List<GameObject> m_Items = new List<GameObject>();

    private bool m_IsBigWheel;

    private ItemRewardCallBack m_Callback;

    /// <summary>
    /// OnDestroy passes this same list to ReleaseAssetFromDict, so it must name the prefab and the
    /// title widget's resources together.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("Active/UI_BigWheelTenReward");
        list.AddRange(UI_Taitou.GetResName());
        return list;
    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject, true);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);

        m_BtnGet = transform.Find("qianghuabutton/anniulv").gameObject;

        m_ItemObj = transform.Find("items/item").gameObject;
        // The template stays hidden and only serves as the source for clones.
        m_ItemObj.SetActive(false);
        m_Pos1 = transform.Find("items/col_pos").localPosition; //距离第一个位置的坐标距离
        m_Pos2 = transform.Find("items/row_pos").localPosition;
        // Spacing is each marker's offset from the template: with the template at x -200 and
        // col_pos at x -100, columns sit 100 apart.
        m_ItemOffsetX = m_Pos1.x - m_ItemObj.transform.localPosition.x;
        m_ItemOffsetY = m_Pos2.y - m_ItemObj.transform.localPosition.y;

        UI_PubsBackground.GetLight(transform.Find("duandai").gameObject, 0.3f);


        UIEventListener.Get(m_BtnGet).onClick = delegate (GameObject btn)
        {
            returnBack();
        };
    }
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {

    }
    //关闭界面
    private void returnBack()
    {
        UIManager.DestroyBigWheelTenReward();
    }
    // 添加物品
    public void InitData(List<int> itemIDs, List<int> itemNums, string TitleDes, ItemRewardCallBack callback = null)
    {
        // Only this entry point stores a callback, and OnDestroy invokes it when the popup closes.
        m_Callback = callback;
        m_IsBigWheel = false;

        m_ItemsIDs = itemIDs;
        m_ItemNums = itemNums;

        // itemNums is read at the same index as itemIDs, so it needs at least as many entries.
        for (int i = 0; i < m_ItemsIDs.Count; i++)
            createObj(i, m_ItemsIDs[i], m_ItemNums[i]);

        UICommon.SetUILayerCurtain(gameObject);
    }


    public void InitDataBigWheel(List<int> itemIDs, List<int> itemNums, string TitleDes, List<bool> doubleflag)
    {
        m_IsBigWheel = true;
        m_BigWheelRewardIsDouble = doubleflag;

        m_ItemsIDs = itemIDs;
        m_ItemNums = itemNums;

        for (int i = 0; i < m_ItemsIDs.Count; i++)
        {
            GameObject infoItem = createObj(i, m_ItemsIDs[i], m_ItemNums[i]);

            // Each item starts at three times its size and shrinks to normal over 0.3 seconds.
            infoItem.transform.localScale = new Vector3(3, 3, 3);
            iAction.AddAction(infoItem, new ActionScaleTo(0.3f, new Vector3(1, 1f, 1f)));

            m_Items.Add(infoItem);
        }

        UICommon.SetUILayerCurtain(gameObject);
    }


    private void CreateTitle(string des)
    {
        UI_Taitou taitou = UI_Taitou.InitDate(this.gameObject, des, true);
        UICommon.SetLayerWithChild(taitou.gameObject, 8);
    }

    //创建物品
    private GameObject createObj(int index, int itemId, int itemNum)
    {
        //创建物品
        GameObject item = Instantiate(m_ItemObj) as GameObject;
        // Clones share the template's parent, so their local positions are in the same space as
        // the marker positions read in Awake.
        item.transform.parent = m_ItemObj.transform.parent;
        item.transform.localScale = new Vector3(1, 1, 1);
        // 好感信物标志
        item.transform.Find("jlfb_zu").gameObject.SetActive(false);
        // 物品等级标志
        item.transform.Find("tubiao_zu/sb").gameObject.SetActive(false);

        //物品坐标
        if (index / 5 <= 0)
            item.transform.localPosition = new Vector3(index * m_ItemOffsetX + m_ItemObj.transform.localPosition.x, m_ItemObj.transform.localPosition.y, 0);
        else
            item.transform.localPosition = new Vector3(index % 5 * m_ItemOffsetX + m_ItemObj.transform.localPosition.x, m_Pos2.y, 0);

        // Indexes 0 to 4 were placed on the first row at the template's y, and later ones use
        // column index % 5 at m_Pos2.y, so index 7 lands at x = 2 * m_ItemOffsetX + template x.
        item.SetActive(true);

      
        // In big-wheel mode an ID of zero or below shows only the jlfb_zu group and gets no icon,
        // frame, count or press handler.
        if (m_IsBigWheel)
        {
            //大转盘双倍奖励
            if (m_BigWheelRewardIsDouble[index])
                item.transform.Find("tubiao_zu/sb").gameObject.SetActive(true);
            //三等奖物品需要进入奖励房间
            if (itemId <= 0)
                item.transform.Find("jlfb_zu").gameObject.SetActive(true);
            else
            {
                //图标
                UISprite icon = item.transform.Find("tubiao_zu/icon").GetComponent<UISprite>();
                UIEventListener.Get(item.transform.Find("tubiao_zu/di").gameObject).onPress = OnPress;
                NGuiHelper.ChangeIconByID(icon, itemId, string.Empty, false, false);

                //物品品质框(good!)
                UISprite frame = item.transform.Find("tubiao_zu/kuang").GetComponent<UISprite>();
                // IDs strictly between 10000 and 20000 get the rarity-0 frame, and every other ID
                // gets a frame looked up by ID.
                if (itemId > 10000 && itemId < 20000)
                    NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, 0);
                else
                    NGuiHelper.ChangeSmallFrameByID(frame, itemId, -1);

                UILabel itemNumber = item.transform.Find("tubiao_zu/geshu_shuzi").GetComponent<UILabel>();
                itemNumber.text = "X" + itemNum;

                UISprite framebg = item.transform.Find("tubiao_zu/di/Background").GetComponent<UISprite>();
            }
        }
        else
        {
            // Same icon, frame and count setup as the big-wheel branch, but without the double or
            // jlfb_zu badges.
            UISprite icon = item.transform.Find("tubiao_zu/icon").GetComponent<UISprite>();
            UIEventListener.Get(item.transform.Find("tubiao_zu/di").gameObject).onPress = OnPress;
            NGuiHelper.ChangeIconByID(icon, itemId, string.Empty, false, false);

            //物品品质框(good!)
            UISprite frame = item.transform.Find("tubiao_zu/kuang").GetComponent<UISprite>();
            if (itemId > 10000 && itemId < 20000)
                NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, 0);
            else
                NGuiHelper.ChangeSmallFrameByID(frame, itemId, -1);

            UILabel itemNumber = item.transform.Find("tubiao_zu/geshu_shuzi").GetComponent<UILabel>();
            itemNumber.text = "X" + itemNum;

            UISprite framebg = item.transform.Find("tubiao_zu/di/Background").GetComponent<UISprite>();
        }
        // This runs for every item, including ones without an icon, so list positions stay aligned
        // with m_ItemsIDs for OnPress.
        m_uiSprIcons.Add(item.transform.Find("tubiao_zu/di").gameObject);
        return item;
    }

    /// <summary>
    /// On press down it finds the pressed background by list position and shows its tip: if the
    /// background's world x is above zero the tip anchors bottom-right at +35, otherwise
    /// bottom-left at -35.
    /// </summary>
    private void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_uiSprIcons.Count; i++)
        {
            if (go == m_uiSprIcons[i].gameObject && state == true)
            {
                PicTipsBgType picTipsType = PicTipsBgType.HorizontalBottomLeft;
                Vector3 picPos = new Vector3(-35, 0, 0);
                if (m_uiSprIcons[i].transform.Find("Background").position.x > 0.0f)
                {
                    picTipsType = PicTipsBgType.HorizontalBottomRight;
                    picPos = new Vector3(35, 0, 0);
                }
                // IDs between 10000 and 20000 use the hero-style tip without a count, and other
                // IDs show ID and count.
                if (m_ItemsIDs[i] > 10000 && m_ItemsIDs[i] < 20000)
                {
                    UI_PicTips.ShowSignInHeroTips(m_uiSprIcons[i].transform.Find("Background").gameObject, m_ItemsIDs[i], "", picTipsType,picPos);
                }
                else
                    UI_PicTips.ShowSimpleTips(m_uiSprIcons[i].transform.Find("Background").gameObject, m_ItemsIDs[i], m_ItemNums[i], picTipsType, picPos);
            }
        }
        // Any release closes all open tips, whichever item was pressed.
        if (state == false)
        {
            UI_PicTips.OffAllTips();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The escape handler is re-registered every frame, so escape closes the popup the same way
        // as the button.
        UIManager.SetEscapeCallback<UI_BigWheelTenReward>(delegate ()
        {
            returnBack();
        });
    }
    // 销毁的时候释放资源
    void OnDestroy()
    {
        // Unregistering and freeing assets happen before the callback runs.
        UIManager.RemoveDict<UI_BigWheelTenReward>();
        UICommon.ReleaseAssetFromDict(GetResName());

        if (m_Callback != null)
        {
            m_Callback();
        }
    }
}
