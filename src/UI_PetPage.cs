/*
 * Pet cultivation screen. It shows five attribute bars for one pet, each with its current value
 * against a level-scaled maximum. Awake clones a template row five times and wires the buttons,
 * and InitData(petId) must follow to fill values and costs. The single and ten buttons check local
 * item and currency counts and send CmdCulturePet. CulturePetSuccess then previews each row's
 * delta with a blinking bar and reveals a save/cancel panel. Save sends the confirm request,
 * animates the changed rows and reloads the pet; cancel only resets the view. The per-row lists
 * m_MaxProvalue, m_AddValue and m_Addnum are indexed in step with m_ProObjs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UI_PetPage : MonoBehaviour
{

    /// <summary>
    /// The five cloned attribute rows. Every per-row list uses the same index.
    /// </summary>
    List<GameObject> m_ProObjs = new List<GameObject>();
    GameObject[] m_BtnOrder;
    GameObject m_BtnCancel;
    GameObject m_BtnSave;
    GameObject m_BtnOnce;
    GameObject m_BtnTen;

    UILabel m_LabCost1;
    UILabel m_LabCost2;
    UISprite m_SprCost1;
    UISprite m_SprCost2;


    NTM_Pet m_PetInfo;
    GameObject m_ProObj;
    Vector3 m_ProOffset;

    List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    List<string> m_ProNames = new List<string>();
    /// <summary>
    /// Per-row maximum computed in setproinfo. It is appended only while shorter than m_ProObjs and
    /// cleared by InitData.
    /// </summary>
    List<int> m_MaxProvalue = new List<int>();
    public bool m_IsMoveAim;
    /// <summary>
    /// Exact text of each row's delta label from the last roll, replayed by PlayMakeShureAction
    /// after saving.
    /// </summary>
    List<string> m_AddValue = new List<string>();
    /// <summary>
    /// Raw deltas from the last roll. Saving animates only the rows whose entry is nonzero.
    /// </summary>
    List<int> m_Addnum = new List<int>();
    /// <summary>
    /// Selected cultivation mode, 0 to 2, matching the m_BtnOrder index. It drives the cost
    /// display, IsCanUp and the request.
    /// </summary>
    public int m_BtnIndex;

    int m_PetId;

    GameObject m_ModelParent;

    /// <summary>
    /// UI的资源列表.
    /// </summary>
    /// <returns>The res name.</returns>
    public static List<string> GetResName()
    {
        return new List<string>
        {
            "Pet/UI_PetPage",    
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_PetPage>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {

        // The three mode buttons. Each button's parent holds a dot1 marker that is shown only for
        // the selected mode.
        m_BtnOrder = new GameObject[]{
            transform.Find("pyfs/c/lv").gameObject,
            transform.Find("pyfs/z/lan").gameObject,
            transform.Find("pyfs/g/hong").gameObject
        };
        for (int i = 0; i < m_BtnOrder.Length; i++)
        {
            UIEventListener.Get(m_BtnOrder[i]).onClick = SetBtn;
            if (m_BtnIndex == i)
            {
                m_BtnOrder[i].transform.parent.Find("dot1").gameObject.SetActive(true);
            }
            else
                m_BtnOrder[i].transform.parent.Find("dot1").gameObject.SetActive(false);

        }
        m_BtnCancel = transform.Find("quxiaobaocun/genghuananiu/qx").gameObject;
        m_BtnSave = transform.Find("quxiaobaocun/zhangbeoianniu/bc").gameObject;
        // The save/cancel panel is the grandparent of the save button and stays hidden until a
        // roll result arrives.
        m_BtnSave.transform.parent.parent.gameObject.SetActive(false);

        m_BtnOnce = transform.Find("peiyang/genghuananiu/genghuan").gameObject;
        m_BtnTen = transform.Find("peiyang/zhangbeoianniu/quqianghua").gameObject;

        UIEventListener.Get(m_BtnOnce).onClick = (GameObject btn) =>
        {
            // When requirements fail, two cases are separated. If item 56006 is short, the
            // get-path window opens for it. If the item count is enough, the shortfall must be
            // coin or diamond, so a hint is shown instead.
            if (!IsCanUp())
            {
                if (!IsEnoughtItem())
                {
                    List<string> list = UI_HeroGetPath.GetResName();
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list,
                        delegate {
                            UIManager.GetHeroGetPath().InitData(56006, delegate
                                {
                                    UIManager.AddLastUI<UI_Equipment>();
                                });
                        },
                        null));
                    
                    
                    
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_PetPage", "NotEnoughItem"));
                }
                  
              
            }
            else
            {
                // combo 0 asks for a single cultivation.
                CulturePetSendMsg(0);
            }
        };

        UIEventListener.Get(m_BtnTen).onClick = (GameObject btn) =>
        {
            // Same flow as the single button, with every requirement multiplied by 10 and combo 1
            // sent.
            if (!IsCanUp(10))
            {
                if (!IsEnoughtItem(10))
                {
                    List<string> list = UI_HeroGetPath.GetResName();
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(list,
                         delegate
                         {
                             UIManager.GetHeroGetPath().InitData(56006, delegate
                                                                 {
                                 UIManager.AddLastUI<UI_Equipment>();
                             });
                         },
                        null));               
              
                }
                else
                {
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_PetPage", "NotEnoughItem"));
                }
            }
            else
            {
                CulturePetSendMsg(1);
            }
        };

        UIEventListener.Get(m_BtnSave).onClick = (GameObject btn) =>
        {
            CulturePetShureSendMsg();

        };

        UIEventListener.Get(m_BtnCancel).onClick = (GameObject btn) =>
        {
            // Cancel sends nothing. It hides the panel, clears the delta texts and swaps each
            // preview bar back to the current bar.
            m_BtnSave.transform.parent.parent.gameObject.SetActive(false);

            for (int i = 0; i < m_ProObjs.Count; i++)
            {
                m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().text = string.Empty;
                m_ProObjs[i].transform.Find("resbar").gameObject.SetActive(false);
                m_ProObjs[i].transform.Find("bar").gameObject.SetActive(true);
            }
        };

        m_LabCost1 = transform.Find("pyfs/xh/cost4").GetComponent<UILabel>();
        m_LabCost2 = transform.Find("pyfs/xh/cost3").GetComponent<UILabel>();
        m_SprCost1 = transform.Find("pyfs/xh/arouse_pic0").GetComponent<UISprite>();
        m_SprCost2 = transform.Find("pyfs/xh/diamond_pic").GetComponent<UISprite>();
        transform.Find("pyfs/xh/money_pic").gameObject.SetActive(false);
        m_ProObj = transform.Find("item/bar").gameObject;
        // The left pivot lets width changes grow the bar rightward from a fixed start.
        m_ProObj.transform.Find("bar").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;

        m_ProObj.transform.Find("baitiao").GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        m_ProObj.transform.Find("baitiao").GetComponent<UISprite>().width = 2;
        m_ProObj.transform.Find("baitiao").gameObject.SetActive(false);

        m_ProObj.transform.Find("hongtiao").gameObject.SetActive(false);


        // Row spacing is the vertical distance from the template to the pos1 marker, so clone i
        // sits i steps below the template.
        m_ProOffset = new Vector3(0.0f, transform.Find("item/pos1").localPosition.y - m_ProObj.transform.localPosition.y, 0.0f);
        // The bar is cloned as resbar, one depth below the original, to preview the rolled value.
        // It is added before the rows are cloned, so every row gets its own resbar.
        GameObject _bar = GameObject.Instantiate(m_ProObj.transform.Find("bar").gameObject);
        _bar.name = "resbar";
        _bar.transform.parent = m_ProObj.transform;
        _bar.transform.localScale = new Vector3(1f, 1f, 1f);
        _bar.transform.localPosition = m_ProObj.transform.Find("bar").transform.localPosition;
        _bar.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        _bar.GetComponent<UISprite>().depth = m_ProObj.transform.Find("bar").GetComponent<UISprite>().depth - 1;

        // PotentialPool, Property, the server deltas and m_MaxProvalue are all read at these same
        // indices, 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = GameObject.Instantiate(m_ProObj);
            obj.transform.parent = m_ProObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = m_ProObj.transform.localPosition + i * m_ProOffset;
            m_ProObjs.Add(obj);
        }
        // Only the clones are shown; the template stays hidden.
        m_ProObj.SetActive(false);

    }
       
    private void CulturePetShureSendMsg()
    {
        // The panel and bars change only when both the HTTP result and the response rt report
        // success.
        HttpCmd cmd = HttpCmd.CmdCulturePetShure(0);       
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            if (ret == HttpResult.Success)
            {
                PELVATIA_CulturePet pelvatia = GameJson.ToObject<PELVATIA_CulturePet>(strJson);
                Debug.Log("CulturePetSave: "+ strJson);
                if(pelvatia.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(pelvatia.ItemChange, strJson);
                    
                    m_BtnSave.transform.parent.parent.gameObject.SetActive(false);
                    for (int i = 0; i < m_ProObjs.Count; i++)
                    {
                        // Rows with a nonzero delta play the fly-in animation, which clears their
                        // label after 0.1 s. Other rows clear it right away.
                        if (m_Addnum[i] != 0)
                        {
                            StartCoroutine(PlayMakeShureAction(m_ProObjs[i], i));                           
                        }
                        else
                        {
                            m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().text = string.Empty;
                        }
                        m_ProObjs[i].transform.Find("resbar").gameObject.SetActive(false);
                        m_ProObjs[i].transform.Find("bar").gameObject.SetActive(true);                       

                    }
                    // Reloads the pet so the bars show the saved values. The maxima are not
                    // recomputed because m_MaxProvalue is already full.
                    RefreshPro();
                    
                }
                
            }
        }));

    }

    private void CulturePetSendMsg(int combo)
    {
        // Sends the pet's index, the selected mode and the combo flag. Item changes are applied
        // before the preview is drawn.
        HttpCmd cmd = HttpCmd.CmdCulturePet(m_PetInfo.index, m_BtnIndex, combo);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CulturePet: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_CulturePet pelvatia = GameJson.ToObject<PELVATIA_CulturePet>(strJson);
                if (pelvatia.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(pelvatia.ItemChange, strJson);
                    CulturePetSuccess(pelvatia.ActiveInfo);
                }
                else
                {
                    // A server-side failure is only logged, and the view stays unchanged.
                    Debug.Log(pelvatia.err);
                }
            }
        }));
    }

    /// <summary>
    /// values is read at every row index, so it needs at least five entries. Entries at index 3 and
    /// above are hundredths displayed as percentages.
    /// </summary>
    void CulturePetSuccess(int[] values)
    {
        m_AddValue.Clear();
        m_Addnum.Clear();
        m_Addnum = new List<int>(values);
        for (int i = 0; i < m_ProObjs.Count; i++)
        {
            if (values[i] > 0)
            {
                m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().color = Color.green;
                // For example, slot 3 with 250 shows "+2.5%", and slot 0 with 12 shows "+12".
                m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().text = i >= 3 ? "+" + values[i] / 100.0f + "%" : "+" + values[i].ToString();                
            }
            else if (values[i] < 0)
            {
                m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().color = Color.red;
                // Negative values already carry their minus sign, so no prefix is added.
                m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().text = i >= 3 ? values[i] / 100.0f + "%" : values[i].ToString();
            }
            else 
            {
                m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().text = string.Empty;
            }

            // The final label text is kept so the save animation can show it again after the label
            // is cleared.
            m_AddValue.Add(m_ProObjs[i].transform.Find("grow").GetComponent<UILabel>().text);

            m_ProObjs[i].transform.Find("resbar").gameObject.SetActive(true);
            m_ProObjs[i].transform.Find("bar").gameObject.SetActive(false);
            int curpro = 0;
            if (m_PetInfo.PotentialPool != null)
            {
                curpro = m_PetInfo.PotentialPool[i];

            }
            // The preview fill is (current + delta) / row max. For example, current 40, delta 10
            // and max 200 give 0.25, so SetSpriteWidth2 receives 63.75.
            float prioValue = (curpro + values[i]) * 1.0f / m_MaxProvalue[i] * 1.0f;


            float _MaxValue = 255;
            NGuiHelper.SetSpriteWidth2(m_ProObjs[i].transform.Find("resbar").GetComponent<UISprite>(), prioValue * _MaxValue, 2);
            // The blink loop is started only when resbar has no ActionHandler component.
            if (m_ProObjs[i].transform.Find("resbar").GetComponent<ActionHandler>() == null)
            {
                SetResultBarAim(m_ProObjs[i].transform.Find("resbar").gameObject);
            }
            
        }
        // Reveals save/cancel so the player can keep or discard this roll.
        m_BtnSave.transform.parent.parent.gameObject.SetActive(true);

        
    }

    /// <summary>
    /// Only the clicked button's marker is lit and its index stored. If go is not in m_BtnOrder,
    /// every marker is cleared and m_BtnIndex keeps its old value.
    /// </summary>
    void SetBtn(GameObject go)
    {
        for (int i = 0; i < m_BtnOrder.Length; i++)
        {
            m_BtnOrder[i].transform.parent.Find("dot1").gameObject.SetActive(false);
            if (m_BtnOrder[i] == go)
            {
                m_BtnOrder[i].transform.parent.Find("dot1").gameObject.SetActive(true);
                m_BtnIndex = i;
            }
        }

        SetCostInfo();
    }

    /// <summary>
    /// After 0.1 s, a copy of the delta label moves to the value label over 0.2 s and is then
    /// destroyed. At the same time, hongtiao and baitiao copies scale up or stretch to 260 wide and
    /// fade out. Both copies are destroyed after a further 0.6 s.
    /// </summary>
    IEnumerator PlayMakeShureAction(GameObject go, int index)
    {
        UILabel labnum = go.transform.Find("grow").GetComponent<UILabel>();
        yield return new WaitForSeconds(0.1f);
        GameObject _lab = GameObject.Instantiate(labnum.gameObject);
        _lab.transform.parent = go.transform.Find("grow").parent;
        _lab.transform.localScale = new Vector3(1f, 1f, 1f);
        _lab.transform.localPosition = go.transform.Find("grow").localPosition;
        labnum.text = string.Empty;
        _lab.GetComponent<UILabel>().text = m_AddValue[index];
        _lab.SetActive(true);
        iAction.AddActionWithCallback(_lab, new ActionMoveTo(0.2f, go.transform.Find("exp").localPosition), delegate()
        {
            Destroy(_lab);
        });

        GameObject _effect = GameObject.Instantiate(go.transform.Find("hongtiao").gameObject);
        _effect.transform.parent = go.transform.Find("hongtiao").parent;
        _effect.transform.localScale = new Vector3(1f, 1f, 1f);
        _effect.transform.localPosition = go.transform.Find("hongtiao").localPosition;
        _effect.SetActive(true);
        iAction.AddAction(_effect, new ActionScaleTo(0.4f, new Vector3(1.3f, 1.3f, 1.3f)));
        iAction.AddAction(_effect, new ActionFadeOutNGUI(0.4f, 1.0f));

        GameObject _effectbar = GameObject.Instantiate(go.transform.Find("baitiao").gameObject);
        _effectbar.transform.parent = go.transform.Find("baitiao").parent;
        _effectbar.transform.localScale = new Vector3(1f, 1f, 1f);
        _effectbar.transform.localPosition = go.transform.Find("baitiao").localPosition;
        _effectbar.SetActive(true);
        iAction.AddAction(_effectbar, new ActionSprWidthChange(0.2f, 260.0f, 2));
        iAction.AddAction(_effectbar, new ActionFadeOutNGUI(0.4f, 1.0f));
        yield return new WaitForSeconds(0.6f);
        Destroy(_effect);
        Destroy(_effectbar);

    }
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Cost per roll: mode 0 needs 5 of item 56006, mode 1 also needs 10000 Coin, and mode 2 also
    /// needs 10 Diamond. times multiplies every amount, so ten rolls in mode 2 need 50 items and
    /// 100 diamonds.
    /// </summary>
    bool IsCanUp(int times = 1)
    {
        if (m_BtnIndex == 0)
            return ItemWrapper.GetItemCount(56006) >= 5 * times;
        else if (m_BtnIndex == 1)
            return ItemWrapper.GetItemCount(56006) >= 5 * times && (PlayerData.Coin >= 10000 * times);
        else
            return ItemWrapper.GetItemCount(56006) >= 5 * times && (PlayerData.Diamond >= 10 * times);            
    }

    /// <summary>
    /// Checks the item part of the cost alone, which lets the click handlers tell a missing item
    /// apart from missing currency.
    /// </summary>
    bool IsEnoughtItem(int times = 1)
    {
        return (ItemWrapper.GetItemCount(56006) >= 5 * times);
    }

    /// <summary>
    /// An endless cycle of fade out 0.5 s, wait 0.2 s, fade in 0.5 s and wait 0.3 s, so the bar
    /// blinks once every 1.5 s.
    /// </summary>
    public static void SetResultBarAim(GameObject obj)
    {
        ActionFadeOutNGUI fade1 = new ActionFadeOutNGUI(0.5f, 1.0f);
        ActionInterval internal1 = new ActionInterval(0.2f);
        ActionFadeInNGUI fade2 = new ActionFadeInNGUI(0.5f, 1.0f, 0.0f);
        ActionInterval internal2 = new ActionInterval(0.3f);
        iAction.AddAction(obj.gameObject, new ActionForever(new ActionSequence(fade1, internal1, fade2, internal2)));
    }

    void Update()
    {
      
    }


    void SetUILabel(UILabel uiLabel)
    {
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
    }

    /// <summary>
    /// Shows the same costs IsCanUp checks. Item 56006 always shows 5. The second icon is hidden in
    /// mode 0, shows 10000 with icon 50002 in mode 1, and shows 10 with icon 50003 in mode 2.
    /// </summary>
    void SetCostInfo()
    {
        NGuiHelper.ChangeIconByID(m_SprCost1, 56006, string.Empty, false, false);
        m_SprCost2.gameObject.SetActive(true);

        if (m_BtnIndex == 0)
        {
            m_LabCost1.text = "5";
            m_LabCost2.text = string.Empty;
            m_SprCost2.gameObject.SetActive(false);
        }
        else if (m_BtnIndex == 1)
        {
            m_LabCost1.text = "5";
            m_LabCost2.text = "10000";
            NGuiHelper.ChangeIconByID(m_SprCost2, 50002, string.Empty, false, false);
        }
        else
        {
            m_LabCost1.text = "5";
            m_LabCost2.text = "10";
            NGuiHelper.ChangeIconByID(m_SprCost2, 50003, string.Empty, false, false);
        }
    }

    void setproinfo(GameObject go,string proname, int nowpro, tbl_PetAttr tblpetinfo, int index)
    {

        UILabel labname = go.transform.Find("cur_value").GetComponent<UILabel>();
        UILabel labvalue = go.transform.Find("exp").GetComponent<UILabel>();
        UILabel labaddvalue = go.transform.Find("grow").GetComponent<UILabel>();

        // The row maximum scales with player level as base + level × ratio. For example, base 100,
        // ratio 5 and level 20 give 200.
        int behaviorValue = tblpetinfo.PropertyBase[index] + PlayerData.GetPlayerLv() * tblpetinfo.PropertyRatio[index];

        // Appends only while the list is short, so the first fill after InitData fixes each row's
        // maximum. Later RefreshPro calls keep it, even if the level has since changed.
        if (m_MaxProvalue.Count < m_ProObjs.Count)
        {
            m_MaxProvalue.Add(behaviorValue);
        }
        labaddvalue.text = string.Empty;
        labname.text = proname;
        // Slots 3 and above show hundredths as percentages, so 150 of 300 reads "1.5%/3%". Other
        // slots show "now/max".
        labvalue.text = (index >= 3?nowpro / 100.0f + "%/" + behaviorValue / 100.0f + "%":
        (nowpro + "/" +  behaviorValue));

        go.transform.Find("resbar").gameObject.SetActive(false);
        go.transform.Find("bar").gameObject.SetActive(true);

        UISprite sprbar = go.transform.Find("bar").GetComponent<UISprite>();
        float _MaxValue = 255;
        // Uses the same 255 full width as the preview bar. For example, 50 of 200 gives a width of
        // 63.75.
        float prioValue = nowpro * 1.0f / behaviorValue * 1.0f;
        NGuiHelper.SetSpriteWidth2(sprbar, prioValue * _MaxValue, 2);
    }

    void RefreshPro()
    {
        // Fetches the pet again so the bars reflect the updated PotentialPool. A null pool shows
        // every row at 0.
        m_PetInfo = HeroWrapper.GetPetByID(m_PetId);
        tbl_PetAttr tblPetInfo = GameData.GetPetAttrInfo(m_PetId);
        for (int i = 0; i < m_ProObjs.Count; i++)
        {
            int curpro = 0;
            if (m_PetInfo.PotentialPool != null)
            {
                curpro = m_PetInfo.PotentialPool[i];
            }
            setproinfo(m_ProObjs[i], GameData.GetAttrIndexInfoByID(tblPetInfo.Property[i]).Name, curpro, tblPetInfo, i);
        }
    }

    public void InitData(int petId)
    {
        // Clearing lets setproinfo recompute the maxima for this pet at the current player level.
        m_MaxProvalue.Clear();
        // A previous roll's save/cancel panel is hidden when the screen is reused for another pet.
        m_BtnSave.transform.parent.parent.gameObject.SetActive(false);
        m_PetId = petId;

        m_PetInfo = HeroWrapper.GetPetByID(m_PetId);
        tbl_PetAttr tblPetInfo = GameData.GetPetAttrInfo(m_PetId);
        for (int i = 0; i < m_ProObjs.Count; i++)
        {
            int curpro = 0;
            if (m_PetInfo.PotentialPool != null)
            {
                curpro = m_PetInfo.PotentialPool[i];
            }
            setproinfo(m_ProObjs[i], GameData.GetAttrIndexInfoByID(tblPetInfo.Property[i]).Name, curpro, tblPetInfo, i);
        }
        // The cost labels are first drawn here, using whichever mode m_BtnIndex holds.
        SetCostInfo();

      
    }

    public void ChangeName()
    {
    }

    /// <summary>
    /// Returns one flag per entry, true wherever the entry equals the largest value, so ties all
    /// get true. max starts at -1, so a list whose values are all below -1 gets all false, and an
    /// empty list gives an empty result.
    /// </summary>
    List<bool> GetMaxFlag(List<int> list)
    {
        List<bool> result = new List<bool>();
        int max = -1;
        for (int i = 0; i < list.Count; i++)
        {

            if (max < list[i])
                max = list[i];
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (max == list[i])
                result.Add(true);
            else
                result.Add(false);
        }
        return result;
    }
}
