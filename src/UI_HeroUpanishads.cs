/*
 * Builds a vertical scroll list of a hero's Upanishads entries. Each row shows a name, up to two
 * rewards, badge icons and a status. InitData must follow Awake: it loads the hero and the
 * entries, sorts them with SortUpanishads, and copies one row per entry from the hidden item
 * template. Status comes from PlayerData flags under key 123 (hasUpanishads) and key 124
 * (isGetReward). The claim button sends an HTTP request; on success it applies the item change,
 * shows a reward dialog, sets the 124 flag and rebuilds the rows.
 */
using UnityEngine;
using System.Collections.Generic;

// 英雄印度奥义面板

public class UI_HeroUpanishads : MonoBehaviour
{
    private GameObject				m_BtnBack;			// 返回按钮

    private GameObject				m_ObjItem;
	private NTM_Hero                m_CurHero;
	private List<GameObject>		m_ObjItemList = new List<GameObject>();
    private List<tbl_BadgeUpanishadsInfo> m_UpanishadsList = new List<tbl_BadgeUpanishadsInfo>();

	private UIScrollView			m_scrollView;

    //---------------------------------------------------------------------------------
    // 图集资源路径列表
    public static List<string> GetResName()
    {
        return new List<string>() { "Badge/UI_HeroUpanishads" };
    }

    /// 销毁时释放资源
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_HeroUpanishads>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// 抛出时初始化数据
    void Awake()
    {
		UICommon.ScreenAutoFit(this.gameObject);

		UIManager.GrayShade(-1, this.gameObject, 0.7f);

        m_BtnBack = transform.Find("bg/guanbi").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;

		m_scrollView = transform.Find("huadongtiao/ScrollView").GetComponent<UIScrollView>();
		m_scrollView.movement = UIScrollView.Movement.Vertical;

		m_ObjItem = transform.Find("huadongtiao/ScrollView/item").gameObject;
		// The template row stays hidden; the visible rows are copies made in
		// CreateUpanishadsObjList.
		m_ObjItem.SetActive(false);
    }
	public void InitData(int HeroID)
	{
		m_CurHero = HeroWrapper.GetHeroByID(HeroID);
		// 印度奥义
        m_UpanishadsList = SkillWrapper.GetHeroUpanishadsList(HeroID);
        m_UpanishadsList.Sort(SortUpanishads);
		CreateUpanishadsObjList();
	}
	/// <summary>
	/// 显示印度奥义(增幅BUFF)
	/// </summary>
	private void CreateUpanishadsObjList()
	{
		// Old rows are destroyed first so that a rebuild after a claim leaves no duplicates.
		for(int i=0; i<m_ObjItemList.Count; i++)
		{
			Destroy(m_ObjItemList[i]);
		}
		m_ObjItemList.Clear();

		// Row spacing is the vertical gap from the template to the pos1 marker. Example: template
		// y 0 and pos1 y -100 give a gap of -100, so row 2 sits at y -200.
		float dis = (transform.Find("huadongtiao/ScrollView/pos1").localPosition.y - m_ObjItem.transform.localPosition.y);
		for (int i=0; i<m_UpanishadsList.Count; i++)
		{
			GameObject obj = NGuiHelper.CopyObj(m_ObjItem, m_UpanishadsList[i].UpanishadsID.ToString());
			obj.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(0, dis * i, 0);
			obj.SetActive(true);
			SetObjInfo(obj,m_UpanishadsList[i]);
			m_ObjItemList.Add(obj);
		}
	}
	/// <summary>
	/// True only when the 123 flag is set and the 124 flag is not. SetObjInfo uses the same test to
	/// decide whether to show the claim button.
	/// </summary>
	public static bool IsCanGetReward(int heroid,int Upanishadid)
	{
		NTM_Hero hero = HeroWrapper.GetHeroByID(heroid);
		bool hasUpanishads = PlayerData.GetFlagByKeyAndId(123,Upanishadid);
		bool isGetReward = PlayerData.GetFlagByKeyAndId(124,Upanishadid);
		if(hasUpanishads && !isGetReward)
		{
			return true;
		}
		return false;
	}
	private void SetObjInfo(GameObject obj, tbl_BadgeUpanishadsInfo info)
	{
		obj.transform.Find("zhezhao").gameObject.SetActive(false);
		GameObject isActive = obj.transform.Find("yijihuo").gameObject;
		GameObject levelUpBtn = obj.transform.Find("jainglianniu").gameObject;
		isActive.SetActive(false);
		levelUpBtn.SetActive(false);

        // These lists gather the rewards shown on this row, and the click handler below captures
        // them for the reward dialog.
        List<int> ItemList = new List<int>();
        List<int> ItemNumList = new List<int>();
		int id = info.UpanishadsID;
		UILabel label = obj.transform.Find("sysw").GetComponent<UILabel>();
		label.text = info.UpanishadsName;
		bool hasUpanishads = PlayerData.GetFlagByKeyAndId(123,info.UpanishadsID);
		bool isGetReward = PlayerData.GetFlagByKeyAndId(124,info.UpanishadsID);

		UISprite spr = obj.transform.Find("jiangli/gold").GetComponent<UISprite>();
		UILabel cost = obj.transform.Find("jiangli/cost").GetComponent<UILabel>();
		// Slot 0 is always shown and slot 1 only when its ID is positive, so RewardID and
		// RewardNum need at least two elements each.
		NGuiHelper.ChangeIconByID(spr, info.RewardID[0]);
        cost.text = info.RewardNum[0].ToString();
        ItemList.Add(info.RewardID[0]);
        ItemNumList.Add(info.RewardNum[0]);
        UISprite spr1 = obj.transform.Find("jiangli/gold1").GetComponent<UISprite>();
        UILabel cost1 = obj.transform.Find("jiangli/cost1").GetComponent<UILabel>();
        if (info.RewardID[1] > 0)
        {
            spr1.gameObject.SetActive(true);
            cost1.gameObject.SetActive(true);
            NGuiHelper.ChangeIconByID(spr1, info.RewardID[1]);
            cost1.text = info.RewardNum[1].ToString();
            ItemList.Add(info.RewardID[1]);
            ItemNumList.Add(info.RewardNum[1]);
        }
        else
        {
            spr1.gameObject.SetActive(false);
            cost1.gameObject.SetActive(false);
        }

		int heroBadgeIndex = CheckIsUpanishadsActive(info,m_CurHero);
        List<int> lookIDs = SkillWrapper.GetUpanishadsBadgeLookIDs(info,hasUpanishads);

		// 是否激活
		if(!hasUpanishads)
		{
			// Without the 123 flag the zhezhao mask covers the row. With it, jainglianniu shows
			// until the 124 flag is set, and yijihuo shows after that.
			obj.transform.Find("zhezhao").gameObject.SetActive(true);
		}
		else
		{
			if(!isGetReward)
			{
				levelUpBtn.SetActive(true);
			}
			else
			{
				isActive.SetActive(true);
			}
		}

		GameObject badget = obj.transform.Find("wenzhangtubiao/wztb").gameObject;
		badget.SetActive(false);
		// One badge copy is made per look ID, spaced horizontally by the gap from the wztb
		// template to pos2.
		float dis = (obj.transform.Find("wenzhangtubiao/pos2").localPosition.x - badget.transform.localPosition.x);
		for (int i=0; i<lookIDs.Count; i++)
		{
			GameObject copy = NGuiHelper.CopyObj(badget, "badge"+i);
			copy.transform.localPosition = badget.transform.localPosition + new Vector3(i*dis, 0, 0);
			copy.SetActive(true);
			UISprite badgeSpr = copy.GetComponent<UISprite>();
			NGuiHelper.ChangeIconByLookID(badgeSpr, lookIDs[i]);
		}
		// The handler captures this row's id and reward lists. Items change only when the request
		// succeeds and json.rt equals Success; otherwise the row stays as it was.
		UIEventListener.Get(levelUpBtn.transform.Find("jiangli_btn").gameObject).onClick = delegate(GameObject btn)
		{
			HttpCmd cmd = HttpCmd.CmdGetUpanishadsReward(id);
			StartCoroutine(HttpBase.SendMsg(cmd,delegate(HttpResult ret, string strJson)
			{
				Debug.Log("UpanishadsReward: "+strJson);
				if(ret == HttpResult.Success)
				{
					PELVATIA_EquipBadge json = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
					if (json.rt == (int)HttpResult.Success)
					{
						PlayerData.UpdateItemChange(json.ItemChange,strJson);
						
						UI_ConfirmDialog.RewardDialog(ItemList,ItemNumList, GameData.GetLocalText("UI_BackpackList","GetAward"));
                        // The flag is set locally before the rebuild so that the row shows
                        // yijihuo. The list is not re-sorted, so the row keeps its place.
                        PlayerData.SetFlagByKeyAndId(124,id);
                        CreateUpanishadsObjList();
					}
					else
					{
						Debug.Log(json.err);
					}
				}
			}));
		};
	}
    /// <summary>
    /// Orders claimable entries first, then claimed ones, then inactive ones; ties go by
    /// UpanishadsID.
    /// </summary>
    private int SortUpanishads(tbl_BadgeUpanishadsInfo info1, tbl_BadgeUpanishadsInfo info2)
    {
        bool hasUpanishads1 = PlayerData.GetFlagByKeyAndId(123, info1.UpanishadsID);
        bool isGetReward1 = PlayerData.GetFlagByKeyAndId(124, info1.UpanishadsID);

        bool hasUpanishads2 = PlayerData.GetFlagByKeyAndId(123, info2.UpanishadsID);
        bool isGetReward2 = PlayerData.GetFlagByKeyAndId(124, info2.UpanishadsID);

        // Example: ID 5 with both flags ranks 1 and ID 3 with only flag 123 ranks 0, so 3 sorts
        // before 5. Equal ranks fall back to the ID.
        int rank1 = hasUpanishads1 ? (isGetReward1 ? 1 : 0) : 2;
        int rank2 = hasUpanishads2 ? (isGetReward2 ? 1 : 0) : 2;
        if (rank1 != rank2)
        {
            return rank1.CompareTo(rank2);
        }

        return info1.UpanishadsID.CompareTo(info2.UpanishadsID);
    }
	private int CheckIsUpanishadsActive(tbl_BadgeUpanishadsInfo info, NTM_Hero hero)
	{
        // Scans badge sets from index 1, skipping 0, and returns the first set whose badges match
        // info.BadgeType position by position. A null badge or a negative BadgeType ends that
        // set's check early and still counts as a match. Returns -1 when no set matches.
        for (int i = 1; i < hero.Badge.Length; i++)
		{
			if(hero.Badge[i] != null)
			{
				bool flag = true;
                for (int j = 0; j < hero.Badge[i].Length; j++)
				{
					NTM_Badge badge = SkillWrapper.GetBadgeByIndex(hero.Badge[i][j]);
					if (badge == null)
					{
						break;
					}
					tbl_BadgeInfo badgeInfo = GameData.FindBadgeInfo(badge.id);
					if (info.BadgeType[j]  < 0)
					{
						break;
					}
					if (badgeInfo.Type != info.BadgeType[j])
					{
						flag = false;
						break;
					}
				}
				if(flag)
				{
					return i;
				}
			}
		}
		return -1;
	}
	/// 设置层级
	void Start ()
	{
		// Runs after Awake, so m_scrollView is already found.
		UIManager.SetDepth(m_scrollView.gameObject);
	}

	/// 按钮点击事件
    void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
			Debug.Log("m_BtnBack");
			returnBack();
        }
    }

	void returnBack()
	{
		UIManager.DestroyHeroUpanishads();
	}

	/// 逐帧更新，主要用来检测手机返回键
	void Update()
	{
		// Re-registers the escape callback every frame while the panel is active.
		UIManager.SetEscapeCallback<UI_HeroUpanishads>(delegate()
		{
			returnBack();
		});		
	}
}
