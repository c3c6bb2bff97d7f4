/*
 * A Unity panel that shows one badge's icon, name, level, cost, a before/after level row, a
 * property row and a two-layer experience bar. Awake caches child widgets and clones some of them:
 * a second row beneath the first, a translucent bar on top of the experience bar, and three copies
 * of the level-up sprite. InitData loads m_CurBadge and m_CurBadgeInfo, which the experience
 * setters read, so it must run before them. setLevel stores the two levels that setExpBar and
 * setCueExpLabel check against GameConfig.maxBadgeLv. setExpItemsFadeInAndOut starts an endless
 * action that switches between two previews.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BadgeImprovedLeft : MonoBehaviour
{

	private UILabel m_BadgeLevel;
	private UILabel m_BadgeCost;
	private UILabel m_BadgeExp;
	private UILabel m_BadgeExpAdd;
	
	private GameObject m_uiLabel;
	private GameObject m_uiLabel2;
	
	private UISprite m_uiLevelUp1;
	private GameObject m_uiLevelUp2;
	private GameObject m_uiLevelUp3;
	private GameObject m_uiLevelUp4;
	private List<UISprite> m_CircleList;
	private UISprite m_uiExpBar;
	private UISprite m_uiLucencyBar;
	
	/// <summary>
	/// Multiplier used by setBadgeCost. Nothing shown changes it, so the cost equals AddExp
	/// floored: AddExp 37 shows "37".
	/// </summary>
	private float m_CostIndex = 1;
	
	private NTM_Badge m_CurBadge;
	private tbl_BadgeInfo m_CurBadgeInfo;
		
	/// <summary>
	/// Counter read by the looping callback in setExpItemsFadeInAndOut. Even values show the first
	/// preview and odd values show the second. Nothing shown resets it, so which preview a new loop
	/// starts on depends on earlier loops.
	/// </summary>
	private int  _Index;
	
	/// <summary>
	/// Set only by setLevel. If either value is at or above GameConfig.maxBadgeLv, setExpBar draws
	/// full bars and setCueExpLabel shows the max text.
	/// </summary>
	private int m_level1=0;
	private int m_level2=0;
	
	void Awake()
	{
		m_BadgeLevel = transform.Find("duangzhaodengj").GetComponent<UILabel>();
		m_BadgeCost = transform.Find("jinbi/jinbishuzi").GetComponent<UILabel>();
		m_BadgeExp = transform.Find("xuetiao1_wenzi").GetComponent<UILabel>();
		m_BadgeExp.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_BadgeExp.pivot = UIWidget.Pivot.Left;
		m_BadgeExpAdd = transform.Find("xuetiao2_wenzi").GetComponent<UILabel>();
		m_BadgeExpAdd.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_BadgeExpAdd.pivot = UIWidget.Pivot.Right;
		
		m_uiLabel = transform.Find("shuxing/qianghuadengji").gameObject;
		// The clone's y becomes the row's y plus this offset, which equals the "zuobiao" marker's
		// y. The clone therefore sits exactly at the marker, and moving the marker moves the
		// second row.
		float length = transform.Find("shuxing/zuobiao").localPosition.y - m_uiLabel.transform.localPosition.y;
		m_uiLabel2 = GameObject.Instantiate(m_uiLabel) as GameObject;
		m_uiLabel2.transform.parent = m_uiLabel.transform.parent;
		m_uiLabel2.transform.localScale = m_uiLabel.transform.localScale;
		m_uiLabel2.transform.localPosition = m_uiLabel.transform.localPosition + new Vector3(0,length,0);
		m_uiLabel2.name = "AddProperty";
		
		m_uiLevelUp1 = transform.Find("guangxiao").GetComponent<UISprite>();
		m_uiLevelUp1.gameObject.SetActive(false);
		m_uiLevelUp2 = transform.Find("xiaoguo_di").gameObject;
		m_uiLevelUp3 = transform.Find("jingdutiao/xuetiao_bg").gameObject;
		m_uiExpBar = transform.Find("jingdutiao/xuetiao_full").GetComponent<UISprite>();
		m_uiExpBar.pivot = UIWidget.Pivot.Left;
		m_uiLucencyBar = transform.Find("jingdutiao/xuetiao_bantouming").GetComponent<UISprite>();
		m_uiLucencyBar.gameObject.SetActive(false);
		
		// m_uiLucencyBar is reassigned to this clone of the experience bar at the same position.
		// The sprite found earlier stays hidden, and setExpBar only resizes and shows the clone.
		GameObject obj = GameObject.Instantiate(m_uiExpBar.gameObject) as GameObject;
		obj.transform.parent = m_uiExpBar.transform.parent;
		obj.transform.localPosition = m_uiExpBar.transform.localPosition;
		obj.transform.localScale = m_uiExpBar.transform.localScale;
		m_uiLucencyBar = obj.GetComponent<UISprite>();
		
		//设置三个 circle 特效
		UIAtlas atlas = UICommon.GetAssetFromDict("Icons/Equip/CircleAnim").GetComponent<UIAtlas>();
		// The template is sized, given the atlas and hidden before the loop clones it, so all
		// three copies start from these settings.
		m_uiLevelUp1.SetDimensions(150,150);
		m_uiLevelUp1.atlas = atlas;
		m_uiLevelUp1.gameObject.SetActive(false);
		
		m_CircleList = new List<UISprite>();
		for(int i = 0;i< 3;i++)
		{
			m_CircleList.Add((GameObject.Instantiate(m_uiLevelUp1.gameObject) as GameObject).GetComponent<UISprite>());
			m_CircleList[i].transform.parent = m_uiLevelUp1.transform.parent;
			m_CircleList[i].transform.localPosition = m_uiLevelUp1.transform.localPosition;
			m_CircleList[i].transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			// The first copy shares the template's depth, and each later copy is one step higher.
			m_CircleList[i].depth = m_uiLevelUp1.depth + i;
		}
		
	}
	
	void OnDestroy()
	{
	}
	
	//初始化数据
	public void InitData(int BadgeIndex)
	{
		// Loads the badge state and its static info. Every later setter reads m_CurBadgeInfo, so
		// this call comes first.
		m_CurBadge = SkillWrapper.GetBadgeByIndex(BadgeIndex);
		m_CurBadgeInfo = GameData.GetBadgeInfoByID(m_CurBadge.id);
		
		//====================左侧详情=========================
		//设置边框
        UISprite icon = transform.Find("wengzhangtubiao/wenzhang_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(icon, m_CurBadge.id);
		UILabel name = transform.Find("zhuangbeiming").GetComponent<UILabel>();
		setLabelInfo(m_CurBadgeInfo.Rare,name);
		name.overflowMethod = UILabel.Overflow.ResizeFreely;
		name.pivot = UIWidget.Pivot.Left;
		name.text = m_CurBadgeInfo.Name;
        
		m_BadgeLevel.text = "Lv." + m_CurBadge.level;
		m_BadgeLevel.pivot = UIWidget.Pivot.Left;
		m_BadgeCost.text = "0";
	
		UISprite frame = transform.Find("wengzhangtubiao/zhuangbeikuang").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame,m_CurBadgeInfo.Rare);
		
		GameObject Num = transform.Find("zhuangbeiyu_wenzi").gameObject;
		
		UISprite Icon = transform.Find("touxiang/touxiang").GetComponent<UISprite>();
		Icon.transform.localPosition = new Vector3 (0,0,0);
		
		int HeroIndex= SkillWrapper.GetHeroIdByBadgeIndex(BadgeIndex);
		
		// A negative hero index hides the avatar's parent and puts the localized unequipped text
		// in the Num label. Otherwise the avatar is set and the Num text is left unchanged.
		if(HeroIndex < 0)
		{
			Icon.transform.parent.gameObject.SetActive(false);
			Num.GetComponent<UILabel>().text = GameData.GetLocalText("UI_BadgeImprovedLeft","UnEquip");
		}
		else
			NGuiHelper.ChangeTalkIconByID(Icon,HeroIndex,string.Empty);
		
		Font Fonts = ResourceMgr.GetRes<Font>("Fonts/FZHTJW", true);
		// The font is applied only when the resource loads; otherwise the label keeps its current
		// font.
		if(Fonts != null)
		Num.GetComponent<UILabel>().trueTypeFont = Fonts;
		
		//===========中间控制=============================
		//升级， 熟练度起始位置
		setLevel(GameData.GetLocalText("UI_BadgeImprovedLeft","IntensifyLv"),m_CurBadge.level,m_CurBadge.level);
		
		int Exp = GameData.GetBadgeExpByLevelAndRare(m_CurBadge.level,m_CurBadgeInfo.Rare);
		if(m_CurBadge.level >= GameConfig.maxBadgeLv)
		{
			m_BadgeExp.text = GameData.GetLocalText("UI_BadgeImprovedLeft","LevelMax");
		}
		else
		{
			m_BadgeExp.text = m_CurBadge.exp + " / " + Exp;
		}
		m_BadgeExpAdd.gameObject.SetActive(false);
		// Both bars get the same ratio, so the translucent bar lies under the solid one and does
		// not pulse. For example, exp 30 of 120 gives 0.25 and a width of floor(63.75) = 63.
		float expscaler = (float)m_CurBadge.exp / Exp;
		setExpBar(expscaler,expscaler);
	}
	
	
	//升级
	public void setLevel(string name,int level1,int level2)
	{
		// These stored levels drive the max-level checks in setExpBar and setCueExpLabel, so call
		// setLevel before those methods.
		m_level1 = level1;
		m_level2 = level2;
		
		m_uiLabel.SetActive(true);
		UILabel Level = m_uiLabel.transform.Find("qianghuadengji").GetComponent<UILabel>();
		Level.pivot = UIWidget.Pivot.Left;
		Level.text =  name;
		Level = m_uiLabel.transform.Find("qianghuaxiaoguo").GetComponent<UILabel>();
		Level.text =  level1.ToString();
		Level = m_uiLabel.transform.Find("qianghauhou").GetComponent<UILabel>();
		Level.text =  level2.ToString();
		// By this point Level refers to the third label, so only that label is tinted. Equal
		// levels stop any fade actions on both experience labels and use the neutral tint;
		// different levels use green.
		if(level1 == level2)
		{
			iAction.ClearAction(m_BadgeExpAdd.gameObject,false);
			iAction.ClearAction(m_BadgeExp.gameObject,false);
			Level.color = new Color(197.0f/255,184.0f/255,166.0f/255);
		}
		else
			Level.color = new Color(30.0f/255,222.0f/255,0.0f);
	}
	
	//属性增加
	public void setPropertyAdd(string name,string num1,string num2)
	{
		m_uiLabel2.SetActive(true);
		UILabel Level = m_uiLabel2.transform.Find("qianghuadengji").GetComponent<UILabel>();
		Level.pivot = UIWidget.Pivot.Left;
		Level.text =  name;
		Level = m_uiLabel2.transform.Find("qianghuaxiaoguo").GetComponent<UILabel>();
		Level.overflowMethod = UILabel.Overflow.ResizeFreely;
		Level.text =  num1.ToString();
		Level = m_uiLabel2.transform.Find("qianghauhou").GetComponent<UILabel>();
		Level.overflowMethod = UILabel.Overflow.ResizeFreely;
		Level.text =  num2.ToString();
		// C# string == compares by value, so equal text gives the neutral tint.
		if(num1 == num2)
			Level.color = new Color(197.0f/255,184.0f/255,166.0f/255);
		else
			Level.color = new Color(30.0f/255,222.0f/255,0.0f);
	}
	
	//进度条
	public void setExpBar(float scale1,float scale2)
	{
		// At max level a bar is forced full. Otherwise the ratio is only capped at 1, and low or
		// negative ratios are hidden by the threshold below.
		if(m_level1 >= GameConfig.maxBadgeLv)
			scale1 = 1.0f;
		else 
			scale1 = Mathf.Min(scale1,1.0f);
		
		if(m_level2 >= GameConfig.maxBadgeLv)
			scale2 = 1.0f;
		else 
			scale2 = Mathf.Min(scale2,1.0f);
		
		// Width is floor(scale × 255) and height is 19. A ratio of 0.5 gives 127. A ratio of 0.04
		// or less hides the bar instead of drawing a sliver.
		if(scale1 > 0.04f)
		{
			m_uiLucencyBar.gameObject.SetActive(true);
			m_uiLucencyBar.SetDimensions(Mathf.FloorToInt(scale1 * 255),19);
		}
		else
		{
			m_uiLucencyBar.gameObject.SetActive(false);
		}
		
		if(scale2 > 0.04f)
		{
			m_uiExpBar.gameObject.SetActive(true);
			m_uiExpBar.SetDimensions(Mathf.FloorToInt(scale2 * 255),19);
			
		}
		else
		{	
		m_uiExpBar.gameObject.SetActive(false);
		}
		
		// The translucent bar pulses forever only when it extends past the solid bar. Clearing
		// first stops repeated calls from stacking loops.
		if(scale1 > scale2)
		{
			iAction.ClearAction(m_uiLucencyBar.gameObject,false);
			iAction.AddAction(m_uiLucencyBar.gameObject,
				new ActionForever(new ActionSequence(
					new ActionFadeOutNGUI(1.5f,1),
					new ActionFadeInNGUI(1.5f,1,0.0f)
				)));
		}
		else
		{
			iAction.ClearAction(m_uiLucencyBar.gameObject,false);
		}
	}
	
	//战勋数量增加
	public void setBadgeExpAdd(int AddExp,int level)
	{
		// The "+ N" text is updated either way, but it is shown only when N is positive.
		if(AddExp > 0)
			m_BadgeExpAdd.gameObject.SetActive(true);
		else
			m_BadgeExpAdd.gameObject.SetActive(false);
		
		m_BadgeExpAdd.text = "+ " + AddExp;
		
		int Exp = GameData.GetBadgeExpByLevelAndRare(level,m_CurBadgeInfo.Rare);
		// The translucent bar shows the total after adding and the solid bar shows the current
		// total. With exp 50, AddExp 40 and 100 needed, they get 0.9 and 0.5.
		float AfterAddScale = (float)(m_CurBadge.exp + AddExp ) / Exp;
		float CurScale = (float)m_CurBadge.exp / Exp;
		setExpBar(AfterAddScale,CurScale);
	}
	
	//战勋数量增加，
	public void setBadgeExpAdd2(int AddExp,int level)
	{
		// The solid bar is set to zero and the translucent bar to AddExp over the level's
		// requirement, so the pulse runs whenever that ratio is above zero.
		m_BadgeExpAdd.gameObject.SetActive(false);
		
		int Exp = GameData.GetBadgeExpByLevelAndRare(level,m_CurBadgeInfo.Rare);
		float AfterAddScale = (float)AddExp / Exp;
		float CurScale = 0;
		setExpBar(AfterAddScale,CurScale);
	}
	
	//花费
	public void setBadgeCost(int AddExp)
	{
		// The product is floored, so fractional costs round down.
		m_BadgeCost.text = Mathf.FloorToInt(AddExp * m_CostIndex).ToString() ;
	}
	
	public void setExpItemsFadeInAndOut(int ExpAdd1,int ExpAdd2,int level1,int level2)
	{
		ActionCallback cb = new ActionCallback( () => 
                                     {
				// Even ticks preview ExpAdd1 at level1 against the badge's current exp. Odd ticks
				// preview ExpAdd2 at level2, with ExpAdd2 as the shown exp.
				if(_Index % 2 == 0)
				{
					setBadgeExpAdd(ExpAdd1,level1);
					int ExpMax = GameData.GetBadgeExpByLevelAndRare(level1,m_CurBadgeInfo.Rare);
					setCueExpLabel(m_CurBadge.exp,ExpMax);
					m_BadgeLevel.text = "LV." + level1;
				}
				else
				{
					int ExpMax = GameData.GetBadgeExpByLevelAndRare(level2,m_CurBadgeInfo.Rare);
					setBadgeExpAdd2(ExpAdd2,level2);
					setCueExpLabel(ExpAdd2,ExpMax);
					m_BadgeLevel.text = "LV." + level2;
				}
				_Index++;
				
				iAction.ClearAction(m_BadgeExp.gameObject,false);
				iAction.AddAction(m_BadgeExp.gameObject,new ActionFadeInNGUI(0.5f,1.0f,0.0f));
				iAction.AddAction(m_BadgeLevel.gameObject,new ActionFadeInNGUI(0.5f,1.0f,0.0f));
			});
		// The loop runs the callback, fades in the "+" label for 0.5 s, waits 1 s, and repeats.
		// Clearing first keeps only one loop running.
		iAction.ClearAction(m_BadgeExpAdd.gameObject,false);
		iAction.AddAction( m_BadgeExpAdd.gameObject,new ActionForever(new ActionSequence(
				cb,new ActionFadeInNGUI(0.5f,1.0f,0.0f),
					new ActionInterval(1.0f))));
	}
	
	
	public void setExpColorA()
	{
		// Full alpha also undoes any partial fade left on these labels.
		m_BadgeExp.color = new Color(1.0f,1.0f,1.0f,1.0f);
		m_BadgeExpAdd.color = new Color(0.306f,1.0f,0.0f,1.0f);
	}
	
	public void setCueExpLabel(int exp1,int exp2)
	{
		// Shows the max text and hides the "+" label when exp1 exceeds exp2, when exp2 is zero, or
		// when either stored level is at max.
		if(exp1 > exp2 || exp2 == 0 || m_level1 >= GameConfig.maxBadgeLv || m_level2 >= GameConfig.maxBadgeLv)
		{
			m_BadgeExp.text = GameData.GetLocalText("UI_BadgeImprovedLeft","LevelMax");
			m_BadgeExpAdd.gameObject.SetActive(false);
		}else
			m_BadgeExp.text = exp1 +"/" + exp2;
		
		// m_BadgeExp is left-pivoted and the add label is right-pivoted. With widths of 60 and 30,
		// m_BadgeExp moves 95 left of the add label's anchor, which leaves a 5-unit gap between
		// the two.
		float length = m_BadgeExp.drawingDimensions.z - m_BadgeExp.drawingDimensions.x + m_BadgeExpAdd.drawingDimensions.z - m_BadgeExpAdd.drawingDimensions.x;
		m_BadgeExp.transform.localPosition = m_BadgeExpAdd.transform.localPosition - new Vector3(length + 5.0f,0,0);
	}
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	
	
	/// <summary>
	/// Lists the prefab path for this panel; it has one entry.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>( new string[]{
			"CoatOfArm/UI_BadgeImprovedLeft",
	});
	}
	
	
	private void setLabelInfo(int Rare,UILabel label)
	{
		// Rare values 1, 3, 6 and 10 each get their own tint, and any other value gets white.
		switch(Rare)
		{
		case 1:
			label.color = new Color(0.388f,0.96f,0.784f);
			break;
		case 3:
			label.color = new Color(0.306f,0.84f,1.0f);
			break;
		case 6:
			label.color = new Color(0.89f,0.376f,1.0f);
			break;
		case 10:
			label.color = new Color(1.0f,0.604f,0.086f);
			break;
		default:
			label.color = new Color(1.0f,1.0f,1.0f);
			break;
		}
		
	}
}
