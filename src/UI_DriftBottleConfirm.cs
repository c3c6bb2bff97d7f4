/*
 * Shows a confirmation popup for one drift bottle held in PlayerData. The popup shows its
 * description, icon and first reward item. Awake sets up labels, fonts and buttons, then InitData
 * binds the bottle index and the UI_RobGold owner. Confirming destroys the popup and then moves
 * the owner's camera to that bottle. Closing or pressing escape only destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DriftBottleConfirm : MonoBehaviour
{
    UILabel m_Describe;
    UISprite m_BottleIcon;
    /// <summary>
    /// Index into PlayerData.DriftBottle, kept so the confirm button can pass it to
    /// MoveCamToTarget.
    /// </summary>
    int m_Target = -1;
    UI_RobGold m_uiRobGold;

    private long m_BottleTime;
    private bool m_InitFinish = false;
    public UI_DriftBottleConfirm()
    {
    }
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Prefabs/UI/RobGold/UI_DriftBottleConfirm",
        };
    }
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_DriftBottleConfirm>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject, true);
        UIManager.GrayShade(-1, this.gameObject, 0.5f);
        m_Describe = transform.Find("huodejiangli/piaoliuping/shuoming").GetComponent<UILabel>();
        // Height resizing with a top-left pivot lets long descriptions wrap downward.
        m_Describe.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_Describe.alignment = NGUIText.Alignment.Left;
        m_Describe.pivot = UIWidget.Pivot.TopLeft;
        m_BottleIcon = transform.Find("huodejiangli/piaoliuping/jixumaoxian").GetComponent<UISprite>();

        NGuiHelper.NGuiRebindFont(transform.Find("huodejiangli/piaoliuping/shuoming"), "Fonts/FZHTJW");
        NGuiHelper.NGuiRebindFont(transform.Find("huodejiangli/queding_but/qukankan_wenzi"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(transform.Find("huodejiangli/piaoliuping/jiangli"), "Fonts/FZHTJW");
        NGuiHelper.NGuiRebindFont(transform.Find("huodejiangli/piaoliuping/shengmi/shengmi_icon"), "Fonts/FZHTJW");

        NGuiHelper.AddSprBoxCollider(transform.Find("huodejiangli/tupojilui_di"));

        
        UIEventListener.Get(transform.Find("huodejiangli/close").gameObject).onClick = delegate(GameObject obj) 
        {
            returnBack();
        };
        // This handler reads m_uiRobGold and m_Target, so InitData must have run before the button
        // is clicked.
        UIEventListener.Get(transform.Find("huodejiangli/queding_but/queding").gameObject).onClick = delegate(GameObject obj)
        {

            UIManager.DestroyDriftBottleConfirm();
            m_uiRobGold.MoveCamToTarget(m_Target);
        };
        UICommon.SetGameObjToCurtain(this.gameObject);
    }
    void Start()
    {
        
    }
    void returnBack()
    {
        UIManager.DestroyDriftBottleConfirm();
    }
    void Update()
    {
        UIManager.SetEscapeCallback<UI_DriftBottleConfirm>(() =>
        {
            returnBack();
        });
    }
    /// <summary>
    /// The index must be valid for PlayerData.DriftBottle. Only element 0 of the reward ID and
    /// count arrays is shown, so the bottle's table entry needs at least one reward.
    /// </summary>
    public void InitData(int index,UI_RobGold uiRobGold)
    {
        m_Target = index;
        m_uiRobGold = uiRobGold;
        tbl_DriftBottleInfo _info = GameData.GetDriftBottleInfo(PlayerData.DriftBottle[index].id);
        m_Describe.text = _info.Description;
        NGuiHelper.ChangeIconByLookID(m_BottleIcon, _info.LookID);
        tbl_ItemInfo _itemInfo = GameData.FindItemInfo(_info.RewardID[0]);
        NGuiHelper.ChangeIconByLookID(transform.Find("huodejiangli/piaoliuping/item/icon").GetComponent<UISprite>(), _itemInfo.LookID);
        NGuiHelper.ChangeItemSmallFrameByRare(transform.Find("huodejiangli/piaoliuping/item/frame").GetComponent<UISprite>(),_itemInfo.Rare);
        transform.Find("huodejiangli/piaoliuping/item/num").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
        transform.Find("huodejiangli/piaoliuping/item/num").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        transform.Find("huodejiangli/piaoliuping/item/num").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        // Right pivot and alignment keep the count, e.g. "x3", anchored to the item's right edge.
        transform.Find("huodejiangli/piaoliuping/item/num").GetComponent<UILabel>().text = "x" + _info.RewardNum[0].ToString();
        transform.Find("huodejiangli/piaoliuping/item/mingzi").GetComponent<UILabel>().text = _itemInfo.Name;
    }
}
