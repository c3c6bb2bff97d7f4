/*
 * Panel that asks the user to leave a rating and shows the reward items. Awake adds a title bar
 * and a gray backdrop, hides the item template, and wires two buttons. One closes the panel. The
 * other sends the reward request and, on success, opens the stored address, schedules a hint 4 s
 * later and closes the panel. Init sets that address, stops the player's movement and lays out one
 * item per positive id in GameConfig.commentGift, so it has to run before the reward button is
 * used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_UserEvaluation : MonoBehaviour {

    //提示界面
    private GameObject    m_GoItem; 
    private Transform     m_TranItemPos;                  
    private GameObject    m_BtnOk;
    private GameObject    m_BtnCancel;

    private string m_adress;
	
	public static List<string> GetResName()
    {
        List<string> ret = new List<string>();
        ret.Add("Tips/UI_UserEvaluation");
		ret.AddRange(UI_Taitou.GetResName());
        return ret;
    }
	
	void Awake () {
		UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_UserEvaluation", "Title"), true);
		UIManager.GrayShadeBg(-1, gameObject);	
		
		m_GoItem = transform.Find("items/item").gameObject;
		m_GoItem.SetActive(false);
		m_TranItemPos = transform.Find("items/item_pos");
		
        transform.Find("lucky_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("lucky_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
		UIEventListener.Get(transform.Find("get/denghuizaiqu").gameObject).onClick = (GameObject _Btn) => {
			returnBack();
		};
		UIEventListener.Get(transform.Find("get/qukankan").gameObject).onClick = (GameObject _Btn) => {
			HttpCmd httpCmd = HttpCmd.CmdGetUserEvaluationReward();
            // On any other result nothing is done and the panel stays open.
            StartCoroutine(HttpBase.SendMsg(httpCmd, ((HttpResult ret, string strJson) => {
                if (ret == HttpResult.Success)
				{
				    OpenUrl(m_adress);
					// Started on the manager's host because this panel is destroyed on the next
					// line, and a coroutine on this object would stop with it.
					UIManager.GetCoroutineHost().StartCoroutine(ShowTip());
					UIManager.DestroyUserEvaluation();
				    Debug.Log("GetUserEvaluationReward success");
				}
            })));
		};
	}
	
	/// <summary>
	/// MessageHint ignores the null parent and finds or creates the curtain itself.
	/// </summary>
	IEnumerator ShowTip()
	{
		yield return new WaitForSeconds(4);
		UI_Tips.MessageHint(null, GameData.GetLocalText("UI_UserEvaluation", "Tip"));
	}
	
	void OpenUrl(string address)
	{
        GameInfo.OpenUrl(address);
	}
	
	public void Init() {
        
		// This is the address the reward button opens on success.
		m_adress = GameConfig.urlK;
		
		if(Town_Manager.PlayerCtrl != null) Town_Manager.PlayerCtrl.Stop();
		
        // Each count is read 4 entries after its id, which matches an 8-entry array with ids at
        // 0..3 and counts at 4..7.
        for (int i = 0; i < GameConfig.commentGift.Length / 2; i++) {
            // Ids of zero or less are skipped, but i still advances, so a skipped slot leaves a
            // gap in the row.
            if (GameConfig.commentGift[i] > 0) {
                GameObject itemObj = Instantiate(m_GoItem);
                itemObj.transform.parent = m_GoItem.transform.parent;
                itemObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // Spacing is the x distance from the template to the item_pos marker. Item i sits
                // at the template's x plus i times that, with y set to the negative of the
                // template's y.
                float itemWidth = m_TranItemPos.transform.localPosition.x - m_GoItem.transform.localPosition.x;
                itemObj.transform.localPosition = new Vector3(itemWidth * i + m_GoItem.transform.localPosition.x, -m_GoItem.transform.localPosition.y, 0);
                SetItem(itemObj, GameConfig.commentGift[i], GameConfig.commentGift[i + 4]);
                itemObj.SetActive(true);
            }
        }
	}
	
	void SetItem(GameObject item, int id, int Num){
		UISprite uiIcon = item.transform.Find("icon/Background").GetComponent<UISprite>();
		UISprite uiFrame = item.transform.Find("frame").GetComponent<UISprite>();
		UILabel uiNum = item.transform.Find("num").GetComponent<UILabel>();
        UISprite uiIconBg = item.transform.Find("icon_bg").GetComponent<UISprite>();
		uiNum.overflowMethod = UILabel.Overflow.ResizeFreely;
		NGuiHelper.ChangeIconByID(uiIcon, id);
		NGuiHelper.ChangeItemSmallFrameByRare(uiFrame, ItemWrapper.FindItemInfo(id).Rare);
        NGuiHelper.ChangeIconBackground(uiIconBg, id);
		uiNum.text = "X" + Num;
        // Ids from 52001 to 52599 or from 51166 to 51223 get an extra sprite mask on the icon.
        if (id > 52000 && id < 52600 || id >= 51166 && id <= 51223)
        {
            NGuiHelper.SetSpriteMask2(uiIcon, "mask_Sprite");
        }

		// Pressing the icon shows that item's tip; releasing closes every picture tip.
		UIEventListener.Get(item.transform.Find("icon").gameObject).onPress = (GameObject btn, bool pressed) => {
            if (pressed)
            {
                UI_PicTips.ShowSimpleTips(uiIcon.gameObject, id, Num, PicTipsBgType.HorizontalBottomLeft, item.transform.Find("icon").localPosition);
			} else {
				UI_PicTips.OffAllTips();
			}
		};
	}
	
	void Start () {
	}
	

	
	void returnBack() {
		UIManager.DestroyUserEvaluation();
	}

	void Update () 
	{

	}
}
