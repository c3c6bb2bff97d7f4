/*
 * Shows a scrolling list of combination entries for one hero, each cloned from a hidden template
 * row, with a custom scroll bar moved every frame. OpenUIRelationShip loads the prefab on
 * UIManager's coroutine host and then calls Init. Init fetches the entries, sorts them with
 * SortRelationship and stacks rows using spacings measured in Awake. Type 10 rows show hero icons
 * ordered by sortHeroArr. Other rows show equipment icons, and a single tag header goes before the
 * first of them. createIcon fills each cloned icon slot and lays out its stars.
 */
using UnityEngine;
using System;
using System;using System.Collections;
using System.Collections.Generic;

public class UI_Relationship : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////
	public static List<string> GetResName()
	{
		// OpenUIRelationShip passes this list to UICommon.LoadUIRes, and OnDestroy releases it
		// again.
		List<string> lst = new List<string>();
		lst.Add("Formation/UI_Relationship");
		return lst;
	}
	//////////////////////////////////////////////////////////////////////////
	GameObject m_NoHeroLbl  = null;
	GameObject m_TitleLbl   = null;
	GameObject m_Bar        = null;
	GameObject m_TagObj     = null;
	GameObject m_ItemObj    = null;
	GameObject m_ScrollView = null;
	
	/// <summary>
	/// m_DeltaY1 is the step between rows (pos5 marker minus template row). m_DeltaY2 is the offset
	/// from a tag to the row that follows it (template row minus tag). Awake measures both from the
	/// prefab layout.
	/// </summary>
	float m_DeltaY1;
	float m_DeltaY2;
	/// <summary>
	/// Height of the bar track; together with m_BarOrgPos it bounds the bar in Update.
	/// </summary>
	float m_BarH;
	Vector3 m_BarOrgPos;
	/// <summary>
	/// Scroll view start position, used as the zero point of the scroll offset in Update.
	/// </summary>
	Vector3 m_SVOrgPos;
	
	/// <summary>
	/// Puts Type 10 entries first. Within the same group, entries passing HeroWrapper.CheckCombine
	/// come before those failing it, and then higher Type comes before lower. For example, Types 3
	/// and 5 that both fail the check sort as 5 before 3.
	/// </summary>
	private static int SortRelationship(tbl_FightTeamInfo a, tbl_FightTeamInfo b)
	{
		bool CheckCombineA = HeroWrapper.CheckCombine(a);
		bool CheckCombineB = HeroWrapper.CheckCombine(b);

		if (a.Type != 10 && b.Type == 10) return 1;
		if ((a.Type == 10 && b.Type == 10) || (a.Type != 10 && b.Type != 10))
		{
			if (CheckCombineA == false && CheckCombineB == true) return 1;
			if ((CheckCombineA == true && CheckCombineB == true) || (CheckCombineA == false && CheckCombineB == false))
			{
				if (a.Type < b.Type) return 1;
				if (a.Type == b.Type) return 0;
				else return -1;
			}
			else return -1;
		}
		else return -1;
	}
	//////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		UIManager.GrayShade(-1, this.gameObject, 0.7f);
		UICommon.ScreenAutoFit(this.gameObject);
		
		UIEventListener.Get(transform.Find("duan/guanbi").gameObject).onClick = (_obj) => {returnBack();};
		
		m_NoHeroLbl  = transform.Find("duan/wuzuhe").gameObject;
		m_NoHeroLbl.SetActive(false);
		m_TitleLbl   = transform.Find("duan/biaoti").gameObject;
		m_Bar        = transform.Find("duan/barcom/bar").gameObject;
		// The bar's start position is the top of its travel; Update only moves it downward from
		// here.
		m_BarOrgPos  = m_Bar.transform.localPosition;
		m_BarH       = transform.Find("duan/barcom/bar_bg").GetComponent<UISprite>().height;
		m_TagObj     = transform.Find("items/ScrollView/tag").gameObject;
		// Templates are hidden so only clones show; Instantiate copies that inactive state, so
		// createItemObj and createTagObj activate each clone.
		m_TagObj.SetActive(false);
		m_ItemObj    = transform.Find("items/ScrollView/duan_zu").gameObject;
		m_ItemObj.SetActive(false);
		m_ScrollView = transform.Find("items/ScrollView").gameObject;
		m_ScrollView.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		m_SVOrgPos   = m_ScrollView.transform.localPosition;
		
		m_DeltaY1 = transform.Find("items/ScrollView/pos5").localPosition.y - transform.Find("items/ScrollView/duan_zu").localPosition.y;
		m_DeltaY2 = transform.Find("items/ScrollView/duan_zu").localPosition.y - transform.Find("items/ScrollView/tag").localPosition.y;
		
		UICommon.SetUILayerCurtain(gameObject);
        //旋转遮罩图目前使用的90度倾斜的图片，因此遮罩旋转-45后的结果和红圈重合，旋转使用的圆心ngui无法设置，改用遮罩图
		m_ItemObj.transform.Find("tag/zhouredian").Rotate(0, 0, -45);
	}
	//////////////////////////////////////////////////////////////////////////
	void Start()
	{
		UIManager.SetDepth(m_ScrollView);
	}
	//////////////////////////////////////////////////////////////////////////
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_Relationship>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	//////////////////////////////////////////////////////////////////////////
	void returnBack()
	{
		UIManager.DestroyRelationship();
	}
	//////////////////////////////////////////////////////////////////////////
	void Update()
	{	
		UIManager.SetEscapeCallback<UI_Relationship>( () => { returnBack();} );
		
		// Measures the bounds of every widget under the scroll view. DeltaH is how far the content
		// exceeds the panel height; zero or less hides the whole bar group, because there is
		// nothing to scroll.
		var b = NGUIMath.CalculateRelativeWidgetBounds(m_ScrollView.transform);
        Debug.Log(b.size);

        float DeltaH = b.size.y - m_ScrollView.GetComponent<UIPanel>().height;
		
        Debug.Log(DeltaH);
		
		if (DeltaH <= 0)
		{
			m_Bar.transform.parent.gameObject.SetActive(false);
			return;
		}
		
		// Maps the scroll offset to the bar position. With DeltaH 400, m_BarH 300 and the view
		// moved 200 in y, the bar drops 200/400*300 = 150 below its start.
		float delY = m_ScrollView.transform.localPosition.y - m_SVOrgPos.y;
		float BarY = m_BarOrgPos.y - delY/(DeltaH) * m_BarH;
		
		// Keeps the bar between its start and the point where its bottom meets the track end; with
		// bar height 50 and m_BarH 300, the lowest allowed y is start minus 250.
		if (BarY > m_BarOrgPos.y) BarY =  m_BarOrgPos.y;
		if (BarY < m_BarOrgPos.y - m_BarH + m_Bar.GetComponent<UISprite>().height) 
			BarY = m_BarOrgPos.y - m_BarH + m_Bar.GetComponent<UISprite>().height; 
			
		m_Bar.transform.localPosition = new Vector3(m_BarOrgPos.x, BarY, m_BarOrgPos.z);
		
	}
	//////////////////////////////////////////////////////////////////////////
	public static IEnumerator OpenUIRelationShip(int Hero, bool isActivity = false, bool anim = false, bool isHero = true, int equiptype = -1)
	{
		// Init runs only after the yielded load finishes, and it receives every argument
		// unchanged.
		if(isActivity && HeroWrapper.CheckCombine(Hero, null).Count == 0) //阵容满级时只有张飞有特殊阵法，因此阵容满级且不是张飞时不弹出阵法界面
		{
			
		}
		else
		{
			yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Relationship.GetResName(),
		                             () => { 
		            }, null));
			UI_Relationship ui = UIManager.GetRelationship();
			ui.Init(Hero, isActivity, anim, isHero, equiptype);
		}



	}
	//////////////////////////////////////////////////////////////////////////
	void createIcon(GameObject _iconobj, int id, int rare, int star, int objclass = -1)
	{

		// Icon, background and rarity frame come from id and rare, and the class icon is hidden
		// when objclass is negative.
		NGuiHelper.ChangeIconByID(_iconobj.transform.Find("touxiang/hero_icon").GetComponent<UISprite>(), id);
		NGuiHelper.ChangeIconBackground(_iconobj.transform.Find("touxiang/hero_icon_bg").GetComponent<UISprite>(), id);
		NGuiHelper.ChangeHeroSmallFrameByRare(_iconobj.transform.Find("touxiang/hero_frame").GetComponent<UISprite>(), rare);
		if (objclass < 0) _iconobj.transform.Find("class_icon").gameObject.SetActive(false);
		else NGuiHelper.ChangeIconByClass(_iconobj.transform.Find("class_icon").GetComponent<UISprite>(),objclass);
		_iconobj.transform.Find("star/star_pic").gameObject.SetActive(false);
		
        // Stars are copies of the hidden star_pic spaced DeltaX apart from its position; star 3
        // puts copies at offsets 0, DeltaX and 2*DeltaX, and star 0 draws none.
        float DeltaX = _iconobj.transform.Find("star/star_pos").localPosition.x - _iconobj.transform.Find("star/star_pic").localPosition.x;
		for (int i = 0; i < star; ++i)
		{
			GameObject obj = GameObject.Instantiate(_iconobj.transform.Find("star/star_pic").gameObject);
			obj.transform.parent = _iconobj.transform.Find("star");
			obj.transform.localScale = new Vector3(1,1,1);
		    obj.transform.localPosition = new Vector3(DeltaX, 0, 0) * i + _iconobj.transform.Find("star/star_pic").localPosition;
			obj.SetActive(true);	
		}
	}

	/// <summary>
	/// Builds the display order: heroid first, then entries for which HeroWrapper.GetHeroByID
	/// returns a hero, then the rest, each group in input order. Negative ids and repeats of heroid
	/// are dropped. So [5, -1, 7, 9] with heroid 7, where only 9 is found, gives [7, 9, 5].
	/// </summary>
	List<int> sortHeroArr(int heroid, int[] heroArr)
	{
		List<int> retList = new List<int>();
		retList.Add(heroid);
		List<int> tempList = new List<int>();
		List<int> tempList2 = new List<int>();
		for (int i = 0; i < heroArr.Length; i++)
		{
			if (heroArr[i] < 0 || heroArr[i] == heroid) continue;
			if (HeroWrapper.GetHeroByID(heroArr[i]) == null)
			{
				tempList2.Add(heroArr[i]);
			}
			else
			{
				tempList.Add(heroArr[i]);
			}
		}

		for (int i = 0; i < tempList.Count; ++i)
		{
			retList.Add(tempList[i]);

		}

		for (int i = 0; i < tempList2.Count; ++i)
		{
			retList.Add(tempList2[i]);
			
		}
		return retList;
	}
	//////////////////////////////////////////////////////////////////////////
    void createItemObj(int heroid,tbl_FightTeamInfo info, Vector3 pos, Transform parent, bool anim = false, int animIndex = -1)
	{
		GameObject obj			= GameObject.Instantiate(m_ItemObj);
		obj.transform.parent     = parent;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.localPosition = pos;
		obj.SetActive(true);
		
		bool isHallowTimeCombine = HeroWrapper.CheckCombine(info);

		// When CheckCombine passes and anim is set, the row starts transparent. It fades in over
		// 0.5 s after 0.5 s per animIndex, then its w_bg fades out 0.5 s later. For animIndex 2
		// the fade-in starts at 1.0 s and w_bg fades from 1.5 s. Without anim, w_bg is hidden at
		// once.
		if (isHallowTimeCombine)
		{
		   obj.transform.Find("black_bg").gameObject.SetActive(false);
		   if(!anim) obj.transform.Find("w_bg").gameObject.SetActive(false);
		   else {
		       obj.AddComponent<UIWidget>().alpha = 0;
			   NGuiHelper.AddObjDepth(obj.transform.Find("w_bg").gameObject, 30);
			   iAction.AddAction(obj, new ActionSequence( new ActionBase[] {  new ActionInterval(0.5f * animIndex), new ActionCallback(() => { iAction.AddAction(obj, new ActionFadeInNGUI(0.5f)); }),
			        new ActionInterval(0.5f),new ActionCallback(() => { iAction.AddAction(obj.transform.Find("w_bg").gameObject, new ActionFadeOutNGUI(0.5f,-1)); })} )
			   );
		   }
		}
		else
		{
		    // Rows failing the check hide both w_bg and tag.
		    obj.transform.Find("w_bg").gameObject.SetActive(false);
			obj.transform.Find("tag").gameObject.SetActive(false);
		}
		
		
		
		// ResizeHeight keeps the width and grows the label's height as the description wraps.
		obj.transform.Find("gonghuiming").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
		obj.transform.Find("gonghuiming").GetComponent<UILabel>().text = info.Description;

		
		Transform childobj = obj.transform.Find("touxiang_zu/tx_zu");	
		childobj.gameObject.SetActive(false);
		if (info.Type == 10)
		{
		    obj.transform.Find("touxiang_zu/arrow").gameObject.SetActive(false);
			List<int> relationArr = sortHeroArr(heroid, info.HeroID);
			// jx1 is hidden when fewer than three heroes are listed.
			if (relationArr.Count < 3)
			{
			    obj.transform.Find("touxiang_zu/jx1").gameObject.SetActive(false);
			}
		   float delX = obj.transform.Find("touxiang_zu/tx_pos").localPosition.x - childobj.transform.localPosition.x;
			for (int i = 0; i < relationArr.Count; ++i)
			{
				// This indexes relationArr, which was reordered and filtered, so positions match
				// the icons being placed.
				if (relationArr[i] < 0) continue;
				NTM_Hero hero = HeroWrapper.GetHeroByID(relationArr[i]);
				tbl_HeroInfo heroinfo = HeroWrapper.FindHeroInfo(relationArr[i]);
				// Heroes found by GetHeroByID use their own rarity and star and get the added
				// depth. The others show the id with rarity 0 and the table's InitStar.
				if (hero != null)
				{
					GameObject tempobj		= GameObject.Instantiate(childobj.gameObject);
					tempobj.transform.parent     = childobj.transform.parent;
					tempobj.transform.localScale = new Vector3(1,1,1);
					tempobj.transform.localPosition = new Vector3(delX,0,0) * i + childobj.transform.localPosition;
					tempobj.SetActive(true);	
					createIcon(tempobj,hero.id,hero.Rare,hero.Star, heroinfo.Class);
					NGuiHelper.AddObjDepth(tempobj, 30);
				}
				else
				{
					GameObject tempobj		= GameObject.Instantiate(childobj.gameObject);
					tempobj.transform.parent     = childobj.transform.parent;
					tempobj.transform.localScale = new Vector3(1,1,1);
					tempobj.transform.localPosition = new Vector3(delX,0,0) * i + childobj.transform.localPosition;
					tempobj.SetActive(true);	
					createIcon(tempobj,relationArr[i],0,heroinfo.InitStar,heroinfo.Class);
				}
				
			}
		}
		else 
		{
		    //////////////////////////装备
			obj.transform.Find("touxiang_zu/jx").gameObject.SetActive(false);
			obj.transform.Find("touxiang_zu/jx1").gameObject.SetActive(false);
			// Uses the equipment of type info.Type on info.HeroID[0]. If nothing is equipped, the
			// id comes from that hero's BornEquip entry for the type, and the left icon shows star
			// 0.
			NTM_Equipment equip = EquipWrapper.GetHeroEquipByType(info.HeroID[0], info.Type);
			int equipID = 0;
			int equipStar = 0;
			if (equip == null) {
				equipID = GameData.FindCharacterInfo(info.HeroID[0]).BornEquip[info.Type];
				
			}
			else 
			{
				equipID = equip.id; 
				equipStar = equip.Star;
			}
			tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(equipID);
			
			GameObject tempobj		= GameObject.Instantiate(childobj.gameObject);
			tempobj.transform.parent     = childobj.transform.parent;
			tempobj.transform.localScale = new Vector3(1,1,1);
			tempobj.transform.localPosition = childobj.transform.localPosition;
			createIcon(tempobj,equipID, equipInfo.Rare, equipStar);
			NGuiHelper.AddObjDepth(tempobj, 30);
			tempobj.SetActive(true);	
			
			
			tempobj = GameObject.Instantiate(childobj.gameObject);
			tempobj.transform.parent     = childobj.transform.parent;
			tempobj.transform.localScale = new Vector3(1,1,1);
			// Two icon steps from the first slot put the second equipment icon, drawn with
			// info.Star, in the third column.
			tempobj.transform.localPosition = new Vector3(obj.transform.Find("touxiang_zu/tx_pos").localPosition.x - childobj.transform.localPosition.x,0,0) * 2
			                                  + childobj.transform.localPosition;
			createIcon(tempobj,equipID, equipInfo.Rare, info.Star);
			tempobj.SetActive(true);	
		}
	}
	//////////////////////////////////////////////////////////////////////////
	void createTagObj(Vector3 pos, Transform parent)
	{
		// Clones the tag template as a header carrying the localized EquipRelationShip text.
		GameObject tagobj		 = GameObject.Instantiate(m_TagObj);
		tagobj.transform.parent     = parent;
		tagobj.transform.localScale = new Vector3(1,1,1);
		tagobj.transform.localPosition = pos;
		tagobj.GetComponent<UILabel>().text = GameData.GetLocalText("UI_Relationship","EquipRelationShip");
		tagobj.SetActive(true);
	}
	//////////////////////////////////////////////////////////////////////////
    void Init(int heroID, bool isActivity = false, bool anim = false, bool isHero = true, int equiptype = -1)
	{
		List<tbl_FightTeamInfo> infolist;
		// Activity mode lists the combinations from HeroWrapper.CheckCombine and keeps the prefab
		// title. Otherwise it lists GameData's combinations for the hero under the RelationShip
		// title.
		if (isActivity == true) 
		{
			infolist = HeroWrapper.CheckCombine(heroID);
		}
		else 
		{
			m_TitleLbl.GetComponent<UILabel>().text =GameData.GetLocalText("UI_Relationship","RelationShip");
			infolist = GameData.GetCombinesByHero(heroID);
		}
		// An empty list only shows the no-entry label and builds no rows.
		if (infolist.Count == 0) 
		{
			m_NoHeroLbl.SetActive(true);
			return;
		}
		infolist.Sort(SortRelationship);
		// After sorting, Type 10 entries come first, so infolist[0] being Type 10 means hero rows
		// exist; the template tag is then shown in place as their header.
		if (isHero && infolist[0].Type == 10) 
		{
			m_TagObj.SetActive(true);
		}
		
		
		bool hasEquipRelation = false;
		int index = 0;
		// index counts only rows that are placed. Skipped entries leave no gaps: Type 10 when
		// isHero is false, or any Type other than equiptype when equiptype is non-negative.
		for (int i = 0; i < infolist.Count; ++i)
		{
			if (!isHero && infolist[i].Type == 10) continue;

			if (equiptype >= 0 && infolist[i].Type != equiptype) continue;
			
			Vector3 pos;
			// The first non-10 row adds the equipment tag. With hero rows it goes index *
			// m_DeltaY1 below the template; otherwise it goes at the template tag, and tag y plus
			// m_DeltaY2 equals the template row. With two hero rows, equipment rows sit at
			// 2*m_DeltaY1 + m_DeltaY2, then 3*m_DeltaY1 + m_DeltaY2.
			if (infolist[i].Type != 10 && !hasEquipRelation)
			{
				Vector3 tagpos;
				if (isHero && infolist[0].Type == 10) 
				    tagpos = new Vector3(
						m_TagObj.transform.localPosition.x, m_ItemObj.transform.localPosition.y + m_DeltaY1*index,0);
			    else tagpos = new Vector3(
						       m_TagObj.transform.localPosition.x, m_TagObj.transform.localPosition.y,0);
				createTagObj(tagpos, m_ItemObj.transform.parent);
				
				pos = new Vector3(m_ItemObj.transform.localPosition.x, tagpos.y + m_DeltaY2, 0);
				hasEquipRelation = true;
			}
			else if (hasEquipRelation && isHero && infolist[0].Type == 10)
			{
				pos = m_ItemObj.transform.localPosition + new Vector3(0, m_DeltaY1, 0) * index  + new Vector3(0, m_DeltaY2, 0);
			}
			else
			{
				pos = m_ItemObj.transform.localPosition + new Vector3(0, m_DeltaY1, 0) * index;
			}
			// index is also the animation slot, so rows fade in one after another in the order
			// they were placed.
			createItemObj(heroID, infolist[i], pos, m_ItemObj.transform.parent,anim, index);
			index ++;
		}
	}
	//////////////////////////////////////////////////////////////////////////
}
