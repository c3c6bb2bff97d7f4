/*
 * Shows a two-mode popup. Type 0 shows the found item with a glow and a looping particle, and any
 * other type shows a row of reward items with press-to-view tips. Awake moves the window under a
 * shared "Pobj" holder that carries the gray shade, and Start moves the window's UIPanel onto that
 * holder. Pressing btn4 checks diamonds against the next price and calls UI_Expedition.DoDrift. On
 * success, doAgain replaces this window with a type 1 one whose count is one higher. returnBack
 * destroys both the window and the holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_OpenDrift : MonoBehaviour
{
    /// <summary>
    /// Holder found or created in Awake. It carries the shade and, after Start, the UIPanel.
    /// returnBack destroys it.
    /// </summary>
    private GameObject m_Pobj;

    /// <summary>
    /// Index passed back to UI_Expedition.DoDrift on retry.
    /// </summary>
    private int m_Index = 0;
    /// <summary>
    /// Number of earlier tries. The price of the next one is GetCostByTypeAndTimes(30, m_Times +
    /// 1).
    /// </summary>
    private int m_Times = 0;
    private int m_Type = 0;
    private List<GameObject> m_ItemList = new List<GameObject>();

    //0:发现漂流瓶   1：打开展示

    public static List<string> GetResName()
    {
        return new List<string>() 
               {
                   "Expedition/UI_OpenDrift",
                   "Prefabs/Effects/UI/effect_opendrift",    //漂流瓶
                   "Prefabs/Effects/UI/effect_baoxiang_baozha_2", //爆炸
               };
    }

    /// <summary>
    /// rewardID and rewardNum are read only when type is not 0, and then they must be non-null
    /// lists of equal length.
    /// </summary>
    public static void CreateOpenDrift(int type, int index, int time, List<int> rewardID = null, List<int> rewardNum = null)
    {

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
        {
            UI_OpenDrift UI = UIManager.GetOpenDrift();

            NGuiHelper.NGuiPopup(UI.gameObject);

            // The shown price is for the next try. For example, time 0 shows the cost for try 1,
            // the same value the btn4 check uses.
            int curDiamond = GameData.GetCostByTypeAndTimes(30, time + 1);
            UI.initData(index, time, PlayerData.Diamond, curDiamond, type, rewardID, rewardNum);
        }));
    }

    #region Awake Init
    void Awake()
    {

        // The window's parent must exist. An existing "Pobj" sibling is reused, and otherwise one
        // is created with a 0.7 gray shade.
        if (transform.parent.Find("Pobj") == null)
        {
            m_Pobj = new GameObject();
            m_Pobj.name = "Pobj";
            m_Pobj.transform.parent = transform.parent;
            m_Pobj.transform.localScale = new Vector3(1f, 1f, 1f);
            m_Pobj.transform.localPosition = new Vector3(0, 0, 0);

            UIManager.GrayShade(-1, m_Pobj, 0.7f);
            UICommon.ScreenAutoFit(m_Pobj);

        }
        else
        {
            m_Pobj = transform.parent.Find("Pobj").gameObject;
        }

        transform.parent = m_Pobj.transform;
        transform.localScale = new Vector3(1f, 1f, 1f);

        transform.Find("piaoliuping/guangxiao").gameObject.SetActive(false);

        UIEventListener.Get(transform.Find("btn/btn4").gameObject).onClick =
            delegate(GameObject _obj)
            {
                // Price is recomputed from m_Times at click time. When the player lacks diamonds,
                // the recharge dialog opens with an empty callback.
                int costDiamond = GameData.GetCostByTypeAndTimes(30, m_Times + 1);

                if (costDiamond <= PlayerData.Diamond)
                {
                    UI_Expedition.DoDrift(m_Index,
                        delegate(int index, List<int> rewardID, List<int> rewardNum)
                        {
                            StartCoroutine(doAgain(index, rewardID, rewardNum));
                        });

                }
                else
                {
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate()
                    {

                    });
                }
            };

        UIEventListener.Get(transform.Find("btn/likai_btn").gameObject).onClick =
            delegate(GameObject _obj)
            {
                returnBack();
            };

    }
    #endregion

    void initData(int index, int times, int allDiamond, int curDiamond, int type, List<int> rewardID = null, List<int> rewardNum = null)
    {
        m_Index = index;
        m_Times = times;

        // Reward items from any earlier call are destroyed before new ones are built.
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            Destroy(m_ItemList[i]);
        }
        m_ItemList.Clear();

        m_Type = type;

        if (type == 0)
        {
            transform.Find("piaoliuping/icon").gameObject.SetActive(true);
            transform.Find("gongxitonggua_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_OpenDrift", "discoverDrift");

            transform.Find("item").gameObject.SetActive(false);

            // Type 0 keeps the icon lit and plays the particle with duration -1 on it; the reward
            // template stays hidden.
            UI_PubsBackground.GetLight(transform.Find("piaoliuping/icon").gameObject, 0.3f);
			StartCoroutine(EffectHelper.PlayParticle("Prefabs/Effects/UI/effect_opendrift", UICommon.UILayerName.Curtain, -1f, transform.Find("piaoliuping/icon").gameObject));

        }
        else
        {
			// Other types hide the found item and lay out one copy of the hidden "item" template
			// per reward.
			StartCoroutine(EffectHelper.PlayParticle("Prefabs/Effects/UI/effect_piaoliuping_baozha_2", UICommon.UILayerName.Curtain, 1.7f, transform.Find("bg1").gameObject));
            transform.Find("piaoliuping").gameObject.SetActive(false);


            transform.Find("item").gameObject.SetActive(true);
            transform.Find("gongxitonggua_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_OpenDrift", "getReward");

            GameObject baseObj = transform.Find("item").gameObject; baseObj.SetActive(false);
            // Items step by pos2.x minus the template's x. For example, a template at -200 and
            // pos2 at -80 give a step of 120, so items sit at -200, -80 and 40.
            float x = transform.Find("pos2").localPosition.x - transform.Find("item").localPosition.x;
            for (int i = 0; i < rewardID.Count; i++)
            {
                GameObject obj = Instantiate(baseObj);
                // The name stores "id|num" (for example "1001|5") so the press handler can rebuild
                // both values from the icon's parent.
                obj.name = rewardID[i] + "|" + rewardNum[i];
                obj.transform.parent = baseObj.transform.parent;
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                obj.transform.localPosition = transform.Find("item").localPosition + i * new Vector3(x, 0, 0);
                obj.SetActive(true);

                NGuiHelper.ChangeIconByID(obj.transform.Find("icon").GetComponent<UISprite>(), rewardID[i]);
                NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("frame").GetComponent<UISprite>(), rewardID[i]);
                NGuiHelper.ChangeIconBackground(obj.transform.Find("icon_bg").GetComponent<UISprite>(), rewardID[i]);
                obj.transform.Find("shuzi_lbl").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                obj.transform.Find("shuzi_lbl").GetComponent<UILabel>().text = "x" + rewardNum[i];

                m_ItemList.Add(obj);

                NGuiHelper.AddBoxCollider(obj.transform.Find("icon"));

                UIEventListener.Get(obj.transform.Find("icon").gameObject).onPress =
                    delegate(GameObject _obj, bool _state)
                    {
                        // Pressing shows the item tip left of the icon, and releasing closes all
                        // tips.
                        if (_state)
                        {
                            string[] id_num = _obj.transform.parent.name.Split('|');

                            PicTipsBgType tipsType = PicTipsBgType.HorizontalBottomLeft;
                            Vector3 posi = new Vector3(-35, 0, 0);

                            UI_PicTips.ItemCommonTips(_obj, int.Parse(id_num[0]), int.Parse(id_num[1]), tipsType, posi);

                        }
                        else
                        {
                            UI_PicTips.OffAllTips();
                        }
                    };

            }
        }

        // The diamond total set here is overwritten each frame by Update.
        transform.Find("btn/cost_lbl").GetComponent<UILabel>().text = curDiamond.ToString();
        transform.Find("zuanshi/shuzi_lbl").GetComponent<UILabel>().text = allDiamond.ToString();
    }


    private IEnumerator doAgain(int index, List<int> RewardID, List<int> RewardNum)
    {
		// This window is destroyed first. After GetHeroOrPet completes, a type 1 window opens with
		// the new rewards and a count one higher, so its price is for the following try.
		UIManager.DestroyOpenDrift();
		UIManager.GetCoroutineHost().StartCoroutine(UI_ConfirmDialog.GetHeroOrPet(RewardID,delegate(){
			CreateOpenDrift(1,index, m_Times + 1, RewardID, RewardNum);
		}));
        yield return null;
    }

	void Start () {
        // The holder's UIPanel takes the window's depth, and the window's own panel is removed, so
        // the window's widgets use the holder's panel. The holder and its children are then moved
        // to the GUI layer.
        UIPanel pl = m_Pobj.GetComponent<UIPanel>();
        if (pl == null)
        {
            pl = m_Pobj.AddComponent<UIPanel>();
        }
        pl.depth = transform.GetComponent<UIPanel>().depth;
        Destroy(transform.GetComponent<UIPanel>());

        UICommon.SetLayerWithChild(pl.gameObject, (int)UICommon.UILayerName.GUI);
	}
	
	void Update () {

        UIManager.SetEscapeCallback<UI_OpenDrift>(delegate()
        {
            returnBack();
        });
		// Refreshed each frame so the total follows PlayerData.Diamond after a purchase.
		transform.Find("zuanshi/shuzi_lbl").GetComponent<UILabel>().text = PlayerData.Diamond.ToString();
	}

    private void returnBack()
    {
        UIManager.DestroyOpenDrift();
        // Unlike doAgain, closing also destroys the holder and its shade.
        Destroy(m_Pobj);
    }

    void OnDestroy()
    {
        // Unregisters the window and releases the asset list that CreateOpenDrift loaded.
        UIManager.RemoveDict<UI_OpenDrift>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

}
