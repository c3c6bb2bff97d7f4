/*
 * Shows a battle-scene preview in which a hero's two skills and normal attack can be played one at
 * a time. Awake lays out the anchors and wires the three skill buttons and the back button to
 * BtnClick. InitData must then be called with a hero ID: it fills names and icons, loads the
 * preview scene asynchronously, and inside the load callback sets m_SkillCtrl and m_MainCamera and
 * starts the controller with a roster built from a JSON battle record. A skill click slides the
 * panels out, plays the skill through the controller, then slides them back. Leaving goes through
 * returnBack, either to the rent-hero screen after a server request or back to the hero preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英雄技能预览界面
/// 负责展示英雄技能动画效果，支持三种技能类型的预览
/// </summary>
public class UI_HeroSkillPreview : MonoBehaviour
{
	/// <summary>
	/// Set by InitData, and written by CreateHeroObj into roster slot 4 so the previewed hero takes
	/// that slot.
	/// </summary>
	private int m_HeroID;
	private UILabel m_HeroName;
	private GameObject m_BtnBack;
	/// <summary>
	/// The three skill buttons in jineng1..jineng3 order; an index here matches the same index in
	/// m_SkillIDs.
	/// </summary>
	private List<GameObject> m_BtnSkills;
	private GameObject m_SkillPreview;
	private Camera m_MainCamera;
	private BattleTest_DispManager m_SkillCtrl;   //用于播放扮演NPC的动画
	/// <summary>
	/// Filled as Skill0[0], Skill1[0], NAtk0, so button 0 plays the first skill and button 2 plays
	/// the normal attack.
	/// </summary>
	private List<int> m_SkillIDs;
	private UI_BattleComboSkillItem m_BattleComboSkill;
	/// <summary>
	/// Holds the quality shadow distance from before the preview raises it to 150 under hard
	/// shadows; the hero-preview branch of returnBack writes it back.
	/// </summary>
	private static float m_ShadowDistance;
	/// <summary>
	/// Becomes true as the panels start their 0.3s slide out. It gates skill clicks and FadeIn.
	/// </summary>
	private bool mIsMove = false;

	/// <summary>
	/// OnDestroy passes this same list to ReleaseAssetFromDict, so any resource added here is also
	/// released there.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resNameList = new List<string>();

		resNameList.Add("Prefabs/UI/Pubs/UI_HeroSkillPreview");
		resNameList.Add("LightMap/LV_Battle01/LightmapFar-0");
		resNameList.Add("Prefabs/Scenes/Battle/GroundPoints");
		resNameList.AddRange(BattleUI_FloatLabelMgr.GetResName());

		return resNameList;
	}

	void Awake()
	{
		List<UIAnchor> listTatalAnchor = new List<UIAnchor>(){
			this.transform.Find("jinengtubiao").gameObject.GetComponent<UIAnchor>(),
			this.transform.Find("fanhui").gameObject.GetComponent<UIAnchor>(),
			this.transform.Find("taitou").gameObject.GetComponent<UIAnchor>()
		};
		UICommon.SetAnchorPosByScreen(listTatalAnchor, this.gameObject);
		m_HeroName = this.transform.Find("taitou/juesemingzi_wenzi").GetComponent<UILabel>();
		m_HeroName.pivot = UIWidget.Pivot.Left;
		m_BtnBack = this.transform.Find("fanhui/liaolifanhui").gameObject;
		m_BtnSkills = new List<GameObject>();
		// Builds paths such as "jinengtubiao/jineng2/jinengbg". All three buttons and the back
		// button share BtnClick, which tells them apart by object reference.
		for (int i = 1; i <= 3; i++) {
			GameObject btn = this.transform.Find("jinengtubiao/jineng" + i + "/jinengbg").gameObject;
			btn.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			m_BtnSkills.Add(btn);
			UIEventListener.Get(btn).onClick = BtnClick;
		}
		UILabel label = this.transform.Find("fanhui/fanhui").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(label, 1, UnityEngine.Color.black, "FZHTJW");
		// Moves the back label 2 units down after its font is set.
		label.gameObject.transform.localPosition = label.gameObject.transform.localPosition - new Vector3(0, 2, 0);
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
	}

	/// <summary>
	/// 初始化英雄技能预览数据
	/// 设置英雄名称、加载技能图标、并加载预览场景资源
	/// </summary>
	/// <param name="HeroID">英雄ID</param>
	public void InitData(int HeroID)
	{
		m_HeroID = HeroID;
		tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(HeroID);
		m_HeroName.text = heroInfo.Name;
		NGuiHelper.SetLabelFont(m_HeroName, 1, UnityEngine.Color.black, "FZHTJW");
		UISprite icon1 = this.transform.Find("jinengtubiao/jineng1/jinengtubiao").GetComponent<UISprite>();
		NGuiHelper.ChangeSkillIconByID(icon1, heroInfo.Skill0[0]);
		UISprite icon2 = this.transform.Find("jinengtubiao/jineng2/jinengtubiao").GetComponent<UISprite>();
		NGuiHelper.ChangeSkillIconByID(icon2, heroInfo.Skill1[0]);
		UISprite icon3 = this.transform.Find("jinengtubiao/jineng3/jinengtubiao").GetComponent<UISprite>();
		NGuiHelper.ChangeSkillIconByID(icon3, heroInfo.NAtk0);
		m_SkillIDs = new List<int>();
		m_SkillIDs.Add(heroInfo.Skill0[0]);
		m_SkillIDs.Add(heroInfo.Skill1[0]);
		m_SkillIDs.Add(heroInfo.NAtk0);
		// i runs from 1 to 3 to match the 1-based node names, while the ID list is 0-based; for i
		// = 2 the label under jineng2/skillname gets the name of m_SkillIDs[1], which is
		// Skill1[0].
		for (int i = 1; i < 4; i++) {
			tbl_SkillInfo skillInfo = SkillWrapper.FindSkillInfo(m_SkillIDs[i - 1]);
			UILabel label = this.transform.Find("jinengtubiao/jineng" + i + "/skillname").GetComponent<UILabel>();
			label.text = skillInfo.Name;
			NGuiHelper.SetLabelFont(label, 1, UnityEngine.Color.black, "FZHTJW");
		}

		List<string> list = new List<string>();
		list.Add("Prefabs/UI/Battle/SkillPreview/SkillPreview");
		list.Add("Prefabs/Scenes/LV_Battle01/Environment");
		list.AddRange(UI_BattleComboSkillItem.GetResName());
		// Everything that needs the preview scene is set inside this callback, after the bundles
		// have loaded; until it runs, m_SkillCtrl and m_MainCamera are null.
		StartCoroutine(ResourceMgr.LoadResBundle(list, () =>
		{
			m_SkillPreview = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/SkillPreview/SkillPreview");
			m_SkillPreview.name = "SkillPreview";
			m_SkillPreview.transform.localPosition = Vector3.zero;
			m_SkillPreview.transform.localScale = Vector3.one;
			GameObject env = ResourceMgr.CreateGameObject("Prefabs/Scenes/LV_Battle01/Environment");
			env.name = "Environment";
			env.transform.parent = m_SkillPreview.transform.Find("Battle_Local_326");
			env.transform.localScale = Vector3.one;

			if (GameSetting.ShadowType == ShadowTypeEnum.Hard)
			{
				// The current distance is saved before it is raised to 150, so that returnBack can
				// restore it.
				m_ShadowDistance = QualitySettings.shadowDistance;
				QualitySettings.shadowDistance =150;
			}
			LightMapMgr.SetLightMap("LightMap/LV_Battle01/LightmapFar-0");
			m_SkillCtrl = m_SkillPreview.transform.Find("Battle_Local_326").GetComponent<BattleTest_DispManager>();
			m_MainCamera = m_SkillPreview.transform.Find("Battle_Local_326/GroundPoints/CameraMain").GetComponent<Camera>();

			// Runs after m_SkillCtrl is assigned, because CreateHeroObj starts that controller's
			// Init.
			CreateHeroObj();
			m_BattleComboSkill = UIManager.GetBattleComboSkillItem();
		}));
	}

	/// <summary>
	/// Reads a stored battle record, puts the previewed hero into member slot 4, and passes the
	/// controller 12 role IDs. A missing asset or a failed parse logs an error and returns without
	/// starting the controller.
	/// </summary>
	private void CreateHeroObj()
	{
		BattleRecord re = null;
		TextAsset json = ResourceMgr.GetRes<TextAsset>("Json/GameData/hero_skill_preview");
		if (json != null)
		{
			re = GameJson.ToObject<BattleRecord>(json.text);
			if (re == null)
			{
				Debug.LogError("Get hero json error");
				return;
			}
		}
		else
		{
			Debug.LogError("Get hero json error");
			return;
		}

		if (re.Members[4] != null)
		{
			re.Members[4].RoleID = m_HeroID;
		}

		List<int> npcList = new List<int>();
		// Empty slots become -1. For example, if only Members[4] exists, the list holds the hero
		// ID at index 4 and -1 at the other 11 indices.
		for (int i = 0; i < 12; i++)
		{
			if (re.Members[i] != null)
			{
				int npcID = re.Members[i].RoleID;
				npcList.Add(npcID);
			}
			else
			{
				npcList.Add(-1);
			}
		}

		StartCoroutine(m_SkillCtrl.Init(npcList));
	}

	private void BtnClick(GameObject obj)
	{
		if (obj == m_BtnBack)
		{
			returnBack();
		}
		else
		{
			// All skill buttons share the node name "jinengbg", so the button index is found by
			// comparing against m_BtnSkills.
			if (obj.name.Equals("jinengbg"))
			{
				if (!mIsMove)
				{
					for (int i = 0; i < m_BtnSkills.Count; i++)
					{
						if (obj == m_BtnSkills[i])
						{
							// Only button 0 also slides the top panels (fanhui, taitou) away.
							// FadeIn receives the same index and brings the top panels back only
							// for index 0, so each pair of slides matches.
							if (i == 0)
							{
								FadeOut();
							}
							else if (i == 1)
							{
								FadeOut(false);
							}
							else if (i == 2)
							{
								FadeOut(false);
							}
							// The skill ID is assigned before the controller's play coroutine is
							// started.
							m_SkillCtrl.skillID = m_SkillIDs[i];
							StartCoroutine(StartPlaySkill(i));
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 异步播放技能动画
	/// 等待技能动画播放完成后淡入UI界面
	/// </summary>
	/// <param name="BtnIndex">技能按钮索引</param>
	/// <returns>协程枚举器</returns>
	public IEnumerator StartPlaySkill(int BtnIndex)
	{
		// Waits until the controller's coroutine finishes, then slides back in the panels that
		// this button index moved out.
		yield return StartCoroutine(m_SkillCtrl.StartPlaySkill());
		FadeIn(BtnIndex);
	}

	#region 显隐状态处理

	/// <summary>
	/// Slides the panels 300 units off screen over 0.3s. mIsMove is set as the slide starts, so a
	/// click during the slide is ignored.
	/// </summary>
	public void FadeOut(bool isTop = true)
	{
		if (!mIsMove)
		{
			mIsMove = true;
			iAction.AddAction(this.transform.Find("duihua").gameObject, new ActionMoveBy(0.3f, new Vector3(0, -300, 0)));
			iAction.AddAction(this.transform.Find("jinengtubiao").gameObject, new ActionMoveBy(0.3f, new Vector3(0, -300, 0)));
			if (isTop)
			{
				iAction.AddAction(this.transform.Find("fanhui").gameObject, new ActionMoveBy(0.3f, new Vector3(0, 300, 0)));
				iAction.AddAction(this.transform.Find("taitou").gameObject, new ActionMoveBy(0.3f, new Vector3(0, 300, 0)));
			}
		}
	}
	/// <summary>
	/// Reverses FadeOut's moves and clears mIsMove as the slide-in starts, so the next skill click
	/// is accepted. If mIsMove is already false, nothing moves.
	/// </summary>
	public void FadeIn(int BtnIndex)
	{
		if (mIsMove)
		{
			mIsMove = false;
			iAction.AddAction(this.transform.Find("duihua").gameObject, new ActionMoveBy(0.3f, new Vector3(0, 300, 0)));
			iAction.AddAction(this.transform.Find("jinengtubiao").gameObject, new ActionMoveBy(0.3f, new Vector3(0, 300, 0)));
			if (BtnIndex == 0)
			{
				iAction.AddAction(this.transform.Find("fanhui").gameObject, new ActionMoveBy(0.3f, new Vector3(0, -300, 0)));
				iAction.AddAction(this.transform.Find("taitou").gameObject, new ActionMoveBy(0.3f, new Vector3(0, -300, 0)));
			}
		}
	}
	#endregion
	/// <summary>
	/// Destroys the preview scene created in InitData, unregisters this UI and releases the
	/// resources listed by GetResName.
	/// </summary>
	void OnDestroy()
	{
		Object.Destroy(m_SkillPreview);
		UIManager.RemoveDict<UI_HeroSkillPreview>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	private void returnBack()
	{
		// The static flag chooses the exit path: back to the rent-hero check screen, or back to
		// the hero preview.
		if (UI_RentHeroCheck.s_IsRentHeroPreview) {

			// Requests hire info from the server. On any failure, whether in the HTTP result or in
			// the rt field, nothing further happens and this screen stays open.
			HttpCmd cmd = HttpCmd.CmdGethireinfo();
            UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                if (ret == HttpResult.Success)
                {
                    Debug.Log("GetRentList:" + strJson);
                    PELVATIA_Mercenaries request = GameJson.ToObject<PELVATIA_Mercenaries>(strJson);
                    if (request.rt == (int)HttpResult.Success)
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_RentHeroCheck.GetResName(), () =>
                        {

                            UI_RentHeroCheck ui = UIManager.GetRentHeroCheck();
                            // The static collections are cleared first so they are rebuilt only
                            // from this response; each mercenary is mapped to its index both ways.
                            UI_RentHeroMain.ClearDic();
                            for (int i = 0; i < request.Mercenaries.Length; i++)
                            {
                                UI_RentHeroMain.s_ChangeBtnDic.Add(request.Mercenaries[i], i);
                                UI_RentHeroMain.s_ChangeBtnIndexDic.Add(i, request.Mercenaries[i]);
                                // Only mercenaries with type -1 are added to s_HeroInfolist.
                                if (request.Mercenaries[i].type == -1) {
                                    UI_RentHeroMain.s_HeroInfolist.Add(request.Mercenaries[i]);
                                }
                            }
                            ui.Init(request.Mercenaries[UI_RentHeroCheck.s_RentheroIndex], PlayerData.GetFlagValueEx(e_Flag_Extend.RENT_HERO_GUIDE), false);
                            UIManager.AddLastUI<UI_RentHeroMain>();
                            Town_Manager.SceneCtrl.ShowAll(true);
                            UIManager.DestroyHeroSkillPreview();
                            UIManager.DestroyMainUI();
                            // The flag is cleared only after the rent screen is shown and this
                            // screen is destroyed.
                            UI_RentHeroCheck.s_IsRentHeroPreview = false;
                        }));
                    }
                }
            }));
		
		
		}
		else {
            List<string> objects = UI_HeroPreview.GetResName();
            // Loads the hero preview resources, resets that screen, destroys this one and restores
            // the saved shadow distance under hard shadows.
            StartCoroutine(UICommon.LoadUIRes(objects, () =>
            {
                UI_HeroPreview canvas = UIManager.GetHeroPreview();
                canvas.ResetDate();
                UIManager.DestroyHeroSkillPreview();
                if (GameSetting.ShadowType == ShadowTypeEnum.Hard)
                {
                    QualitySettings.shadowDistance = m_ShadowDistance;
                }
            }));
		}
	}

	/// <summary>
	/// Registers returnBack as the escape handler on every frame.
	/// </summary>
	void Update()
	{
		//返回英雄界面
		UIManager.SetEscapeCallback<UI_HeroSkillPreview>(() =>
		{
			returnBack();
		});
	}
}
