/*
 * Shows a cannon-unlock notice: Awake adds the UI_Taitou header titled from local text, a gray
 * shade and a collider on ui/bg2. Init then fills the icon, name, weapon type and usage text from
 * the cannon and hero tables and lets the sure button close the panel. GetResName lists this
 * prefab together with UI_Taitou's resources, so OnDestroy releases both.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnlockCannon : MonoBehaviour 
{
    private UI_Taitou m_TitleObj;
	#region Init

	public static List<string> GetResName ()
    {
		List<string> list = new List<string> ();
		list.Add ("Prefabs/UI/RobGold/UI_UnlockCannon");
		// UI_Taitou's resource names go after this prefab's name, so loading and releasing through
		// this list covers the header too.
		List<string> TaitouList = UI_Taitou.GetResName();

		for(int i = 0; i < TaitouList.Count; i++)
		{
			list.Add(TaitouList[i]);
		}

		return list;
	}
	
	void OnDestroy ()
    {
		UIManager.RemoveDict<UI_UnlockCannon>();
		UICommon.ReleaseAssetFromDict (GetResName());
	}

	// Use this for initialization
	void Awake () 
	{
		UICommon.ScreenAutoFit (this.gameObject);
		m_TitleObj = UI_Taitou.InitDate (gameObject, GameData.GetLocalText ("UI_UnlockCannon", "UnlockWeapon"), true);
		UIManager.GrayShade(-1, this.gameObject);
		NGuiHelper.AddSprBoxCollider (transform.Find ("ui/bg2"));
	}

   #endregion

void Start()
    {
    }

    void returnBack()
    {
		UIManager.DestroyUnlockCannon ();
	}

	void Update () 
	{
		UIManager.SetEscapeCallback<UI_UnlockCannon>(
			() => 
			{
				returnBack();
			}
		);
	}

	public void Init(int cannonID) 
	{
		tbl_CannonInfo cannonInfo = GameData. FindCannonInfo (cannonID);
		// The hero entry, which supplies icon, name and class, is found using the cannon entry's
		// ID rather than cannonID directly.
		tbl_HeroInfo HeroInfo = GameData. FindCharacterInfo (cannonInfo.ID);

		NGuiHelper.ChangeIconByLookID (transform.Find ("huopao_icon/huopao_icon").GetComponent<UISprite>(), HeroInfo.LookID);

		transform.Find ("huopao_icon/name").GetComponent<UILabel> ().alignment = NGUIText.Alignment.Left;
		transform.Find ("huopao_icon/name").GetComponent<UILabel> ().text = HeroInfo.Name;
		NGuiHelper.NGuiRebindFont (transform.Find ("huopao_icon/name"), "Fonts/FZYHJT");

		transform.Find ("huopao_icon/leixing").GetComponent<UILabel> ().alignment = NGUIText.Alignment.Left;
		// Fills the localized WeaponType format with the name of the hero's class.
		transform.Find ("huopao_icon/leixing").GetComponent<UILabel> ().text = string.Format(GameData.GetLocalText ("UI_UnlockCannon", "WeaponType"), GameData.GetHeroClassInfo(HeroInfo.Class).Name) ;
		NGuiHelper.NGuiRebindFont (transform.Find ("huopao_icon/leixing"), "Fonts/FZYHJT");

		transform.Find ("shuoming").GetComponent<UILabel> ().alignment = NGUIText.Alignment.Left;
		transform.Find ("shuoming").GetComponent<UILabel> ().text = cannonInfo.HowToUse;
		NGuiHelper.NGuiRebindFont (transform.Find ("shuoming"), "Fonts/FZHTJW");

        // Sure and Escape both close the panel through UIManager.DestroyUnlockCannon.
        UIEventListener.Get(transform.Find("sure/sure_btn").gameObject).onClick = (UnityEngine.GameObject _obj) => 
		{
			returnBack();
		};
		NGuiHelper.NGuiRebindFont (transform.Find ("sure/sure_lbl"), "Fonts/FZYHJT");
	}
}
