/*
 * Shows the first-recharge reward panel: two rows of reward icons, the rewarded hero's name, class
 * icon and stars, and a looping 3D model of that hero. Awake sets up the layout and wires both
 * buttons to close the panel. InitData must be called after Awake; it fills both rows and ends by
 * building the hero section. The ids and counts it records are what OnPress uses to choose a
 * tooltip, and OnDestroy calls UI_BigEvent.GetBigEventReward and then releases the panel's
 * registration and assets.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_FirstPayReward : MonoBehaviour
{
	GameObject m_BtnBack;
	GameObject m_BtnRefer;

	GameObject m_ModelParent;
	GameObject m_playerMod = null;

	/// <summary>
	/// Parallel to m_ItemNums, index for index. Basic rewards come first, then extra rewards.
	/// </summary>
	List<int> m_ItemIds = new List<int>();
	List<int> m_ItemNums = new List<int>();
    List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

    public static List<string> GetResName()
    {
        List<string> ret = new List<string>();
        ret.Add("Recharge/UI_FirstPayReward");

        return ret;
    }

	/// <summary>
	/// The reward call runs before the panel is removed from UIManager's dictionary and its assets
	/// are released.
	/// </summary>
	void OnDestroy()
	{
        UI_BigEvent.GetBigEventReward();

        UIManager.RemoveDict<UI_FirstPayReward>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

	void Awake(){
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShadeBg(-1, gameObject);

		m_BtnBack = transform.Find("back").gameObject;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;
		m_BtnRefer = transform.Find("get/get_btn").gameObject;
		UIEventListener.Get (m_BtnRefer).onClick = BtnClick;

        UI_PubsBackground.GetLight(transform.Find("guangxiao").gameObject);
	}

	/// <summary>
	/// Setting transform.parent keeps world scale, so localScale is reset to one afterwards. The
	/// clone becomes a sibling of the template.
	/// </summary>
	GameObject CopyObj(GameObject obj,string name){ 
		GameObject ret = Instantiate(obj);
		ret.transform.parent = obj.transform.parent;
		ret.transform.localScale = Vector3.one;
		ret.name = name;
		return ret;
	}

	/// <summary>
	/// Each reward loop stops at the first id that is not positive: {101,202,0,303} shows two icons
	/// and never records 303. Each count array must be at least as long as the ids actually shown.
	/// </summary>
	public void InitData(int[] BasicRewards,int[] BasicRewardNum,int[] ExRewards,int[] ExRewardNum)
	{
		GameObject item1 = transform.Find ("item").gameObject;
		// This is set before item1 is cloned, so item2 inherits the rotation.
		item1.transform.Find("yilingqu/yilingqu").localRotation = Quaternion.Euler(new Vector3(0,0,17));
		GameObject item2 = CopyObj (item1,"Item2");
		// item2 keeps item1's x and takes the y of the "pos" marker.
		float offset = transform.Find("pos").localPosition.y - item1.transform.localPosition.y;
		item2.transform.localPosition = item1.transform.localPosition + new Vector3(0,offset,0);

		UILabel tex1 = item1.transform.Find("shouchongjian_lbl").GetComponent<UILabel>();
		tex1.text = GameData.GetLocalText("UI_FirstPayReward","FirstRechargeReward");
		item1.transform.Find("weidacheng").gameObject.SetActive(false);
		GameObject reward1 = item1.transform.Find("icon1/icon").gameObject;
		// The collider is added to the template before cloning so every cloned icon can receive
		// presses.
		reward1.AddComponent<BoxCollider>().size = new Vector3(60,60,1);
		reward1.SetActive(false);
		// Icon spacing is the x distance from the template to the "icon_pos" marker. Icon i sits
		// at i*wide.
		float wide = item1.transform.Find ("icon1/icon_pos").localPosition.x - reward1.transform.localPosition.x;

		for(int i =0 ;i<BasicRewards.Length;i++){
			if(BasicRewards[i]>0){
				GameObject obj = CopyObj(reward1,BasicRewards[i].ToString());
				obj.transform.localPosition = reward1.transform.localPosition + i*new Vector3(wide,0,0);
				obj.SetActive(true);
				// OnPress parses this name back into the reward id.
				obj.name = BasicRewards[i].ToString();
				UISprite icon1 = obj.transform.Find("icon").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByID(icon1, BasicRewards[i], "", false, false);
				UISprite kuang1 = obj.transform.Find("kuang").GetComponent<UISprite>();
				NGuiHelper.ChangeSmallFrameByID(kuang1, BasicRewards[i]);
				UILabel num1 = obj.transform.Find("num").GetComponent<UILabel>();
				num1.text = "X" + BasicRewardNum[i];
                UISprite di1 = obj.transform.Find("di").GetComponent<UISprite>();
                NGuiHelper.ChangeIconBackground(di1, BasicRewards[i]);
				m_ItemIds.Add(BasicRewards[i]);
				m_ItemNums.Add(BasicRewardNum[i]);

				UIEventListener.Get(obj).onPress = OnPress;
				obj.transform.Find("star").gameObject.SetActive(false);
			}else{
				break;
			}
		}
		UILabel tex2 = item2.transform.Find("shouchongjian_lbl").GetComponent<UILabel>();
        tex2.text = GameData.GetLocalText("UI_FirstPayReward", "OtherReward");
		GameObject reward2 = item2.transform.Find("icon1/icon").gameObject;
		reward2.AddComponent<BoxCollider>().size = new Vector3(60,60,1);
		// The star is hidden on the template, so extra-reward clones inherit it hidden. Basic
		// clones hide theirs one by one instead.
		reward2.transform.Find ("star").gameObject.SetActive (false);
		reward2.SetActive(false);
		if(ExRewards!=null){
			for(int i =0 ;i<ExRewards.Length;i++){
				if(ExRewards[i]>0){
					GameObject obj = CopyObj(reward2,ExRewards[i].ToString());
					obj.transform.localPosition = reward1.transform.localPosition + i*new Vector3(wide,0,0);
					obj.SetActive(true);
					obj.name = ExRewards[i].ToString();
					UISprite icon2 = obj.transform.Find("icon").GetComponent<UISprite>();
                    NGuiHelper.ChangeIconByID(icon2, ExRewards[i], "", false, false);
					UISprite kuang2 = obj.transform.Find("kuang").GetComponent<UISprite>();
					NGuiHelper.ChangeSmallFrameByID(kuang2, ExRewards[i]);
					UILabel num2 = obj.transform.Find("num").GetComponent<UILabel>();
					num2.text = "X" + ExRewardNum[i];
                    UISprite di = obj.transform.Find("di").GetComponent<UISprite>();
                    NGuiHelper.ChangeIconBackground(di, ExRewards[i]);
					m_ItemIds.Add(ExRewards[i]);
					m_ItemNums.Add(ExRewardNum[i]);
					UIEventListener.Get(obj).onPress = OnPress;
				}else{
					break;
				}
			}
		}
		tbl_FirstPay firstpay = GameData.GetFirstPay();
		// lastTime is the table's Time plus the minutes since the player was created. For example,
		// -100 plus 30 gives -70, which shows "weidacheng" and hides "yilingqu".
		int timespan = GlobalTools.GetSpanTimeMin(PlayerData.CreateTime);
		int lastTime = firstpay.Time + timespan;
		
		if(lastTime > 0)
		{
			item2.transform.Find("weidacheng").gameObject.SetActive(false);
			item2.transform.Find("yilingqu").gameObject.SetActive(true);
		}
		else
		{
			item2.transform.Find("weidacheng").gameObject.SetActive(true);
			item2.transform.Find("yilingqu").gameObject.SetActive(false);
		}
		SetHeroMod(firstpay.HeroID);
	}

	/// <summary>
	/// Only a press on an id recorded by InitData shows a tip. If the id was recorded more than
	/// once, the first match supplies the count.
	/// </summary>
	void OnPress(GameObject obj,bool state){
		if(state){
			int objid = int.Parse(obj.name);
			
			for(int i =0 ;i<m_ItemIds.Count;i++)
			{
				if(objid == m_ItemIds[i])
				{
					PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft;
					var vector = new Vector3(-35, 0, 0);
					// Ids from 10001 to 19999 get the hero tip. All other ids get the item tip
					// with their count.
					if(objid>10000 && objid <20000){
						UI_PicTips.ShowSignInHeroTips(obj.transform.Find("icon").gameObject,objid,"",type,vector);
					}else{
						UI_PicTips.ItemCommonTips(obj.transform.Find("icon").gameObject,objid,m_ItemNums[i],type, vector);
					}
					return;
				}
			}
			
		}
		else
		{
			// Releasing the press closes every open tip.
			UI_PicTips.OffAllTips();
		}
	}

	void SetHeroMod(int HeroID)
	{
		tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(HeroID);
		UILabel name = transform.Find("moxing/name_lbl").GetComponent<UILabel> ();
		name.text = hero.Name;
		UISprite icon = transform.Find("moxing/zhiyetubiao").GetComponent<UISprite> ();
        NGuiHelper.ChangeIconByClass(icon, hero.Class);
		GameObject star = transform.Find("moxing/star").gameObject;
		star.SetActive (false);
		float wide = transform.Find("moxing/star_pos").localPosition.x - star.transform.localPosition.x;
		// One star is cloned per hero.InitStar, and each clone is offset wide*i from the hidden
		// template.
		for(int i=0;i<hero.InitStar;i++){
			GameObject obj = CopyObj(star,"star"+i);
			obj.transform.localPosition = star.transform.localPosition + new Vector3(wide*i,0,0);
			obj.SetActive(true);
		}

        Create3dEffect(HeroID);
	}

    void Create3dEffect(int HeroID) {

        // The list is cleared so only this hero's model is requested.
        m_ModelSourceList.Clear();
        UICommon.UI3DData obj_Role = new UICommon.UI3DData();
        obj_Role.ModelID = HeroID;
        obj_Role.IsCharacter = true;
        // The model is anchored at the star template's world position.
        obj_Role.Pos = transform.Find("moxing/star").position;
        obj_Role.Z = 100f;
        obj_Role.Rot = new Vector3(0, 150, 0);
        obj_Role.IsLoop = true;
        obj_Role.name = "Role";
        obj_Role.ActionName = new List<string>();
        obj_Role.ActionName.Add("standZD");
        m_ModelSourceList.Add(obj_Role);

        // The callback keeps the returned root, nudges the role model, and sets the model camera's
        // depth to 3.
        UICommon.CreateUI3DModel2(m_ModelSourceList, this, (obj) =>
        {
            m_ModelParent = obj;
            m_playerMod = obj.transform.Find("Role").gameObject;
            m_playerMod.transform.localPosition += new Vector3(0.3f, 0.4f, 0);
            Camera theCam = obj.transform.Find("CameraMain").GetComponent<Camera>();
            theCam.depth = 3;
        }, true);

    }

	// Use this for initialization
	void Start () {
	}
	void BtnClick(GameObject obj)
	{
		// Both the back button and the get button just close the panel.
		if(obj == m_BtnBack || obj == m_BtnRefer)
		{
            returnBack();
		}
	}

    private void returnBack()
    {
        Debug.Log("m_BtnBack");
		UIManager.DestroyFirstPayReward();
    }
	/// <summary>
	/// The escape callback is registered again on every frame while the panel exists.
	/// </summary>
	void Update () {
        UIManager.SetEscapeCallback<UI_FirstPayReward>(()=>
        {
            returnBack();
        });
	}
}
