/*
 * Shows the bonus tag of the current world boss and a grid of every hero in the handbook list for
 * that tag, marking which ones the player owns. Init looks up the boss table row by the boss
 * info's OpenWeek and fills the tag panel and grid through objects cached in Awake, so it must run
 * after Awake. The green button loads the world boss formation resources, opens that formation
 * screen, then closes this panel. Back and escape just close it.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_WorldBossBless : MonoBehaviour
{
	private GameObject m_BtnBack;
	private GameObject m_BtnChange;
	private GameObject m_ObjItem;
	private UISprite m_SprIcon;
	private UILabel m_LabelName;
	private UILabel m_LabelDesc;

	private UIScrollView m_ScrollView;

	private List<GameObject> m_ItemList = new List<GameObject>();
	
	public static List<string> GetResName()
	{
		List<string> list = new List<string> ();
		list.Add ("WorldBoss/UI_WorldBossBless");
		return list;
	}
	
	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_WorldBossBless>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit (gameObject, true);
		UIManager.GrayShade (-1, gameObject,0.7f);
		m_BtnBack = transform.Find ("back").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;
		m_BtnChange = transform.Find ("anniulv").gameObject;
		UIEventListener.Get (m_BtnChange).onClick = BtnClick;

		m_SprIcon = transform.Find ("shuxing/tupian").GetComponent<UISprite> ();
		m_LabelName = transform.Find ("shuxing/mingzi_lbl").GetComponent<UILabel> ();
		m_LabelDesc = transform.Find ("shuxing/tip_lbl").GetComponent<UILabel> ();


		m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		
		m_ObjItem = transform.Find ("items/ScrollView/touxiang").gameObject;
		m_ObjItem.SetActive (false);

	}

	// Use this for initialization
	private void Start()
	{
		UIManager.SetDepth (m_ScrollView.gameObject);
	}
	
	public void Init(NTM_WorldBossInfo bossInfo)
	{
		tbl_WorldBossInfo tbl_boss = GameData.GetWorldBossInfo (bossInfo.OpenWeek);

		m_LabelName.text = tbl_boss.TagName;
		m_LabelDesc.text = tbl_boss.TagDescription;
		NGuiHelper.ChangeIconByTag (m_SprIcon, tbl_boss.Tag);

		List<tbl_HeroInfo> list = HeroWrapper.GetHeroListByHandbookTag (1, tbl_boss.Tag);

		for (int i = 0; i < list.Count; i ++) 
		{
			tbl_HeroInfo tbl = list[i];
			// Six heroes per row: index 7 gives column 1, row 1. That copy is named "1_1" and sits
			// 114 units right of and 114 below the template.
			int c = i % 6;
			int r = i / 6;

			GameObject obj = Instantiate(m_ObjItem);
			obj.name = r.ToString() + "_" + c.ToString();
			obj.SetActive(true);
			obj.transform.parent = m_ObjItem.transform.parent;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = m_ObjItem.transform.localPosition +  new Vector3(114 * c, -114 * r, 0 );

			// 是否有英雄
			NTM_Hero pHero = HeroWrapper.GetHeroByID(tbl.ID);

			GameObject objTag = obj.transform.Find("tag/zhouredian").gameObject;
			objTag.transform.localEulerAngles = new Vector3(0,0,-45);
			// A null hero means the player does not own it. Both tag markers are hidden, and the
			// frame below uses rarity 0 instead of the hero's own Rare.
			if( pHero == null )
			{
				objTag.SetActive( false );
				obj.transform.Find("tag/new_icon").gameObject.SetActive(false);
			}
			
			UISprite spr_head = obj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByLookID(spr_head, tbl.LookID);
			
			UISprite spr_kuang = obj.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>();
			if(pHero == null)
			{
				NGuiHelper.ChangeSmallFrameByID(spr_kuang, tbl.ID,0);
			}else{
				NGuiHelper.ChangeSmallFrameByID(spr_kuang, tbl.ID,pHero.Rare);
			}


			UISprite spr_icon = obj.transform.Find("zhiyetubiao").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByClass(spr_icon, tbl.Class);
		}

	}
	
	//----------------------------------------------------------------------
	private void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			returnBack();
		}
		else if (obj == m_BtnChange) 
		{
			List<string> listRes = UI_Formation_AttackWorldBoss.GetResName ();

			// Loading runs as a coroutine on this panel. Only once the resources are in does the
			// callback set the combo-skill source to WorldBoss, show the formation with its own
			// setup callback, and then close this panel.
			StartCoroutine (UICommon.LoadUIRes (listRes, () => {
				UI_Formation_AttackWorldBoss m_Formation = UIManager.GetFormation_AttackWorldBoss();
				UI_SkipComboSkill.s_FromType = FromType.WorldBoss;
				m_Formation.ShowFormation(() => {
					m_Formation.SetFormation();
					m_Formation.SetScrollViewDepth();
				});
				returnBack();
			})); 

		}
	}

	//----------------------------------------------------------------------
	private void returnBack()
	{
		// Both close paths only destroy the panel through UIManager. OnDestroy then removes it
		// from UIManager's dictionary and releases its resources.
		UIManager.DestroyWorldBossBless();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UIManager.SetEscapeCallback<UI_WorldBossBless> (() => {
			returnBack();
		});
	}
}
