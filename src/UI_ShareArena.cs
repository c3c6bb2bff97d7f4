/*
 * Arena share screen showing the player's rank, team combat power, portrait, frame, name, server
 * and up to six team heroes with their stars. The share button hides the button group, captures a
 * fixed screen area through UI_ShareUtil.Take and shows the group again. Awake caches the objects,
 * which Init depends on. The callback passed to Init runs once when the screen is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ShareArena : MonoBehaviour
{
	private GameObject m_ObjBtnGroup;
	private GameObject m_BtnShare;
	private GameObject m_BtnBack;
	private GameObject m_ExtraRoot;
	private GameObject m_MalePic;
	private GameObject m_FemalePic;
	private GameObject m_ObjHeroIcon;
	private UILabel m_LabelRank;
	private UILabel m_LabelCombatPower;
	/// <summary>
	/// Called once from OnDestroy and then cleared.
	/// </summary>
	private System.Action m_Callback;

    void Update()
    {
        UIManager.SetEscapeCallback<UI_ShareArena>(
            () =>
            {
                returnBack();
            }
        );
    }

    #region Init
    public void Init(int rank, int combatPower, System.Action callback)
	{
		m_Callback = callback;
		
		m_LabelRank.text = rank.ToString();
		m_LabelCombatPower.text = combatPower.ToString();
		
		UISprite iconSprite = m_ExtraRoot.transform.Find("wanjaitouxiang/hero_icon").GetComponent<UISprite>();
		UI_ShareUtil.ChangeShareIcon(iconSprite);
		
		UISprite frame = m_ExtraRoot.transform.Find("wanjaitouxiang/hero_frame").GetComponent<UISprite>();
		UI_ShareUtil.ChangeShareFrame(frame);
		
		m_ExtraRoot.transform.Find("mizi").GetComponent<UILabel>().text = UI_ShareUtil.PlayerName;
		m_ExtraRoot.transform.Find("fuwuqi").GetComponent<UILabel>().text = UI_ShareUtil.ServerName;
		
		int heroIdx = 0;
		// Checks only the first six BattleMain.Members and skips null slots. heroIdx counts only
		// filled slots, so icons pack to the left: members A, null, B put A at x+0 and B at x+90,
		// while B's object is still named "2".
		for(int i = 0; i < 6 && i < BattleMain.Members.Length; i++)
		{
			BattleMember battleMember = (BattleMain.Members[i]);
			if (battleMember == null)
				continue;
			
			int roleId = battleMember.RoleID;
			int foodRare = battleMember.FoodRare;
			int star = battleMember.Star;
			
			GameObject heroObj = Instantiate(m_ObjHeroIcon);
			heroObj.name = i.ToString();
			heroObj.SetActive(true);
			heroObj.transform.parent = m_ObjHeroIcon.transform.parent;
			heroObj.transform.localScale = Vector3.one;
			heroObj.transform.localPosition = m_ObjHeroIcon.transform.localPosition + new Vector3(90 * heroIdx, 0, 0);
			
			UISprite smallIcon = heroObj.transform.Find("hero_icon1").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByLookID(smallIcon, ResWrapper.GetLookID(roleId));
			
			UISprite frame1 = heroObj.transform.Find("hero_frame1").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(frame1, roleId, foodRare);
			
			GameObject starObj = heroObj.transform.Find("star/star_pic").gameObject;
			starObj.SetActive(false);
			// Each star is a copy of the hidden star_pic template, 10 units to the right of the
			// last; a star value of 0 or less shows none.
			for(int j = 0; j < star; j++)
			{
				GameObject star1Obj = Instantiate(starObj);
				star1Obj.SetActive(true);
				star1Obj.transform.parent = starObj.transform.parent;
				star1Obj.transform.localScale = Vector3.one;
				star1Obj.transform.localPosition = starObj.transform.localPosition + new Vector3(10 * j, 0, 0);
			}
			
			heroIdx++;	
		}
	}
	
	public static List<string> GetResName ()
	{
		List<string> list = new List<string> ();
		list.Add ("Prefabs/UI/Share/UI_ShareArena");
		return list;
	}
	
	void OnDestroy ()
	{
		UIManager.RemoveDict<UI_ShareArena>();
		UICommon.ReleaseAssetFromDict (GetResName());
		
		// Clearing after the call keeps the callback from running a second time.
		if(m_Callback != null)
		{
			m_Callback();
			m_Callback = null;
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		UICommon.ScreenAutoFit (this.gameObject);
		UIManager.GrayShadeBg(-1, this.gameObject);
		
		m_ObjBtnGroup = transform.Find("btn").gameObject;
        m_BtnShare = transform.Find("btn/but_hua").gameObject;
        UIEventListener.Get(m_BtnShare).onClick = BtnClick;

        m_BtnBack = transform.Find("back").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_ExtraRoot = transform.Find("wanjialogo").gameObject;
		m_MalePic = transform.Find ("nanzhu").gameObject;
		m_FemalePic = transform.Find ("nvzhu").gameObject;
		m_ObjHeroIcon = transform.Find ("touxiang").gameObject;
		m_ObjHeroIcon.SetActive(false);

		m_LabelRank = transform.Find ("dangqianpaiming/zhanli_lbl").GetComponent<UILabel>();
		m_LabelCombatPower = transform.Find ("duiwuzhanli/zhanli_lbl").GetComponent<UILabel>();
	}
    #endregion
    void Start()
    {
		// Moves the player info and its children to layer 13 and gives them their own panel one
		// depth above this one.
		UICommon.SetLayerWithChild (m_ExtraRoot, 13);
		m_ExtraRoot.AddComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
		
		// Turning it off and on again runs its components' disable and enable steps after the new
		// UIPanel has been added.
		m_ExtraRoot.SetActive(false);
		m_ExtraRoot.SetActive(true);
    }
	
	void BtnClick(GameObject obj)
	{
		if(obj == m_BtnShare)
		{
            // The button group is hidden so it does not show up in the 960 by 540 area taken from
            // (88, 50), and the Take callback shows it again.
            m_ObjBtnGroup.SetActive(false);
			StartCoroutine(UI_ShareUtil.Take(new Rect(88, 50, 960, 540), () => 
                        {
                            m_ObjBtnGroup.SetActive(true);
                        }
            ));
		}
		else if(obj == m_BtnBack)
		{
			returnBack();
		}
	}
    
	void returnBack()
	{
		UIManager.DestroyShareArena ();
	}
	

}
