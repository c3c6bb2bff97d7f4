/*
 * Plays an unlock effect for a new function. A label fades in, an icon appears, and the label
 * fades out. The icon then flies to the target UI element and takes its place, and the target and
 * its siblings reappear and fade in. DoAnim is retried from Start and every Update until the UI
 * root contains m_TargetPath. It then sets up the icon from m_AtlasName, m_SpriteName and
 * m_UIName, which are set through the base class, and runs startAnim once. When the sequence ends
 * it calls m_CompleteCallback and destroys itself.
 */
using UnityEngine;

public class UI_UnlockNewFunc : UIAnimBase {

	private GameObject      				m_uiItem;
    private GameObject                      m_uiItemLabel;
    private GameObject                      m_uiItemPic;
    private UI_PubsBackground               m_uiBg = null;
    /// <summary>
    /// Separate from m_uiBg: created in DoAnim and destroyed in OnDestroy.
    /// </summary>
    private GameObject                      m_uibg = null;

    bool                                    m_IsInit = false;
	
	void Awake()
	{
        UICommon.ScreenAutoFit(this.gameObject);
        m_uiItemLabel = transform.Find("newfunction").gameObject;
        m_uiItemPic = transform.Find("function_tubiao").gameObject;
        UILabel lab = m_uiItemLabel.GetComponent<UILabel>();
        NGuiHelper.SetDoubleColorFont(lab, new Color(0.97f, 0.98f, 0.48f), new Color(0.97f, 0.69f, 0.01f), "FZHTJW", 2);
        lab.text = GameData.GetLocalText("UI_UnlockNewFunc", "UnlockNewFunc");
        m_uiBg = UIManager.GetPubsBackground();
        m_uiBg.SetBgActive(true);
        // The shared background sits under the icon at 0.3 scale, so it moves with the icon. The
        // icon stays hidden until callback2.
        m_uiBg.transform.parent = m_uiItemPic.transform.transform;
        m_uiBg.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_uiBg.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        m_uiItemPic.SetActive(false);
    }
	
	// Use this for initialization
	void Start () {
        DoAnim();
	}

    void OnDestroy()
    {
        Destroy(m_uibg);
    }

    void Update()
    {
        DoAnim();
    }

    void DoAnim()
    {
        // m_IsInit stops any retry after the first successful setup.
        if (!m_IsInit && UIManager.GetUIRoot() != null && UIManager.GetUIRoot().transform.Find(m_TargetPath) != null)
        {
            m_uibg = UIManager.CreateUIBgWithoutBlackPanel(-1, gameObject, 0.01f);
            GameObject targetobj = UIManager.GetUIRoot().transform.Find(m_TargetPath).gameObject;
            startAnim(targetobj);
            Debug.Log("m_AtlasName: " + m_AtlasName);
            UISprite sprite = transform.Find("function_tubiao").GetComponent<UISprite>();
            sprite.atlas = UICommon.GetAssetFromDict(m_AtlasName).GetComponent<UIAtlas>();
            sprite.spriteName = m_SpriteName;
            sprite.type = UIBasicSprite.Type.Sliced;
            // Sizes the sprite to its own dimensions in the atlas.
            sprite.width = sprite.atlas.GetSprite(m_SpriteName).width;
            sprite.height = sprite.atlas.GetSprite(m_SpriteName).height;
            transform.Find("function_tubiao/Label").GetComponent<UILabel>().text = m_UIName;
            m_IsInit = true;
        }
    }

    void startAnim(GameObject obj)
    {
        Camera camera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        Vector3 pos = obj.transform.position;
        // The target's screen position is taken before the target and its siblings are hidden. The
        // icon flies to this position.
        pos = UICommon.GetScreenPos(pos);

        UIManager.SetDepth(gameObject);
        for (int i = 0; i < obj.transform.parent.GetChildCount(); i++)
        {
            obj.transform.parent.GetChild(i).gameObject.SetActive(false);
        }
        obj.SetActive(false);
        // Runs after the label sequence of fade in 0.5s, show icon, wait 0.5s and fade out. It
        // hides the label, moves the icon to pos over 1s, then runs callback1.
        ActionCallback callback = new ActionCallback(() =>
        {
            m_uiItemLabel.SetActive(false);
            ActionCallback callback1 = new ActionCallback(() =>
            {
                UIManager.DestroyPubsBackground();
                // The icon is reparented out of this object, so the next Destroy(gameObject) would
                // not remove it. It is therefore destroyed separately.
                m_uiItemPic.transform.parent = obj.transform.parent;
                m_uiItemPic.transform.localPosition = obj.transform.localPosition;
                if (m_CompleteCallback != null)
                {
                    m_CompleteCallback();
                }
                Destroy(gameObject);
                Destroy(m_uiItemPic);
                // These actions are added to the target's parent rather than to this object, which
                // is destroyed just above.
                iAction.AddAction(obj.transform.parent.gameObject, 
                    new ActionSequence(new ActionBase[]{
                    new ActionCallback(() =>
                    {
                        for (int j = 0; j < obj.transform.parent.GetChildCount(); j++)
                        {
                            // Children named "point" or "arrow" stay hidden and are not faded in.
                            if (obj.transform.parent.GetChild(j).name != "point" && obj.transform.parent.GetChild(j).name != "arrow")
                            {
                                obj.transform.parent.GetChild(j).gameObject.SetActive(true);
                            }
                        }
                        obj.SetActive(true);
                    }),
                    new ActionCallback(() =>
                    {
                        for (int k = 0; k < obj.transform.parent.GetChildCount(); k++)
                        {
                            if (obj.transform.parent.GetChild(k).name != "point" && obj.transform.parent.GetChild(k).name != "arrow")
                            {
                                iAction.AddAction(obj.transform.parent.GetChild(k).gameObject,
                                                  new ActionFadeInNGUI(0.5f, 1.0f, 0f));
                            }
                        }
                        iAction.AddAction(obj, new ActionFadeInNGUI(0.5f, 1.0f, 0f));
                    }),
                }));
            });
            iAction.AddAction(m_uiItemPic,
                              new ActionSequence(new ActionBase[]{
                                 new ActionMoveTo(1f, pos), callback1         
                                  }));
        });
        ActionCallback callback2 = new ActionCallback(() =>
        {
            m_uiItemPic.SetActive(true);
        });
        ActionFadeOutNGUI fadeout = new ActionFadeOutNGUI(0.5f, 1.0f);
        ActionFadeInNGUI fadein = new ActionFadeInNGUI(0.5f, 1.0f, 0f);
        iAction.AddAction(m_uiItemLabel, new ActionSequence(new ActionBase[]{
	        fadein, callback2, new ActionInterval(0.5f), fadeout,
            callback
	    }));
    }
}
