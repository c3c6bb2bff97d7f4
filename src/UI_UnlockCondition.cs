/*
 * UnlockData holds a condition's text, current progress and target. Both static builders read
 * unlock-condition table rows, format each description with its parameters, compute progress, then
 * load the UI_UnlockCondition prefab and pass the list to InitData. InitData adds one row per
 * entry, spaced vertically. Met conditions fill the "yjs" part; unmet ones fill "wjs" with the
 * description and a "cur/target" count.
 */
using UnityEngine;

// 解锁条件类
public class UnlockData
{
    private string m_Des;               // 描述
    private int m_CurParam;             // 进度
    private int m_TargetParam;          // 进度上限值

    public UnlockData() { }

    /// <summary>
    /// The fields can only be set through this factory, and the properties only read them.
    /// </summary>
    public static UnlockData CreateUnlockData(string des,int curParam,int targetParam)
    {
        UnlockData data = new UnlockData();
        data.m_Des = des;
        data.m_CurParam = curParam;
        data.m_TargetParam = targetParam;

        return data;
    }

    public string Des
    {
        get { return m_Des; }
    }

    public int CurParam
    {
        get { return m_CurParam; }
    }

    public int TargetParam
    {
        get { return m_TargetParam; }
    }
}
 

public class UI_UnlockCondition : MonoBehaviour
{
    private GameObject m_Item;
    private float m_deltaY;

    public static System.Collections.Generic.List<string> GetResName()
    {
        System.Collections.Generic.List<string> resPath = new System.Collections.Generic.List<string>();
        resPath.Add("ComboSkill/UI_UnlockCondition");

        return resPath;
    }

    // 通过合体技ID生成UI界面
    public static void CreateUIByComboSkill(int comboSkillID)
    {
        tbl_SickSkillInfo comboSkillInfo = ItemWrapper.GetSickSkillInfo(comboSkillID);

        System.Collections.Generic.List<UnlockData> dataList = new System.Collections.Generic.List<UnlockData>();

        // The ID array is scanned until its first negative entry, which ends the list of
        // conditions.
        for (int i = 0; i < comboSkillInfo.UnlockID.Length; ++i)
        {
            if (comboSkillInfo.UnlockID[i] < 0)
                break;

            tbl_UnlockCondition data = GameData.GetUnlockCondition(comboSkillInfo.UnlockID[i]);

            string returnContent = string.Empty;

            System.Collections.Generic.List<string> content = new System.Collections.Generic.List<string>();
            // Param holds 1-based indices into Unlocktype and Unlocknum, and each index yields one
            // format argument in order. Example: with Param [2], Unlocktype [1,3] and Unlocknum
            // [10,4], index 1 has type 3, so {0} becomes GetRareName(4, true).
            for (int j = 0; j < data.Param.Length; ++j)
            {
                if (data.Unlocktype[data.Param[j] - 1] == 3)
                {
                    content.Add(NGuiHelper.GetRareName(data.Unlocknum[data.Param[j] - 1], true));
                }
                else if(data.Unlocktype[data.Param[j] - 1] == 7)
                {
                    content.Add(GameData.GetHeroTagByID(data.Unlocknum[data.Param[j] - 1]).TagName);
                }
                else
                {
                    content.Add(data.Unlocknum[data.Param[j] - 1].ToString());
                }
            }

            returnContent = string.Format(data.Des, content.ToArray());

            // The target is Unlocknum[0] and the current value is that number plus addNum, so a
            // condition counts as met when addNum is 0 or more. Example: with a target of 10, an
            // addNum of −3 shows as 7/10, unmet.
            int addNum = GameData.CheckUnlockCondition(data.Unlocktype[0], data.Unlocknum[0], new System.Collections.Generic.List<int>(data.Unlocktype), new System.Collections.Generic.List<int>(data.Unlocknum));
            dataList.Add(UnlockData.CreateUnlockData(returnContent, data.Unlocknum[0] + addNum, data.Unlocknum[0]));
            
        }
        // The list is built before the load starts, and the callback hands that captured list to
        // the loaded popup.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
        {
            UI_UnlockCondition unlock = UIManager.GetUnlockCondition();
            unlock.InitData(dataList);
        }
        , null));
    }

    // 通过佣兵ID生成UI界面
    public static void CreateUIByPetInfo(PetInfo info)
    {
        System.Collections.Generic.List<UnlockData> dataList = new System.Collections.Generic.List<UnlockData>();

        for (int i = 0; i < info.m_Tbl_Pet.Unlockcondition.Length; ++i)
        {
            if (info.m_Tbl_Pet.Unlockcondition[i] < 0)
                break;

            tbl_UnlockCondition data = GameData.GetUnlockCondition(info.m_Tbl_Pet.Unlockcondition[i]);

            string returnContent = string.Empty;

            System.Collections.Generic.List<string> content = new System.Collections.Generic.List<string>();
            for (int j = 0; j < data.Param.Length; ++j)
            {
                // Unlike the combo-skill builder, this one has no branch for type 7, so that type
                // is formatted as its number.
                if (data.Unlocktype[data.Param[j] - 1] == 3)
                {
                    content.Add(NGuiHelper.GetRareName(data.Unlocknum[data.Param[j] - 1], true));
                }
                else
                {
                    content.Add(data.Unlocknum[data.Param[j] - 1].ToString());
                }
            }

            returnContent = string.Format(data.Des, content.ToArray());

            int addNum = GameData.CheckUnlockCondition(data.Unlocktype[0], data.Unlocknum[0], new System.Collections.Generic.List<int>(data.Unlocktype), new System.Collections.Generic.List<int>(data.Unlocknum));
            dataList.Add(UnlockData.CreateUnlockData(returnContent, data.Unlocknum[0] + addNum, data.Unlocknum[0]));

        }
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
        {
            UI_UnlockCondition unlock = UIManager.GetUnlockCondition();
            unlock.InitData(dataList);
        }
        , null));
    }

	void Awake()
    {
        UIManager.GrayShade(-1, this.gameObject, 0.7f);

        UICommon.ScreenAutoFit(this.gameObject);

        UIEventListener.Get(this.transform.Find("close").gameObject).onClick = delegate(GameObject _obj) 
        {
            returnBack();
        };

        m_Item = this.transform.Find("item").gameObject;
        m_Item.SetActive(false);

        // The row step is pos1's y minus the template's y, so row i sits at the template's
        // position plus i times the step.
        m_deltaY = this.transform.Find("pos1").localPosition.y - this.transform.Find("item").localPosition.y;
	}

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_UnlockCondition>();

        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // 初始化数据
    private void InitData(System.Collections.Generic.List<UnlockData> dataList)
    {
        for (int i = 0; i < dataList.Count; ++i)
        {
            CreateItem(dataList[i],i);
        }
    }

    // 生成Item
    private void CreateItem(UnlockData dataList,int index)
    {
        GameObject obj = Instantiate(m_Item);
        obj.transform.parent = m_Item.transform.parent;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = m_Item.transform.localPosition + (new Vector3(0, m_deltaY, 0) * index);
        obj.SetActive(true);

        // A row counts as met when current ≥ target. Met rows hide "wjs" and show only the text;
        // unmet rows hide "yjs" and add the progress count.
        if (dataList.CurParam >= dataList.TargetParam)
        {
            obj.transform.Find("wjs").gameObject.SetActive(false);
            obj.transform.Find("yjs/tip2").GetComponent<UILabel>().text = dataList.Des;
        }
        else
        {
            obj.transform.Find("yjs").gameObject.SetActive(false);
            obj.transform.Find("wjs/tip0").GetComponent<UILabel>().text = dataList.Des;
            obj.transform.Find("wjs/tip1").GetComponent<UILabel>().text = dataList.CurParam 
                + "/" + dataList.TargetParam;
        }
    }
	
	void Start () 
    {

	}

    private void returnBack()
    {
        UIManager.DestroyUnlockCondition();
    }

	void Update () 
    {
        // Re-registers the Escape handler on every frame the popup updates. The handler closes it
        // just like the close button.
        UIManager.SetEscapeCallback<UI_UnlockCondition>(delegate()
        {
            returnBack();
        });
	}
}
