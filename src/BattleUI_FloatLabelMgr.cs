/*
 * Spawns floating battle numbers and status names at the UI position of a 3D point. The public
 * CreateLabel packs its arguments into a FloatLabelParam, converts the position, and starts a
 * coroutine that walks the hitTypes bit mask and makes one label per set bit. A per-index
 * timestamp array limits each index to one label every 0.1 seconds of real time, so a throttled
 * bit is retried on later frames. Each label gets a prefab chosen by hit type, colour type and the
 * sign of the value, and is parented under this object. Awake registers the manager with
 * Battle_Manager and OnDestroy clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleUI_FloatLabelMgr : MonoBehaviour
{
    /// <summary>
    /// Builds a new list on each call holding the seven prefab paths that the hit-type CreateLabel
    /// can load.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>(new string[]{
            "Prefabs/UI/Battle/FloatLabel_RedN",
            "Prefabs/UI/Battle/FloatLabel_C",
            "Prefabs/UI/Battle/FloatLabel_BlueN",
            "Prefabs/UI/Battle/FloatLabel_CB",
            "Prefabs/UI/Battle/FloatLabel_GreenN",
            "Prefabs/UI/Battle/FloatLabel_Yellow",
            "Prefabs/UI/Battle/FloatLabel_Block",
        });
    }

    /// <summary>
    /// Holds the real time of the last label shown for each index. Indexes passed to CreateLabel
    /// must be 0 to 11, or the lookup in the coroutine throws.
    /// </summary>
    private float[] m_LastTime = new float[12];

    void Awake()
    {
        Battle_Manager.UI_FloatLabelMgr = this;
    }

    void OnDestroy()
    {
        Battle_Manager.UI_FloatLabelMgr = null;
    }
    /// <summary>
    /// The public entry point. It copies the values into a FloatLabelParam and hands off to the
    /// position-converting overload.
    /// </summary>
    public void CreateLabel(int index, Vector3 pos3d, int deltaValue, int hitTypes, float existTime, int stepIndex, int colorType)
    {
        FloatLabelParam param = new FloatLabelParam();
        param.deltaValue = deltaValue;
        param.existTime = existTime;
        param.stepIndex = stepIndex;
        param.colorType = colorType;
        param.hitTypes = hitTypes;
        CreateLabel(index, pos3d, param);
    }

    void CreateLabel(int index, Vector3 pos3d, FloatLabelParam param)
    {
        Vector3 pos = Battle_Manager.ConvPos3dToUI(pos3d);
        StartCoroutine(_CreateLabel(index, pos, param));
    }
    /// <summary>
    /// Tests bits 0 to 31 in order and yields one frame after each set bit. For hitTypes 0b101, bit
    /// 0 gets a label, the coroutine waits a frame, and then bit 2 gets one. Clear bits are skipped
    /// within the same frame.
    /// </summary>
    IEnumerator _CreateLabel(int index, Vector3 pos, FloatLabelParam param)
    {
        for (int i = 0; i < 32; ++i)
        {
            if ((param.hitTypes & (1 << i)) != 0)
            {
                float now = Time.realtimeSinceStartup;
                // The check reads m_LastTime, which is shared by every running coroutine for the
                // same index. Labels from overlapping calls therefore queue behind one another
                // instead of stacking.
                if (now - m_LastTime[index] > 0.1f)
                {
                    m_LastTime[index] = now;
                    SkillHitType hitType = (SkillHitType)(1 << i);
                    CreateLabel(pos, hitType, param);
                }
                else
                {
                    // Undoes the loop's ++i, so the same bit is tried again after the yield. The
                    // coroutine keeps waiting frame by frame until 0.1 s has passed for this
                    // index.
                    --i;
                }
                yield return null;
            }
        }
    }
    /// <summary>
    /// Normal and critical hits skip a zero value. A negative value uses the red or critical prefab
    /// when colorType is 0 and the blue variant otherwise. A positive value uses green with a plus
    /// sign. Block always shows. Any other hit type shows its state name from the hero state table,
    /// but only when stepIndex is 0 or the type is not a buff resist.
    /// </summary>
    void CreateLabel(Vector3 pos, SkillHitType hitType, FloatLabelParam param)
    {
        GameObject obj = null;
        string text = string.Empty;
        if (hitType == SkillHitType.HIT_NORMAL)
        {
            if (param.deltaValue == 0)
            {
                return;
            }
            if (param.deltaValue < 0)
            {
                if (param.colorType == 0)
                {
                    obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_RedN");
                }
                else
                {
                    obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_BlueN");
                }
                // Mathf.Abs and the explicit sign turn a delta of -25 into "-25".
                text = "-" + Mathf.Abs(param.deltaValue).ToString();
            }
            else
            {
                obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_GreenN");
                text = "+" + Mathf.Abs(param.deltaValue).ToString();
            }
        }
        else if (hitType == SkillHitType.HIT_CIRTICAL)
        {
            if (param.deltaValue == 0)
            {
                return;
            }
            if (param.deltaValue < 0)
            {
                if (param.colorType == 0)
                {
                    obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_C");
                }
                else
                {
                    obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_CB");
                }
                text = "-" + Mathf.Abs(param.deltaValue).ToString();
                Tools.PlaySound("skill_critial");
            }
            else
            {
                obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_GreenN");
                text = "+" + Mathf.Abs(param.deltaValue).ToString();
            }
        }
        else if (hitType == SkillHitType.HIT_BLOCK)
        {
            obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_Block");
            obj.transform.localScale *= 1.5f;
            text = "-" + Mathf.Abs(param.deltaValue).ToString();
            Tools.PlaySound("hit_block");
        }
        else if (param.stepIndex == 0 || !BattleDisp_Util.IsSkillHitTypeBuffResist(hitType))
        {
            {
                string strHitType = hitType.ToString();
                // The lookup key is the enum member's name. A hit type with no table entry leaves
                // obj null, so no label appears.
                tbl_HeroStateInfo state = GameData.FindHeroStateInfo(strHitType);
                if (state != null)
                {
                    obj = ResourceMgr.CreateGameObject("Prefabs/UI/Battle/FloatLabel_Yellow");
                    text = state.StateName;
                }
            }
        }
        if (obj != null)
        {
            // Parenting happens before the position is set, so the converted UI position is
            // applied as a world position under this transform.
            obj.transform.parent = this.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.position = pos;
            // Only an object named exactly FloatLabel_Yellow gets the font swapped on its Label1
            // child.
            if (obj.name == "FloatLabel_Yellow")
            {
                obj.transform.Find("Label1").GetComponent<UILabel>().trueTypeFont = ResourceMgr.GetFont("Fonts/FZYHJT");
            }
            BattleUI_FloatLabel label = obj.GetComponent<BattleUI_FloatLabel>();
            if (label != null)
            {
                label.SetLabelText(text);
                label.SetLabelLife(param.existTime);
            }

            // Checks the whole mask, so every label from a hit that countered a tag gets the marker 60
            // units above Label1.
            if ((param.hitTypes & (int)(SkillHitType.HIT_TAG)) != 0)
            {
                var comboText = obj.transform.Find("Label1").gameObject;
                if (comboText != null)
                {
                    // The marker comes from the combo skill UI item and is parented under Label1,
                    // so it moves with the label text.
                    GameObject kezhiObj = UIManager.GetBattleComboSkillItem().CreateObjKezhi();
                    kezhiObj.transform.parent = comboText.transform;
                    kezhiObj.transform.localScale = Vector3.one;
                    kezhiObj.transform.localPosition = new Vector3(0, 60, 0);
                }
            }
        }
    }
}
