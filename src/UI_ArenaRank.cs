/*
 * Shows the arena reward table by rank, together with the reward for the player's own rank. Awake
 * gathers the four rows in the prefab and gives rows two to four a copy of row one's text block.
 * Start sets the scroll view depth and then calls InitData, which reads the reward tiers, clones
 * the fourth row for every tier past the fourth, and fills each row with setLabelInfo. InitData
 * also fills the "kelingjiangli" section for the tier that holds the player's rank. The close
 * button and escape both close the screen through UIManager, and OnDestroy releases the resources
 * named by GetResName.
 */
using System.Collections.Generic;
using UnityEngine;

class RrankReward
{
    public int[] Reward1;               //0代币
    public int[] Reward2;               //钻石1
    public int[] Reward3;               //声望
    public int[] Reward4;               //不知道，看看有没有
    public int PlayerRank;              //名次<=可用

    public int[] TotalrevenueNum;       //商品收益量
    public int[] TotalrevenueID;        //商品收益类型0--有（金币）1--无

    public int Templatecolour;			//模板颜色
}

public class UI_ArenaRank : MonoBehaviour {

    List<GameObject> m_ItemList;
    private GameObject m_uiMyItem;
    private UIScrollView m_uiScrollView;
    private GameObject m_BtnBack;

    
    /// <summary>
    /// The resources this screen loads; OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Arena/UI_ArenaRank",
        };
    }
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ArenaRank>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

  

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject);

        m_ItemList = new List<GameObject>();
                                                                     //用于将名次加入
        m_ItemList.Add(transform.Find("huadongtiao/huadongtiao/ScrollView/item1").gameObject);  
        // The order matters: m_ItemList index 0 to 3 lines up with reward tiers 0 to 3 in
        // InitData.
        m_ItemList.Add(transform.Find("huadongtiao/huadongtiao/ScrollView/item2").gameObject);
        m_ItemList.Add(transform.Find("huadongtiao/huadongtiao/ScrollView/item3").gameObject);
        m_ItemList.Add(transform.Find("huadongtiao/huadongtiao/ScrollView/item4").gameObject);


        GameObject rankObj = m_ItemList[0].transform.Find("wenzi").gameObject;
        UILabel ranklb = rankObj.transform.Find("paiming").GetComponent<UILabel>();
        ranklb.pivot = UIWidget.Pivot.Left;
        ranklb.alignment = NGUIText.Alignment.Left;
        GameObject zuanshiObj = rankObj.transform.Find("reward1/diamond_pic").gameObject;
        GameObject shengwangObj = rankObj.transform.Find("reward3/shengwang_wenzi").gameObject;

        // Rows two to four get a copy of row one's text block 15 units lower, named "wenzi" so
        // that setLabelInfo finds it at the same path in every row.
        for (int i = 1; i < 4; ++i)
        {
            GameObject obj = Instantiate(rankObj) as GameObject;
            obj.transform.parent = m_ItemList[i].transform;
            obj.transform.localScale = rankObj.transform.localScale;
            obj.transform.localPosition = rankObj.transform.localPosition - new Vector3(0, 15.0f, 0);
            obj.name = "wenzi";
        }

        UILabel domyRank = transform.Find("kelingjiangli/wenzi/paiming").GetComponent<UILabel>();
        domyRank.pivot = UIWidget.Pivot.Left;
        domyRank.alignment = NGUIText.Alignment.Left;
        zuanshiObj = transform.Find("kelingjiangli/wenzi/reward1/diamond_pic").gameObject;
        shengwangObj = transform.Find("kelingjiangli/wenzi/reward3/shengwang_wenzi").gameObject;

        m_BtnBack = transform.Find("guanbi").gameObject;
        m_uiScrollView = transform.Find("huadongtiao/huadongtiao/ScrollView").GetComponent<UIScrollView>();
        m_uiScrollView.movement = UIScrollView.Movement.Vertical;

        UIEventListener.Get( m_BtnBack).onClick = BtnClick;

        // The background gets a 732 by 640 collider, so touches on it hit the background.
        transform.Find("shengjiemeishi_bg").gameObject.AddComponent<BoxCollider>().size = new Vector3(732, 640, 1);
        UI_PubsBackground.GetLight(transform.Find("biaoti/guangxiao").gameObject, 0.3f);
    }

    // 读取竞技场奖励
    private void InitData()
    {
        // When Rank is zero or less, myRank stays 999999 and matches only a tier whose range
        // includes that number.
        int myRank = 999999;
        if (PlayerData.PvpTargetList.Rank > 0)
        {
            myRank = PlayerData.PvpTargetList.Rank;
        }

        List<tbl_ArenaReward> rewards = GameData.GetArenaReward();
        for (int i = 0; i < rewards.Count; ++i)
        {
            // Tiers past the fourth get a clone of item4, placed 62 units lower for each extra
            // step: tier index 4 sits 62 below item4 and index 5 sits 124 below. Adding the clone
            // to m_ItemList keeps m_ItemList[i] valid for the call below.
            if(i > 3)
            {
                GameObject uiObj = Instantiate(m_ItemList[3]) as GameObject;
                uiObj.name = "item" + i;
                m_ItemList.Add(uiObj);

                uiObj.transform.parent = m_ItemList[3].transform.parent;
                uiObj.transform.localScale = m_ItemList[3].transform.localScale;
                uiObj.transform.localPosition = m_ItemList[3].transform.localPosition - new Vector3(0.0f, (i - 3) * 62.0f, 0.0f);
            }
            setLabelInfo(m_ItemList[i], rewards[i]);

            // Inclusive range check. Example: rank 7 matches the tier [4, 10]; if several tiers
            // match, the last one fills the section.
            if (myRank >= rewards[i].PlayerRank[0] && myRank <= rewards[i].PlayerRank[1])
            {
                GameObject obj = transform.Find("kelingjiangli").gameObject;
                setLabelInfo(obj, rewards[i],myRank);
            }
        }
    }

    private void setLabel(UILabel label)
    {
        label.pivot = UIWidget.Pivot.Left;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    /// <summary>
    /// Fills one table row, or the own-reward section when curRank is above zero, which switches
    /// the heading to the player's own rank.
    /// </summary>
    private void setLabelInfo(GameObject obj, tbl_ArenaReward Reward,int curRank = 0)
    {
        UILabel label = obj.transform.Find("wenzi/paiming").GetComponent<UILabel>();
        // Heading examples: tier [1, 1] uses "Rank" with 1, tier [3001, 5000] uses "Rank_2" with
        // 3001 only, and tier [4, 10] uses "Rank_3" with 4 and 10.
        if (curRank > 0)
            label.text = string.Format(GameData.GetLocalText("UI_ArenaRank", "Rank_1"), curRank);
        else if(Reward.PlayerRank[0] == Reward.PlayerRank[1])
            label.text = string.Format(GameData.GetLocalText("UI_Arena", "Rank"), Reward.PlayerRank[0]);
        else if(Reward.PlayerRank[0] > 3000)
            label.text = string.Format(GameData.GetLocalText("UI_ArenaRank", "Rank_2"), Reward.PlayerRank[0]);
        else
            label.text = string.Format(GameData.GetLocalText("UI_ArenaRank", "Rank_3"), Reward.PlayerRank[0], Reward.PlayerRank[1]);

        // The first two rewards are filled in every case, so Cointype and Price need at least two
        // entries; the third is filled only when Cointype has more than two, and otherwise reward3
        // is hidden.
        UISprite sprite = obj.transform.Find("wenzi/reward1/diamond_pic").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(sprite, Reward.Cointype[0]);
        UILabel rewardLabel = obj.transform.Find("wenzi/reward1/jinbi_wenzi").GetComponent<UILabel>();
        rewardLabel.alignment = NGUIText.Alignment.Left;
        rewardLabel.text = GameData.FindItemInfo(Reward.Cointype[0]).Name+":";
        UILabel rewardCountLabel = obj.transform.Find("wenzi/reward1/jinbi_wenzi2").GetComponent<UILabel>();
        rewardCountLabel.alignment = NGUIText.Alignment.Left;
        rewardCountLabel.text = Reward.Price[0].ToString();

        sprite = obj.transform.Find("wenzi/reward12/zuanshi").GetComponent<UISprite>();
        sprite.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        NGuiHelper.ChangeIconByID(sprite, Reward.Cointype[1]);
        rewardLabel = obj.transform.Find("wenzi/reward12/zuanshi_wenzi").GetComponent<UILabel>();
        rewardLabel.alignment = NGUIText.Alignment.Left;
        rewardLabel.text = GameData.FindItemInfo(Reward.Cointype[1]).Name+":";
        rewardCountLabel = obj.transform.Find("wenzi/reward12/zuanshi_wenzi2").GetComponent<UILabel>();
        rewardCountLabel.alignment = NGUIText.Alignment.Left;
        rewardCountLabel.text = Reward.Price[1].ToString();
        
        
        if (Reward.Cointype.Length > 2)
        {
            sprite = obj.transform.Find("wenzi/reward3/zhuangbei4_icon").GetComponent<UISprite>();
            sprite.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            NGuiHelper.ChangeIconByID(sprite, Reward.Cointype[2]);
            rewardLabel = obj.transform.Find("wenzi/reward3/shengwan_wenzi").GetComponent<UILabel>();
            rewardLabel.alignment = NGUIText.Alignment.Left;
            rewardLabel.text = GameData.FindItemInfo(Reward.Cointype[2]).Name+":";
            rewardCountLabel = obj.transform.Find("wenzi/reward3/shengwang_wenzi").GetComponent<UILabel>();
            rewardCountLabel.alignment = NGUIText.Alignment.Left;
            rewardCountLabel.text = Reward.Price[2].ToString();
        }
        else
        {
            obj.transform.Find("wenzi/reward3").gameObject.SetActive(false);
        }
    }

    private void returnBack()
    {
        UIManager.DestroyArenaRank();
    }

    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            UnityEngine.Debug.Log("m_BtnBack");
            returnBack();
        }
    }
	/// <summary>
	/// Runs after Awake has built the four base rows that InitData fills and clones.
	/// </summary>
	void Start () 
    {
        UIManager.SetDepth(m_uiScrollView.gameObject);
        InitData();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Registered every frame, so the escape key closes this screen through returnBack.
        UIManager.SetEscapeCallback<UI_ArenaRank>(() => { returnBack(); });
	}
}
