/*
 * Runs one hero's overhead widget. In FixedUpdate it follows a 3D target in UI space. It owns a
 * BattleUI_HeroHp that Awake adds to the HPBar child, so Awake must run before Init or Show. It
 * also shows rising state names and a grid of abnormal-state icons. In boss mode, HP and icons are
 * sent to the shared battle item UI and the bar stays hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleUI_HeroInfoBar : MonoBehaviour {

    Transform m_Target = null;

    public Transform Target
    {
        get { return m_Target; }
    }

    /// <summary>
    /// The manager sets this via SetBossMode. Afterwards every Show assignment forces the bar
    /// hidden.
    /// </summary>
    public bool isBOSSMode = false;

    int m_Index = -1;

    bool mShow = true;

    BattleUI_HeroHp m_CsHeroHP = null;

    List<GameObject> m_StateIcons = new List<GameObject>();
    UILabel m_lbHP;
    GameObject m_StateIconOrigin;
    GameObject m_ObjStateName;
    /// <summary>
    /// Holds the real time the previous state name appeared. ShowStates spaces each new name at
    /// least AnimInterval after it.
    /// </summary>
    float m_LastLabelTime = -1;

    public bool Show
    {
        get { return mShow; }
        set 
        {
            if(isBOSSMode){
               mShow = false;
               m_CsHeroHP.gameObject.SetActive(false);
            }
            else{
                mShow = value;
                m_CsHeroHP.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Index 6 or above gets the opponent colours. Index 7, for example, gets a red front fill with
    /// its trailing fill hidden.
    /// </summary>
    public void Init(int index, Transform target)
    {
        m_Index = index;
        m_Target = target;
        // opponent
        m_CsHeroHP.InitHpData(index >= 6);
    }
    void Awake()
    {
        m_CsHeroHP = transform.Find("HPBar").gameObject.AddComponent<BattleUI_HeroHp>();
        m_lbHP = transform.Find("lb_hp").GetComponent<UILabel>();
        m_lbHP.gameObject.SetActive(false);
        m_ObjStateName = transform.Find("spr_heroState").gameObject;
        m_ObjStateName.SetActive(false);
        m_StateIconOrigin = transform.Find("HPBar/stateOrigin").gameObject;
    }
    /// <summary>
    /// Clones the hidden template at the same place and colours it top-to-bottom from the table's
    /// RGB arrays. It holds still for AnimStaticTime, then rises by speed × time and destroys
    /// itself. For example, speed 40 over 0.5 s rises 20 units.
    /// </summary>
    private void ShowState(tbl_HeroStateInfo stateInfo)
    {
        GameObject obj = Instantiate(m_ObjStateName);
        obj.transform.parent = m_ObjStateName.transform.parent;
        obj.transform.localPosition = m_ObjStateName.transform.localPosition;
        obj.transform.localScale = m_ObjStateName.transform.localScale;
        obj.SetActive(true);
        UILabel label = obj.gameObject.GetComponent<UILabel>();
        label.text = stateInfo.StateName;
        NGuiHelper.SetDoubleColorFont(label, new Color(stateInfo.ColorTop[0], stateInfo.ColorTop[1], stateInfo.ColorTop[2])
            , new Color(stateInfo.ColorBottom[0], stateInfo.ColorBottom[1], stateInfo.ColorBottom[2]), stateInfo.Font);
        iAction.AddAction(obj, new ActionSequence(
            new ActionInterval(stateInfo.AnimStaticTime),
            new ActionMoveBy(stateInfo.AnimMoveTime, new Vector3(0, stateInfo.AnimMoveSpeed * stateInfo.AnimMoveTime, 0)),
            new ActionCallback(delegate
            {
                Destroy(obj);
            })
        ));
    }
    /// <summary>
    /// Skips empty names and names missing from the table. Example: the last label at 10.0 s, an
    /// interval of 0.5 and a current time of 10.2 give a 0.3 s wait. Separate coroutines on the
    /// same bar compute their waits from the same m_LastLabelTime.
    /// </summary>
    public IEnumerator ShowStates(List<string> stateNames)
    {
        for(int i=0; i<stateNames.Count; i++)
        {
            string stateName = stateNames[i];
            if (string.IsNullOrEmpty(stateName))
            {
                continue;
            }
            tbl_HeroStateInfo stateInfo = GameData.FindHeroStateInfo(stateName);
            if (stateInfo == null)
            {
                continue;
            }
            float waitTime = m_LastLabelTime + stateInfo.AnimInterval - Time.realtimeSinceStartup;
            if (waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }
            ShowState(stateInfo);
            m_LastLabelTime = Time.realtimeSinceStartup;
        }
    }
    /// <summary>
    /// Only states whose Icon_2D[0] is not the text "null" are shown, using Icon_2D[1] as the
    /// sprite. Icons are pooled: slots are created on demand and unused ones are hidden. A null
    /// list hides them all.
    /// </summary>
    public void UpdateAbnormalIcons(List<string> stateList)
    {
        if (isBOSSMode)
        {
            UIManager.GetBattleItem().UpdateHeroStates(stateList);
        }
        else
        {
            int iconCount = 0;
            if (stateList != null)
            {
                for (int i = 0; i < stateList.Count; ++i )
                {
                    var state = stateList[i];
                    var abnormalInfo = GameData.GetAbnormalStateInfo(state);
                    string icon = (abnormalInfo != null && abnormalInfo.Icon_2D[0] != "null") ? abnormalInfo.Icon_2D[1] : string.Empty;
                    if (icon != string.Empty)
                    {
                        iconCount += 1;
                        int idx = iconCount - 1;
                        GameObject obj = null;
                        if (iconCount > m_StateIcons.Count)
                        {
                            obj = Instantiate(m_StateIconOrigin);
                            obj.transform.parent = m_StateIconOrigin.transform.parent;
                            obj.transform.localRotation = Quaternion.identity;
                            obj.transform.localScale = Vector3.one;
                            obj.transform.localPosition = new Vector3(-38, 20, 0);

                            m_StateIcons.Add(obj);

                            // Lays icons out four per row, 26 units apart. Slot 5 gives row 1 and
                            // column 1, so it sits at (-12, 46).
                            int line = idx / 4;
                            int k = idx % 4;
                            obj.transform.localPosition += new Vector3(k * 26, line * 26, 0);
                        }
                        obj = m_StateIcons[idx];
                        obj.SetActive(true);
                        var sprIcon = obj.GetComponent<UISprite>();
                        sprIcon.spriteName = icon;
                    }
                }
            }
            for (var i = iconCount; i < m_StateIcons.Count; ++i)
            {
                var obj = m_StateIcons[i];
                obj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// In boss mode, the value goes only to the shared blood bar, and the text label and own bar
    /// are left untouched.
    /// </summary>
    public void setHP(int curHP, int maxHP, int EveryHP)
    {
        if (isBOSSMode)
        {
            UIManager.GetBattleItem().setBloodBar(curHP, maxHP, EveryHP);
        }
        else
        {
            if (m_lbHP != null)
            {
                m_lbHP.text = curHP.ToString() + "/" + maxHP.ToString();
            }
            m_CsHeroHP.setHP(curHP, maxHP, EveryHP);
        }
      
    }

    /// <summary>
    /// Re-projects the target each physics step so the bar tracks a moving hero.
    /// </summary>
    void FixedUpdate()
    {
        if (m_Target != null)
        {
            this.transform.position = Battle_Manager.ConvPos3dToUI(m_Target.position);
        }
    }

    /// <summary>
    /// These four methods pass the skill-bar animation calls straight through to the owned HP bar.
    /// </summary>
    public void CallResetHpBarToNormalState()
    {
        m_CsHeroHP.ResetHpBarToNormalState();
    }

    public void CreateBarAnim()
    {
        m_CsHeroHP.CreateBarAnim();
    }

    public void SetBarAnimScale(float Scale)
    {
       m_CsHeroHP.SetBarAnimScale(Scale);
    }

    public void DestroyBarAnim()
    {
       m_CsHeroHP.DestroyBarAnim();
    }

}
