/*
 * Shows a read-only preview of a skill's effects. Awake fits and shades the panel and wires the
 * back button, and the caller must then call InitData to fill the grid. InitData compares each
 * effect's index with the star count to choose what that effect shows. OnDestroy unregisters the
 * panel and releases the asset named by GetResName.
 */
using System.Collections.Generic;
using UnityEngine;

//@add:倾泻石介绍界面
public class UI_ComboSkillPreview : MonoBehaviour
{
    /// <summary>
    /// The same list is used to release the prefab in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "ComboSkill/UI_ComboSkillPreview",
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ComboSkillPreview>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // Awake
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject,true);
        UIManager.GrayShade(-1,gameObject,0.7f);
        UICommon.SetUILayerCurtain(gameObject);

        //btn
         UIEventListener.Get(transform.Find("back").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };
    }
    
    public void InitData(tbl_SickSkillInfo info,int star)
    {
        GameObject desc1 = transform.Find("item").gameObject;//item
        // gap1 and gap2 are the column and row spacing, measured from the pos1 and pos2 markers to
        // the template.
        float gap1 = transform.Find("pos1").localPosition.x -  transform.Find("item").localPosition.x;//item
        float gap2 = transform.Find("pos2").localPosition.y -  transform.Find("item").localPosition.y;//item

        // Hiding the template first means each clone starts inactive and is shown only after its
        // labels are set.
        desc1.SetActive(false);

        for (int i = 0; i < info.SkillEffect0.Length; i++)
        {
            GameObject obj = Instantiate(desc1) as GameObject;
            obj.transform.parent = desc1.transform.parent;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            // Lays clones out three per row: for i = 4, the column is 4%3 = 1 and the row is 4/3 =
            // 1, so the offset is (gap1, gap2).
            obj.transform.localPosition = transform.Find("item").localPosition +new Vector3(gap1 ,0 , 0)*(i%3) +new Vector3(0 ,gap2 , 0)*(i/3) ;//item
            obj.transform.Find("znmz").GetComponent<UILabel>().text = info.SkillEffectName[i];
            obj.transform.Find("pingzhif").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
            obj.transform.Find("pingzhif").GetComponent<UILabel>().text = info.SkillEffect1[i];
            obj.SetActive(true);

            // With star = 2, effects 0 and 1 show their icon, and effect 2 gets the unlock label
            // with 3. Later effects, and any with a negative id, only hide jxjs and hd.
            if (info.SkillEffect0[i] < 0 || i > star)
            {
                obj.transform.Find("icon/jxjs").gameObject.SetActive(false);
                obj.transform.Find("icon/hd").gameObject.SetActive(false);
            }
            else if (i < star)
            {
                obj.transform.Find("icon/jxjs").gameObject.SetActive(false);
                obj.transform.Find("icon/hd").gameObject.SetActive(false);
                obj.transform.Find("icon/wenhao").gameObject.SetActive(false);
                NGuiHelper.ChangeIconByLookID(obj.transform.Find("icon/combo_icon").GetComponent<UISprite>(), info.SkillEffect0[i]);
            }
            else
            {
                obj.transform.Find("icon/wenhao").gameObject.SetActive(false);
                obj.transform.Find("icon/jxjs").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_ComboSkillInfo", "StarUnlock"), i + 1);
                NGuiHelper.ChangeIconByLookID(obj.transform.Find("icon/combo_icon").GetComponent<UISprite>(), info.SkillEffect0[i]);
            }
        }

    }
  

    // Start
    void Start()
    {
    }

    void returnBack()
    {
        // # 执行返回动作
        UIManager.DestroyComboSkillPreview();
    }

    // Update
    void Update()
    {
        // # 检测手机返回键
        UIManager.SetEscapeCallback<UI_ComboSkillPreview>(delegate() { returnBack(); });
    }
}
