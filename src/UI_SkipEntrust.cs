/*
 * Shows a popup with a 3D character model and two buttons. One button closes it; the other queues
 * the UI_Entrust screen, calls Battle_Manager.OpenHome and turns off PlayerData.AutoFinishTask.
 * Awake wires the buttons and parents the popup under the shared "UI Curtain" object. Init must be
 * called afterwards to set the text and load the model; the model's callback also attaches the pub
 * background.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SkipEntrust : MonoBehaviour
{
	UILabel m_uiLabelDes;

	public static List<string> GetResName()
	{
		// Resources released in OnDestroy through UICommon.
		return new List<string>{"Battle/UI_LimitTimeShop"};
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_SkipEntrust>();
		UICommon.ReleaseAssetFromDict (GetResName ());
	}

    private void Awake()
    {
		UICommon.ScreenAutoFit(gameObject,true);

		UIEventListener.Get(transform.Find("denghuizaiqu").gameObject).onClick = (GameObject _obj) =>
		{
		    returnBack();
		};
		
		UIEventListener.Get(transform.Find("qukankan").gameObject).onClick = (GameObject _obj) =>
		{
			UIManager.AddLastUI<UI_Entrust>();
			Battle_Manager.OpenHome();
			PlayerData.AutoFinishTask = false;
		};
		GameObject curtain = null;
		// Reuses an existing object named "UI Curtain" or creates one from the curtain asset, so
		// several popups can share one.
		if(GameObject.Find("UI Curtain") == null)
		{
			curtain = GameObject.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
			curtain.name = "UI Curtain";
		} else {
			curtain = GameObject.Find("UI Curtain").gameObject;
		}
		transform.Find("shijian").gameObject.SetActive(false);
		this.transform.parent = curtain.transform;
		// Fitted again after reparenting, since the parent changed the transform the first fit was
		// made against.
		UICommon.ScreenAutoFit(gameObject,true);

		UICommon.SetLayerWithChild(gameObject, 10); 

		UILabel uiLabeltitle1 = transform.Find("nvwangdebaoku_wenzi").GetComponent<UILabel>();
		uiLabeltitle1.text = GameData.GetLocalText("UI_SkipEntrust", "newEntrust");
		NGuiHelper.SetLabelFont(uiLabeltitle1, 1, Color.black, "FZHTJW");

		m_uiLabelDes = transform.Find("lucky_wenzi").GetComponent<UILabel>();
		m_uiLabelDes.pivot = UIWidget.Pivot.TopLeft;
		m_uiLabelDes.alignment = NGUIText.Alignment.Left;
		m_uiLabelDes.overflowMethod = UILabel.Overflow.ResizeHeight;
		NGuiHelper.SetLabelFont(m_uiLabelDes, 1, Color.black, "FZHTJW");

		NGuiHelper.NGuiRebindFont(transform.Find("denghuizaiqu_wenzi"), "Fonts/FZYHJT");
		NGuiHelper.NGuiRebindFont(transform.Find("qukankan_wenzi"), "Fonts/FZYHJT");

		transform.Find("yingzi").gameObject.SetActive(true);
		// yingzi stays active but is not drawn; Init reads its world position to place the model.
		transform.Find("yingzi").GetComponent<UISprite>().enabled = false;

		transform.Find("guang_icon").gameObject.SetActive(true);
		// guang_icon is likewise invisible; Init uses it as the parent and depth source for the
		// background.
		transform.Find("guang_icon").GetComponent<UISprite>().enabled = false;

		transform.Find("wuyaowangzheng").gameObject.SetActive(false);
    }

	void Start () {

	}

	void returnBack()
	{
		GameObject.Destroy(gameObject);
	}

	void Update ()
	{
		UIManager.SetEscapeCallback<UI_SkipEntrust>(() => {
			returnBack();
		});

		if(m_NpcObj != null)
		{
			// The model is hidden whenever either of these two UIs is open and shown again once
			// both are gone.
			if(UIManager.UIExist<UI_MopUpResult>() || UIManager.UIExist<UI_ConfirmDialogModel3>()){
				m_NpcObj.SetActive(false);
			} else {
				m_NpcObj.SetActive(true);
			}
		}
	}

	GameObject m_NpcObj;
	UI_PubsBackground m_uiBg;
	public void Init()
	{
		m_uiLabelDes.text = GameData.GetLocalText("UI_SkipEntrust", "bigEntrust");

		tbl_ResInfo resinfo = GameData.FindResInfo (11);

		UICommon.UI3DData data = new UICommon.UI3DData (); 
		data.name = "model"; 
		data.ModelPath = resinfo.Model3D[0]; 
		data.Pos = transform.Find ("yingzi").position; 
		data.IsLoop = true; 
		data.Z = 150.0f; 
		data.Rot = new Vector3(0.0f,-90.0f,0.0f); 
		data.ActionName = new List<string>();
		data.ActionName.Add("standTS");

		List<UICommon.UI3DData> dataList = new List<UICommon.UI3DData>();
		dataList.Add (data);


		UICommon.CreateUI3DModel(dataList,UIManager.GetCoroutineHost(),(GameObject obj)  => {
			// Unity's overloaded null check catches a popup destroyed while the model was loading;
			// the new model is then destroyed so it is not orphaned.
			if(this == null)
			{
				GameObject.Destroy(obj);
				return;
			}
			{
				UIManager.GrayShade(-1,gameObject,0.7f);
			}
			StartCoroutine(UICommon.LoadUIRes(UI_PubsBackground.GetResName(), () => {
				m_uiBg = UIManager.GetPubsBackground();
				m_uiBg.SetBgActive(true);
				// The background is shrunk to half size under guang_icon, loses its own UIPanel
				// and takes guang_icon's depth so it draws within this popup.
				m_uiBg.transform.parent = transform.Find ("guang_icon");
				m_uiBg.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				m_uiBg.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				if(m_uiBg.GetComponent<UIPanel>() != null)
				{
					Destroy(m_uiBg.GetComponent<UIPanel>());
				}
				UICommon.SetDepthWithChild(m_uiBg.gameObject,transform.Find ("guang_icon").GetComponent<UIWidget>().depth);
				m_uiBg.gameObject.SetActive(false);
				m_uiBg.gameObject.SetActive(true);
			}));

			m_NpcObj = obj;
			obj.transform.parent = transform;

			//隐藏主角影子
			if(obj.transform.Find ("model/shadow") != null) {
				// The model is parented to the popup, so destroying the popup also removes it.
				obj.transform.Find ("model/shadow").gameObject.SetActive(false);
			}

			//修改相机层级
			obj.transform.Find ("CameraMain").GetComponent<Camera>().depth = 4.0f;
		});
	}
}
