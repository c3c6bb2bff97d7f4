/*
 * Runs the daily sign-in window: a grid of per-day rewards, today's reward, a featured hero model
 * and a cumulative sign-in gift block. Awake finds and styles the widgets and wires every button
 * to BtnClick. InitDate, given a PELVATIA_SigninAward, clones one grid cell per day, and Start
 * then builds the gift block and the hero model. Signin, Resignin and TotalSignAward send HTTP
 * requests and, on success, update the local state and the widgets in place. The static
 * m_SigninAward, m_FlagMap and s_TotalSignTimes hold state shared with the static red-dot queries,
 * which work without an open window.
 */
using UnityEngine;
using System.Collections.Generic;
using Math = System.Math;

public class UI_DailyReward : MonoBehaviour
{
	/// <summary>
	/// Bit i of DoubleFlag decoded per day: true means day i (0-based index into the filtered award
	/// list) needs nothing more. GetFlags rebuilds it, and Signin and Resignin set entries locally
	/// after a successful request.
	/// </summary>
	public static Dictionary<int,bool> m_FlagMap = new Dictionary<int, bool>();
	/// <summary>
	/// Cumulative sign-in count compared against the current gift tier's Days; a successful Signin
	/// adds one.
	/// </summary>
	public static int s_TotalSignTimes;

	/// <summary>
	/// The same list is loaded before the window opens and released in OnDestroy, so a path added
	/// here is covered by both.
	/// </summary>
	public static List<string> GetResName()
	{
		return new List<string>(){"MainUI/UI_DailyReward", UICommon.Get3DSmallCardResPath()};
	}
	
	//界面销毁
	void OnDestroy()
	{
		// Turns the town lights back on; InitDate turned them off.
		Town_Manager.SceneCtrl.TownLightActive(true);
		UIManager.RemoveDict<UI_DailyReward>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	/// <summary>
	/// Cleared when a Signin or Resignin request starts and set again inside its callbacks; while
	/// false, further taps do nothing.
	/// </summary>
	private bool m_ClickFlag = true;
	/// <summary>
	/// -1000 means no grid press is being tracked. A larger value is the scroll view's y at press
	/// time, which Update uses to fire or cancel the delayed tip.
	/// </summary>
	private float m_ScrollviewPosY = -1000;
	/// <summary>
	/// Finds and styles fixed widgets and routes every button's click to BtnClick. It hides the
	/// jiangli_zu template, which InitDate clones once per day.
	/// </summary>
	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShade(-1,gameObject,0.7f);
		transform.Find("haohuaqiandao").gameObject.SetActive(false);
		m_Scrollview = transform.Find("meiriqiandao/mail_list/ScrollView").gameObject;
		m_Scrollview.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		m_ItemReward = transform.Find("meiriqiandao/mail_list/ScrollView/jiangli_zu").gameObject;
		// Styling the template's VIP label here means every clone made in InitDate inherits it.
		UILabel vip = m_ItemReward.transform.Find("biaoqian/VIP_shuzi").GetComponent<UILabel>();
		vip.overflowMethod = UILabel.Overflow.ResizeFreely;
		vip.color = Color.white;
		vip.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-45));
		m_ItemReward.SetActive(false);

		m_DailiyVipLimi = transform.Find("meiriqiandao/jinribiaoqian/VIP_shuzi1").GetComponent<UILabel>();
		m_DailiyVipLimi.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_DailiyVipLimi.color = Color.white;
		m_DailiyVipLimi.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-45));
		
		transform.Find("di_bg").gameObject.AddComponent<BoxCollider>().size = new Vector3(790,525,1);
		transform.Find("meiriqiandao/tujian").gameObject.SetActive(false);
		
		m_BtnBack = transform.Find("back").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;	
		m_BtnCourse = transform.Find("guide_btn").gameObject;
		UIEventListener.Get(m_BtnCourse).onClick = BtnClick;
		m_BtnAward = transform.Find("meiriqiandao/lingqu").gameObject;
		UIEventListener.Get(m_BtnAward).onClick = BtnClick;
		m_BtnPreview = transform.Find("meiriqiandao/tujian").gameObject;
		UIEventListener.Get(m_BtnPreview).onClick = BtnClick;
		m_BtnPreview.GetComponent<BoxCollider>().size = new Vector3(145,222,1);
		m_BtnPreview.GetComponent<BoxCollider>().center = new Vector3(-45,-60,0);
		m_BtnDaily = transform.Find("haohua/hero_btn").gameObject;
		UIEventListener.Get(m_BtnDaily).onClick = BtnClick;
		m_BtnVipSing = transform.Find("meiri/friend_btn").gameObject;
		UIEventListener.Get(m_BtnVipSing).onClick = BtnClick;
		m_BtnGetSignGift = transform.Find("libaomokuai/btn/cz_but").gameObject;
		UIEventListener.Get(m_BtnGetSignGift).onClick = BtnClick;

		// The grey button is only a visual; SetSignAccumulation shows it while the current tier's
		// day count is not reached.
		UIButton totalSignUpAwardButton=transform.Find("libaomokuai/btn/huise_but").GetComponent<UIButton>();
		totalSignUpAwardButton.enabled=false;
		
		// Gives today's reward icon a collider so a press opens its tip through OnPress.
		m_CurAward = transform.Find("meiriqiandao/dangrijiangli/baoshi_icon").gameObject;
		m_CurAward.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
		UIEventListener.Get(m_CurAward).onPress = OnPress;
		
		transform.Find("meiri/friend_press").gameObject.SetActive(false);
		
		UILabel signTitle = transform.Find("qiandao_wenz").GetComponent<UILabel>();
		signTitle.text = GameData.GetLocalText("UI_DailyReward","DailySignIn");
		UILabel signHero = transform.Find("meiriqiandao/benyuefuliyinxiong_wenzi").GetComponent<UILabel>();
		signHero.text = GameData.GetLocalText("UI_DailyReward","CurrentHero");
	}

	//设置当日签到物品
	private void SetCurDayItem()
	{
		UILabel dangrijiangli = transform.Find("meiriqiandao/jinriqiandaojiangli_wenz").GetComponent<UILabel>();
		UILabel lingwan = transform.Find("meiriqiandao/lingwanjiangli_wenzi").GetComponent<UILabel>();
		UILabel shourumuling = transform.Find("meiriqiandao/shourunangzhong_wenzi").GetComponent<UILabel>();
		// After a successful Signin, SignTimes has already been incremented, so the entry shown at
		// this index is the next day's reward.
		if(m_SigninAward.SignTimes >= m_AwardList.Count)
		{
			dangrijiangli.gameObject.SetActive(false);
			lingwan.gameObject.SetActive(true);
			shourumuling.gameObject.SetActive(true);
			transform.Find("meiriqiandao/dangrijiangli").gameObject.SetActive(false);
			transform.Find("meiriqiandao/lingqu_wenzi").gameObject.SetActive(false);
			transform.Find("meiriqiandao/jinribiaoqian").gameObject.SetActive(false);
			m_BtnAward.SetActive(false);
			NGuiHelper.SetLabelStyle(lingwan,1, new Color(0.2941176f,0.2196078f,0), new Color(1, 0.8980392f, 0.2274509f), new Color(1, 0.7529412f, 0.09411765f),"FZHTJW");
			NGuiHelper.SetLabelStyle(shourumuling,1, new Color(0.2941176f,0.2196078f,0), new Color(1, 0.8980392f, 0.2274509f), new Color(1, 0.7529412f, 0.09411765f),"FZHTJW");
		}
		else
		{
			lingwan.gameObject.SetActive(false);
			shourumuling.gameObject.SetActive(false);
			NTM_SigninAward data = m_AwardList[m_SigninAward.SignTimes];
			UISprite sp = transform.Find("meiriqiandao/dangrijiangli/baoshi_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(sp, data.RewID[0]);

			UISprite curItemBg = transform.Find("meiriqiandao/dangrijiangli/baoshiikuang").GetComponent<UISprite>();
			UISprite bgSp = transform.Find("meiriqiandao/dangrijiangli/baoshi_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(bgSp, data.RewID[0]);
			
			UILabel zongshu = transform.Find("meiriqiandao/dangrijiangli/geshu_shuzi").GetComponent<UILabel>();
			zongshu.overflowMethod = UILabel.Overflow.ResizeFreely;
			zongshu.pivot = UIWidget.Pivot.Right;
			// Ids strictly between 10000 and 20000 take the hero path elsewhere in this class
			// (HeroWrapper lookup, hero tips). Their count is fixed at "x 1" and they use frame
			// variant 0.
			if(data.RewID[0] > 10000 && data.RewID[0] < 20000)
			{
				NGuiHelper.ChangeSmallFrameByID(curItemBg, data.RewID[0],0);
				zongshu.text = "x 1";
			}
			else
			{
				NGuiHelper.ChangeSmallFrameByID(curItemBg, data.RewID[0]);
				zongshu.text = "x" + data.RewNum[0];
			}
			if(data.VipLv>0)
			{
				m_DailiyVipLimi.text = string.Format(GameData.GetLocalText("UI_DailyReward","Double"),data.VipLv);
			}
			else
			{
				// This method never reactivates the tag, so a VIP tag hidden here stays hidden on
				// later calls.
				m_DailiyVipLimi.transform.parent.gameObject.SetActive(false);
			}
			// SignFlag > 0 means today is already claimed, so the shown entry is labelled as
			// tomorrow's.
			if(m_SigninAward.SignFlag > 0)
			{
				dangrijiangli.text = GameData.GetLocalText("UI_DailyReward","TomorrowReward");
			}
			else
			{
				dangrijiangli.text = GameData.GetLocalText("UI_DailyReward","TodayReward");
			}
		}
	}

	//设置头像模型
	void SetCurHeroModle()
	{
		tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(m_CurHeroID);
		UILabel name = transform.Find("meiriqiandao/yingxiongming").GetComponent<UILabel>();
		name.text = heroInfo.Name;

		UISprite class_icon = transform.Find("meiriqiandao/class_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByClass(class_icon, heroInfo.Class);

		GameObject star_g = transform.Find("meiriqiandao/star").gameObject;
		star_g.SetActive(false);
		// Five clones spaced 30 units apart, with the first InitStar of them bright. Example:
		// InitStar 3 gives star0 to star2 bright and star3 and star4 dark.
		for(int i=0;i<5;++i)
		{
			GameObject obj = (GameObject)Instantiate(star_g);
			obj.transform.parent = star_g.transform.parent;
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.transform.localPosition = star_g.transform.localPosition+new Vector3(i*30,0,0);
			obj.name = "star" + i;
			obj.SetActive(true);
			if(heroInfo.InitStar <= i)
			{
				obj.transform.Find("star_bright").gameObject.SetActive(false);
			}
			else
			{
				obj.transform.Find("star_dark").gameObject.SetActive(false);
			}
		}

		NGuiHelper.SetLabelFont(name, 2, Color.black, "FZHTJW");
		
		UISprite icon_quality = transform.Find("meiriqiandao/icon_bg").GetComponent<UISprite>();

		PELVATIA_OtherPlayerHeroInfo heroData = new PELVATIA_OtherPlayerHeroInfo();
		heroData.id = m_CurHeroID;
		transform.Find("meiriqiandao/icon_bg").gameObject.SetActive(false);
		// The collider matches the frame sprite's width and height. A click opens the hero
		// preview, records this window as the last UI and destroys this window.
		transform.Find("meiriqiandao/icon_frame").gameObject.AddComponent<BoxCollider>().size = new Vector3(transform.Find("meiriqiandao/icon_frame").GetComponent<UISprite>().width,transform.Find("meiriqiandao/icon_frame").GetComponent<UISprite>().height,0);
		UIEventListener.Get(transform.Find("meiriqiandao/icon_frame").gameObject).onClick = (GameObject _obj)=>
		{
			StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName(),()=>{
				UIManager.GetHeroPreview().InitData(m_CurHeroID, null);
				UIManager.ShowMainUI(false, null);
				Town_Manager.SceneCtrl.ShowAll(false);
				UIManager.AddLastUI<UI_DailyReward>();
				UIManager.DestroyDailyReward();
			}));
		};
		// The pivot and the 45-unit lift are applied before CreateModel reads icon_frame's world
		// position, so the model sits at the adjusted spot.
		transform.Find("meiriqiandao/icon_frame").GetComponent<UISprite>().pivot = UIWidget.Pivot.Bottom;
		transform.Find("meiriqiandao/icon_frame").localPosition = new Vector3(transform.Find("meiriqiandao/icon_frame").localPosition.x, transform.Find("meiriqiandao/icon_frame").localPosition.y + 45, 0);

		CreateModel(heroData.id);
	}

	/// <summary>
	/// Adds one looping character entry to m_ModelSourceList and builds it. The callback keeps the
	/// model root, which Update shows or hides, and its camera.
	/// </summary>
	private void CreateModel(int Heroid)
	{
		UICommon.UI3DData model = new UICommon.UI3DData();
		model.ModelID = Heroid;
		model.IsCharacter = true;
		model.Pos = transform.Find("meiriqiandao/icon_frame").position;
		model.Z = 200;
		model.Rot = new Vector3(0, -45, 0);
		model.IsLoop = true;
		model.name = "hero";
		model.ActionName = new List<string>();
		model.ActionName.Add("standZD");
		model.ActionName.Add("standZD");
		model.ActionName.Add("attack");
		
		m_ModelSourceList.Add(model);
		UICommon.CreateUI3DModel2(m_ModelSourceList, this, (GameObject obj)=>{
			m_ModelParent = obj;
			m_ModelCamera = obj.transform.Find("CameraMain").GetComponent<Camera>();
			// Negating the x scale mirrors the hero horizontally.
			obj.transform.Find("hero").localScale = new Vector3(-1 * obj.transform.Find("hero").localScale.x, obj.transform.Find("hero").localScale.y, obj.transform.Find("hero").localScale.z);
		}, false);
	}

	private GameObject m_ItemReward;
	private GameObject m_Scrollview;
	private GameObject m_BtnBack;
	private GameObject m_BtnAward;
	private GameObject m_BtnPreview;
	private GameObject m_BtnCourse;
	private GameObject m_BtnDaily;
	private GameObject m_BtnVipSing;
	private GameObject m_BtnGetSignGift;
	private GameObject m_CurAward;
	private int m_CurHeroID;
	private UILabel m_DailiyVipLimi;
	private List<GameObject> m_ItemList = new List<GameObject>();
	private List<NTM_SigninAward> m_AwardList = new List<NTM_SigninAward>();
	/// <summary>
	/// Static so the red-dot checks can read it. InitDate stores the passed object here and
	/// normalises its SignFlag.
	/// </summary>
	private static PELVATIA_SigninAward m_SigninAward;
	private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
	private GameObject m_ModelParent;
	private Camera m_ModelCamera;
	/// <summary>
	/// Stores sign-in data and decodes its flags without needing an open window, so the static
	/// checks below have data.
	/// </summary>
	public static void SetSigninAwardData(PELVATIA_SigninAward Data)
	{
		m_SigninAward = Data;
		GetFlags(Data.DoubleFlag);
	}

	/// <summary>
	/// Rebuilds the whole grid from the stored data.
	/// </summary>
	public void ReSetData()
	{
		InitDate(m_SigninAward);
	}

	/// <summary>
	/// All 32 keys are written on every call, so only indices 0 to 31 exist. Example: flag 5
	/// (binary 101) sets keys 0 and 2 true and all others false.
	/// </summary>
	private static void GetFlags(int flag)
	{
		for(int i=0;i<32;++i)
		{
			m_FlagMap[i] = (flag & (1<<i)) != 0;
		}
	}
	/// <summary>
	/// The order matters: decode flags, destroy old clones, store the data, then build the day list
	/// and cells before the today block, day count and button state read them.
	/// </summary>
	public void InitDate(PELVATIA_SigninAward Data)
	{
		GetFlags(Data.DoubleFlag);
		for(int i=0,count = m_ItemList.Count;i < count;i++)
		{
			Destroy(m_ItemList[i]);
		}
		m_ItemList.Clear();
		m_AwardList.Clear();
		m_SigninAward = Data;
		// Award[0] is not a day: its first reward id is the featured hero.
		m_CurHeroID = Data.Award[0].RewID[0];
		// Normalised to 0 or 1 so the "> 0" and "== 0" checks across the class agree.
		m_SigninAward.SignFlag = Data.SignFlag>0?1:0;

		// Starts at 1 to skip the hero entry, so m_AwardList[i] is the day numbered i + 1 when no
		// entries are null. Null entries are dropped and later days shift down.
		for(int i=1;i<Data.Award.Length;++i)
		{
			if(Data.Award[i] != null)
			{
				m_AwardList.Add(Data.Award[i]);
			}
		}
		for(int i=0;i<m_AwardList.Count;++i)
		{
			if(m_AwardList[i] == null)
			{
				break;
			}
			GameObject obj = (GameObject)Instantiate(m_ItemReward);
			obj.transform.parent = m_ItemReward.transform.parent;
			obj.transform.localScale = m_ItemReward.transform.localScale;
			// Five cells per row. Example: i = 7 gives column 2 and row 1, an offset of (232,
			// -118).
			obj.transform.localPosition = m_ItemReward.transform.localPosition + new Vector3(i%5*116, -i/5*118, 0);
			obj.name = i.ToString();
			SetItemInfo(obj, m_AwardList[i], i);
			obj.SetActive(true);
			m_ItemList.Add(obj);
			// OnPress identifies a cell by matching it against m_ItemList, so its position there
			// is the day index.
			UIEventListener.Get(obj).onPress = OnPress;
		}
		
		SetCurDayItem();
		SetClickedDay(m_SigninAward.SignTimes);
		SetAwardBtnState();

		Town_Manager.SceneCtrl.TownLightActive(false);
	}

	//设置每日签到物品信息
	private void SetItemInfo(GameObject obj, NTM_SigninAward data, int index)
	{
		int itemid = data.RewID[0];
		UILabel vip = obj.transform.Find("biaoqian/VIP_shuzi").GetComponent<UILabel>();

		if(data.VipLv > 0)
		{
			vip.text = string.Format(GameData.GetLocalText("UI_DailyReward","Double"),data.VipLv);
		}
		else
		{
			vip.transform.parent.gameObject.SetActive(false);
		}
		
		UISprite icon = obj.transform.Find("jiangli_icon/baoshi_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, itemid);

		UISprite itemframe = obj.transform.Find("jiangli_icon/baoshiikuang").GetComponent<UISprite>();
		UILabel number = obj.transform.Find("jiangli_icon/geshu_shuzi").GetComponent<UILabel>();
		number.overflowMethod = UILabel.Overflow.ResizeFreely;
		number.pivot = UIWidget.Pivot.Right;
		if(itemid > 10000 && itemid < 20000)
		{
			number.text = "x 1";
			NGuiHelper.ChangeSmallFrameByID(itemframe, itemid, 0);
		}
		else
		{
			NGuiHelper.ChangeSmallFrameByID(itemframe, itemid);
			number.text = "x" + data.RewNum[0];
		}
		NGuiHelper.CreateSignEffect(itemid, itemframe.gameObject);
		
		UISprite bgSp= obj.transform.Find("jiangli_icon/baoshi_bg").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(bgSp, itemid);
		
		GameObject weiqiandao = obj.transform.Find("light").gameObject;
		// The light marks only today's cell, and only while today is unclaimed.
		if(m_SigninAward.SignTimes == index && m_SigninAward.SignFlag == 0)
		{
			weiqiandao.SetActive(true);
		}
		else
		{
			weiqiandao.SetActive(false);
		}

		//领取后的状态
		GameObject zhezhao_di = obj.transform.Find("zhezhao_di").gameObject;
		
		GameObject Select1 = obj.transform.Find("choiceone_pic").gameObject;
		// The selection marks draw one depth above the count label.
		Select1.GetComponent<UIWidget>().depth = number.GetComponent<UIWidget>().depth + 1;
		GameObject Select2 = obj.transform.Find("choiceone_pic1").gameObject;
		Select2.GetComponent<UIWidget>().depth = number.GetComponent<UIWidget>().depth + 1;
		
		GameObject guanga1 = obj.transform.Find("jiangli_icon/guangxiao_icon").gameObject;
		guanga1.transform.localPosition = new Vector3(0, 7, 0);
		GameObject guanga2 = obj.transform.Find("jiangli_icon/guangxiao_icon1").gameObject;
		guanga2.transform.localPosition = new Vector3(0, 7, 0);
		if(m_SigninAward.SignTimes > index)
		{
			// A set flag or a negative VipLv means the day is fully claimed. Otherwise the day was
			// claimed single and a Resignin tap may still apply.
			if(m_FlagMap[index] || m_AwardList[index].VipLv < 0)
			{
				Select1.SetActive(true);
				Select2.SetActive(false);
				zhezhao_di.SetActive(true);
			}
			else
			{
				Select1.SetActive(false);
				Select2.SetActive(true);
				zhezhao_di.SetActive(false);
			}
			guanga1.SetActive(false);
			guanga2.SetActive(false);
		}
		else
		{
			Select1.SetActive(false);
			Select2.SetActive(false);
			zhezhao_di.SetActive(false);
			
			if(itemid > 10000 && itemid < 20000)
			{
				// Two glow sprites rotate in opposite directions, repeated forever.
				iAction.AddAction(guanga1, new ActionForever(new ActionRotateBy(1.0f, Quaternion.Euler(new Vector3(0, 0, 45)))));
				iAction.AddAction(guanga2, new ActionForever(new ActionRotateBy(1.0f, Quaternion.Euler(new Vector3(0, 0, -45)))));
			}
			else
			{
				guanga1.SetActive(false);
				guanga2.SetActive(false);
			}
		}
	}

	//设置已经连续登陆天数
	private void SetClickedDay(int day)
	{
		UILabel label = transform.Find("meiriqiandao/leijidenglutianshu_wenzi").GetComponent<UILabel>();
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.text = string.Format(GameData.GetLocalText("UI_DailyReward","SignDay"),day);
	}

	//设置签到领取按钮状态
	private void SetAwardBtnState()
	{
		UIButton btn = m_BtnAward.GetComponent<UIButton>();
		UILabel label = transform.Find("meiriqiandao/lingqu_wenzi").GetComponent<UILabel>();
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		if(m_SigninAward.SignFlag > 0)
		{
			btn.isEnabled = false;
			m_BtnAward.SetActive(false);
			label.gameObject.SetActive(false);
		}
		else
		{
			btn.isEnabled = true;
		}
		NGuiHelper.SetLabelFont(label, 1, Color.black, "FZHTJW");
	}

	//奖励物品点击操作
	private void OnPress(GameObject obj,bool state)
	{
		if(state)
		{
			if(m_CurAward == obj)
			{
				// Today's icon is only active while SignTimes is below the day count, so this
				// index is in range whenever the icon can be pressed.
				NTM_SigninAward data = m_AwardList[m_SigninAward.SignTimes];
				PicTipsBgType type = PicTipsBgType.VerticalBottomRight;
				Vector3 offset = new Vector3(0, -30, 0);
				if(data.RewID[0] > 10000 && data.RewID[0] < 20000)
				{
					// SignTimes + 1 turns the 0-based index into the 1-based day number shown to
					// the player.
					UI_PicTips.ShowSignInHeroTips(m_CurAward, data.RewID[0], string.Format(GameData.GetLocalText("UI_DailyReward","NeedSignDay"),(m_SigninAward.SignTimes + 1)), type, offset);
				}
				else
				{
					UI_PicTips.ShowSimpleTips(m_CurAward, data.RewID[0], data.RewNum[0], type, offset);
				}
			}
			for(int i = 0;i < m_ItemList.Count;++i)
			{
				if(m_ItemList[i] == obj)
				{
					// Only records the press; Update shows the tip after the hold delay unless the
					// list scrolls first.
					m_ScrollviewPosY = m_Scrollview.transform.localPosition.y;
					m_PressTime = PlayerData.SystemTime;
					m_TipsIndex = i;
					break;
				}
			}

			for(int i = 0;i < m_SignGiftObj.Count;++i)
			{
				// i is the position in m_SignGiftObj, which SetSignAccumulation fills in Reward1,
				// Reward2, Reward3 order, skipping rewards whose id is not positive.
				if(m_SignGiftObj[i].transform.Find("hero_icon").gameObject == obj)
				{
					Debug.Log("m_SignGiftObj:" + i);
					PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
					Vector3 offset = new Vector3(-35, 0, 0);
					if(i == 0)
						UI_PicTips.ItemCommonTips(obj,m_CurSignAccumulationInfo.Reward1[0],m_CurSignAccumulationInfo.Reward1[1],type,offset);
					else if(i == 1)
						UI_PicTips.ItemCommonTips(obj,m_CurSignAccumulationInfo.Reward2[0],m_CurSignAccumulationInfo.Reward2[1],type,offset);
					else if(i == 2)
						UI_PicTips.ItemCommonTips(obj,m_CurSignAccumulationInfo.Reward3[0],m_CurSignAccumulationInfo.Reward3[1],type,offset);

					break;
				}
			}
		}
		else
		{
			for(int i=0;i<m_ItemList.Count;++i)
			{
				if(m_ItemList[i].gameObject == obj)
				{
					// A past day qualifies for Resignin only if it is not flagged, has a positive
					// VipLv and the player's VIP level is high enough. The request takes the
					// 1-based day: i = 4 sends 5.
					if(m_SigninAward.SignTimes > i)
					{
						if(!m_FlagMap[i] && m_AwardList[i].VipLv > 0 && PlayerData.VipLevel >= m_AwardList[i].VipLv)
						{
							Resignin(i + 1);
							break;
						}
					}
					else if(m_SigninAward.SignFlag == 0 && i == m_SigninAward.SignTimes)
					{
						Signin();
						break;
					}
				}
			}

			UI_PicTips.OffAllTips();
			m_ScrollviewPosY = -1000;
		}
	}

	/// <summary>
	/// Shows the tip for the held grid cell m_TipsIndex. Cells in columns 3 and 4 (index % 5 &gt;
	/// 2) anchor bottom-right instead of bottom-left; example: index 8 is column 3. Resetting
	/// m_PressTime makes Update fire it once per press.
	/// </summary>
	private void CreateTips()
	{
		int index = m_TipsIndex;
		PicTipsBgType type = PicTipsBgType.VerticalBottomLeft;
		Vector3 offset = new Vector3(0, -30, 0);
		if(index % 5 > 2)
		{
			type = PicTipsBgType.VerticalBottomRight;
		}
		
		if(m_AwardList[index].RewID[0] > 10000 && m_AwardList[index].RewID[0] < 20000)
		{
			UI_PicTips.ShowSignInHeroTips(m_ItemList[index].transform.Find("jiangli_icon/baoshi_icon").gameObject, m_AwardList[index].RewID[0], string.Format(GameData.GetLocalText("UI_DailyReward","NeedSignDay"),(index + 1)), type, offset);
		}
		else
		{
			string strDes = GetItemDes(m_AwardList[index].RewID[0]) + string.Format(GameData.GetLocalText("UI_DailyReward","NeedSignDay"),(index + 1));
			// The "Retroactive" line is added only for a signed day that is not yet flagged and
			// has a VIP level.
			if(m_SigninAward.SignTimes > index && !m_FlagMap[index] && m_AwardList[index].VipLv > 0)
			{
				strDes += string.Format(GameData.GetLocalText("UI_DailyReward","Retroactive"),m_AwardList[index].VipLv);
			}
			UI_PicTips.ShowSimpleTipsWithDes(m_ItemList[index].transform.Find("jiangli_icon/baoshi_icon").gameObject, m_AwardList[index].RewID[0],1,strDes, type, offset);
		}
		m_PressTime = -1;
	}

	/// <summary>
	/// Builds a tip description by id range. Ids in (59000, 60000) return an empty string. Recipe
	/// ids in (51000, 52000) check up to five attribute entries. Other ids use the item's Effect,
	/// or its Description when Effect is "0".
	/// </summary>
	private string GetItemDes(int id)
	{
		string str=string.Empty;

		List<string> names = new List<string>();
		List<string> values = new List<string>();
		if(id > 59000 && id < 60000)
		{

		}
		else if(id > 51000 && id < 52000)
		{
			tbl_Recipe recipeData = ItemWrapper.FindRecipe(id);
			bool showAttribute = false;
			for(int i=0;i<5;i++)
			{
				string strAttribute = recipeData.Description[i];
				if(!strAttribute.Equals("null"))
				{
					// Each entry is split at its first '+'. Example: "Attack+10" gives name
					// "Attack" and value "+10".
					names.Add(strAttribute.Substring(0, strAttribute.IndexOf("+")));
					values.Add("+"+strAttribute.Substring(strAttribute.IndexOf("+")+1));
					showAttribute = true;
				}
			}
			// Only when none of the five entries is present does a recipe fall back to the item
			// text.
			if(!showAttribute)
			{
				tbl_ItemInfo itemData = ItemWrapper.FindItemInfo(id);
				str = itemData.Effect;
				if(str.Equals("0"))
				{
					str = itemData.Description;
				}
			}
		}
		else
		{
			tbl_ItemInfo itemData = ItemWrapper.FindItemInfo(id);
			str = itemData.Effect;
			if(str.Equals("0"))
			{
				str = itemData.Description;
			}
		}
		return str;
	}

	/// <summary>
	/// Every button shares this handler, which dispatches by comparing the sender with the stored
	/// button objects.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			returnBack();
		}
		else if (obj == m_BtnAward)
		{
			Signin();
		}
		else if(obj == m_BtnCourse)
		{
			StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(),()=>{
				UI_GameIntroduction gi = UIManager.GetGameIntroduction();
				gi.InitData("UI_Sign");
				UICommon.SetUILayerCurtain(gi.gameObject);
			}));
		}
		else if(obj == m_BtnDaily)
		{
			Debug.Log("m_BtnDaily");
		}
		else if(obj == m_BtnGetSignGift)
		{
			Debug.Log("m_BtnGetSignGift");
			// Claims the tier selected by SetSignAccumulation, using its Index field.
			TotalSignAward(m_CurSignAccumulationInfo.Index);
		}
		else if(obj == m_BtnVipSing)
		{
			Debug.Log("m_BtnVipSing");
			// Opens the luxury reward window and then destroys this one.
			StartCoroutine(UICommon.LoadUIRes(UI_LuxuryReward.GetResName(),()=>{
				UIManager.GetLuxuryReward().init();
				UIManager.DestroyDailyReward();
			}));
		}
	}

	//是否可以签到(红点计算)
	public static bool isCanSigninReward()
	{
		if(!PlayerData.IsLogined)
		{
			return false;
		}

		if(m_SigninAward.SignFlag == 0)
		{
			return true;
		}

		return false;
	}

	//是否可以领取签到奖励(红点计算)
	public static bool isCanGetSigninReward(int day)
	{
		if(day == m_SigninAward.SignTimes && m_SigninAward.SignFlag == 0)
		{
			return true;
		}

		return false;
	}

	//是否可以补签(红点计算)
	public static bool isCanResigninByDay(int day)
	{
		if(!PlayerData.IsLogined ||m_SigninAward.Award==null)
		{
			return false;
		}
		List<NTM_SigninAward> tmpList=new List<NTM_SigninAward>();
		for(int i=1;i<m_SigninAward.Award.Length;++i)
		{
			if(m_SigninAward.Award[i] != null)
			{
				tmpList.Add(m_SigninAward.Award[i]);
			}
		}
		if(m_SigninAward.SignTimes > day && !m_FlagMap[day] && tmpList[day].VipLv > 0 && tmpList[day].VipLv <= PlayerData.VipLevel)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Grid index of the held cell, read by CreateTips.
	/// </summary>
	private int m_TipsIndex;
	/// <summary>
	/// PlayerData.SystemTime at press, or -1 when no delayed tip is pending.
	/// </summary>
	private long m_PressTime = -1;
	/// <summary>
	/// Runs after Awake; the hero model step needs m_CurHeroID from InitDate.
	/// </summary>
	void Start()
	{
		UIManager.SetDepth(m_Scrollview);
		UI_PubsBackground.GetLight(transform.Find("guangxiao").gameObject,0.3f);
		SetSignAccumulation();
		SetCurHeroModle();
	}
	/// <summary>
	/// The first tier in GameData's list whose PlayerData flag (key 105, id = list position) is not
	/// set.
	/// </summary>
	private tbl_SignAccumulation m_CurSignAccumulationInfo;
	/// <summary>
	/// Picks the current tier, shows "total/Days", shows the grey button and label while Days is
	/// above the total, and rebuilds the gift clones. Signin and TotalSignAward call it again so
	/// the block follows the new totals. Example: total 12 and Days 15 show "12/15" with the grey
	/// button visible.
	/// </summary>
	private void SetSignAccumulation()
	{
		List<tbl_SignAccumulation> list = GameData.GetAllSignAccumulation();
		for(int i=0;i<list.Count;i++)
		{
			if(!PlayerData.GetFlagByKeyAndId(105, i))
			{
				m_CurSignAccumulationInfo = list[i];
				break;
			}
		}

		UILabel sighNumLabel = transform.Find("libaomokuai/cishu_lbl").GetComponent<UILabel>();
		sighNumLabel.text = s_TotalSignTimes.ToString()+"/"+m_CurSignAccumulationInfo.Days;

		GameObject findCompPicObj = transform.Find("libaomokuai/btn/huise_but").gameObject;
		GameObject lqyzbqbz = transform.Find("libaomokuai/btn/huise_lbl").gameObject;
		if(m_CurSignAccumulationInfo.Days > s_TotalSignTimes)
		{
			findCompPicObj.SetActive(true);
			lqyzbqbz.SetActive(true);
		}
		else
		{
			findCompPicObj.SetActive(false);
			lqyzbqbz.SetActive(false);
		}

		// Old clones are destroyed first so repeated calls do not stack gifts.
		for(int i=0,count = m_SignGiftObj.Count;i < count;i++)
		{
			Destroy(m_SignGiftObj[i]);
		}
		m_SignGiftObj.Clear();

		GameObject curMail = transform.Find("libaomokuai/icon").gameObject;
		curMail.SetActive(false);

		// Reward slot k (0 to 2) sits at the icon position plus k times this gap. Example: pos1.y
		// 100 and icon y 40 give a gap of 60, so Reward3 is 120 higher.
		float dis = transform.Find("libaomokuai/pos1").localPosition.y - curMail.transform.localPosition.y;

		if(m_CurSignAccumulationInfo.Reward1[0] > 0)
		{
			GameObject CopyMail = NGuiHelper.CopyObj(curMail, "Reward1");
			CopyMail.SetActive(true);
			CopyMail.transform.localPosition = curMail.transform.localPosition;
			SetRewardItemObj(CopyMail, m_CurSignAccumulationInfo.Reward1[0], m_CurSignAccumulationInfo.Reward1[1]);
			m_SignGiftObj.Add(CopyMail);
		}

		if(m_CurSignAccumulationInfo.Reward2[0] > 0)
		{
			GameObject CopyMail = NGuiHelper.CopyObj(curMail, "Reward2");
			CopyMail.SetActive(true);
			CopyMail.transform.localPosition = curMail.transform.localPosition + new Vector3(0,dis,0);
			SetRewardItemObj(CopyMail, m_CurSignAccumulationInfo.Reward2[0], m_CurSignAccumulationInfo.Reward2[1]);
			m_SignGiftObj.Add(CopyMail);
		}

		if(m_CurSignAccumulationInfo.Reward3[0] > 0)
		{
			GameObject CopyMail = NGuiHelper.CopyObj(curMail, "Reward3");
			CopyMail.SetActive(true);
			CopyMail.transform.localPosition = curMail.transform.localPosition + new Vector3(0,2f*dis,0);
			SetRewardItemObj(CopyMail, m_CurSignAccumulationInfo.Reward3[0], m_CurSignAccumulationInfo.Reward3[1]);
			m_SignGiftObj.Add(CopyMail);
		}
	}
	private List<GameObject> m_SignGiftObj=new List<GameObject>();
	/// <summary>
	/// Fills a gift clone with count, icon, frame, background and effect. The collider goes on
	/// hero_icon because OnPress matches gift presses against that child.
	/// </summary>
	void SetRewardItemObj(GameObject obj,int ID,int num)
	{
		UILabel label = obj.transform.Find("lv").GetComponent<UILabel>();
		label.text ="x"+num;
		
		UISprite icon = obj.transform.Find("hero_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, ID);
		
		UISprite sprite = obj.transform.Find("youxiangkuang_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeSmallFrameByID(sprite, ID);

		UISprite bgSp = obj.transform.Find("yingxiangtouxiang_di").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(bgSp, ID);
		
		icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width,icon.height, 1);
		UIEventListener.Get(icon.gameObject).onPress = OnPress;
		NGuiHelper.CreateSignEffect(ID, sprite.gameObject);
	}
	

	//返回
	private void returnBack()
	{
		UIManager.DestroyDailyReward();
	}

	/// <summary>
	/// Re-registers the escape callback every frame, runs the press timer and hides the 3D model
	/// while a UI_PubsBg window exists.
	/// </summary>
	void Update()
	{
		UIManager.SetEscapeCallback<UI_DailyReward>(()=>{
			returnBack();
		});

		if(m_ScrollviewPosY > -1000)
		{
			// The tip appears once the press has lasted more than 80 units of
			// PlayerData.SystemTime; CreateTips then resets m_PressTime.
			if(m_PressTime > 0 && PlayerData.SystemTime > m_PressTime + 80)
			{
				CreateTips();
			}
			// A scroll of more than 5 units since the press closes tips and stops tracking, so
			// dragging the list shows no tip.
			if(Mathf.Abs(m_Scrollview.transform.localPosition.y - m_ScrollviewPosY) > 5)
			{
				UI_PicTips.OffAllTips();
				m_ScrollviewPosY = -1000;
			}
		}

		if(m_ModelParent != null)
		{
			if(UIManager.UIExist<UI_PubsBg>())
			{
				// Signin's hero reward opens UI_PubsBg; the model stays hidden until that window
				// is gone.
				m_ModelParent.SetActive(false);
			}
			else if(!m_ModelParent.activeInHierarchy)
			{
				m_ModelParent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Repaints one cell after a claim. It always clears the light and glows. Type 1 shows
	/// choiceone_pic1 with no overlay (a double is still open); any other type shows choiceone_pic
	/// with the overlay.
	/// </summary>
	private void ReSetCurDayHook(int day, int type)
	{
		GameObject zhezhao_di = m_ItemList[day].transform.Find("zhezhao_di").gameObject;
		
		GameObject light = m_ItemList[day].transform.Find("light").gameObject;
		light.SetActive(false);
		
		GameObject guanga1 = m_ItemList[day].transform.Find("jiangli_icon/guangxiao_icon").gameObject;
		guanga1.SetActive(false);
		
		GameObject guanga2 = m_ItemList[day].transform.Find("jiangli_icon/guangxiao_icon1").gameObject;
		guanga2.SetActive(false);

		GameObject Select1 = m_ItemList[day].transform.Find("choiceone_pic").gameObject;
		GameObject Select2 = m_ItemList[day].transform.Find("choiceone_pic1").gameObject;
		if(type == 1)
		{
			Select1.SetActive(false);
			Select2.SetActive(true);
			zhezhao_di.SetActive(false);
		}
		else
		{
			Select1.SetActive(true);
			Select2.SetActive(false);
			zhezhao_di.SetActive(true);
		}
	}

	//签到
	private void Signin()
	{
		if(!m_ClickFlag){return;}
		m_ClickFlag = false;
		
		HttpCmd cmd = HttpCmd.CmdSignin();
		StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>{
			Debug.Log("Signin: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_CommonItem CommonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
				if(CommonItem.rt == (int)HttpResult.Success)
				{
					UI_Tips.MessageHint(gameObject,GameData.GetLocalText("UI_DailyReward","SignSuccess"));
					m_SigninAward.SignTimes++;
					m_SigninAward.SignFlag = 1;
					SetCurDayItem();
					SetClickedDay(m_SigninAward.SignTimes);
					SetAwardBtnState();
					s_TotalSignTimes++;
					SetSignAccumulation();

					int id = m_AwardList[m_SigninAward.SignTimes - 1].RewID[0];
					if(id < 20000 && id > 10000)
					{
						NTM_Hero hero = HeroWrapper.GetHeroByID(id);
						tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(id);
						List<string> resPath = UI_PubsBg.GetResName();
						resPath.AddRange(UI_PubsBackground.GetResName());
						StartCoroutine(UICommon.LoadUIRes(resPath,()=>{
							UIManager.GetPubsBg().initData(null);
							// The last argument tells the animation whether GetHeroByID found the
							// hero.
							if(hero == null)
							{
								UI_PubsBg.PlayAnim2(id,m_AwardList[m_SigninAward.SignTimes - 1].RewNum[0],false);
							}
							else
							{
								UI_PubsBg.PlayAnim2(id,m_AwardList[m_SigninAward.SignTimes - 1].RewNum[0],true);
							}
							ReSetCurDayHook(m_SigninAward.SignTimes - 1, 2);
							m_ClickFlag = true;
						}));
					}
					else
					{
						StartCoroutine(UICommon.LoadUIRes(UI_DailyAwardGet.GetResName(),()=>{
							UI_DailyAwardGet dilydagGet = UIManager.GetDailyAwardGet();

							int Vip = m_AwardList[m_SigninAward.SignTimes - 1].VipLv;
							// With a VIP level high enough, the day is claimed doubled and fully
							// flagged. A negative VipLv is also fully flagged. Otherwise only the
							// single claim is shown, leaving the cell open for Resignin.
							if(Vip > 0 && PlayerData.VipLevel >= Vip)
							{
								dilydagGet.InitDate(DailyAwardGetOpenType.Double, m_AwardList[m_SigninAward.SignTimes - 1]);
								ReSetCurDayHook(m_SigninAward.SignTimes - 1, 2);
								m_FlagMap[m_SigninAward.SignTimes - 1] = true;
								m_SigninAward.DoubleFlag = m_SigninAward.DoubleFlag | (1<<(m_SigninAward.SignTimes - 1));
							}
							else if(Vip < 0)
							{
								dilydagGet.InitDate(DailyAwardGetOpenType.Single, m_AwardList[m_SigninAward.SignTimes - 1]);
								ReSetCurDayHook(m_SigninAward.SignTimes - 1, 2);
								m_FlagMap[m_SigninAward.SignTimes - 1] = true;
							}
							else
							{
								dilydagGet.InitDate(DailyAwardGetOpenType.Single, m_AwardList[m_SigninAward.SignTimes - 1]);
								ReSetCurDayHook(m_SigninAward.SignTimes - 1, 1);
							}
							UICommon.SetUILayerCurtain(dilydagGet.gameObject);
							m_ClickFlag = true;
						}));
					}
					PlayerData.UpdateItemChange(CommonItem.ItemChange,strJson);
				}
				else
				{
					Debug.Log(CommonItem.err);
				}
			}
		},0,6,true));
	}
	
	//补签
	private void Resignin(int date)
	{
		if(!m_ClickFlag){return;}
		m_ClickFlag = false;

		HttpCmd cmd = HttpCmd.CmdResignin(date);
		StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>{
			Debug.Log("Resignin: " + strJson);
			// The response is parsed before checking ret.
			PELVATIA_CommonItem CommonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
			if(ret == HttpResult.Success && CommonItem.rt == (int)HttpResult.Success)
			{
				StartCoroutine(UICommon.LoadUIRes(UI_DailyAwardGet.GetResName(),()=>{
					UI_DailyAwardGet dilydagGet = UIManager.GetDailyAwardGet();
					dilydagGet.InitDate(DailyAwardGetOpenType.Else, m_AwardList[date - 1]);
					UICommon.SetUILayerCurtain(dilydagGet.gameObject);
					
					m_FlagMap[date - 1] = true;
					m_SigninAward.DoubleFlag = m_SigninAward.DoubleFlag | (1<<(date - 1));
					ReSetCurDayHook(date - 1, 2);

					PlayerData.UpdateItemChange(CommonItem.ItemChange,strJson);
					m_ClickFlag = true;
				}));
			}
			else
			{
				Debug.Log(CommonItem.err);
				m_ClickFlag = true;
			}
		},0,6,true));
	}

	/// <summary>
	/// Claims the current cumulative tier. On success it applies item changes and sets flag (105,
	/// index).
	/// </summary>
	void TotalSignAward(int index)
	{
		HttpCmd cmd = HttpCmd.CmdTotalSignAward(index);
		StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>{
			Debug.Log("TotalSignAward: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_CommonItem CommonItem = GameJson.ToObject<PELVATIA_CommonItem>(strJson);
				if(CommonItem.rt == (int)HttpResult.Success)
				{
					PlayerData.UpdateItemChange(CommonItem.ItemChange,strJson);

					PlayerData.SetFlagByKeyAndId(105, index);

					// Parallel id and count lists for the dialog hold only rewards with a positive
					// id.
					List<int> data1 = new List<int>();
					List<int> data2 = new List<int>();
					if(m_CurSignAccumulationInfo.Reward1[0] > 0)
					{
						data1.Add(m_CurSignAccumulationInfo.Reward1[0]);
						data2.Add(m_CurSignAccumulationInfo.Reward1[1]);
					}
					if(m_CurSignAccumulationInfo.Reward2[0] > 0)
					{
						data1.Add(m_CurSignAccumulationInfo.Reward2[0]);
						data2.Add(m_CurSignAccumulationInfo.Reward2[1]);
					}
					if(m_CurSignAccumulationInfo.Reward3[0] > 0)
					{
						data1.Add(m_CurSignAccumulationInfo.Reward3[0]);
						data2.Add(m_CurSignAccumulationInfo.Reward3[1]);
					}
					// Called after the rewards are copied because it reassigns
					// m_CurSignAccumulationInfo to the next unflagged tier.
					SetSignAccumulation();
					UI_ConfirmDialog.RewardDialog(data1, data2, GameData.GetLocalText("UI_PvPDailyReward","GetReward"));
				}
				else
				{
					Debug.Log(CommonItem.err);
				}
			}
		},0,6,true));
	}
}
