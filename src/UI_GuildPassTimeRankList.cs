/*
 * Shows, for one stage, the first guild to clear it and a ranked list of guilds by clearance time.
 * The static OpenGuildPassTimeRankList requests both lists, loads the window's assets, copies the
 * lists into the instance and calls Init. Init reverses the fastest list, fills the first-clear
 * panel and clones a hidden row template for each ranked guild. An empty list shows its hint
 * object instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_GuildPassTimeRankList : MonoBehaviour
{
	private UILabel							m_LabTitle;
	private GameObject						m_GoItem;
	private GameObject						m_BtnClose;
	private GameObject						m_GoFasterPassInfo;

	/// <summary>
	/// Only element 0 is shown, in the first-clear panel.
	/// </summary>
	private List<NTM_GuildPassInfo> 		m_FirstInfo			=	new List<NTM_GuildPassInfo>();
	/// <summary>
	/// Rows are displayed in the reverse of the order the server sent.
	/// </summary>
	private List<NTM_GuildPassInfo>			m_Fastestlist		=	new List<NTM_GuildPassInfo>();

	private int								m_StageID;
	private Transform						m_TranItemPos;

	public static List<string> GetResName(){
		List<string> resName = new List<string>(){
			"Union/UI_GuildPassTimeRankList",
		};
		return resName;
	}
	
    private void Awake()
    {
		UIManager.GrayShadeBg(-1, gameObject);
        UICommon.ScreenAutoFit(gameObject);
		
		m_LabTitle						=		transform.Find("miwuzaoze").GetComponent<UILabel>();
		m_GoItem						=		transform.Find("items/ScrollView/item").gameObject;
		m_GoItem.SetActive(false);
		transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		
		m_BtnClose						=		transform.Find("back").gameObject;
		UIEventListener.Get( m_BtnClose ).onClick	= 	delegate(GameObject _btn){
			returnback();
		};
		m_GoFasterPassInfo				=		transform.Find("shouci").gameObject;

		// Its vertical distance from the template sets the row spacing.
		m_TranItemPos					=		transform.Find("items/ScrollView/pos");
        UICommon.SetGameObjToCurtain(gameObject);
    }

    private void returnback()
	{
		UIManager.DestroyGuildPassTimeRankList();
	}
	private void Start()
	{
		transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
	}

	public static void OpenGuildPassTimeRankList( int stageID)
	{
		HttpCmd cmd = HttpCmd.CmdGetGuildPassRankList( stageID );
		
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{			
			Debug.Log("GetGuildPassList: " + strJson);
			if(HttpResult.Success == ret)
			{
				PELVATIA_GuildPassRankList result = GameJson.ToObject<PELVATIA_GuildPassRankList>(strJson);
				if(result.rt == (int)HttpResult.Success)
				{
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildPassTimeRankList.GetResName(), delegate()
					{
						UI_GuildPassTimeRankList	UserInfoLog	= UIManager.GetGuildPassTimeRankList();
						// The arrays are copied into new lists, so Init's in-place Reverse leaves
						// the result arrays untouched.
						UserInfoLog.m_FirstInfo				= new List<NTM_GuildPassInfo>(result.first);
						UserInfoLog.m_Fastestlist			= new List<NTM_GuildPassInfo>(result.fastest);
						UserInfoLog.Init(stageID);
					}));
				}
			}
		}));
	}
    
    public void Init( int stageid )
	{
		m_StageID 					=	stageid;
		// The title comes from the dungeon for stageID / 100 using integer division, so stage 1203
		// uses dungeon 12.
		m_LabTitle.text				=	StageWrapper.FindDungeon(m_StageID / 100).Name;
		// Reversed once per Init, so the server's last element is ranked 1.
		m_Fastestlist.Reverse();
		SetFirstInfo();
		if(m_Fastestlist.Count<=0)
		{
			transform.Find("herotips" ).gameObject.SetActive(true);
		}
		else
		{
			transform.Find("herotips" ).gameObject.SetActive(false);
		}

		for(int i=0; i<m_Fastestlist.Count; i++)
		{
			GameObject obj   					= UnityEngine.Object.Instantiate( m_GoItem );
			obj.transform.parent				= m_GoItem.transform.parent;
			obj.name							= i.ToString();
			obj.transform.localScale			= new Vector3(1,1,1);
			// Each row steps down by the distance from the template to the marker. With the
			// template at y 0 and the marker at -60, row index 2 sits at 0 - 60*2 = -120.
			obj.transform.localPosition			= new Vector3(m_GoItem.transform.localPosition.x ,m_GoItem.transform.localPosition.y -(m_GoItem.transform.localPosition.y-m_TranItemPos.localPosition.y)*i  ,0);
			obj.gameObject.SetActive(true);
			SetItemInfo(obj,i+1,m_Fastestlist[i]);
		}
	}

	private void SetItemInfo(GameObject go,int index , NTM_GuildPassInfo info)
	{
		UILabel guildName							= 	go.transform.Find("gonghuiming").GetComponent<UILabel>();
		UILabel rankNum								=	go.transform.Find("mingci_shuzi").GetComponent<UILabel>();
		UISprite guildIcon							=	go.transform.Find("gonggui_icon").GetComponent<UISprite>();
		UILabel passTime							=	go.transform.Find("tongguanshijian_shuzi").GetComponent<UILabel>();
		UILabel presidentName						=	go.transform.Find("huizhangmingzi").GetComponent<UILabel>();

		guildName.text								= 	info.guild_name;
		rankNum.text								=	index.ToString();
        NGuiHelper.SetGuildIcon(guildIcon.gameObject, info.guild_icon);
		// clearance_time is multiplied by 1000 before formatting, so 75 is passed as 75000.
		passTime.text								=	GlobalTools.FormatTime3(info.clearance_time*1000);
		presidentName.text							=	info.president_name;

		// Ranks 1, 2 and 3 each show exactly one of the jin, yin or tong markers. Lower ranks hide
		// all three.
		switch(index)
		{
		case 1:
			go.transform.Find("jin").gameObject.SetActive(true);
			go.transform.Find("yin").gameObject.SetActive(false);
			go.transform.Find("tong").gameObject.SetActive(false);
			break;
		case 2:
			go.transform.Find("jin").gameObject.SetActive(false);
			go.transform.Find("yin").gameObject.SetActive(true);
			go.transform.Find("tong").gameObject.SetActive(false);
			break;
		case 3:
			go.transform.Find("jin").gameObject.SetActive(false);
			go.transform.Find("yin").gameObject.SetActive(false);
			go.transform.Find("tong").gameObject.SetActive(true);
			break;
		default:
			go.transform.Find("jin").gameObject.SetActive(false);
			go.transform.Find("yin").gameObject.SetActive(false);
			go.transform.Find("tong").gameObject.SetActive(false);
			break;
		}
	}

	private void SetFirstInfo()
	{
		if( m_FirstInfo.Count > 0 )
		{
			m_GoFasterPassInfo.SetActive(true);
			transform.Find("herotips1" ).gameObject.SetActive(false);

			UISprite guildIcon							=	m_GoFasterPassInfo.transform.Find("gonggui_icon").GetComponent<UISprite>();
            NGuiHelper.SetGuildIcon(guildIcon.gameObject, m_FirstInfo[0].guild_icon);
			m_GoFasterPassInfo.transform.Find("gonghuiming").GetComponent<UILabel>().text = 	m_FirstInfo[0].guild_name;
			m_GoFasterPassInfo.transform.Find("huizhangmingzi").GetComponent<UILabel>().text = 	GameData.GetLocalText("UI_GuildPassTimeRankList","president") + m_FirstInfo[0].president_name;
			// The first-clear panel formats kill_time with GetDate, while ranked rows format
			// clearance_time with FormatTime3.
			m_GoFasterPassInfo.transform.Find("tongguanshijian_shuzi").GetComponent<UILabel>().text = GlobalTools.GetDate(m_FirstInfo[0].kill_time); 
		}
		else
		{
			m_GoFasterPassInfo.SetActive(false);
			transform.Find("herotips1" ).gameObject.SetActive(true);
		}
	}

	private void Update()
	{
		UIManager.SetEscapeCallback<UI_GuildDamageRankList>(delegate() { returnback(); });
	}
	
}
