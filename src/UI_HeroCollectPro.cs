/*
 * Shows the four medals of one slot of a hero collection entry and lets the player buy or equip
 * them. HeroCollectMedalInfo picks one of five column groups from a tbl_HeroCollectInfo row, and
 * Init must run after Awake, cloning a hidden template item four times and drawing each through
 * SetMedalInfo. Clicks send buy or equip requests, and on success the callbacks update the stored
 * medal data. RefreshMedalInfo then shows stat changes against the snapshot in m_OldPro, redraws
 * every item and refreshes the other collection windows that are open.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;
 
public class HeroCollectMedalInfo {
	
	public int index;
	public tbl_HeroCollectInfo collectinfo;
	
	public int[] MedalOpenLevel;
	public string[] MedalName ;
	public int[] MedalIcon;
	public int[] Medal_money ;
	public int[] Medal_ATK;
	public int[] Medal_DEF;
	public int[] Medal_HP;
	public int[] Medal_SPD;
	
	/// <summary>
	/// Index 0 to 4 picks column group 1 to 5 of the row. Any other index leaves every array null.
	/// The arrays are the row's own array references, so writing into them changes the table data.
	/// </summary>
	public HeroCollectMedalInfo(int index,tbl_HeroCollectInfo collectinfo){
		this.index = index;
		this.collectinfo = collectinfo;
		switch (index) {
		case 0:
			this.MedalOpenLevel = collectinfo.MedalOpenLevel1;
			this.MedalName = collectinfo.MedalName1;
			this.Medal_money = collectinfo.Medal_money1;
			this.MedalIcon = collectinfo.MedalIcon1;
			this.Medal_ATK = collectinfo.Medal_ATK1;
			this.Medal_DEF = collectinfo.Medal_DEF1;
			this.Medal_HP = collectinfo.Medal_HP1;
			this.Medal_SPD = collectinfo.Medal_SPD1;
			break;
		case 1:
			this.MedalOpenLevel = collectinfo.MedalOpenLevel2;
			this.MedalName = collectinfo.MedalName2;
			this.Medal_money = collectinfo.Medal_money2;
			this.MedalIcon = collectinfo.MedalIcon2;
			this.Medal_ATK = collectinfo.Medal_ATK2;
			this.Medal_DEF = collectinfo.Medal_DEF2;
			this.Medal_HP = collectinfo.Medal_HP2;
			this.Medal_SPD = collectinfo.Medal_SPD2;
			break;
		case 2:
			this.MedalOpenLevel = collectinfo.MedalOpenLevel3;
			this.MedalName = collectinfo.MedalName3;
			this.Medal_money = collectinfo.Medal_money3;
			this.MedalIcon = collectinfo.MedalIcon3;
			this.Medal_ATK = collectinfo.Medal_ATK3;
			this.Medal_DEF = collectinfo.Medal_DEF3;
			this.Medal_HP = collectinfo.Medal_HP3;
			this.Medal_SPD = collectinfo.Medal_SPD3;
			break;
		case 3:
			this.MedalOpenLevel = collectinfo.MedalOpenLevel4;
			this.MedalName = collectinfo.MedalName4;
			this.Medal_money = collectinfo.Medal_money4;
			this.MedalIcon = collectinfo.MedalIcon4;
			this.Medal_ATK = collectinfo.Medal_ATK4;
			this.Medal_DEF = collectinfo.Medal_DEF4;
			this.Medal_HP = collectinfo.Medal_HP4;
			this.Medal_SPD = collectinfo.Medal_SPD4;
			break;
		case 4:
			this.MedalOpenLevel = collectinfo.MedalOpenLevel5;
			this.MedalName = collectinfo.MedalName5;
			this.Medal_money = collectinfo.Medal_money5;
			this.MedalIcon = collectinfo.MedalIcon5;
			this.Medal_ATK = collectinfo.Medal_ATK5;
			this.Medal_DEF = collectinfo.Medal_DEF5;
			this.Medal_HP = collectinfo.Medal_HP5;
			this.Medal_SPD = collectinfo.Medal_SPD5;
			break;
		}
	}
   
}
public class UI_HeroCollectPro : MonoBehaviour {
	
	
	GameObject m_GoItem;
	UILabel m_LabName;
	Transform m_Pos;
	
	List<UILabel> m_LabsList = new List<UILabel>();
	List<GameObject> m_ItemObjs = new List<GameObject>();
	
	HeroCollectMedalInfo m_MedalInfo;
	int m_ChooseIndex = 0;
	
	/// <summary>
	/// Stat totals captured at Init and again after each refresh. GetProUpDownDes subtracts these
	/// from the current totals, so this must contain every key that the current totals contain.
	/// </summary>
	Dictionary<int,int> m_OldPro = new Dictionary<int, int>();
	
	
	public static List<string> GetResName() {
		List<string> prefabNames = new List<string>();
		prefabNames.Add("Task/UI_HeroCollectPro");
		return prefabNames;
	}
	
	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, gameObject, 0.7f);
		m_GoItem = transform.Find("tanchunag/zu").gameObject;
		m_GoItem.SetActive(false);
		m_Pos = transform.Find("tanchunag/pos1");
		m_LabName = transform.Find("tanchunag/na_lbl").GetComponent<UILabel> ();
	}
	public  void  Init( HeroCollectMedalInfo info){
		m_MedalInfo = info;
		m_OldPro = UI_HeroCollectMain.GetProsAllValue(m_MedalInfo.collectinfo );
		// Clones are spaced by the gap between the template and pos1. With the template at x =
		// -300 and pos1 at x = -100, the four items land at -300, -100, 100 and 300.
		for(int i = 0;i < 4;i++){
			GameObject go = Instantiate(m_GoItem);
			go.transform.parent = m_GoItem.transform.parent;
			go.name = i.ToString();
			go.transform.localScale = new Vector3(1,1,1);
			go.transform.localPosition = new Vector3((i*(m_Pos.localPosition.x - m_GoItem.transform.localPosition.x) + m_GoItem.transform.localPosition.x),m_GoItem.transform.localPosition.y,0);
			go.SetActive(true);
			SetMedalInfo(go,i);
			m_ItemObjs.Add(go);
		}
		//名字
		m_LabName.text = m_MedalInfo.MedalName[0] ;
	}
	
	void SetMedalInfo(GameObject go,int index,bool isRefresh = false){
		go.transform.Find("diamond").gameObject.SetActive(false);
		GameObject goUsing = go.transform.Find("btn/a").gameObject;
		GameObject goBuy = go.transform.Find("btn/b").gameObject;
		GameObject goBuyLbl = go.transform.Find("btn/goumai_lbl").gameObject;
		GameObject goChange = go.transform.Find("btn/genghuan_lbl").gameObject;
		
		goBuyLbl.SetActive(false);
		goChange.SetActive(false);
		goUsing.SetActive(false);
		goBuy.SetActive(false);
		
		UISprite icon = go.transform.Find("tubiao").GetComponent<UISprite>();
		icon.alpha = 1;
		
		UILabel name = go.transform.Find("e_lbl").GetComponent<UILabel>();
		UILabel[] proLabels = new UILabel[]{
			go.transform.Find("5_lbl").GetComponent<UILabel>(),
			go.transform.Find("4_lbl").GetComponent<UILabel>(),
			go.transform.Find("3_lbl").GetComponent<UILabel>(),
			go.transform.Find("2_lbl").GetComponent<UILabel>()
		};
		UISprite moneyIcon = go.transform.Find("money").GetComponent<UISprite>();
		moneyIcon.gameObject.SetActive(false);
		UILabel costLbl = go.transform.Find("lbl").GetComponent<UILabel>();
		costLbl.gameObject.SetActive(false);
		GameObject using_lbl = go.transform.Find("1_lbl").gameObject;
		using_lbl.SetActive(false);
		UILabel lvLbl = go.transform.Find("tisgh").GetComponent<UILabel>();
		lvLbl.gameObject.SetActive(false);
		
		// The four stat lines fill 5_lbl, 4_lbl, 3_lbl and 2_lbl in that order, matching the ATK,
		// DEF, HP, SPD order built by GetProNameEndValu.
		List<string> ls = GetProNameEndValu(index);
		for(int i = 0;i < proLabels.Length;i++){
			proLabels[i].text = ls[i];
		}
	
	
		// Icon and name arrays are read at index + 1, while the level, cost and stat arrays are
		// read at index.
		NGuiHelper.ChangeIconByLookID(icon,m_MedalInfo.MedalIcon[index + 1]);
		name.text = SetLabelRareColor(m_MedalInfo.MedalName[index + 1],index);
		// Click handlers are attached only on the first build. Refreshes pass true and only redraw
		// the state.
		if(!isRefresh){
			UIEventListener.Get(goUsing).onClick = (GameObject btn) => {
				SetMedalSendMsg(index);
				
			};
			int lv = index;
			// Medal_money holds pairs of item id and amount per medal. For index 2, the id is
			// entry 4 and the amount is entry 5.
			int costid = m_MedalInfo.Medal_money[index*2] ;
			int needcost = m_MedalInfo.Medal_money[index*2 + 1] ;
			UIEventListener.Get(goBuy).onClick = (GameObject btn) => {
				// Level and currency are checked before any request is sent. If either check
				// fails, a hint is shown and nothing is sent.
				if(PlayerData.GetPlayerLv() < m_MedalInfo.MedalOpenLevel[index]){
					UI_Tips.MessageHint(null,GameData.GetLocalText("UI_HeroCollectPro","lvnotenough"));
					return;
				}
				if(ItemWrapper.GetItemCount(costid) < needcost){
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroCollectPro","costnotenough")); 
					return;
				}
				
				BuyMedalSendMsg(lv);
				
			};
		}
		
		bool isBuy = UI_HeroCollectMain.GetIsBuyedByMedalIndex(m_MedalInfo.collectinfo,m_MedalInfo.index,index);
		// A medal that has not been bought is dimmed. It shows its price and buy button once the
		// player level reaches the open level, otherwise the required level.
		if(!isBuy){
			icon.alpha = 0.65f;
			if(PlayerData.GetPlayerLv() >= m_MedalInfo.MedalOpenLevel[index]){
				goBuy.SetActive(true);
				goBuyLbl.SetActive(true);
				moneyIcon.gameObject.SetActive(true);
				costLbl.gameObject.SetActive(true);
				int costid = m_MedalInfo.Medal_money[index*2] ;
				int costnum = m_MedalInfo.Medal_money[index*2 + 1] ;
				NGuiHelper.ChangeIconByID(moneyIcon,costid);
				costLbl.text = Getcost(costnum);
			}else{
				lvLbl.text = m_MedalInfo.MedalOpenLevel[index] + GameData.GetLocalText("UI_HeroCollectPro","unLocklv");
				lvLbl.gameObject.SetActive(true);
			}
		}else{
			int using_index = UI_HeroCollectMain.GetActiveMedalIndexByMedalIndex(m_MedalInfo.collectinfo ,m_MedalInfo.index);
			// The active index is stored one higher than the item index by the buy and equip
			// callbacks, hence the comparison with index + 1.
			if(using_index == index +1){
				using_lbl.SetActive(true);
			}else{
				goUsing.SetActive(true);
				goChange.SetActive(true);
			}
		}
		
	}
	/// <summary>
	/// Amounts of at least 1,000,000 are shown in units of ten thousand with integer division. For
	/// example, 1,234,567 becomes 123 inside the localized format.
	/// </summary>
	string Getcost(int costnum){
		if(costnum >= 1000000){
			return string.Format(GameData.GetLocalText("UI_WorldBossWeekAward", "TenThousand"), (costnum/10000).ToString());
		}
		return costnum.ToString();
	}
  
	/// <summary>
	/// Wraps the text in NGUI colour tags by rarity. Indexes outside 0 to 3 return the text
	/// unchanged.
	/// </summary>
	public static string SetLabelRareColor(string text,int index){
		switch(index){
		case 0:
			text = "[ffffff]" + text + "[-]";
			break;
		case 1:
			text = "[05bf00]" + text + "[-]";
			break;
		case 2:
			text = "[009af2]" + text + "[-]";
			break;
		case 3:
			text = "[d102ea]" + text + "[-]";
			break;
		}
		return text;
	}
	/// <summary>
	/// Yields one line per current stat. For example, an old value of 100 and a new value of 130
	/// give name+30, and a new value of 90 gives name-10.
	/// </summary>
	public List<string> GetProUpDownDes(){
		List<string> ls = new List<string>();
		Dictionary<int,int> newPro = UI_HeroCollectMain.GetProsAllValue(m_MedalInfo.collectinfo );
		foreach(var key in newPro.Keys){
			string name = UI_HeroCollectMain.GetProNameByIndex(key);
			string temp = string.Empty;
			// An unchanged stat still adds an empty string, so the list keeps one entry per stat
			// key.
			if(newPro[key] - m_OldPro[key] > 0){
				temp = name + "+"  + (newPro[key] - m_OldPro[key]);
			}else if(newPro[key] - m_OldPro[key] < 0){
				temp = name + (newPro[key] - m_OldPro[key]); //负号自动显现
			}
			
			ls.Add(temp);
		}
		return ls;
	}
	
	/// <summary>
	/// A successful purchase both marks the medal bought and makes it the active one in the locally
	/// stored medal data. A failed request or a non-success rt changes nothing.
	/// </summary>
	void BuyMedalSendMsg(int index){
		m_ChooseIndex = index;
		HttpCmd cmd = HttpCmd.CmdBuyMedal(m_MedalInfo.collectinfo.ID,m_MedalInfo.index,index);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult res, string strJson) {
			if (res == HttpResult.Success)
			{
				Debug.Log("BuyMedal:" + strJson);
				PELVATIA_Medal ret = GameJson.ToObject<PELVATIA_Medal>(strJson);
				if (ret.rt == (int)HttpResult.Success) {
					
					PlayerData.UpdateItemChange(ret.ItemChange ,strJson);
					
					NTM_MedalData  medalData = PlayerData.GetTagMedalInfo (m_MedalInfo.collectinfo .ID );
					medalData.Buyed[m_MedalInfo.index][index] = true;
					medalData.ActiveIndex[m_MedalInfo.index] = index + 1 ;
					PlayerData.SetTagMedalInfo(m_MedalInfo.collectinfo .ID ,medalData);//设置装备
					
					RefreshMedalInfo();
					
					// The flag is written only when it is not already set.
					if(!PlayerData.GetFlagValueEx(51)){
						PlayerData.SetFlagValueEx(51 , true);
					}
				}
			}
		}, 0, 6));
	}
	
	/// <summary>
	/// Equipping changes only the active index, with no item change applied.
	/// </summary>
	void SetMedalSendMsg(int index){
		m_ChooseIndex = index;
		HttpCmd cmd = HttpCmd.CmdSetMedal(m_MedalInfo.collectinfo.ID,m_MedalInfo.index,index);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult res, string strJson) {
			if (res == HttpResult.Success)
			{
				Debug.Log("SetMedal:" + strJson);
				PELVATIA_Medal ret = GameJson.ToObject<PELVATIA_Medal>(strJson);
				if (ret.rt == (int)HttpResult.Success) {
					
					NTM_MedalData  medalData = PlayerData.GetTagMedalInfo (m_MedalInfo.collectinfo .ID );
					medalData.ActiveIndex[m_MedalInfo.index] = index + 1 ;
					PlayerData.SetTagMedalInfo(m_MedalInfo.collectinfo .ID ,medalData);//设置装备
					
					RefreshMedalInfo();
					
				
				}
			}
		}, 0, 6));
	}




    /// <summary>
    /// The change text must be built before m_OldPro is replaced. Otherwise every difference would
    /// be zero and the floating tips would be empty.
    /// </summary>
    void RefreshMedalInfo() {
       

       List<string> ls = GetProUpDownDes();
       GameObject obj = transform.Find("pos2").gameObject;
       UI_UpTips.CreateBuoyAim(obj, ls);

        m_OldPro = UI_HeroCollectMain.GetProsAllValue(m_MedalInfo.collectinfo );
		// Items are redrawn with isRefresh true, so existing click handlers stay in place.
		for(int i = 0;i < m_ItemObjs.Count;i++){
			SetMedalInfo( m_ItemObjs[i],i,true);
		}
		//刷新收集主界面
		if(UIManager.UIExist<UI_HeroCollectMain>()){
			UIManager.GetHeroCollectMain().RefreshMedal();
		}
		if(UIManager.UIExist<UI_HeroCollectInfo>()){
			UIManager.GetHeroCollectInfo().RefreshMedal();
		}
	}

	/// <summary>
	/// Builds name+value lines for the four stats at this medal index, looking each name up by the
	/// fixed tag paired with that stat.
	/// </summary>
	List<string> GetProNameEndValu(int index){
		
		List<string> ls = new List<string>();
		string name ;
		int num = 0;
		int tag = 0;
		for(int i = 0;i < 4;i++){
			switch(i){
			case 0:
				tag = 5;
				num = m_MedalInfo.Medal_ATK[index];
				break;
			case 1:
				tag = 7;
				num = m_MedalInfo.Medal_DEF[index];
				break;
			case 2:
				tag = 13;
				num = m_MedalInfo.Medal_HP[index];
				break;
			case 3:
				tag = 4;
				num = m_MedalInfo.Medal_SPD[index];
				break;
			}
			name =  UI_HeroCollectMain.GetProNameByIndex(tag);
		
			ls.Add(name + "+"+ num);
			
		}
		return ls; 
	}
	
	
	void returnback(){

		UIManager.DestroyHeroCollectPro ();
	}
	


    /// <summary>
    /// Puts this panel two depth steps above the info window, when that window is open, so it draws
    /// on top.
    /// </summary>
    void Start() {
        if (UIManager.UIExist<UI_HeroCollectInfo>()) {
            transform.GetComponent<UIPanel>().depth = UIManager.GetHeroCollectInfo().gameObject.GetComponent<UIPanel>().depth + 2;
        }

    }
    /// <summary>
    /// Removes this window from the manager's registry and releases the prefab listed by
    /// GetResName.
    /// </summary>
    void OnDestroy()
	{
		UIManager.RemoveDict<UI_HeroCollectPro>();

		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	/// <summary>
	/// The escape callback is registered again every frame, so pressing escape closes this window.
	/// </summary>
	void Update()
	{
		UIManager.SetEscapeCallback<UI_HeroCollectPro>(() => {
			returnback();
		});
	}
	
}
