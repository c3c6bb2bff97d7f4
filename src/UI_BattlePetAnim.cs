/*
 * Plays a pet-summon effect on the left or right side of the screen. Awake caches a hidden
 * pet-card template, builds six slot positions, and shrinks two circle templates to zero scale.
 * PlayAnim clones the circles and pulses them with iAction scale and fade actions between timed
 * waits. Partway through it starts PetShow, which pops up to three pet cards into their slots.
 * PlayAnim then destroys every clone and invokes the callback. Because PlayAnim returns an
 * IEnumerator, the caller has to run it as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_BattlePetAnim : MonoBehaviour
{
    GameObject m_PetItem;
    GameObject m_AnimItem1;
    GameObject m_AnimItem2;

    /// <summary>
    /// Indices 0 to 2 hold the template's own position and those of pos2 and pos3. Indices 3 to 5
    /// hold the same points with x negated. For example, a template at (-300, 50, 0) gives slot 3
    /// at (300, 50, 0).
    /// </summary>
    List<Vector3> m_PetPosList = new List<Vector3>();

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Prefabs/UI/BattleItem/UI_BattlePetAnim",
        };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);

        m_PetItem = transform.Find("chongwu").gameObject;
        m_PetItem.SetActive(false);
        m_PetPosList.Add(m_PetItem.transform.localPosition);
        m_PetPosList.Add(transform.Find("pos2").localPosition);
        m_PetPosList.Add(transform.Find("pos3").localPosition);

        m_PetPosList.Add(new Vector3(-m_PetPosList[0].x, m_PetPosList[0].y, m_PetPosList[0].z));
        m_PetPosList.Add(new Vector3(-m_PetPosList[1].x, m_PetPosList[1].y, m_PetPosList[1].z));
        m_PetPosList.Add(new Vector3(-m_PetPosList[2].x, m_PetPosList[2].y, m_PetPosList[2].z));

        // The circle parents sit at the origin, and the circles themselves are scaled to zero, so
        // clones stay invisible until actions scale them up.
        transform.Find("fazhen1").localPosition = Vector3.zero;
        transform.Find("fazhen2").localPosition = Vector3.zero;

        m_AnimItem1 = transform.Find("fazhen1/fazhen").gameObject;
        m_AnimItem1.transform.localScale = Vector3.zero;

        m_AnimItem2 = transform.Find("fazhen2/fazhen").gameObject;
        m_AnimItem2.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// The index picks a slot from m_PetPosList. Indices above 2 are the mirrored right-hand slots
    /// and get the "R" body variant. The skill label resizes to fit its text.
    /// </summary>
    void SetPet(GameObject obj, NTM_Pet Pet, int index)
    {
        obj.SetActive(true);
        obj.transform.localPosition = m_PetPosList[index];

        UISprite petIcon = obj.transform.Find("congwu_icon").GetComponent<UISprite>();

        if (index > 2)
        {
            NGuiHelper.ChangeBodyByID(petIcon, Pet.id, "R");    // 右侧显示
        }
        else
        {
            NGuiHelper.ChangeBodyByID(petIcon, Pet.id, "L");    // 左侧显示
        }

        UILabel des = obj.transform.Find("content1_lbl").GetComponent<UILabel>();
        des.overflowMethod = UILabel.Overflow.ResizeFreely;
        des.text = SkillWrapper.GetPetSkillDes2(Pet, -1, -1);
        NGuiHelper.SetLabelFont(des, 1, Color.black, "FZHTJW");

        GameObject guangxiao = obj.transform.Find("guangxiao").gameObject;
        // ActionForever repeats a 1-second 45-degree turn, so the glow keeps spinning until its
        // clone is destroyed.
        iAction.AddAction(guangxiao, new ActionForever(new ActionRotateBy(1.0f, Quaternion.Euler(new Vector3(0, 0, 45)))));
    }

    /// <summary>
    /// Reads petlist[0] through petlist[2], so the list needs at least three entries. A null pet
    /// adds a null placeholder, which keeps PetItemList indices matched to slots. Each card grows
    /// from 0 to 1 in 0.2 s, swells to 1.1 over 1.3 s, then shrinks to 0 in 0.2 s.
    /// </summary>
    IEnumerator PetShow(List<NTM_Pet> petlist, List<GameObject> PetItemList, bool AnimPosLeft)
    {
        for (int i = 0; i < 3; i++)
        {
            if (petlist[i] != null)
            {
                int id = petlist[i].id;
                GameObject obj = Instantiate(m_PetItem) as GameObject;
                obj.transform.parent = m_PetItem.transform.parent;
                obj.transform.localScale = Vector3.zero;
                obj.name = id.ToString();
                if (AnimPosLeft)
                {
                    SetPet(obj, petlist[i], i);
                }
                else
                {
                    // Right-side cards are shifted into the mirrored slots, so i = 1 lands in slot
                    // 4.
                    SetPet(obj, petlist[i], i + 3);
                }

                PetItemList.Add(obj);

                iAction.AddAction(obj, new ActionScaleTo(0.2f, new Vector3(1, 1, 1)));
            }
            else
            {
                PetItemList.Add(null);
            }
        }

        // The wait equals the 0.2 s pop-in, so the swell starts only after that.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < 3; i++)
        {
            if (PetItemList[i] != null)
            {
                iAction.AddAction(PetItemList[i], new ActionScaleTo(1.3f, new Vector3(1.1f, 1.1f, 1.1f)));
            }
        }

        yield return new WaitForSeconds(1.3f);

        for (int i = 0; i < 3; i++)
        {
            if (PetItemList[i] != null)
            {
                iAction.AddAction(PetItemList[i], new ActionScaleTo(0.2f, new Vector3(0, 0, 0)));
            }
        }
    }

    /// <summary>
    /// Timeline: at 0 s both circles grow to 1.5, with AnimItem1 fading in and AnimItem2 fading
    /// out. At 0.2 s AnimItem2 grows to 2.5 and fades in. At 0.4 s the pets start and AnimItem2
    /// returns to 1.5 while fading out. At 1.4 s AnimItem1 fades out. At 2.4 s everything is
    /// destroyed.
    /// </summary>
    public IEnumerator PlayAnim(List<NTM_Pet> petlist, System.Action CallBack = null, bool AnimPosLeft = true)
    {
        GameObject AnimItem1 = Instantiate(m_AnimItem1) as GameObject;
        AnimItem1.transform.parent = m_AnimItem1.transform.parent;
        AnimItem1.transform.localScale = Vector3.zero;
        GameObject AnimItem2 = Instantiate(m_AnimItem2) as GameObject;
        AnimItem2.transform.parent = m_AnimItem2.transform.parent;
        AnimItem2.transform.localScale = Vector3.zero;
        if (AnimPosLeft)
        {
            // Both circles are centered on the middle slot, which is pos2 on the left or its
            // mirror, index 4, on the right.
            AnimItem1.transform.localPosition = m_PetPosList[1];
            AnimItem2.transform.localPosition = m_PetPosList[1];
        }
        else
        {
            AnimItem1.transform.localPosition = m_PetPosList[4];
            AnimItem2.transform.localPosition = m_PetPosList[4];
        }
        iAction.AddAction(AnimItem1, new ActionScaleTo(0.2f, new Vector3(1.5f, 1.5f, 1.5f)));
        iAction.AddAction(AnimItem1, new ActionFadeInNGUI(0.2f, 1.0f, 0));
        iAction.AddAction(AnimItem2, new ActionScaleTo(0.2f, new Vector3(1.5f, 1.5f, 1.5f)));
        iAction.AddAction(AnimItem2, new ActionFadeOutNGUI(0.2f, 1.0f));

        yield return new WaitForSeconds(0.2f);

        iAction.AddAction(AnimItem2, new ActionScaleTo(0.2f, new Vector3(2.5f, 2.5f, 2.5f)));
        iAction.AddAction(AnimItem2, new ActionFadeInNGUI(0.2f, 1.0f, 0));

        yield return new WaitForSeconds(0.2f);

        List<GameObject> PetItemList = new List<GameObject>();

        // PetShow runs alongside this method and fills PetItemList. Its 1.7 s sequence, starting
        // at 0.4 s, ends at 2.1 s, which is before the cleanup below.
        StartCoroutine(PetShow(petlist, PetItemList, AnimPosLeft));

        iAction.AddAction(AnimItem2, new ActionScaleTo(0.2f, new Vector3(1.5f, 1.5f, 1.5f)));
        iAction.AddAction(AnimItem2, new ActionFadeOutNGUI(0.2f, 1.0f));

        yield return new WaitForSeconds(1.0f);

        iAction.AddAction(AnimItem1, new ActionFadeOutNGUI(0.2f, 1.0f));

        yield return new WaitForSeconds(1.0f);

        // Only clones are destroyed here; the templates cached in Awake remain for later calls.
        Destroy(AnimItem1);
        Destroy(AnimItem2);
        for (int i = 0; i < PetItemList.Count; ++i)
        {
            Destroy(PetItemList[i]);
        }

        // The callback fires only after all clones are destroyed.
        if (CallBack != null)
        {
            CallBack();
        }
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

	void Start()
    {

	}
	void Update ()
    {
	}
}
