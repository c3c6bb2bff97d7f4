/*
 * Builds a title bar for another UI. InitDate takes the manager's instance, or a clone of it if
 * one already exists, parents it under a root, and sets the title text and font, putting it on the
 * curtain layer by default. Awake finds the title label and attaches a background effect, shrunk
 * to 0.3 scale and hidden. Start then sets depth, gives the background a UIPanel at the same
 * depth, and shows it only if m_isShowEffect is still true. So SetTitleLabel, if called before
 * Start, decides whether the effect appears. OnDestroy unregisters the type and releases the
 * resource names from GetResName.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Taitou : MonoBehaviour {
	
	GameObject m_uiSkill;
	GameObject m_uiSkillDes;
	UI_PubsBackground m_uiBg;
	UILabel m_uiLabel;
	bool m_isShowEffect = true;
	
	/// <summary>
	/// The same list is passed to ReleaseAssetFromDict in OnDestroy, so the background's resources
	/// are released together with this prefab.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> ret = new List<string>();
		ret.Add("Tips/UI_Taitou");
		ret.AddRange(UI_PubsBackground.GetResName());
		return ret;
	}
	
	void OnDestroy()
	{
	UIManager.RemoveDict<UI_Taitou>();
    UICommon.ReleaseAssetFromDict(GetResName());}

	// Use this for initialization
	void Awake () {
		UICommon.ScreenAutoFit(gameObject);
		
		m_uiLabel = transform.Find("taitou/title").GetComponent<UILabel>();
		m_uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		// Inactive children are included, so a background copied along with a cloned title bar is
		// reused rather than adding a second one.
		UI_PubsBackground[] copiedBg = transform.Find("taitou").GetComponentsInChildren<UI_PubsBackground>(true);
		if (copiedBg.Length > 0) {
			m_uiBg = copiedBg[0];
		} else if (UIManager.UIExist<UI_PubsBackground>()) {
			m_uiBg = Instantiate(UIManager.GetPubsBackground());
		} else {
			m_uiBg = UIManager.GetPubsBackground();
		}
		
		m_uiBg.SetBgActive(false);
		m_uiBg.transform.parent = transform.Find("taitou").transform;
		m_uiBg.transform.localPosition = new Vector3(0, 0, 0);
		m_uiBg.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
	}
	
	public static UI_Taitou InitDate(GameObject root, string word, bool isCurtain = true) {
		
		UI_Taitou uiTaitou = null;
		// With an instance already present, a copy is made so several title bars can be live at
		// once; otherwise the manager's own instance is used directly.
		if (UIManager.UIExist<UI_Taitou>()) {
			uiTaitou = Instantiate(UIManager.GetTaitou());
		} else {
			uiTaitou = UIManager.GetTaitou();
		}
		
		uiTaitou.transform.parent = root.transform;
		uiTaitou.transform.localScale = Vector3.one;
		
		UILabel uiName = uiTaitou.transform.Find("taitou/title").GetComponent<UILabel>();
		uiName.text = word;
		NGuiHelper.SetLabelFont(uiName, 1, Color.black, "FZHTJW");
		
		if (isCurtain) {
			UICommon.SetUILayerCurtain(uiTaitou.gameObject);
		}
		
		return uiTaitou;
	}
	
	public void SetTitleLabel(string TitleLabel, bool isShowEffect) {
		
		m_uiLabel.text = TitleLabel;
		NGuiHelper.SetLabelFont(m_uiLabel, 2, Color.black, "FZHTJW");
		m_isShowEffect = isShowEffect;
		m_uiBg.gameObject.SetActive(isShowEffect);
	}
	
	void Start () {
		UIManager.SetDepth(gameObject);
		UIPanel panel = m_uiBg.GetComponent<UIPanel>();
		if (panel == null) panel = m_uiBg.gameObject.AddComponent<UIPanel>();
		// UIManager.SetDepth has just set this panel's depth; copying it keeps the background
		// effect drawn at the same depth as the title.
		panel.depth = gameObject.GetComponent<UIPanel>().depth;
		
		m_uiBg.SetBgActive(m_isShowEffect);
	}
	
	void Update () {
	}
}
