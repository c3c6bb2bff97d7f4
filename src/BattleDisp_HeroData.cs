/*
 * Keeps the display-side state of one battle unit tied to its scene Transform: table data, level
 * and member stats read once in Init, plus runtime HP, SP, shield values and a set of active state
 * names. Buff lists and trigger nodes come in through AddBuffs, RemoveBuffs and TriggerHandle,
 * which update bars through Battle_Manager.UI_HeroInfoBarMgr and, for indices below 6, the combo
 * skill item from UIManager. Every state change ends in RefreshStates, which compares
 * m_StateDict's keys against m_StateEffects to spawn or destroy effect objects, then picks a tint
 * and an animation from the active states. Init has to run before most members, since they
 * dereference transform and m_HeroInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleDisp_HeroData {

	public Transform transform;
	public BattleHero_PointsInfo m_HeroPoints; // local variable just for convenience
	
	private tbl_HeroInfo m_HeroInfo; // these are readonly and never changed after init
	public int m_HeroIndex = -1; // and rt_index
	private int m_Level = -1; // also just for convenience, because it's obtained when instantiated
	private int m_Rare; // also just for convenience
	private int m_Star; // also just for convenience
	private int m_SuperClass; // also just for convenience
	
	private string m_LastAnimName;
	/// <summary>
	/// Effect objects spawned per state name; a state gets an entry only when it has a table row,
	/// and the entry's objects are destroyed when the state leaves the list.
	/// </summary>
	private Dictionary<string, List<GameObject>> m_StateEffects = new Dictionary<string, List<GameObject>>();
	/// <summary>
	/// Used as a set of active state names; the value is always 1.
	/// </summary>
	private Dictionary<string, int> m_StateDict = new Dictionary<string, int>();

	private int m_PowerUpRemain; // for mozu 2 skills with consistent effect
	
	private int m_MaxHP = -1; // need to record because each time change HP, set the max value again
	private int m_RtHP = -1; // for dispatch anim and UI info
	private int m_RtSP = -1; // for dispatch anim and UI info
	private bool m_IsAlive = true; // false => is dying
	private bool m_IsMoving = false;
	private bool m_IsHitting = false;

	/// <summary>
	/// -1 means no shield is recorded; AddBuffs turns -1 into 0 before adding, and SetShieldBar
	/// draws m_ShieldCur / m_ShieldMax.
	/// </summary>
	private int m_ShieldCur = -1;
	private int m_ShieldMax = -1;

	/// <summary>
	/// Caches the last tint so SetColor can skip material writes when nothing changed.
	/// </summary>
	private Color m_LastColor = Color.white;
	private static string m_EffectPrefabPath = "Prefabs/Effects/Battle/";

	/// <summary>
	/// Time.realtimeSinceStartup at the last SetSPBar call.
	/// </summary>
	private float m_LatestSpTime;

	public bool IsMoving {
		get {
			// A destroyed Unity object compares equal to null, so a unit whose transform is gone
			// always reports not moving.
			if (transform == null) {
				m_IsMoving = false;
			}
			return m_IsMoving;
		}
		set {
			m_IsMoving = value;
		}
	}

	public bool IsHitting {
		get {
			return m_IsHitting;
		}
		set {
			m_IsHitting = value;
		}
	}

	public bool IsAlive {
		get {
			return m_IsAlive;
		}
		set {
			m_IsAlive = value;
		}
	}

	public int PowerUpRemain {
		get {
			return m_PowerUpRemain;
		}
	}

	public int CurSP {
		get {
			return m_RtSP;
		}
		set {
			m_RtSP = value;
		}
	}

	public int CurHP {
		get {
			return m_RtHP;
		}
		set {
			m_RtHP = value;
		}
	}

	public int MaxHP {
		get {
			return m_MaxHP;
		}
		set {
			m_MaxHP = value;
		}
	}

	public int Level {
		get {
			return m_Level;
		}
	}

	public tbl_HeroInfo HeroInfo {
		get {
			return m_HeroInfo;
		}
	}

	public int Rare {
		get {
			return m_Rare;
		}
	}

	public int Star {
		get {
			return m_Star;
		}
	}

	public int SuperClass {
		get {
			return m_SuperClass;
		}
	}

	public int KillerIndex {
		get {
			return -1;
		}
	}

	public int HeroIndex {
		get {
			return m_HeroIndex;
		}
		set {
			m_HeroIndex = value;
		}
	}

	/// <summary>
	/// trim the special III, IV from the ID (for obtaining the trans dict), if not special, II -> II, namely the origin
	/// </summary>
	public int HeroIDOrigin {
		get {
			return BattleDisp_Util.GetHeroIDOrigin(m_HeroInfo.ID);
		}
	}

	public float LatestSpTime {
		get {
			return m_LatestSpTime;
		}
	}

	/// <summary>
	/// Only the index is set here; Init fills in the transform and table data.
	/// </summary>
	public BattleDisp_HeroData(int index) {
		m_HeroIndex = index;
	}

	public void Init(Transform transform, int heroID, BattleObject obj = null, BattleMember member = null) {
		// basic
		this.transform = transform;
		m_HeroPoints = transform.GetComponent<BattleHero_PointsInfo>();
		m_HeroInfo = HeroWrapper.FindHeroInfo(heroID);
		// When no hero row matches, the id is looked up as a cannon and its SiegeWeaponID is used
		// as the character id.
		if (m_HeroInfo == null) { // guns
			GameData.FindCannonInfo(heroID);
			m_HeroInfo = GameData.FindCharacterInfo(GameData.FindCannonInfo(heroID).SiegeWeaponID);
		}
		// Without obj the level defaults to 1; without member, rare, star and super class default
		// to 0, and negative values are clamped to 0.
		m_Level = (obj == null) ? 1 : obj.GetLevel();
		m_Rare = (member == null) ? 0 : Mathf.Max(0, member.FoodRare);
		m_Star = (member == null) ? 0 : Mathf.Max(0, member.Star);
		m_SuperClass = (member == null) ? 0 : Mathf.Max(0, member.SuperClass);
	}

	/// <summary>
	/// Play effects, record abnormal states.
	/// </summary>
	/// <param name="buffs"></param>
	public void AddBuffs(List<BattleBuff> buffs, bool initFlag = false) { // add buff effects
		// Each matching buff adds its Param to the shield max, starting from 0 when none was
		// recorded: max -1 with Params 300 and 200 gives 500. The bar animation is created once
		// per call when any buff matches.
		List<BattleBuff> shieldBuffs = BattleBuff.ListClone(buffs, 207, m_HeroIndex); // shield
		if (shieldBuffs.Count > 0) {
			for (int i = 0; i < shieldBuffs.Count; ++i) {
				BattleBuff buff = shieldBuffs[i];
				m_ShieldMax = (m_ShieldMax == -1) ? 0 : m_ShieldMax;
				m_ShieldMax += buff.Param; // now the hp bar refreshes, the calculation is in client
			}
			Battle_Manager.UI_HeroInfoBarMgr.CreateBarAnim(m_HeroIndex);
		}
		// poison, burn
		List<BattleBuff> dotBuffs = BattleBuff.ListClone(buffs, -1, m_HeroIndex);
		for (int i = 0; i < dotBuffs.Count; ++i) {
			BattleBuff buff = dotBuffs[i];
			// Only buffs whose EffectInfo.BuffTime is 1 update the caster's remaining-time
			// display.
			if (buff.EffectInfo.BuffTime == 1) {
				UIManager.GetBattleComboSkillItem().SetSkillLeftTime(buff.CasterIndex, buff.SkillID, buff.Duration);
			}
		}
		// normal
		List<string> stateList = BattleDisp_Util.ConvBuffToName(dotBuffs);
		if (stateList.Count > 0) {
			AddStates(stateList, initFlag);
		}
	}

	/// <summary>
	/// Resetting both shield values to -1 makes the next shield buff start summing from 0.
	/// </summary>
	public void CallResetHpBarToNormalState() {
		Battle_Manager.UI_HeroInfoBarMgr.CallResetHpBarToNormalState(m_HeroIndex);
		m_ShieldCur = -1;
		m_ShieldMax = -1;
	}

	public void RemoveBuffs(List<BattleBuff> buffs, bool fromNode = false) { // remove buff effects
		// A null or empty list returns before any state refresh.
		if (buffs == null || buffs.Count <= 0) {
			return;
		}
		// remove power-up
		List<BattleBuff> powerUpBs = BattleBuff.ListClone(buffs, 103, m_HeroIndex); // hp upper bound
		if (powerUpBs.Count > 0) {
			// Only the first matching buff is used. Duration -255 calls ChangeHeroBackSkill with
			// the origin id; any other value stores Duration + 1, so 2 becomes 3.
			BattleBuff powerUpB = powerUpBs[0];
			if (powerUpB.Duration == -255) { // permanent remove, not from expire
				Battle_Manager.DispManager.ChangeHeroBackSkill(BattleDisp_Util.GetHeroIDOrigin(m_HeroInfo.ID), m_HeroIndex);
			}
			else { // from expire, -1 because each turn change happens on the end
				SetPowerUpRemain(powerUpB.Duration + 1);
			}
		}
		// remove shield
		List<BattleBuff> shieldBs = BattleBuff.ListClone(buffs, 207, m_HeroIndex); // shield
		if (shieldBs.Count > 0) {
			BattleBuff shieldB = shieldBs[0];
			// Runs only when a shield max is recorded. The max is cleared at once, but the bar is
			// removed after a 0.5 s delay; the callback reads CurHP when it runs, not when it is
			// scheduled, and passes -1 so the stored max HP is kept.
			if (shieldB.Duration == -255 && m_ShieldMax != -1) { // permanent remove
				m_ShieldMax = -1;
				iAction.AddAction(transform.gameObject, new ActionSequence(
					new ActionInterval(0.5f),
					new ActionCallback(() => {
						Battle_Manager.UI_HeroInfoBarMgr.DestroyBarAnim(m_HeroIndex);
						SetHPBar(CurHP, -1, false); // reset color
						Battle_Manager.UI_HeroInfoBarMgr.ShowState(m_HeroIndex, "FIX_ShieldExpire");
					})
				));
			}
		}
		// remove dot buffs
		List<BattleBuff> dotBuffs = BattleBuff.ListClone(buffs, -1, m_HeroIndex);
		if (dotBuffs.Count <= 0) {
			return;
		}
		// Buffs with BuffTime 1 and Duration other than -255 only refresh the caster's remaining
		// time and are dropped from the list so their states stay active; i-- makes up for
		// RemoveAt so the next element is not skipped. Those with -255 hide the skill damage and
		// stay in the list, so their states are removed.
		for (int i = 0; i < dotBuffs.Count; ++i) {
			BattleBuff buff = dotBuffs[i];
			if (buff.EffectInfo.BuffTime == 1) {
				if (buff.Duration == -255) {
					UIManager.GetBattleComboSkillItem().HideSkillDamage(buff.CasterIndex);
				}
				else {
					UIManager.GetBattleComboSkillItem().SetSkillLeftTime(buff.CasterIndex, buff.SkillID, buff.Duration + 1);
					dotBuffs.RemoveAt(i);
					i--;
				}
			}
		}
		// end
		List<string> stateList = BattleDisp_Util.ConvBuffToName(dotBuffs);
		RemoveStates(stateList);
	}

	/// <summary>
	/// Add to state list and play text.
	/// </summary>
	/// <param name="states"></param>
	public void AddStates(List<string> states, bool initFlag = false) {
		// With initFlag the bar and floating text are skipped, but the states are still recorded
		// and refreshed.
		if (!initFlag) {
			ShowInfoBar(true);
			Battle_Manager.UI_HeroInfoBarMgr.ShowStates(m_HeroIndex, states);
		}
		for (int i = 0; i < states.Count; ++i) {
			string state = states[i];
			// Assigning by key rather than Add makes repeated state names harmless.
			m_StateDict[state] = 1;
		}
		// The full active set is passed, not only the new names, because RefreshStates destroys
		// effects for any name missing from its list.
		RefreshStates(m_StateDict.Keys.ToList());
	}

	/// <summary>
	/// Remove corresponding state. Do nothing with text.
	/// </summary>
	/// <param name="states"></param>
	public void RemoveStates(List<string> states) {
		for (int i = 0; i < states.Count; ++i) {
			string state = states[i];
			// Names that are not active are ignored.
			if (m_StateDict.ContainsKey(state)) {
				m_StateDict.Remove(state);
			}
		}
		RefreshStates(m_StateDict.Keys.ToList());
	}

	public void ClearStates() {
		// Refreshing with an empty list destroys all state effects, resets the tint to white and,
		// if HP is above 0, returns to "standZD".
		m_StateDict.Clear();
		RefreshStates(m_StateDict.Keys.ToList());
	}

	public void InitUIInfoBar() {
		// Point 2 is the bar's attach point; SetTarget has to run before the bar manager can place
		// this unit's bar.
		Transform attachPoint = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, 2);
		Battle_Manager.UI_HeroInfoBarMgr.SetTarget(m_HeroIndex, attachPoint); // must
	}

	public void InitUI() {
		InitUIInfoBar();
		Battle_Manager.UI_HeroInfoBarMgr.UpdateAbnormalIcons(m_HeroIndex, null);
		// maxHP -1 keeps the stored max, and false skips the combo item's HP icon.
		SetHPBar(CurHP, -1, false);
	}

	/// <summary>
	/// Play animation. Case-sensitive.
	/// </summary>
	/// <param name="animName"></param>
	/// <param name="fadeLength"></param>
	/// <param name="queue"></param>
	public AnimationState CrossFadeQueued(string animName, float fadeLength, QueueMode queue) {
		// Returns null when there is no transform or no clip of that name, so callers must handle
		// null; m_LastAnimName changes only when a clip is actually queued.
		if (transform == null || transform.animation[animName] == null) {
			return null;
		}
		m_LastAnimName = animName;
		AnimationState state = transform.animation.CrossFadeQueued(animName, fadeLength, queue);
		state.name = animName; // this name must be assigned!
		return state;
	}

	public void CrossFade(string animName, float fadeLength = 0.2f, bool loop = true) {
		if (transform == null || transform.animation[animName] == null) {
			return;
		}
		m_LastAnimName = animName;
		// The wrap mode is rewritten on every call, so the same clip can loop once and play once
		// later.
		transform.animation[animName].wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
		transform.animation.CrossFade(animName, fadeLength);
	}

	public void Stop(string animName) {
		if (transform == null || transform.animation[animName] == null) {
			return;
		}
		if (animName == null) {
			transform.animation.Stop();
		}
		else {
			transform.animation.Stop(animName);
		}
	}

	public bool IsDefeatedAnim() {
		return BattleDisp_Util.IsDefeatedAnim(m_LastAnimName);
	}

	private void SetColor(Color color) {
		if (m_LastColor == color) {
			return;
		}
		// Renderer.material gives each renderer its own material instance, so the tint applies to
		// this unit only.
		foreach (SkinnedMeshRenderer skin in transform.GetComponentsInChildren<SkinnedMeshRenderer>()) {
			skin.material.SetColor("_Color", color);
		}
		m_LastColor = color;
	}

	/// <summary>
	/// Any running actions on each skin are cleared first, then "_AddColor" fades from zero to
	/// (1,1,1,0) and back, fadeTime each way; the default blink lasts 0.2 s.
	/// </summary>
	public void BlinkShininess(float fadeTime = 0.1f, float whiteTime = 0f) {
		SkinnedMeshRenderer[] skins = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < skins.Length; ++i) {
			iAction.ClearAction(skins[i].gameObject, false);
			Vector4 begin = Vector4.zero;
			Vector4 end = new Vector4(1, 1, 1, 0);
			// phrase 1 : come to white
			iAction.AddAction(skins[i].gameObject, new ActionSequence(
				new ActionMatVectorAnim(fadeTime, skins[i].material, "_AddColor", begin, end),
				new ActionMatVectorAnim(fadeTime, skins[i].material, "_AddColor", end, begin)
			));
		}
	}

	public void SetShieldBar(int shield) {
		// An unchanged value or -1 is ignored. The max rises to the current value when it is
		// exceeded, so the ratio stays at most 1: max 500 and shield 300 give a scale of 0.6.
		if (m_ShieldCur == shield || shield == -1) {
			return;
		}
		m_ShieldCur = shield;
		m_ShieldMax = (m_ShieldCur > m_ShieldMax) ? m_ShieldCur : m_ShieldMax;
		Battle_Manager.UI_HeroInfoBarMgr.SetBarAnimScale(m_HeroIndex, (float)m_ShieldCur / m_ShieldMax);
	}

	public void SetHPBar(int curHP, int maxHP = -1, bool updateIcon = true) {
		// maxHP -1 keeps the stored max.
		if (maxHP != -1) {
			m_MaxHP = maxHP;
		}
		// HP is clamped to the stored max: -50 becomes 0, and 1200 with max 1000 becomes 1000.
		m_RtHP = Mathf.Clamp(curHP, 0, m_MaxHP);
		Battle_Manager.UI_HeroInfoBarMgr.SetHP(m_HeroIndex, m_RtHP, m_MaxHP, m_HeroInfo.EveryHP);
		// Indices below 6 also update the combo skill item's HP bar.
		if (m_HeroIndex < 6 && updateIcon) {
			UIManager.GetBattleComboSkillItem().SetHPBar(m_RtHP, m_MaxHP, m_HeroIndex, true);
		}
	}

	public void SetSPBar(int curSP) {
		m_LatestSpTime = Time.realtimeSinceStartup;
		// The stored SP is clamped at 0; the soul bar receives curSP as passed.
		m_RtSP = Mathf.Max(0, curSP);
		if (m_HeroIndex < 6) {
			UIManager.GetBattleComboSkillItem().SetSoulBar(curSP, GameConfig.MaxSoulValue, m_HeroIndex, true);
		}
	}

	public void SetPowerUpRemain(int count, bool updateIcon = true) {
		m_PowerUpRemain = count;
	}

	public bool IsActive() {
		// activeSelf ignores whether parent objects are active.
		return transform.gameObject.activeSelf;
	}

	public void SetActive(bool flag) {
		// With no transform nothing happens, including the bar; otherwise the bar follows the
		// object's active flag.
		if (transform != null) {
			transform.gameObject.SetActive(flag);
			ShowInfoBar(flag);
		}
	}

	public void ShowInfoBar(bool flag) {
		if (flag) {
			// Hiding always goes through, but showing is skipped for identities 4, 7 and 10.
			if (m_HeroInfo.Identity != 4 // creep
				 && m_HeroInfo.Identity != 7 // doodad
				 && m_HeroInfo.Identity != 10) { // land-neutral
				Battle_Manager.UI_HeroInfoBarMgr.ShowBar(m_HeroIndex, true);
			}
		}
		else {
			Battle_Manager.UI_HeroInfoBarMgr.ShowBar(m_HeroIndex, false);
		}
	}
	
	/// <summary>
	/// For a node's effect, organize corresponding UI changes.
	/// </summary>
	/// <param name="node"></param>
	public void TriggerHandle(TriggerNode node) {
		// update bar
		if (node.DeltaHP != 0) {
			// A positive delta while stored HP is 0 or less is handled as a revival: states are
			// cleared, skill 9994 plays, the unit moves to ground point 0 and idles, and SP is set
			// to 0. This runs before SetHPBar, so m_RtHP still holds the old value.
			if (node.DeltaHP > 0 && m_RtHP <= 0) { // recover
				Battle_Manager.UI_HeroInfoBarMgr.ShowState(m_HeroIndex, "FIX_REVIVE");
				ClearStates();
				Battle_Manager.DispManager.StartPlaySkill(m_HeroIndex, 9994);
				Transform tf = Battle_Manager.ObjectManager.GetGroundPoint(m_HeroIndex, 0);
				transform.position = tf.position;
				transform.rotation = tf.rotation;
				CrossFade("standZD");
				SetSPBar(0);
			}
			// The bar uses the node's absolute CurHP; DeltaHP only drives the floating label.
			SetHPBar(node.CurHP); // update grid
			Vector3 offset = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, 1).position;
			int param = 1 << node.EffectParam[0]; // JsonToNode makes the EffectParam offset
			int skillLabelMode = 0; // -1/0: non-crit, 1: crit
			// change the damage with values
			Battle_Manager.UI_FloatLabelMgr.CreateLabel(m_HeroIndex, offset, node.DeltaHP, 1, 1.0f, 0, skillLabelMode);
		}
		// The comparison has to happen before SetShieldBar, which overwrites m_ShieldCur; a node's
		// CurShield of -1 means no shield data.
		if (m_ShieldCur != node.CurShield && node.CurShield != -1) {
			Vector3 offset = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, 1).position;
			Battle_Manager.UI_FloatLabelMgr.CreateLabel(m_HeroIndex, offset, 0, 16, 1.0f, 0, 0);
			SetShieldBar(node.CurShield); // individual, because may be from -1
		}
		// update soul bar after beats back
		if (node.CurSP != -1 && m_HeroIndex < 6) {
			// CurSP -1 means the node carries no SP; only indices below 6 animate the soul bar.
			Battle_Manager.DispManager.SoulMoveAnim(m_HeroIndex, m_HeroIndex, node.CurSP, 2, false);
		}
	}

	public void CreateEffect(string effectName, int heroPoint, Vector3 offset, float duration) {
		// A missing attach point skips the effect; otherwise the prefab is parented there at the
		// given local offset and destroyed after duration seconds.
		Transform objTf = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, heroPoint);
		if (objTf == null) {
			return; // may miss so no attach point
		}
		GameObject effPrefab = ResourceMgr.CreateGameObject(m_EffectPrefabPath + effectName, objTf);
		effPrefab.transform.localPosition = offset;
		effPrefab.transform.localEulerAngles = Vector3.zero;
		Object.Destroy(effPrefab, duration);
	}

	/// <summary>
	/// Refresh the state info in info bar, and create/destory the effect objects accordingly.
	/// </summary>
	/// <param name="stateList"></param>
	private void RefreshStates(List<string> stateList) {
		// set info bar icons
		Battle_Manager.UI_HeroInfoBarMgr.UpdateAbnormalIcons(m_HeroIndex, stateList);
		// create new effects
		for (int i = 0; i < stateList.Count; ++i) {
			string state = stateList[i];
			tbl_AbnormalStateInfo stateInfo = GameData.GetAbnormalStateInfo(state);
			// Effects are created only for states that have a table row and no entry yet, so
			// repeated refreshes never duplicate them. An entry is added even when no attach point
			// is found, leaving an empty list.
			if (stateInfo != null && !m_StateEffects.ContainsKey(state)) {
				List<GameObject> effs = new List<GameObject>();
				// StateEffect[0] names the prefab; StateEffect[1] loses its first character and
				// the rest is parsed as a hero point, so a value whose tail is "3" uses point 3.
				int point = int.Parse(stateInfo.StateEffect[1].Substring(1));
				Transform objTf = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, point);
				if (objTf != null) {
					GameObject effPrefab = ResourceMgr.CreateGameObject(m_EffectPrefabPath + stateInfo.StateEffect[0], objTf);
					effPrefab.transform.localPosition = Vector3.zero;
					effPrefab.transform.localEulerAngles = Vector3.zero;
					effs.Add(effPrefab);
				}
				// The burst state adds effects at points 5 and 6, using the hero's Effect and
				// Effect2 or a fixed fallback name when they are empty.
				if (state == UnitSpecialStates.UNIT_STATE_BURST.ToString()) {
					objTf = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, 5);
					if (objTf != null) {
						string backEffect = string.IsNullOrEmpty(this.HeroInfo.Effect) ? "effect_demon_baoqi" : this.HeroInfo.Effect;
						GameObject backEffPrefab = ResourceMgr.CreateGameObject(m_EffectPrefabPath + backEffect, objTf);
						effs.Add(backEffPrefab);
					}
					objTf = Battle_Manager.ObjectManager.GetHeroPoint(m_HeroIndex, 6);
					if (objTf != null) {
						string backEffect = string.IsNullOrEmpty(this.HeroInfo.Effect2) ? "effect_demon_baoqi" : this.HeroInfo.Effect2;
						GameObject backEffPrefab = ResourceMgr.CreateGameObject(m_EffectPrefabPath + backEffect, objTf);
						effs.Add(backEffPrefab);
					}
				}
				m_StateEffects.Add(state, effs);
			}
		}
		// remove old effects
		List<string> keys = m_StateEffects.Keys.ToList();
		for (int i = 0; i < keys.Count; ++i) {
			if (!stateList.Contains(keys[i])) {
				for (int j = 0; j < m_StateEffects[keys[i]].Count; ++j) {
					GameObject.Destroy(m_StateEffects[keys[i]][j]);
				}
				m_StateEffects.Remove(keys[i]);
			}
		}
		// set color
		List<tbl_AbnormalStateInfo> stateInfoList = new List<tbl_AbnormalStateInfo>();
		keys = m_StateEffects.Keys.ToList();
		for (int i = 0; i < keys.Count; ++i) {
			stateInfoList.Add(GameData.GetAbnormalStateInfo(keys[i]));
		}
		// Sorts by descending Priority. Later entries overwrite earlier ones in the loop below, so
		// the final color, animation and special state come from the lowest-priority state that
		// sets them.
		stateInfoList.Sort((tbl_AbnormalStateInfo info1, tbl_AbnormalStateInfo info2) => {
			return info2.Priority - info1.Priority;
		});
		Color color = Color.white;
		string animName = "standZD";
		UnitSpecialStates specState = UnitSpecialStates.UNIT_STATE_NORMAL;
		for (int i = 0; i < stateInfoList.Count; ++i) {
			tbl_AbnormalStateInfo info = stateInfoList[i];
			// color
			if (info.Color[0] != -1) {
				color = new Color(info.Color[0] / 255f, info.Color[1] / 255f, info.Color[2] / 255f);
			}
			// The text "null" marks a state with no animation of its own.
			if (info.Action.ToString() != "null") {
				animName = info.Action;
			}
			// team back skill fix
			if (m_HeroIndex < 6) {
				if (info.State == UnitSpecialStates.UNIT_STATE_STUN.ToString()) {
					specState = UnitSpecialStates.UNIT_STATE_STUN;
				}
				else if (info.State == UnitSpecialStates.UNIT_STATE_FROZEN.ToString()) {
					specState = UnitSpecialStates.UNIT_STATE_FROZEN;
				}
				else if (info.State == UnitSpecialStates.UNIT_STATE_SLEEP.ToString()) {
					specState = UnitSpecialStates.UNIT_STATE_SLEEP;
				}
				else if (info.State == UnitSpecialStates.UNIT_STATE_CHAOS.ToString()) {
					specState = UnitSpecialStates.UNIT_STATE_CHAOS;
				}
				else if (info.State == UnitSpecialStates.UNIT_STATE_SILENCE.ToString()) {
					specState = UnitSpecialStates.UNIT_STATE_SILENCE;
				}
			}
		}
		if (animName != m_LastAnimName) {
			// "standZD" is not played while HP is 0 or less, so a fallen unit keeps its pose, but
			// a state's own animation still plays.
			if (m_RtHP > 0 || animName != "standZD") {
				CrossFade(animName);
			}
		}
		// SetColor skips the material writes when the color matches the cached one.
		SetColor(color);
		if (m_HeroIndex < 6) {
			UIManager.GetBattleComboSkillItem().SetByHeroState(m_HeroIndex, specState);
		}
	}

}
