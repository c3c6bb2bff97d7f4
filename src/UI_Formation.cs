/*
 * Drives a six-slot hero formation screen: a FormationCtrl renders the hero models into a camera
 * texture inside a clipped panel, and six invisible touch objects over that texture let the player
 * drag models between slots, pick a team leader or fill empty slots. Awake hides and repositions
 * the scene parts and builds the clipped texture holder. Start creates the touch objects, the
 * controller and the guide arrows, and it reads m_HeroIDList, m_LeaderId, m_PlayerInfoType and
 * m_IsPlayerInfo, so these must be set before it runs. The flags m_IsSetOnBattle and
 * m_IsSetTeamLeader block dragging and decide which finger arrows show, and OffFinger clears both.
 * The virtual hooks objClick, ChangeTeamLeader and SendCmdHeroOnBattle only log or do nothing
 * here, and OnDestroy calls SendCmdHeroOnBattle before it releases the loaded assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Formation:MonoBehaviour
{	
	//阵型面板对象
	protected	GameObject	m_FormatPanel	= null;
	//阵型按钮对象
	protected	GameObject	m_FormatButton	= null;
	/// <summary>
	/// Pet button object. Nothing in this class assigns it.
	/// </summary>
	protected	GameObject	m_PetButton		= null;
	/// <summary>
	/// Combo-skill button. Awake moves it to x = -330 and hides two of its backgrounds, and Start
	/// hides it when the "UI_ComboSkill" system is not open.
	/// </summary>
	protected	GameObject	m_ComboSkillButton	= null;
	//设置队长按钮对象
	protected	GameObject	m_LeadButton	= null;
	//贴图对象
	protected	GameObject	m_Tex			= null;
	//英雄光环图标
	protected GameObject m_HaloIcon = null;
	//一个队伍加成描述
	protected UILabel m_HaloLbl = null;
	//队长贴图对象
	protected GameObject m_TeamLeaderLbl = null;
	//触摸对象列表
	protected	GameObject[]	m_TouchObj		= new GameObject[6];
	//阵型控制器
	protected	FormationCtrl	m_FormationCtrl	= null;
	//当前点击的按钮索引
	protected	int		m_CurClickIndex	= -1;
	//屏蔽按钮
	protected	bool	m_BtnLock		= false;
	//引导箭头是否已创建
	protected	bool	m_IsExistFinger	= false;
	//是否是查看战报对手玩家阵型
	protected	bool	m_IsPlayerInfo	= false;
	/// <summary>
	/// Selects which view this screen serves. In Start, four of these types make empty slots show a
	/// blinking plus icon.
	/// </summary>
	protected	UI_PlayerInfo.PlayerInfoType	m_PlayerInfoType	= UI_PlayerInfo.PlayerInfoType.Default;
	//是否正在设置队长
	protected	bool	m_IsSetTeamLeader	= false;
	//是否当前是设置上场阵型状态
	protected	bool	m_IsSetOnBattle		= false;
	//列表英雄信息
	protected	List<PELVATIA_OtherPlayerHeroInfo>	m_HeroIDList	= null;
	//队长ID
	protected	int		m_LeaderId	= -1;
	//预置资源是否加载完成
	protected	bool	m_IsLoaded	= false;
	//模型预置是否创建完成
	protected	bool	m_IsCreated	= false;
	//发包回调
	protected	CmdResultCallback	m_CallBack	= null;
	
	//加载资源列表
	public static List<string> GetResName()
	{
		// The list collects the arrow prefab names, the formation controller names and this
		// screen's own prefab. OnDestroy passes the same list to ReleaseAssetFromDict, so anything
		// loaded for this screen should be listed here.
		List<string> resNameList = new List<string>();
		//引导箭头预置
		resNameList.AddRange(UI_GameLvArrow.GetResName());
		//阵型控制器预置
		resNameList.AddRange(FormationCtrl.GetResName());
		//UI预置
		resNameList.Add("Formation/UI_Formation");
		
		return resNameList;
	}
	
	protected void Awake()
	{
		// Awake only hides, moves and restructures scene objects. Everything that depends on hero
		// data waits until Start.
		UICommon.ScreenAutoFit(gameObject, true);
		
		//隐藏场景上所有面板
		transform.Find("zhengxiing").gameObject.SetActive(false);
		// The "anniu" and "chongwu" groups are hidden here as a whole, while the buttons found
		// under "anniu" are still repositioned below.
		transform.Find("anniu").gameObject.SetActive(false);
		transform.Find("chongwu").gameObject.SetActive(false);
		transform.Find ("zhengxiing/shouhu_wenzi").gameObject.SetActive(false);
		
		//实例化阵型面板
		m_FormatPanel	= transform.Find("zhengxiing").gameObject;
		// This places the formation panel at a fixed offset from the screen root. The touch panel
		// created in Start is parented to it and inherits this offset.
		m_FormatPanel.transform.localPosition	= new Vector3(-360.0f, 34.0f, 0.0f);
		
		//隐藏背板和防守阵容标题
		m_FormatPanel.transform.Find("zheban1").gameObject.SetActive(false);
		m_FormatPanel.transform.Find("fangshouzhenrong").gameObject.SetActive(false);
		
		//实例化队长文本
		m_TeamLeaderLbl		= m_FormatPanel.transform.Find("teamLeader").gameObject;
		m_TeamLeaderLbl.SetActive(false);
		
		//重置设置队长按钮文本效果
		UILabel lbl = m_FormatPanel.transform.Find("duizhangbutton/szdz_wenzi").GetComponent<UILabel>();
		lbl.applyGradient = true;
		// The gradient runs from RGB (249,251,124) at the top to (249,177,3) at the bottom, scaled
		// to 0..1. White base color leaves the gradient untinted.
		lbl.gradientTop = new Color(249.0f / 255.0f, 251.0f / 255.0f, 124.0f / 255.0f);
		lbl.gradientBottom = new Color(249.0f / 255.0f, 177.0f / 255.0f, 3.0f / 255.0f);
		lbl.color = new Color(1.0f, 1.0f, 1.0f);
		
		//实例化阵型按钮
		m_FormatButton		= transform.Find("anniu/tiaozhangannoiu/anniu").gameObject;
		m_FormatButton.transform.localPosition	= new Vector3( -330.0f, m_FormatButton.transform.localPosition.y, 0.0f );
		//隐藏阵型按钮背景
		m_FormatButton.transform.Find("zhengxinganniu_bg3").gameObject.SetActive(false);
		m_FormatButton.transform.Find("zhengxinganniu_bg4").gameObject.SetActive(false);
		//实例化追击技按钮
		m_ComboSkillButton		= transform.Find("anniu/zhuijiji").gameObject;
		m_ComboSkillButton.transform.localPosition	= new Vector3( -330.0f, m_ComboSkillButton.transform.localPosition.y, 0.0f );
		//隐藏追击技按钮背景
		m_ComboSkillButton.transform.Find("zj_bg3").gameObject.SetActive(false);
		m_ComboSkillButton.transform.Find("zj_bg4").gameObject.SetActive(false);
		
		//创建模型贴图
		m_Tex			= m_FormatPanel.transform.Find("fanwei").gameObject;
		// A new panel with a soft clip of 330x460 around its centre is placed where m_Tex used to
		// be. m_Tex is then moved under it at the origin, so the oversized render texture is
		// cropped to the formation area.
		GameObject texParent = new GameObject();
		UIPanel texParentPanel = texParent.AddComponent<UIPanel>();
		texParentPanel.clipping = UIDrawCall.Clipping.SoftClip;
		texParentPanel.clipRange = new Vector4(0.0f, 0.0f, 330.0f, 460.0f);
		texParent.name = "texParent";
		texParent.transform.parent = m_Tex.transform.parent;
		texParent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		texParent.transform.localPosition = m_Tex.transform.localPosition;
		m_Tex.transform.parent = texParent.transform;
		m_Tex.transform.localScale	=	new Vector3(1.0f, 1.0f, 1.0f);
		m_Tex.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		UITexture sprit = m_Tex.AddComponent<UITexture>();
		// The texture keeps the screen aspect at a fixed height of 640. On a 1920x1080 screen the
		// width is ceil(640 * 1.7778) = 1138, so the result is 1138x640.
		sprit.SetDimensions((int)Mathf.Ceil(640.0f * ((float)Screen.width / (float)Screen.height)), (int)Mathf.Ceil(640.0f));
		// Layer 8 is set on the holder and every child, so that the texture is drawn by the camera
		// that renders that layer.
		UICommon.SetLayerWithChild(texParent, 8);
		UIManager.SetDepth(m_Tex.transform.parent.gameObject);
		
		//设置队长按钮
		m_LeadButton	= m_FormatPanel.transform.Find("duizhangbutton/zhenzhiduizhangi").gameObject;
		// BtnClick only acts when the clicked object is m_LeadButton.
		UIEventListener.Get(m_LeadButton).onClick	= BtnClick;
		
		//隐藏伙伴等级
		transform.Find("zhengxiing/bq_zu").gameObject.SetActive (false);
	}
	
	protected void Start()
	{
		// Fonts are rebound before any label is sized or filled below.
		NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");
		//实例化英雄光环
		m_HaloLbl = m_FormatPanel.transform.Find("yongqiguanghuan").GetComponent<UILabel>();
		// The label keeps a width of 110 and grows in height as the aura name needs.
		m_HaloLbl.SetDimensions(110, 30);
		m_HaloLbl.overflowMethod = UILabel.Overflow.ResizeHeight;
		m_HaloIcon = m_FormatPanel.transform.Find("jinengtubiao").gameObject;
		m_HaloIcon.AddComponent<BoxCollider>().size = new Vector3(75, 75, 1);
		
		//判断英雄光环enable状态
		if( m_LeaderId > 0 )
		{
			// A leader id above zero shows the leader's aura name and icon, and _refreshTeamLeader
			// greys them out when the leader is below the star and rarity threshold. The default
			// of -1, or zero, hides both instead.
			Debug.Log(m_LeaderId);
			_refreshTeamLeader(m_LeaderId);
		
			m_HaloLbl.text = SkillWrapper.FindSkillInfo(HeroWrapper.FindHeroInfo(m_LeaderId).LeaderAura).Name;
			NGuiHelper.ChangeSkillIconByID(m_HaloIcon.GetComponent<UISprite>(),HeroWrapper.FindHeroInfo(m_LeaderId).LeaderAura);
		}
		else
		{
			m_HaloLbl.gameObject.SetActive(false);
			m_HaloIcon.SetActive(false);
		}
		
		// While the icon is held, the aura tooltip appears, and releasing it hides the tooltip.
		// The tooltip level comes from SkillLevel[1] of the entry in m_HeroIDList whose id equals
		// m_LeaderId; when several match, the last one wins, and when none match the press is
		// ignored.
		UIEventListener.Get (m_HaloIcon).onPress = delegate(GameObject go, bool state)
		{
			PELVATIA_OtherPlayerHeroInfo heroInfo = null;
			for(int i = 0; i < m_HeroIDList.Count; i ++)
			{
				if(m_LeaderId == m_HeroIDList[i].id)
				{
					heroInfo = m_HeroIDList[i];
				}
			}
			if(heroInfo != null)
			{
				if(state == true)
				{
					UI_CommonTips.ShowVerticalTips (m_HaloIcon,
					                                SkillWrapper.GetSkillDes (m_LeaderId,
				                                          SkillWrapper.FindSkillInfo (HeroWrapper.FindHeroInfo (m_LeaderId).LeaderAura),false, heroInfo.SkillLevel[1]),
					                                TipsBgType.HorizontalBottomLeft,
					                                new Vector2(0f,0f),
					                                0);
				}
				else
				{
					UI_CommonTips.OffTips ();
				}
			}
			
		};
		
		//实例化触摸面板
		GameObject touchPanel	= new GameObject();
		// The touch panel gets the same local position as texParent, so that the slot touch areas
		// lie over the rendered models.
		touchPanel.name	= "touchPanel";
		touchPanel.transform.parent	= m_FormatPanel.transform;
		touchPanel.transform.localScale	=	new Vector3(1.0f, 1.0f, 1.0f);
		touchPanel.transform.localPosition = m_Tex.transform.parent.localPosition;
		
		//实例化阵型控制器
		m_FormationCtrl	= FormationCtrl.CreateFormationCtrl(gameObject);
		// The controller receives this UI and the current hero list and leader before its render
		// texture is taken for m_Tex.
		m_FormationCtrl.SetUIControl(this);
		m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId);
		//设置摄像机渲染贴图
		UITexture sprit	= m_Tex.GetComponent<UITexture>();
		sprit.mainTexture	= m_FormationCtrl.GetCamRenderTexture();
		
		//隐藏加号面板
		transform.Find("jiahaoweizhi/jiahao").gameObject.SetActive(false);
		
		//实例化触摸精灵
		for(int i = 0; i < 6; i ++)
		{
			m_TouchObj[i]	= new GameObject();
			// Slot objects are named "1" to "6". The drag callbacks parse the name back into the
			// 1-based slot index, so renaming them breaks every int.Parse(obj.name).
			m_TouchObj[i].name	= (i + 1).ToString();
			m_TouchObj[i].transform.parent	= touchPanel.transform;
			m_TouchObj[i].transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
			// Slots 1-3 sit in the x = 81 column and slots 4-6 in the x = -81 column, with y =
			// -144, 0 and 144 going up. For example, i = 4 gives slot 5 at (-81, 0).
			m_TouchObj[i].transform.localPosition	= new Vector3( ( i < 3 ? 81.0f : -81.0f ), -144.0f + ( i % 3 ) * 144.0f, 0.0f );
			UILabel label = m_TouchObj[i].AddComponent<UILabel>();
			label.text = string.Empty;
			label.SetDimensions(162, 144);
			GameObject plusObj = Instantiate(transform.Find("jiahaoweizhi/jiahao").gameObject);
			plusObj.name = "jiahao";
			plusObj.transform.parent = m_TouchObj[i].transform;
			plusObj.transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
			plusObj.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
			if( m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.BattleChoose
				|| m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.ExpeditionAtk
				|| m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.HeroList
				|| m_PlayerInfoType == UI_PlayerInfo.PlayerInfoType.ArenaAtkSelf )
			{
				// In these four modes m_HeroIDList must hold at least six entries. A null entry or
				// an id of zero or less counts as an empty slot and gets a blinking plus.
				if( m_HeroIDList[i] == null || m_HeroIDList[i].id <= 0 )
				{
					plusObj.SetActive(true);
					NGuiHelper.XingxingBlink(plusObj);
				}
			}
			NGuiHelper.SetDragItem( m_TouchObj[i],
			       delegate(GameObject obj)
			       {
						// The drag-start handler tells the controller which model is being
						// dragged, except in on-battle or leader mode.
						if( m_IsSetOnBattle || m_IsSetTeamLeader )
						{
							return ;
						}
						m_FormationCtrl.SetModelDrag(int.Parse(obj.name));
			    	},
					delegate(GameObject obj)
					{
						//列队状态
						if( m_IsSetOnBattle || m_IsSetTeamLeader )
						{
							// In either selection mode a drag is undone by snapping the object
							// back to its slot position, using the same formula as at creation.
							obj.transform.localPosition	= new Vector3((int.Parse(obj.name) - 1 < 3 ? 81.0f : -81.0f), -144.0f + ((int.Parse(obj.name) - 1) % 3) * 144.0f, 0.0f);
							return ;
						}
						// The dragged object is clamped to ±180 on both axes, which keeps it
						// within reach of the drop zones.
						if(obj.transform.localPosition.x < -180.0f)
						{
							obj.transform.localPosition = new Vector3(-180.0f, obj.transform.localPosition.y, 0.0f);
						}
						else if (obj.transform.localPosition.x > 180.0f)
						{
							obj.transform.localPosition = new Vector3(180.0f, obj.transform.localPosition.y, 0.0f);
						}
						if(obj.transform.localPosition.y < -180.0f)
						{
							obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, -180.0f, 0.0f);	
						}
						else if (obj.transform.localPosition.y > 180.0f)
						{
							obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 180.0f, 0.0f);
						}
						
						// The model is placed half the label height below the touch object, which
						// is 72 for the 144-high label. A touch object at (81, 0) puts the model
						// at (81, -72, 0).
						m_FormationCtrl.SetModelPos(int.Parse(obj.name),
							new Vector3(obj.transform.localPosition.x,
									obj.transform.localPosition.y - (obj.GetComponent<UILabel>().height / 2f),
									obj.transform.localPosition.z));
				},
			  delegate(GameObject obj)
			  {
					//列队状态禁止拖放
					if( m_IsSetOnBattle || m_IsSetTeamLeader )
					{
						// In either selection mode a drop changes nothing; the object just snaps
						// back.
						obj.transform.localPosition	= new Vector3((int.Parse(obj.name) - 1 < 3 ? 81.0f : -81.0f), -144.0f + ((int.Parse(obj.name) - 1) % 3) * 144.0f, 0.0f);	

						return ;
					}
						
					//默认交换为false
					bool bChange = false;
			  
					//获得上阵的数量
					List<int> heroTeam = HeroWrapper.GetHeroTeam();

					// Drop zones split each column at y = ±72 and end at ±216. On the right side,
					// y > 72 is slot 3, -72..72 is slot 2 and below -72 is slot 1; the left side
					// maps the same bands to 6, 5 and 4. For example, a drop at (100, 90) targets
					// slot 3. A drop on exactly y = 72 or -72 matches no band.
					if( m_HeroIDList.Count > 0 )
					{
						//是否在右侧
						if( obj.transform.localPosition.x > 0.0f )
						{
							if( obj.transform.localPosition.x < (float)(180+36) )
							{
								if(obj.transform.localPosition.y > (float)(72+0))
								{
									// After the exchange, the target slot stays draggable only if
									// its list entry now holds a hero, so an empty target slot is
									// not draggable.
									bChange = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 3);
									//触摸面板可拖动的设置
									obj.transform.parent.Find("3").GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[2].id > 0;
								}
								else if(obj.transform.localPosition.y > -(float)(72+0) && obj.transform.localPosition.y < (float)(72+0))
								{
									bChange = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 2);
									//触摸面板可拖动的设置
									obj.transform.parent.Find("2").GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[1].id > 0;
								}
								else if(obj.transform.localPosition.y < -(float)(72+0) && obj.transform.localPosition.y > -(float)(180+36))
								{
									bChange = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 1);
									//触摸面板可拖动的设置
									obj.transform.parent.Find("1").GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[0].id > 0;
								}
							}
						}
						else if(obj.transform.localPosition.x <= 0.0f)
						{
							if(obj.transform.localPosition.x > -(float)(180+36))
							{
								if(obj.transform.localPosition.y > (float)(72+0) && obj.transform.localPosition.y < (float)(180+36))
								{
									bChange = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 6);
									//触摸面板可拖动的设置
									obj.transform.parent.Find("6").GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[5].id > 0;
								}
								else if(obj.transform.localPosition.y > -(float)(72+0) && obj.transform.localPosition.y < (float)(72+0))
								{
									bChange = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 5);
									//触摸面板可拖动的设置
									obj.transform.parent.Find("5").GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[4].id > 0;
								}
								else if(obj.transform.localPosition.y < -(float)(72+0) && obj.transform.localPosition.y > -(float)(180+36))
								{
									bChange = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 4);
									//触摸面板可拖动的设置
									obj.transform.parent.Find("4").GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[3].id > 0;
								}
							}
						}
					
						// When no exchange happened, either outside every band or because
						// ExchangeModel returned false, the controller drops the model back into
						// its own slot.
						if( !bChange )
						{
							m_FormationCtrl.SetModelDrop(int.Parse(obj.name));
						}
						//拖动完毕恢复位置可拖动
						obj.GetComponent<UIDragDropItem2>().enabled = m_HeroIDList[int.Parse(obj.name) - 1].id > 0;
				
						//返还原有位置
						obj.transform.localPosition	= new Vector3((int.Parse(obj.name) - 1 < 3 ? 81.0f : -81.0f), -144.0f + ((int.Parse(obj.name) - 1) % 3) * 144.0f, 0.0f);
					}
			  });
			// Dragging is disabled when viewing another player's formation, when the list is
			// missing or shorter than the slot number, or when the slot is empty.
			if( m_IsPlayerInfo || m_HeroIDList == null || m_HeroIDList.Count <= i || m_HeroIDList[i] == null || m_HeroIDList[i].id <= 0)
				NGuiHelper.DisableDragItem(m_TouchObj[i]);
				
			// All slot clicks go to objClick, which subclasses override.
			UIEventListener.Get(m_TouchObj[i]).onClick = objClick;
		}
		
		if( !m_IsPlayerInfo )
		{
			//实例化引导箭头
			StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), delegate()
			               {
					UI_GameLvArrow gameLvArrow = UIManager.GetGameLvArrow();
					for(int i = 0; i < 6; i ++)
					{
						GameObject arrowObj = Instantiate(gameLvArrow.gameObject);
						UI_GameLvArrow arrow = arrowObj.AddComponent<UI_GameLvArrow>();
						arrow.setFingerTo(m_TouchObj[i],
						                          new Vector3(0.0f, 20f, 0.0f),
						                          new Vector3(0.6f, 0.6f, 0.6f),
						                            UI_GameLvArrow.FingerDir.BottomLeft,
												 false);
						m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(false);
					}
					
					Destroy(gameLvArrow.gameObject);
					if( m_IsSetOnBattle )
						ShowFinger();
					m_IsExistFinger = true;
				},	null));
		}
		// When that system is closed, the combo-skill button is hidden.
		if( !GameData.GetMainUISystemIsOpen ( "UI_ComboSkill", -1, false ) )
		{
			transform.Find ("anniu/zhuijiji").gameObject.SetActive (false);
		}
	}
	
	protected void touchCloseTips()
	{
		// Any key or click in a frame closes the hero tips and every team halo, so halos only last
		// until the next input.
		if( Input.anyKeyDown )
		{
			UI_PicTips.OffHeroTips ();
			CloseHeroTeamHalo();
		}
	}
	
	protected void Update()
	{
		touchCloseTips();
	}
	
	/// <summary>
	/// 回调. 资源加载完成
	/// </summary>
	public virtual void LoadModelCallback()
	{
		//预置资源载入完成
		m_IsLoaded	= true;
	}
	
	/// <summary>
	/// 回调. 资源实例化完成
	/// </summary>
	public virtual void CreateModelCallback()
	{
		//模型预置创建完成
		m_IsCreated	= true;
	}
	
	protected	void	_refreshTeamLeader(int leaderId)
	{
		// Heroes not found by id are ignored. A leader below 3 stars whose rarity is also below 3
		// gets the locked aura text and a grey icon. For example, star 2 with rare 2 is locked,
		// while star 3 with rare 1 or star 1 with rare 3 is shown in full color.
		NTM_Hero heroInfo = HeroWrapper.GetHeroByID(leaderId);
		if( heroInfo == null )
			return ;
		if( heroInfo.Star < 3 && heroInfo.Rare < 3 )
		{
			m_FormatPanel.transform.Find("dangqianguanghuan").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Formation", "leaderuplockAura");
			m_FormatPanel.transform.Find("jinengtubiao").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			m_FormatPanel.transform.Find("dangqianguanghuan").GetComponent<UILabel>().text = GameData.GetLocalText("UI_Formation", "leaderkAura");
			m_FormatPanel.transform.Find("jinengtubiao").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	public bool IsLoaded()
	{
		return m_IsLoaded;
	}
	
	public bool IsCreated()
	{
		return m_IsCreated;
	}
	
	protected void OnDestroy()
	{
		// The on-battle command is sent with the stored callback before the screen unregisters
		// from UIManager and its assets are released.
		SendCmdHeroOnBattle(m_CallBack);
		UIManager.RemoveDict<UI_Formation>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
	
	//按钮回调 *****************************************
	/// <summary>
	/// 回调. 按钮按下
	/// </summary>
	/// <param name='obj'>
	/// 按钮对象
	/// </param>
	private void BtnClick(GameObject obj)
	{
		//设置队长按钮
		if( obj.Equals(m_LeadButton) )
		{
			// Only m_LeadButton is handled here; any other object does nothing.
			ClickOnLeadButton();
		}
	}
	
	/// <summary>
	/// 回调. 触控面板点击
	/// </summary>
	/// <param name='obj'>
	/// 触控面板
	/// </param>
	protected	virtual void objClick(GameObject obj)
	{
		Debug.Log("UI_Formation");
	}
	
	/// <summary>
	/// 回调. 设置队长按钮按下
	/// </summary>
	protected void ClickOnLeadButton()
	{
		//切换设置上场设置状态
		if( m_IsSetOnBattle )
		{
			// Leaving on-battle mode comes first, so the two modes are never both active. The
			// leader flag then toggles: off to on shows the leader fingers, and on to off hides
			// all fingers.
			m_IsSetOnBattle = false;
			OffFinger();
		}
		//切换设置队长状态
		if( !m_IsSetTeamLeader )
		{
			m_IsSetTeamLeader = true;
			ShowFinger();
		}
		else
		{
			m_IsSetTeamLeader = false;
			OffFinger();
		}
	}
	
	/// <summary>
	/// 将英雄放到阵型上
	/// </summary>
	/// <param name='heroIndex'>
	/// 英雄索引
	/// </param>
	/// <param name='index'>
	/// 阵型位置ID
	/// </param>
	protected void HeroOnBattle(int heroIndex, int index)
	{	
		// GetFormationInfo returns the team count and puts a second count in heroCount. Equal
		// counts with an empty target slot (id 0 or less) mean there is no room, and the hero is
		// not placed.
		int heroCount = 0;
		int teamCount	= 0;
		teamCount	= HeroWrapper.GetFormationInfo(out heroCount);
		
		//判断阵型是否满员
		if( teamCount == heroCount && m_HeroIDList[index - 1].id <= 0)
		{
			UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_Formation", "LineupFull"));
			return ;
		}
		
		//如果替换的英雄是队长 重新设置队长
		if( HeroWrapper.GetHeroTeam()[index - 1] == HeroWrapper.GetTeamLeader() )
		{
			for(int i = 0; i < 6; i ++)
			{
				if( HeroWrapper.GetHeroTeam()[i] == 1)
					ChangeTeamLeader(i + 1);
			}
		}
		//设置model
		NTM_Hero heroInfo = HeroWrapper.GetHeroByIndex( heroIndex );
		// When the index does not resolve to a hero, it is looked up as a cannon, and that result
		// is used without a null check.
		if( heroInfo == null )
		{
			heroInfo = HeroWrapper.GetCannonByIndex(heroIndex);
		}
		m_FormationCtrl.PutNewModel (HeroWrapper.GetHeroLineupInfo (heroInfo.id, false),
		                             heroInfo.Star, index, null);
		//触摸面板可拖动的设置
		m_TouchObj[index - 1].GetComponent<UIDragDropItem2>().enabled = true;
		
		//获得已经上阵的数量
		heroCount = 0;
		teamCount	= 0;
		teamCount	= HeroWrapper.GetFormationInfo(out heroCount);

		//设置上阵状态显示
		transform.parent.Find("UI_Hero/yingxiongzhuangbei/weishangzhen").gameObject.SetActive(false);
		// These objects are looked up under the parent's "UI_Hero" node, so this method needs that
		// sibling screen to exist.
		transform.parent.Find("UI_Hero/yingxiongzhuangbei/yishangzhen").gameObject.SetActive(true);
		
		// OffFinger clears both mode flags, so the ShowFinger that follows shows arrows on every
		// slot whose id is below 80000, including empty ones.
		OffFinger();
		ShowFinger();
	}
	
	/// <summary>
	/// 显示光环
	/// </summary>
	/// <param name='id'>
	/// 当前的英雄ID
	/// </param>
	/// <param name='lineupList'>
	/// 当前的阵型列表
	/// </param>
	protected void ShowHeroTeamHalo1(int id, List<NTM_LineUp> lineupList)
	{
		// Null lineup entries become -1, which the int overload treats as an empty slot.
		List<int> heroList = new List<int>();
		for(int i = 0; i < lineupList.Count; i ++)
		{
			if(lineupList[i] == null)
			{
				heroList.Add(-1);
				continue;
			}
			heroList.Add(lineupList[i].id);
		}
		ShowHeroTeamHalo1(id, heroList);
	}
	
	/// <summary>
	/// 显示光环
	/// </summary>
	/// <param name='id'>
	/// 英雄ID
	/// </param>
	/// <param name='heroList'>
	/// 当前的阵型列表
	/// </param>
	protected void ShowHeroTeamHalo1(int id, List<int> heroList)
	{
		// Ids of zero or less and ids of 80000 and above are ignored. This variant reads the aura
		// from Skill2[0] of the hero table entry.
		if(id <= 0 || id >= 80000)
		{
			return ;
		}
		tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(id);
		tbl_SkillInfo aura = SkillWrapper.FindSkillInfo(heroInfo.Skill2[0]);

		m_FormationCtrl.transform.Find("teamHalo1").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo2").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo3").gameObject.SetActive(false);
		
		Debug.Log("TargetType: " + aura.TargetType);
		// OurAll lights teamHalo1, FrontSelf lights teamHalo3 and BackSelf lights teamHalo2.
		// SelfTag instead lights "teamHalo1" plus the slot number, from teamHalo11 to teamHalo16,
		// for each slot whose hero has a Tag equal to the aura's TargetParam. Any other target
		// type leaves every halo hidden.
		switch((TargetType)aura.TargetType)
		{
			case TargetType.OurAll:
				m_FormationCtrl.transform.Find("teamHalo1").gameObject.SetActive(true);
				break;
			case TargetType.FrontSelf:
				m_FormationCtrl.transform.Find("teamHalo3").gameObject.SetActive(true);
				break;
			case TargetType.BackSelf:
				m_FormationCtrl.transform.Find("teamHalo2").gameObject.SetActive(true);
				break;
			case TargetType.SelfTag:
				for(int i = 0; i < heroList.Count; i ++)
				{
					// Each per-slot halo is hidden first and then re-shown only on a tag match, so
					// slots that were lit by an earlier call are cleared.
					m_FormationCtrl.transform.Find("teamHalo1" + (i + 1).ToString()).gameObject.SetActive(false);
					if( heroList[i] <= 0 )
						continue;
					tbl_HeroInfo heroInfo1 = GameData.FindCharacterInfo(heroList[i]);
					if( heroInfo1.Tag == null )
						continue;
					for(int j = 0; j < heroInfo1.Tag.Length; j++)
					{
						if(heroInfo1.Tag[j] == aura.TargetParam)
						{
							m_FormationCtrl.transform.Find("teamHalo1" + (i + 1).ToString()).gameObject.SetActive(true);						
							break;
						}
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// 显示光环
	/// </summary>
	/// <param name='id'>
	/// 当前的英雄ID
	/// </param>
	/// <param name='lineupList'>
	/// 当前的阵型列表
	/// </param>
	protected void ShowHeroTeamHalo2(int id, List<NTM_LineUp> lineupList)
	{
		List<int> heroList = new List<int>();
		for(int i = 0; i < lineupList.Count; i ++)
		{
			if(lineupList[i] == null)
			{
				heroList.Add(-1);
				continue;
			}
			heroList.Add(lineupList[i].id);
		}
		ShowHeroTeamHalo2(id, heroList);
	}
	
	/// <summary>
	/// 显示光环
	/// </summary>
	/// <param name='id'>
	/// 英雄ID
	/// </param>
	/// <param name='heroList'>
	/// 当前的阵型列表
	/// </param>
	protected void ShowHeroTeamHalo2(int id, List<int> heroList)
	{
		// Unlike ShowHeroTeamHalo1, this reads Skill1[0], and FrontSelf and BackSelf light
		// teamHalo2 and teamHalo3 the other way round.
		if(id <= 0 || id >= 80000)
		{
			return ;
		}
		tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(id);
		tbl_SkillInfo aura = SkillWrapper.FindSkillInfo(heroInfo.Skill1[0]);

		m_FormationCtrl.transform.Find("teamHalo1").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo2").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo3").gameObject.SetActive(false);
		
		Debug.Log("TargetType: " + aura.TargetType);
		switch((TargetType)aura.TargetType)
		{
			case TargetType.OurAll:
				m_FormationCtrl.transform.Find("teamHalo1").gameObject.SetActive(true);
				break;
			case TargetType.FrontSelf:
				m_FormationCtrl.transform.Find("teamHalo2").gameObject.SetActive(true);
				break;
			case TargetType.BackSelf:
				m_FormationCtrl.transform.Find("teamHalo3").gameObject.SetActive(true);
				break;
			case TargetType.SelfTag:
			for(int i = 0; i < heroList.Count; i ++)
			{
				int j = 0;
				// The SelfTag halo index is moved to the other column: slots 1-3 map to 4-6 and
				// slots 4-6 map to 1-3. For example, slot 1 (i = 0) lights teamHalo14, and slot 5
				// (i = 4) lights teamHalo12.
				if(i + 1 > 3)
				{
					j = i + 1 - 3;
				}
				else
				{
					j = i + 1 + 3;
				}
				m_FormationCtrl.transform.Find("teamHalo1" + j).gameObject.SetActive(false);
				if( heroList[i] <= 0 )
						continue;
					tbl_HeroInfo heroInfo1 = GameData.FindCharacterInfo(heroList[i]);
					if( heroInfo1.Tag == null )
						continue;
					for(int k = 0; k < heroInfo1.Tag.Length; k++)
					{
						if(heroInfo1.Tag[k] == aura.TargetParam)
						{
							m_FormationCtrl.transform.Find("teamHalo1" + j).gameObject.SetActive(true);						
							break;
						}
					}
			}
			break;
		}
	}
	
	protected void CloseHeroTeamHalo()
	{
		// This hides the three area halos and all six per-slot halos, the full set that the two
		// ShowHeroTeamHalo methods can turn on.
		m_FormationCtrl.transform.Find("teamHalo1").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo2").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo3").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo11").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo12").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo13").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo14").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo15").gameObject.SetActive(false);
		m_FormationCtrl.transform.Find("teamHalo16").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 显示触摸精灵的箭头
	/// </summary>
	public	void	ShowFinger()
	{
		//播放触摸动画
		for(int i = 0; i < 6; i ++)
		{
			// Slots with an id of 80000 or more never get a finger. In leader mode, empty slots
			// and heroes whose Identity is 9 are also skipped.
			if(m_HeroIDList != null && m_HeroIDList[i] != null && m_HeroIDList[i].id < 80000)
			{
				if( m_IsSetTeamLeader && ( m_HeroIDList[i].id <= 0 || HeroWrapper.FindHeroInfo(m_HeroIDList[i].id).Identity == 9) )
					continue;
				
				// The finger animation restarts before the finger becomes visible, so it plays
				// from the beginning.
				m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>().Restart();
				m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// 关闭触摸精灵箭头
	/// </summary>
	public	void	OffFinger()
	{
		//关闭触摸动画
		for(int i = 0; i < 6; i ++)
		{
			// Slots whose arrow has not been attached yet are skipped, so this is safe to call
			// before the arrow load in Start finishes.
			if(m_TouchObj[i] == null || m_TouchObj[i].transform.Find("shouzhi") == null || m_TouchObj[i].transform.Find("shouzhi/shouzhi") == null)
				continue;
			if(m_TouchObj[i].transform.Find("shouzhi/shouzhi") != null)
			{
				m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>().Restart();
				if( m_TouchObj[i].transform.Find("shouzhi").gameObject.activeInHierarchy )
					m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(false);
			}
		}
		// Both mode flags are cleared here, so any call to OffFinger also leaves leader and
		// on-battle mode.
		m_IsSetTeamLeader = false;
		m_IsSetOnBattle = false;
	}
	
	/// <summary>
	/// 改变队长
	/// </summary>
	/// <param name='index'>
	/// 阵型索引
	/// </param>
	protected virtual void ChangeTeamLeader(int index)
	{
	}
	
	/// <summary>
	/// 发起状态修改. 停止状态修改
	/// <param name='callback'>
	/// 回调
	/// </param>
	/// </summary>
	public virtual void SendCmdHeroOnBattle(CmdResultCallback callback = null)
	{
		
	}
	
	/// <summary>
	/// 交换2个指定索引的英雄
	/// </summary>
	public virtual void ExchangeHero( int index1, int index2 )
	{
		// Indices are 1-based. The two team entries are swapped, and then the hero list and leader
		// are fetched again from HeroWrapper and passed to the controller, so the view follows
		// HeroWrapper's data rather than the local list.
		List<int> updateList = HeroWrapper.GetHeroTeam();
		
		int k = updateList[index1 - 1];
		updateList[index1 - 1] = updateList[index2 - 1];
		updateList[index2 - 1] = k;
		
		//交换位置特殊处理  英雄列表需重新查找
		m_HeroIDList = HeroWrapper.GetTeamHeroInfoOnlyWithEquip();
		//队长处理.
		m_LeaderId = HeroWrapper.GetHeroByIndex( HeroWrapper.GetTeamLeader() ).id;
		
		m_FormationCtrl.SetHeroIDList(m_HeroIDList, m_LeaderId );
		
		// A slot whose team entry is above zero after the swap hides its plus icon. Otherwise the
		// plus is shown and set blinking.
		if( updateList[index1 - 1] > 0 )
		{
			//关闭加号
			m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive(false);
		}
		else
		{
			//打开加号
			m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject.SetActive(true);
			NGuiHelper.XingxingBlink(m_TouchObj[index1 - 1].transform.Find("jiahao").gameObject);
		}
		
		if( updateList[index2 - 1] > 0 )
		{
			//关闭加号
			m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive(false);
		}
		else
		{
			//打开加号
			m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject.SetActive(true);
			NGuiHelper.XingxingBlink(m_TouchObj[index2 - 1].transform.Find("jiahao").gameObject);
		}
	}
	
	/// <summary>
	/// 重置阵型状态
	/// </summary>
	public void ResetState()
	{
		// OffFinger already clears both flags, and they are set to false again here as well.
		OffFinger();
		m_IsSetTeamLeader = false;
		m_IsSetOnBattle = false;
	}
	
	/// <summary>
	/// 获得触摸面板
	/// </summary>
	/// <returns>The touch panel.</returns>
	public GameObject GetTouchPanel(int index)
	{
		// The index is 0-based, unlike the 1-based slot numbers used by the drag handlers and
		// ExchangeHero.
		return m_TouchObj[index];
	}
}
