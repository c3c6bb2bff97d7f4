/*
 * Friend picker for sharing that, in Start, builds five rows spaced 121 units apart from the
 * hidden touxiangzu template. Each row gets a fixed frame and an icon image downloaded into a
 * UITexture that replaces the row's sprite. Row buttons are renamed btn_<index> so BtnClick can
 * read back which row was pressed. The back button or Escape closes the picker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ShareFriendSelect : MonoBehaviour
{
	private GameObject m_BtnBack;
	private UIScrollView m_ScrollView;
	private GameObject m_ObjItem;
	private UILabel m_LabelEmptyHint;
	private List<GameObject> m_ItemList = new List<GameObject>();
    /// <summary>
    /// JPG bytes of the last downloaded image; every download that finishes overwrites them.
    /// </summary>
    private byte[] data = null;

    string ret = @"[++ uuid : sample-uuid-0001, userId : 100000001, serviceUserId : 100000000000000001, isAppRegistered : true, profileNickname : SampleUser, profileThumbnailImage : http://thumbs.example/profile/sample_110x110_c.jpg, talkOs : ios, isAllowedMsg : true, relation : [talk : FRIEND, story : NONE]]totalCount : 1, beforeUrl : null, afterUrl : null, id : null";
	#region Init
	public static List<string> GetResName ()
	{
		List<string> list = new List<string> ();
		list.Add ("Prefabs/UI/Share/UI_ShareFriendSelect");
		return list;
	}
	
	void OnDestroy ()
	{
		UIManager.RemoveDict<UI_ShareFriendSelect>();
		UICommon.ReleaseAssetFromDict (GetResName());
	}
	
	// Use this for initialization
	void Awake () 
	{
		UICommon.ScreenAutoFit (this.gameObject);
		UIManager.GrayShadeBg(-1, this.gameObject);
		
		m_BtnBack = transform.Find("duan/guanbi").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		
		m_LabelEmptyHint = transform.Find ("duan/wuzuhe").gameObject.GetComponent<UILabel> ();
		m_LabelEmptyHint.gameObject.SetActive (false);
		
		transform.Find ("duan/barcom").gameObject.SetActive (false);

		m_ScrollView = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
		m_ScrollView.movement = UIScrollView.Movement.Vertical;
		
		m_ObjItem = transform.Find ("items/ScrollView/touxiangzu").gameObject;
		m_ObjItem.SetActive (false);
	}
	#endregion
	
	void Start()
	{
		UIManager.SetDepth (m_ScrollView.gameObject);

		for(int i = 0; i < 5; i++)
		{
			GameObject obj = Instantiate (m_ObjItem);
			obj.name = i.ToString();
			obj.SetActive (true);
			obj.transform.parent = m_ObjItem.transform.parent;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = m_ObjItem.transform.localPosition + new Vector3(0, -121 * i, 0);

			UILabel timeLabel = obj.transform.Find("shijian").gameObject.GetComponent<UILabel>();
			UILabel levelLabel = obj.transform.Find("lv").gameObject.GetComponent<UILabel>();
			UISprite frame = obj.transform.Find("touxiang/hero_frame").gameObject.GetComponent<UISprite>();
			// Frame ID 10001 with rare level 0 is used for every row.
			NGuiHelper.ChangeSmallFrameByID(frame, 10001, 0);
			UISprite iconSprite = obj.transform.Find("touxiang/hero_icon").gameObject.GetComponent<UISprite>();
			GameObject btnObj = obj.transform.Find("btn/btn8n").gameObject;
			btnObj.name = "btn_" + i;
			UIEventListener.Get(btnObj).onClick = BtnClick;

			// drawingDimensions holds left, bottom, right and top, so a sprite spanning -55 to 55
			// gives a 110-wide texture; the sprite is turned off and the texture takes its depth.
			UITexture texture = iconSprite.gameObject.AddComponent<UITexture>();
			iconSprite.enabled = false;
			texture.depth = iconSprite.depth;
			int width = (int)(iconSprite.drawingDimensions.z - iconSprite.drawingDimensions.x);
			int height = (int)(iconSprite.drawingDimensions.w - iconSprite.drawingDimensions.y);

			texture.SetDimensions(width, height);

			string url = "http://thumbs.example/profile/sample_110x110_c.jpg";
			StartCoroutine(DownloadTex(url, texture, width, height));
		}
	}
	/// <summary>
	/// Waits for the request to finish, loads the image into a new texture sized to the icon and
	/// shows it, then stores the JPG encoding of the downloaded texture in data.
	/// </summary>
	IEnumerator DownloadTex(string url, UITexture uiTex, int width, int height)
	{
		WWW www = new WWW(url);
		yield return www;

        Texture2D tex2d = new Texture2D(width, height, TextureFormat.ATF_RGB_JPG, false);
        www.LoadImageIntoTexture(tex2d);
        uiTex.mainTexture = tex2d;
        
        data = www.texture.EncodeToJPG();
    }

    void BtnClick(GameObject obj)
	{
		if(obj == m_BtnBack)
		{
			returnBack();
		}
		else
		{
			string strObj = obj.name;

			// Only names starting with "btn_" count; Substring(4) turns "btn_3" into row 3.
			if(strObj.IndexOf("btn_") == 0)
			{
				int selectIndex = int.Parse(strObj.Substring(4));
				// The chosen index is only written to the log.
				Debug.LogError(selectIndex);
            }
		}
	}
	
	void returnBack()
	{
		UIManager.DestroyShareFriendSelect ();
	}
	
	void Update () 
	{
		UIManager.SetEscapeCallback<UI_ShareFriendSelect>(
			() => 
			{
				returnBack();
			}
		);
	}
}
