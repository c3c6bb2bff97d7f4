/*
 * Drives a five-slot badge-making scene. Awake finds each slot, its trail object and its effect
 * children, hides them, spawns an NPC model under "model", then starts setLightning, which enables
 * the slot Animators one by one and parks the lightning effect on slot PlayerData.NextBodgeNPC.
 * Callers then run MakeBadge to animate one real slot, or MakeTenBadge on throwaway clones, and
 * setTailMove flies a trail clone from a slot to a bag position fetched in Start. m_MoveFlag is
 * shared state: it is cleared while a trail flies and set again on arrival, and Update lets the
 * lightning follow the NextBodgeNPC slot only while it is set. AllBadgeInfo bundles a badge, its
 * table row and a weight.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UI_Badge: MonoBehaviour
{
    private GameObject m_BgLight;                               //徽章后面的光柱
    private GameObject m_NPCMod;                                //河童NPC
    private GameObject m_Lightning;                             //徽章上面的闪电
    private GameObject m_WhiteLight;                            //徽章撞击到徽章袋时的白光
    private Camera m_CutSceneCam;
    /// <summary>
    /// Flight time in seconds of a trail clone in setTailMove; MakeBadge and MakeTenBadge both wait
    /// m_MoveTime + 0.55 s after invoking their callback.
    /// </summary>
    private float m_MoveTime = 0.23f;                           //徽章移动到相应位置的时间
    /// <summary>
    /// Set by setLightning and by each trail arrival, cleared when a trail starts flying; Update
    /// moves the lightning only while it is true.
    /// </summary>
    private bool m_MoveFlag = false;
    private List<GameObject> m_BadgeList;                       //徽章的位置列表
    private List<GameObject> m_BadgeTailList;                   //徽章的位置轨迹列表
    /// <summary>
    /// Filled in Start, not Awake, so setTailMove can only run after Start.
    /// </summary>
    private List<GameObject> m_BadgeBageList;                   //徽章袋的位置列表
    /// <summary>
    /// Live transforms, so positions read from this list follow the slots as they move.
    /// </summary>
    private List<Transform> m_BadgeTransformList;
    /// <summary>
    /// Snapshot of each slot's local position taken in Awake. SetAnimEnable restores from it after
    /// MakeBadge has moved the real slot.
    /// </summary>
    private List<Vector3> m_BadgeSlotPosList;
    private bool m_IsMakingTen =false;

    /// <summary>
    /// Set in Awake to this component's GameObject; when several instances wake, the last one to
    /// run overwrites it.
    /// </summary>
    public static GameObject m_uiMakeBadge = null;                        //UI_Badge本身obj

    // Use this for initialization
    void Awake()
    {
        m_uiMakeBadge = this.transform.gameObject;
        m_Lightning = this.transform.Find("effect_badge_jihuo").gameObject;
 
        m_BgLight = transform.Find("effect_badge_daoguang").gameObject;
        m_BgLight.SetActive(false);

        m_WhiteLight = transform.Find("effect_badge_baiguang").gameObject;
        m_WhiteLight.SetActive(false);

        m_CutSceneCam = this.transform.Find("CutSceneCam").GetComponent<Camera>();

        // CreateHeroMod has already parented the model to this transform; it is then moved under
        // the "model" child and zeroed there.
        m_NPCMod = CreateHeroMod(10084, "NPC", 90);
        m_NPCMod.transform.parent = transform.Find("model");
        m_NPCMod.transform.localPosition = Vector3.zero;
        m_NPCMod.animation.Play("standWZ");
        
        // Runs after the NPC is attached, so the NPC also gets layer 9.
        UICommon.SetLayerWithChild(transform.Find("model").gameObject, 9);

        m_BadgeList = new List<GameObject>();
        m_BadgeTailList = new List<GameObject>();
        m_BadgeTransformList = new List<Transform>();
        m_BadgeSlotPosList = new List<Vector3>();
        // Child names use suffixes 1 to 5, but the lists store them at indices 0 to 4. Every other
        // method rebuilds the names with index + 1.
        for (int i = 1; i <= 5; i++) 
        {
            var badgeTmp = transform.Find("effect_badge_shitou_P" + i).gameObject;
            m_BadgeList.Add(badgeTmp);
            m_BadgeTransformList.Add(badgeTmp.transform);
            m_BadgeSlotPosList.Add(badgeTmp.transform.localPosition);
            badgeTmp.transform.Find("effect_badge_baozha_" + i).gameObject.SetActive(false);
            badgeTmp.transform.Find("effect_badge_P" + i + "_jihuo").gameObject.SetActive(false);
            badgeTmp.transform.Find("effect_badge_shitou_" + i + "_3").gameObject.SetActive(false);
            GameObject Badge1 = badgeTmp.transform.Find("effect_badge_shitou_" + i).gameObject;
            Badge1.GetComponent<Animator>().enabled = false;
            Badge1.SetActive(false);
            GameObject Badge2 = badgeTmp.transform.Find("effect_badge_shitou_" + i + "_2").gameObject;
            Badge2.GetComponent<Animator>().enabled = false;
            Badge2.SetActive(false);


            badgeTmp = transform.Find("effect_badge_tuowei_" + i).gameObject;
            // Each trail starts at its slot's position; setTailMove later reads
            // m_BadgeTailList[StartPos] as the flight's start point.
            badgeTmp.transform.localPosition = m_BadgeTransformList[i-1].localPosition;
            badgeTmp.SetActive(false);
            m_BadgeTailList.Add(badgeTmp);
        }
        StartCoroutine(setLightning());
    }

    /// <summary>
    /// Enables the slot Animators 0.2 s apart: slot 0 immediately and slot 4 after 0.8 s.
    /// PlayerData.NextBodgeNPC must be 0 to 4 because it indexes the five-element list.
    /// </summary>
    IEnumerator setLightning()
    {
        m_Lightning.SetActive(true);
        m_Lightning.transform.localPosition = m_BadgeTransformList[PlayerData.NextBodgeNPC].localPosition;
        m_MoveFlag = true;
        for (int i = 0;i < m_BadgeList.Count; i++)
        {
            m_BadgeList[i].GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Places the model at this transform's origin with a Y rotation, renames it, and attaches a
    /// repeating animation action. When ModelHelper.CreateModel yields null, it logs an error and
    /// returns null.
    /// </summary>
    private GameObject CreateHeroMod(int HeroID, string name, int Rotation)
    {
        GameObject destObj = ModelHelper.CreateModel(HeroID);
        if (destObj != null)
        {
            destObj.transform.parent = transform;
            destObj.transform.localPosition = Vector3.zero;
            destObj.transform.localRotation = Quaternion.Euler(new Vector3(0, Rotation, 0));
            destObj.name = name;

            List<string> anims = new List<string> { };

            for (int i = 0; i < anims.Count;i++ )
            {
                destObj.animation.Play(anims[i]);
                destObj.animation.wrapMode = WrapMode.Once;
            }
            iAction.AddAction(destObj, new ActionForever(new ActionPlayModelAnim(destObj, anims)));
            
        }
        else
        {
            Debug.LogError("Find Hero Mod failed");
        }

        return destObj;
    }

    /// <summary>
    /// 设置徽章移动
    /// </summary>
    /// <param name="index">徽章序列</param>
    /// <param name="StartPos">徽章原始位置</param>
    /// <param name="EndPos">徽章移动后的位置</param>
    public void setTailMove(int index,int StartPos,int EndPos,List<int> m_BadgeIDList)
    {
        var info = GameData.GetBadgeInfoByID(m_BadgeIDList[index]);
        // Integer division, capped at 4: Rare 3 gives 1, Rare 9 gives 4, and Rare 10 gives 5,
        // which is capped to 4. The result picks which slot's trail is cloned.
        var badgeIndex = info.Rare / 2 > 4 ? 4 : info.Rare / 2;
        GameObject BadgeTmp = Instantiate(m_BadgeTailList[badgeIndex]) as GameObject;
        // The clone takes the parent and scale of trail 0 but starts at the position of trail
        // StartPos.
        BadgeTmp.transform.parent = m_BadgeTailList[0].transform.parent;
        BadgeTmp.transform.localPosition = m_BadgeTailList[StartPos].transform.localPosition;
        BadgeTmp.transform.localScale = m_BadgeTailList[0].transform.localScale;
        BadgeTmp.SetActive(true);

        // Projects the bag into the cut-scene camera. The bag's screen point comes from the UI
        // camera, the depth is taken from the world origin as seen by the cut-scene camera, and
        // the point is converted back to world space. The target therefore sits under the bag on
        // screen, at the origin's depth.
        Vector3 screenVec = UIManager.GetUICamera().WorldToScreenPoint(m_BadgeBageList[EndPos].transform.position);
        Vector3 vec = new Vector3(0,0,0);
        float screenDepth = m_CutSceneCam.WorldToViewportPoint(vec).z;
        Vector3 viewportVec = m_CutSceneCam.ScreenToViewportPoint(screenVec);
        viewportVec = new Vector3(viewportVec.x, viewportVec.y, screenDepth);
        Vector3 worldVec = m_CutSceneCam.ViewportToWorldPoint(viewportVec);

        // Stops Update from dragging the lightning while the trail is in flight; the arrival
        // callback sets the flag again.
        m_MoveFlag = false;
        iAction.AddAction(BadgeTmp, new ActionSequence(new ActionBase[]
        {
            new ActionMoveTo(m_MoveTime, worldVec),
            new ActionCallback(delegate()
            {
                // On arrival, spawns a white flash at the target, resumes lightning tracking, and
                // destroys the trail clone.
                StartCoroutine(WhiteLight(worldVec));
                m_MoveFlag = true;
                Destroy(BadgeTmp);
            })
        }));
    }

    /// <summary>
    /// Clones the hidden white-light template under the same parent, shows it for 1 s, then
    /// destroys it. The argument is applied as a local position.
    /// </summary>
    IEnumerator WhiteLight(Vector3 viewportVec)
    {
        GameObject whiteLight = Instantiate(m_WhiteLight) as GameObject;
        whiteLight.transform.parent = m_WhiteLight.transform.parent;
        whiteLight.transform.localScale = m_WhiteLight.transform.localScale;
        whiteLight.transform.localPosition = viewportVec;
        whiteLight.SetActive(true);
        yield return new WaitForSeconds(1f);
        Destroy(whiteLight);
    }

    /// <summary>
    /// After 1.9 s, queues four 0.01 s nudges of 0.03 or 0.06. Their net offset is (-0.03, 0.03),
    /// not zero, so the last step moves the camera to the fixed point (1.8, 0, 0). The badge
    /// Animator speed is set to 3 when the shake is queued.
    /// </summary>
    IEnumerator CameraShake(GameObject badge)
    {
        float time = 0.01f;
        float delta = 0.03f;
        yield return new WaitForSeconds(1.9f); //摄像机开始抖动的时间

        //横向抖动
        iAction.AddAction(m_CutSceneCam.gameObject, new ActionSequence(new ActionBase[]
        {
            new ActionMoveBy(time,new Vector3(delta,delta,0)),
            new ActionMoveBy(time,new Vector3(-delta*2,0,0)),
            new ActionMoveBy(time,new Vector3(delta*2,-delta*2,0)),
            new ActionMoveBy(time,new Vector3(-delta*2,delta*2,0)),
            new ActionMoveTo(time,new Vector3(1.8f,0,0)), //恢复摄像机的位置 可调
        }));
        badge.GetComponent<Animator>().speed = 3;

    }

    /// <summary>
    /// Always returns (0.1, 0.1, 0).
    /// </summary>
    private Vector3 getRandom()
    {
        float flag = 0.10f;
        return new Vector3(flag,flag,0);
    }

    /// <summary>
    /// 注入一个徽章
    /// </summary>
    /// <param name="index">目标位置</param>
    /// <returns></returns>
    public IEnumerator MakeBadge(int index, Action call)
    {
        m_NPCMod.animation.Play("standWZ1");
        GameObject badge = GetCopyBadge(index);
        badge.GetComponent<Animator>().enabled = false;
        m_Lightning.SetActive(false);
        float delta = (m_BadgeList[2].transform.localPosition.z - badge.transform.localPosition.z) * 0.025f;
        Vector3 pos;
        pos = new Vector3(m_BadgeList[2].transform.localPosition.x,m_BadgeList[2].transform.localPosition.y,
            m_BadgeList[2].transform.localPosition.z + delta);
        iAction.AddActionWithCallback(badge, new ActionSequence(new ActionBase[]
        {
            new ActionMoveTo(0.2f, pos),
            new ActionMoveTo(0.08f,m_BadgeList[2].transform.localPosition)
        }), new Action_Callback(delegate()
        {
            iAction.ClearAction(badge, false);
        }));
        SetAnimEnable(true, index);
        m_BgLight.SetActive(true);
        yield return new WaitForSeconds(2);
        call.Invoke();
        yield return new WaitForSeconds(m_MoveTime + 0.55f);
        badge.GetComponent<Animator>().enabled = true;

        SetAnimEnable(false, index);

        m_BgLight.SetActive(false);
    }

    /// <summary>
    /// 连续生成10个徽章
    /// </summary>
    /// <param name="index">目标位置</param>
    /// <returns></returns>
    public IEnumerator MakeTenBadge(int badgeIndex, int index, Badge_Callback call)
    {
        GameObject badge = GetCopyBadge2(badgeIndex);
        SetAnimEnable2(true,badgeIndex, badge);
        yield return new WaitForSeconds(0.7f);
        badge.transform.Find("effect_badge_P" + (badgeIndex + 1) + "_jihuo").gameObject.SetActive(true);
        call(index);
        yield return new WaitForSeconds(m_MoveTime + 0.55f);
        Destroy(badge);
    }

    /// <summary>
    /// Passing true also starts a CameraShake, so each such call produces one shake 1.9 s later.
    /// Passing false undoes the speed 3 that the shake set and returns the slot to its Awake
    /// snapshot.
    /// </summary>
    public void SetAnimEnable(bool flag, int index)
    {
        GameObject obj = m_BadgeList[index];
        obj.transform.Find("effect_badge_baozha_" + (index + 1)).gameObject.SetActive(flag);
        GameObject badge = obj.transform.Find("effect_badge_shitou_" + (index + 1)).gameObject;
        if (flag)
        {
            badge.GetComponent<Animator>().enabled = true;
            m_Lightning.SetActive(false);
            StartCoroutine(CameraShake(badge));
        }
        else
        {
            badge.GetComponent<Animator>().speed = 1;
            obj.transform.localPosition = m_BadgeSlotPosList[index];
        }
        badge.SetActive(flag);
    }

    /// <summary>
    /// Same as SetAnimEnable, but for the "_2" stone of the given object. It starts no shake, and
    /// the false branch restores from the live transform list.
    /// </summary>
    public void SetAnimEnable2(bool flag, int index, GameObject obj)
    {
        GameObject badge = obj.transform.Find("effect_badge_shitou_" + (index + 1) + "_2").gameObject;
        if (flag)
        {
            badge.GetComponent<Animator>().enabled = true;
            m_Lightning.SetActive(false);
        }
        else
        {
            badge.GetComponent<Animator>().speed = 1;
            obj.transform.localPosition = m_BadgeTransformList[index].localPosition;
        }
        badge.SetActive(flag);
    }

    /// <summary>
    /// Undoes GetCopyBadge: shows every slot's _lizi again, hides and stops both stones in all five
    /// slots, and moves the lightning to slot index.
    /// </summary>
    public void ResetStoneAnim(int index) 
    {
        for (int i = 0; i < m_BadgeList.Count; i++)
        {
            m_BadgeList[i].transform.Find("effect_badge_shitou_" + (i + 1) + "_lizi").gameObject.SetActive(true);
            GameObject badge = m_BadgeList[i].transform.Find("effect_badge_shitou_" + (i + 1)).gameObject;
            badge.SetActive(false);
            badge.GetComponent<Animator>().enabled = false;
            GameObject badge2 = m_BadgeList[i].transform.Find("effect_badge_shitou_" + (i + 1) + "_2").gameObject;
            badge2.SetActive(false);
            badge2.GetComponent<Animator>().enabled = false;
        }
        m_Lightning.SetActive(true);
        m_Lightning.transform.localPosition = m_BadgeTransformList[index].localPosition;
    }

    /// <summary>
    /// Despite the name, returns the slot itself. It hides every slot's _lizi and every stone
    /// except the one at index, which it shows.
    /// </summary>
    private GameObject GetCopyBadge(int index)
    {
        for (int i = 0; i < m_BadgeList.Count; i++)
        {
            m_BadgeList[i].transform.Find("effect_badge_shitou_" + (i + 1) + "_lizi").gameObject.SetActive(false);
            if (index != i)
            {
                GameObject obj = m_BadgeList[i].transform.Find("effect_badge_shitou_" + (i + 1)).gameObject;
                obj.SetActive(false);
            }
        }
        GameObject badge = m_BadgeList[index];
        m_BadgeList[index].transform.Find("effect_badge_shitou_" + (index + 1)).gameObject.SetActive(true);
        return badge;
    }

    /// <summary>
    /// Returns a real clone, with its "_2" stone shown and its _lizi hidden.
    /// </summary>
    public GameObject GetCopyBadge2(int index)
    {
        GameObject badge = CopyObj(m_BadgeList[index], "badge" + index);
        GameObject obj = badge.transform.Find("effect_badge_shitou_" + (index + 1) + "_2").gameObject;
        obj.SetActive(true);
        badge.transform.Find("effect_badge_shitou_" + (index + 1)+"_lizi").gameObject.SetActive(false);
        return badge;
    }

    /// <summary>
    /// The clone shares the source's parent, and its scale is forced to one.
    /// </summary>
    private GameObject CopyObj(GameObject obj,string name)
    {
        GameObject Badge = Instantiate(obj) as GameObject;
        Badge.transform.parent = obj.transform.parent;
        Badge.transform.localScale = Vector3.one;
        return Badge;
    }

    /// <summary>
    /// Only true switches the NPC animation at once; after false, Update picks standWZ the next
    /// time the current clip ends.
    /// </summary>
    public void SetMakingTenFlag(bool Flag)
    {
        m_IsMakingTen = Flag;
        if (Flag)
        {
            m_NPCMod.animation.Play("standWZ2");
        }
    }

    /// <summary>
    /// Returns the internal list itself, not a copy, so callers see and can change the same
    /// transforms.
    /// </summary>
    public List<Transform> GetBadgeTransform()
    {
        return m_BadgeTransformList;
    }

    private GameObject GetCopyTail(int index)
    {
        GameObject BadgeTmp = Instantiate(m_BadgeTailList[index]) as GameObject;
        BadgeTmp.transform.parent = m_BadgeTailList[index].transform.parent;
        BadgeTmp.transform.localScale = m_BadgeTailList[index].transform.localScale;
        BadgeTmp.transform.localPosition = m_BadgeList[index].transform.localPosition;
        BadgeTmp.SetActive(true);
        return BadgeTmp;
    }

    /// <summary>
    /// 启动徽章工房的某个石碑动画
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator ActiveStoneAnim(int index, System.Action callBack = null)
    {
        m_BadgeList[index].transform.Find("effect_badge_P" + (index + 1) + "_jihuo").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        m_BadgeList[index].transform.Find("effect_badge_P" + (index + 1) + "_jihuo").gameObject.SetActive(false);
        //通知UIManager继续播放剩下的操作
        if (callBack != null)
        {
            callBack();
        }       
    }

    // Use this for initialization
    void Start()
    {
        m_BadgeBageList = UIManager.GetCoatOfArm().GetBadgeBagPos();

    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the NPC idling: whenever no clip is playing, it restarts standWZ2 while making
        // ten, or standWZ otherwise.
        if (m_NPCMod != null && !m_NPCMod.animation.isPlaying)
        {
            if (m_IsMakingTen)
            {
                m_NPCMod.animation.Play("standWZ2");
            }
            else
            {
                m_NPCMod.animation.Play("standWZ");
            }
        }

        if (m_Lightning.activeInHierarchy && m_MoveFlag)
        {
            m_Lightning.transform.localPosition = m_BadgeList[PlayerData.NextBodgeNPC].transform.localPosition;
        }
    }
}

/// <summary>
/// 用于对徽章排序
/// </summary>
public class AllBadgeInfo
{
    public NTM_Badge Badge;//徽章本体
    public tbl_BadgeInfo BadgeInfo;//徽章原始信息
    public int Weight;//徽章权重

    /// <summary>
    /// Stores the three values as given; nothing in this class sorts by them.
    /// </summary>
    public AllBadgeInfo(NTM_Badge _Badge,tbl_BadgeInfo Info,int BadgeWeight)
    {
        Badge = _Badge;
        BadgeInfo = Info;
        Weight = BadgeWeight;
    }
}
