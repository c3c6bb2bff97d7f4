/*
 * Keeps a top bar of coin, diamond and PvE power counts, plus an optional pet item count, in step
 * with PlayerData every frame. Awake gives the background sprites colliders so they can be
 * clicked, and wires them and the plus buttons to OnClick. The Set…Show methods pick which groups
 * are visible. SetPetShow also stores the item id that Update counts. CreateTopControl either
 * clones an existing instance under a new parent or gets one from UIManager, then anchors it to
 * that parent.
 */
using UnityEngine;

public class UI_TopControl : MonoBehaviour {

	private UILabel m_uiLabelCoin;
	private UILabel m_uiLabelDiamond;
	private UILabel m_uiLabelPowerPvE;
	
	private GameObject m_SprDiamondBg;
	private GameObject m_SprCoinBg;
	
	private GameObject m_SprPowerPvEBg;
	
	private GameObject m_BtnAddCoin;
	
	private GameObject m_BtnAddDiamond;
	
	private GameObject m_BtnAddPowerPvE;

	private GameObject m_GoItemGroup;
	/// <summary>
	/// A value of 0 means no pet item is tracked, so Update skips the count label.
	/// </summary>
	private int m_ItemID = 0;
	
	void Awake()
	{
		m_uiLabelCoin = transform.Find("money/lbl").GetComponent<UILabel>();
		m_uiLabelDiamond = transform.Find("diamond/lbl").GetComponent<UILabel>();
		m_uiLabelPowerPvE = transform.Find("energy/lbl").GetComponent<UILabel>();
		
		SetUILabel(m_uiLabelCoin);
		SetUILabel(m_uiLabelDiamond);
		SetUILabel(m_uiLabelPowerPvE);

		m_SprDiamondBg = transform.Find("diamond/money_bg").gameObject;
		// The collider takes the sprite's width and height with a depth of 1, so the background
		// can receive clicks. The same is done for the coin and power backgrounds.
		m_SprDiamondBg.AddComponent<BoxCollider>().size = new Vector3(m_SprDiamondBg.GetComponent<UISprite>().width, m_SprDiamondBg.GetComponent<UISprite>().height, 1f);
		
		m_SprCoinBg = transform.Find("money/money_bg").gameObject;
		m_SprCoinBg.AddComponent<BoxCollider>().size = new Vector3(m_SprCoinBg.GetComponent<UISprite>().width, m_SprCoinBg.GetComponent<UISprite>().height, 1f);
		
		m_SprPowerPvEBg = transform.Find("energy/money_bg").gameObject;
		m_SprPowerPvEBg.AddComponent<BoxCollider>().size = new Vector3(m_SprPowerPvEBg.GetComponent<UISprite>().width, m_SprPowerPvEBg.GetComponent<UISprite>().height, 1f);

		m_BtnAddCoin = transform.Find("money/plus").gameObject;
		m_BtnAddDiamond = transform.Find("diamond/plus").gameObject;
		m_BtnAddPowerPvE = transform.Find("energy/plus").gameObject;
		m_GoItemGroup = transform.Find("petfood").gameObject;
		
		UIEventListener.Get(m_SprDiamondBg).onClick = OnClick;
		UIEventListener.Get(m_SprCoinBg).onClick = OnClick;

		// The power background takes presses for its tip, not clicks, so it never reaches OnClick.
		UIEventListener.Get(m_SprPowerPvEBg).onPress = BgPress;
		
		// The plus buttons add OnClick with +=, which keeps any listeners already attached, while
		// the backgrounds above replace theirs with =.
		UIEventListener.Get(m_BtnAddCoin).onClick += OnClick;
		UIEventListener.Get(m_BtnAddDiamond).onClick += OnClick;
		UIEventListener.Get(m_BtnAddPowerPvE).onClick += OnClick;
	}
	
	private void SetUILabel(UILabel uiLabel)
	{
		// Free resizing with a centre pivot lets a number grow evenly on both sides as its digits
		// change.
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Center;
		uiLabel.alignment = NGUIText.Alignment.Center;
	}
	
	void Start() {
	}

	public void SetMainUIShow()
	{
		transform.Find("diamond").gameObject.SetActive(true);
		transform.Find("money").gameObject.SetActive(true);
		transform.Find("energy").gameObject.SetActive(true);
		transform.Find("petfood").gameObject.SetActive(false);
	}

	public void SetPubsShow()
	{
		transform.Find("diamond").gameObject.SetActive(true);
		transform.Find("money").gameObject.SetActive(true);
		transform.Find("energy").gameObject.SetActive(false);
		transform.Find("petfood").gameObject.SetActive(false);
	}

	public void SetPetShow(int itemid)
	{
		m_ItemID = itemid;
		NGuiHelper.ChangeIconByID2(transform.Find("petfood/petfood").GetComponent<UISprite>(), m_ItemID, string.Empty, false, false);
		transform.Find("diamond").gameObject.SetActive(true);
		transform.Find("money").gameObject.SetActive(true);
		transform.Find("energy").gameObject.SetActive(false);
		transform.Find("petfood").gameObject.SetActive(true);
	}
	#region 读取预制
	/// <summary>
	/// When a top control already exists, it is cloned under the new parent. Its position and unit
	/// scale are copied, the component and panel are enabled, and the clone and its children are
	/// put on layer 8. Otherwise UIManager supplies one for the parent. In both cases the anchor
	/// targets the parent, 320 pixels down.
	/// </summary>
	public static UI_TopControl CreateTopControl(GameObject parent)
	{
		GameObject obj = null;
		if(UIManager.UIExist<UI_TopControl>())
		{
			GameObject o = UIManager.GetTopControl(null).gameObject;
			
			obj = Object.Instantiate(o);
			obj.transform.parent = parent.transform;
			obj.transform.localPosition = o.transform.localPosition;
			obj.name = "UI_TopControl";
			obj.transform.localScale = Vector3.one;
			
			obj.GetComponent<UI_TopControl>().enabled = true;
			obj.GetComponent<UIPanel>().enabled = true;
			UICommon.SetLayerWithChild(obj, 8);
		}
		else 
		{
			obj = UIManager.GetTopControl(parent).gameObject;
		}
		
		UIAnchor ua = obj.GetComponent<UIAnchor>();
		ua.container = parent;
		ua.pixelOffset = new Vector2(0, -320f);
		
		return obj.GetComponent<UI_TopControl>();
	}
	#endregion

	void Update()
	{
		// Each label is written only when its text differs, so it is not refreshed every frame.
		// Power reads as current/max, for example "45/120".
		string coinText = PlayerData.Coin.ToString();
		if(!m_uiLabelCoin.text.Equals(coinText))
		{
			m_uiLabelCoin.text = coinText;
		}

		string diamondText = PlayerData.Diamond.ToString();
		if(!m_uiLabelDiamond.text.Equals(diamondText))
		{
			m_uiLabelDiamond.text = diamondText;
		}

		string powerPvEText = PlayerData.PvEPower + "/" + PlayerData.MaxPvEPower;
		if(!m_uiLabelPowerPvE.text.Equals(powerPvEText))
		{
			m_uiLabelPowerPvE.text = powerPvEText;
		}
		if(m_GoItemGroup.activeInHierarchy && m_ItemID > 0)
		{
			m_GoItemGroup.transform.Find("lbl").GetComponent<UILabel>().text = ItemWrapper.GetItemCount(m_ItemID).ToString();
		}
	}

	void OnClick(GameObject obj)
	{
		// The player character is stopped before any screen change.
		Town_Manager.PlayerCtrl.Stop();
		if(obj == m_BtnAddCoin || obj==m_SprCoinBg)
		{
			if(UIManager.UIExist<UI_PetDetail>())
			{
				UI_PetDetail petdetail = UIManager.GetPetDetail();
				// When the pet detail's m_uiLvUp has its quxiaobaocun child active, a confirm
				// dialog is shown and the gold stone screen opens only on confirm.
				if(petdetail.m_uiLvUp != null && petdetail.m_uiLvUp.transform.Find("quxiaobaocun").gameObject.activeInHierarchy)
				{
					UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_PetDetail", "IsBackTitle"), GameData.GetLocalText("UI_PetDetail", "Des"), 
						GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), ()=>{UI_GoldStone.GoGoldStoneUI(null);}, null);
					return;
				}
			}
			
			// With the hero skill screen on top, a different gold prompt is used whose callback
			// resets the hero skill data.
			if(UIManager.CheckUITop<UI_HeroSkill>()){
				UI_GoldStone.CreateNoCoinGoGoldUI(()=>{
					UIManager.GetHeroSkill().ResetData();
				}, null);
			}else{
				UI_GoldStone.GoGoldStoneUI(null);
			}
		}
		else if(obj == m_BtnAddDiamond || obj==m_SprDiamondBg)
		{
			Debug.Log("Add Diamond");
			// Runs only when the recharge screen is not open. After loading, the first open screen
			// in the order pubs, coat of arms, big wheel, pet detail, otherwise main UI is
			// recorded as the last UI and destroyed. Recharge is then initialised with 1 and its
			// return flag is cleared.
			if(!UIManager.UIExist<UI_Recharge>())
				StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), ()=>{
					if(UIManager.UIExist<UI_Pubs_New>())
					{
						UIManager.AddLastUI<UI_Pubs_New>();
						UIManager.DestroyPubs_New();
					}
					else if(UIManager.UIExist<UI_CoatOfArm>())
					{
						UIManager.AddLastUI<UI_CoatOfArm>();
						UIManager.DestroyCoatOfArm();
					}
					else if(UIManager.UIExist<UI_BigWheel>())
					{
						// When the big wheel's m_BtnLock is false, the method returns without
						// recording or destroying any screen and without initialising recharge.
						if(!UIManager.GetBigWheel().m_BtnLock)
							return;
						UIManager.AddLastUI<UI_BigWheel>();
						UIManager.GetBigWheel().Destorythis();
					}
					else if(UIManager.UIExist<UI_PetDetail>())
					{
						UI_PetDetail petdetail = UIManager.GetPetDetail();
						if(petdetail.m_uiLvUp != null && petdetail.m_uiLvUp.transform.Find("quxiaobaocun").gameObject.activeInHierarchy)
						{
							// The confirm path does the recharge setup inside its callback and
							// returns, so the shared setup below does not run a second time.
							UIManager.GetConfirmDialogModel1().InitUI(GameData.GetLocalText("UI_PetDetail", "IsBackTitle"), GameData.GetLocalText("UI_PetDetail", "Des"), 
							GameData.GetLocalText("UI_PvPDailyReward", "Confirm"), ()=>{
								UI_PetDetail.IsHeroPath = false;
								UIManager.AddLastUI<UI_PetDetail>();
								UIManager.DestroyPetDetail();
								
								UI_Recharge recharge = UIManager.GetRecharge();
								recharge.InitData(1);
								UI_Recharge.SetReturnFlag(false);
							}, 
							null);
							
							return;
						}
						else
						{
							UI_PetDetail.IsHeroPath = false;
							UIManager.AddLastUI<UI_PetDetail>();
							UIManager.DestroyPetDetail();
						}
					}
					else
					{
						UIManager.AddLastUI<UI_MainUI>();
						UIManager.DestroyMainUI();
					}
					
					UI_Recharge recharge = UIManager.GetRecharge();
					recharge.InitData(1);
					UI_Recharge.SetReturnFlag(false);
				}));
		}
		else if(obj == m_BtnAddPowerPvE)
		{
			// When the buy dialog is not created, the hint depends on whether the VIP level is
			// still below the maximum.
			if(!UI_ConfirmDialog.CreateBuyPVEPowerUI(null))
			{
				if(PlayerData.VipLevel < GameData.GetVipLvMax())	//vip限购
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
				else
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
			}
		}
	}
	
	void OnDestroy()
	{
		// Hides any tip this bar opened so it does not outlive the bar.
		UI_CommonTips.OffTips();
	}

	void BgPress(GameObject go, bool state)
	{
		if(go == m_SprCoinBg && state)
		{
		}
		else if(go == m_SprPowerPvEBg && state)
		{
			UI_CommonTips.ShowTipsWithTitle(m_SprPowerPvEBg, GameData.GetLocalText("UI_TopControl", "hp"), GameData.GetLocalText("UI_TopControl", "bought"), TipsBgType.HorizontalTopRight, new Vector3(-27f, 0f, 0f), false);
		}
		
		// Any release hides the tip, whichever background was pressed.
		if(!state)
		{
			UI_CommonTips.OffTips();
		}
	}
}
