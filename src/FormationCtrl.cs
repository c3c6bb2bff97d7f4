/*
 * Drives a 3D formation scene that a UI shows through a texture. A camera under GroundPoints draws
 * layers 12 and 13 into a screen-sized RenderTexture, and the slots GroundPoints/Points_01 to
 * Points_06 each get a ground halo and, for positive hero ids, a hero model. SetUIControl must
 * come before SetHeroIDList and before Start, because both read m_uiFormation. Start loads the
 * needed bundles, then initFormation fills one slot per frame and reports back through
 * UI_Formation callbacks. Most public methods take one-based slot numbers and keep m_HeroModelArr
 * (zero-based) matched to the child named "model" under each slot, then re-place the leader
 * marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FormationCtrl : MonoBehaviour
{
    /// <summary>
    /// Camera object found in Awake; its Camera renders into m_Tex and converts between world and
    /// screen points in the position methods.
    /// </summary>
    private GameObject m_Cam;

    private RenderTexture m_Tex;

    private GameObject m_LeaderHalo;

    private GameObject m_uiLeader;

    private UI_Formation m_uiFormation;

    /// <summary>
    /// UI frame size with the height fixed at 640 and the width scaled by the screen aspect, e.g.
    /// 1920x1080 gives ceil(640 * 1.7778) = 1138 by 640.
    /// </summary>
    private Vector2 m_FrameDimensions;

    /// <summary>
    /// Hero info in slot order, where entry i belongs to Points_0(i+1); entries may be null, an id
    /// of -100 gets the jinzhi halo, and only ids above 0 get a model.
    /// </summary>
    private List<PELVATIA_OtherPlayerHeroInfo> m_HeroIDList;

    private int m_LeaderId;

    /// <summary>
    /// Models by zero-based slot, so slot n is entry n-1; an entry stays null until the
    /// asynchronous load in createModel has finished.
    /// </summary>
    private GameObject[] m_HeroModelArr = new GameObject[6];

    /// <summary>
    /// Zero-based slot that ExchangeModel refuses as a target; the default -1 matches no one-based
    /// target of 1 or more.
    /// </summary>
    public int LockPos = -1;

    // Load
    public static List<string> GetResName()
    {
        // Prefab paths for callers to load ahead; CreateFormationCtrl instantiates the first one.
        List<string> list = new List<string>();
        list.Add("Prefabs/Cutscenes/Formation/UI_Formation");
        list.Add("Prefabs/Cutscenes/Formation/effect_3Dbuzhen");
        return list;
    }

    // Create
    public static FormationCtrl CreateFormationCtrl(GameObject parent = null)
    {
        GameObject go = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Formation/UI_Formation");
        go.name = "UI_Formation";
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        // The component sits on the instantiated prefab, so the transform.Find paths used
        // everywhere resolve inside that prefab.
        return go.AddComponent<FormationCtrl>();
    }

    private void Awake()
    {
        m_FrameDimensions = new Vector2(Mathf.Ceil(640f * (Screen.width / (float)Screen.height)), 640f);
        
        // Full screen resolution with a 32-bit depth buffer; RGB565 keeps no alpha.
        m_Tex = new RenderTexture(Screen.width, Screen.height, 32, RenderTextureFormat.RGB565);
        m_Cam = transform.Find("GroundPoints/Camera").gameObject;
        m_Cam.GetComponent<Camera>().targetTexture = m_Tex;
        // Layer 12 is also the only layer SetModelPos raycasts against.
        m_Cam.GetComponent<Camera>().cullingMask = 1 << 12 | 1 << 13;

        GameObject zoneModel = transform.Find("3Dbuzhen_ground").gameObject;
        // Makes sure the ground has a collider for raycasts; a zero z extent makes it a flat 120
        // by 120 plate in its local XY plane.
        if (zoneModel.GetComponent<BoxCollider>() == null)
        {
            zoneModel.AddComponent<BoxCollider>();
        }
        zoneModel.GetComponent<BoxCollider>().size = new Vector3(120f, 120f, 0f);
    }

    private void Start()
    {
        var heroIDs = new List<int>();
        // Always builds exactly six ids, using 0 for a missing list, a short list or a null entry,
        // so GetPrefabPathList gets one id per slot.
        for (var i = 0; i < 6; i++)
        {
            if (m_HeroIDList != null && m_HeroIDList.Count > i && m_HeroIDList[i] != null)
            {
                heroIDs.Add(m_HeroIDList[i].id);
            }
            else
            {
                heroIDs.Add(0);
            }
        }
        m_uiFormation.LoadModelCallback();
        var hasLoadNames = ModelHelper.GetPrefabPathList(heroIDs);
        hasLoadNames.Add("Prefabs/Cutscenes/Formation/effect_3Dbuzhen");
        hasLoadNames.Add("Prefabs/Cutscenes/Formation/effect_3Dbuzhen_jinzhi");
        // Model prefabs and both halo prefabs are loaded before initFormation instantiates any of
        // them.
        StartCoroutine(ResourceMgr.LoadResBundle(hasLoadNames, () =>
        {
            StartCoroutine(initFormation(m_HeroIDList));
        }));
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
        // Frees the texture's GPU memory before destroying the asset; clearing the field stops a
        // second release.
        if (m_Tex != null)
        {
            m_Tex.Release();
            Destroy(m_Tex);
            m_Tex = null;
        }
    }

    private IEnumerator initFormation(List<PELVATIA_OtherPlayerHeroInfo> heroIdList)
    {
        // Walks every entry of the list and yields after each one, so one slot is built per frame.
        for (int i = 0; heroIdList != null && i < heroIdList.Count; i++)
        {
            GameObject halo;
            // An id of -100 gets the jinzhi halo; every other entry, null included, gets the
            // normal halo.
            if (heroIdList[i] != null && heroIdList[i].id == -100)
            {
                halo = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Formation/effect_3Dbuzhen_jinzhi");
            }
            else
            {
                halo = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Formation/effect_3Dbuzhen");
            }
            halo.name = "halo";
            halo.transform.parent = transform.Find("GroundPoints/Points_0" + (i + 1));
            halo.transform.localScale = new Vector3(1f, 1f, 1f);
            // Lifted 0.01 above the slot origin so the halo sits just over the ground.
            halo.transform.localPosition = new Vector3(0f, 0.01f, 0f);
            UICommon.SetLayerWithChild(halo, gameObject.layer);
            if (heroIdList[i] != null && heroIdList[i].id > 0)
            {
                createModel(heroIdList[i].HeroLineup, i);
            }
            UICommon.SetLayerWithChild(transform.Find("GroundPoints/Points_0" + (i + 1)).gameObject, gameObject.layer);
            // On layer 14, each slot is turned -40 degrees about Y and mirrored by negating its
            // local x scale.
            if (gameObject.layer == 14)
            {
                transform.Find("GroundPoints/Points_0" + (i + 1)).transform.localRotation = Quaternion.Euler(
                    new Vector3(0, -40, 0));
                transform.Find("GroundPoints/Points_0" + (i + 1)).transform.localScale = new Vector3(
                    -transform.Find("GroundPoints/Points_0" + (i + 1)).transform.localScale.x,
                    transform.Find("GroundPoints/Points_0" + (i + 1)).transform.localScale.y,
                    transform.Find("GroundPoints/Points_0" + (i + 1)).transform.localScale.z);
            }
            yield return null;
        }
        // Models load asynchronously, so the leader's model may still be null here; SetModelLeader
        // then returns without moving the marker.
        SetModelLeader(m_HeroIDList, m_LeaderId);
        m_uiFormation.CreateModelCallback();
    }
    //根据阵容id创建模型
    private void createModel(NTM_LineUp hero, int index, System.Action loaded = null)
    {
        string hero3Dpath = string.Empty;
        if (hero.id < 80000)
        {
            hero3Dpath = HeroWrapper.FindHero3DPath(hero.id);
        }
        else
        {
            hero3Dpath = HeroWrapper.FindCannon3DPath(hero);
        }
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(hero3Dpath, () =>
                {
                    if (this == null)
                    {
                        return;
                    }
                    m_HeroModelArr[index] = ResourceMgr.CreateGameObject(hero3Dpath);
                    m_HeroModelArr[index].animation.Play("standZD");
                    m_HeroModelArr[index].animation.wrapMode = WrapMode.Loop;
                    if (hero.id < 80000)
                    {
                        ModelHelper.ChangeWeapon(m_HeroModelArr[index].transform, hero.id, hero.WeaponStar);
                    }
                    m_HeroModelArr[index].name = "model";
                    // Reparenting through transform.parent keeps the world transform, so the
                    // prefab's own local scale is saved here and restored after the move.
                    Vector3 localScale = m_HeroModelArr[index].transform.localScale;
                    m_HeroModelArr[index].transform.parent = transform.Find("GroundPoints/Points_0" + (index + 1));
                    m_HeroModelArr[index].transform.localPosition = new Vector3(0f, 0f, 0f);
                    m_HeroModelArr[index].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                    m_HeroModelArr[index].transform.localScale = localScale;
                    // Reapplies this object's layer to the whole slot so the new model matches the
                    // halo's layer.
                    UICommon.SetLayerWithChild(transform.Find("GroundPoints/Points_0" + (index + 1)).gameObject, gameObject.layer);
                    if (loaded != null)
                    {
                        loaded();
                    }
                    return;
                }));
    }

    public void SetHeroIDList(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderId)
    {
        // SetModelLeader reads m_uiFormation, so SetUIControl must have been called first.
        m_HeroIDList = heroIdList;
        m_LeaderId = leaderId;
        SetModelLeader(m_HeroIDList, m_LeaderId);
    }

    public void SetUIControl(UI_Formation uiFormation)
    {
        m_uiFormation = uiFormation;
    }

    //获取rt texture
    public Texture GetCamRenderTexture()
    {
        return m_Tex;
    }
    //获取模型位置
    public Vector3 GetModelPos(int index)
    {
        // One-based index; gives pixels from the screen centre, e.g. a slot drawn at (960, 540) on
        // a 1920x1080 screen returns (0, 0); z keeps the camera distance.
        Vector3 result = m_Cam.GetComponent<Camera>().WorldToScreenPoint(transform.Find("GroundPoints/Points_0" + index).transform.position) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        return result;
    }
    //获取模型头顶
    public Vector3 GetModelHeadPos(int index)
    {
        // Same as GetModelPos, but for a point 3 units above the slot origin.
        Vector3 result = m_Cam.GetComponent<Camera>().WorldToScreenPoint(transform.Find("GroundPoints/Points_0" + index).transform.position + new Vector3(0, 3f, 0f)) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        return result;
    }

    //设置模型位置
    public void SetModelPos(int index, Vector3 vec)
    {
        float num = Vector3.Distance(m_Cam.transform.position, transform.Find("GroundPoints/Points_0" + index).transform.position);
        Vector2 screenSize = UICommon.GetScreenSize();
        // vec is in frame units around the frame centre; it is moved to a bottom-left origin and
        // then scaled to pixels, e.g. vec (0, 0) with a 1138x640 frame gives (569, 320) and then
        // (960, 540) on 1920x1080.
        Vector3 vector2 = vec + new Vector3(m_FrameDimensions.x / 2, m_FrameDimensions.y / 2, 0f);
        Ray ray = m_Cam.GetComponent<Camera>().ScreenPointToRay(new Vector3(vector2.x / m_FrameDimensions.x * Screen.width, vector2.y / m_FrameDimensions.y * Screen.height, 0f));
        Debug.DrawRay(ray.origin, ray.direction * 100000f, Color.yellow);
        RaycastHit raycastHit;
        // Only layer 12 is hit, up to 100000 units; on a miss the model stays where it is.
        if (Physics.Raycast(ray, out raycastHit, 100000f, 1 << 12))
        {
            // The model is placed 0.1 above the hit point.
            Vector3 point = ray.GetPoint(raycastHit.distance);
            if (transform.Find("GroundPoints/Points_0" + index + "/model") != null)
            {
                transform.Find("GroundPoints/Points_0" + index).Find("model").transform.position = new Vector3(point.x, point.y + 0.1f, point.z);
            }
        }
        SetModelLeader(m_HeroIDList, m_LeaderId);
    }
    //删除模型
    public void DeleteModel(int posIndex)
    {
        // Removes only the scene child; Destroy takes effect at the end of the frame.
        if (transform.Find("GroundPoints/Points_0" + posIndex).Find("model") != null)
        {
            Destroy(transform.Find("GroundPoints/Points_0" + posIndex).Find("model").gameObject);
        }
    }
    //换新模型
    public void PutNewModel(NTM_LineUp hero, int star, int posIndex, LoadAssetBundle_Callback<int> callback = null)
    {
        // posIndex is one-based. The bundle for this id is loaded before the old model is removed,
        // so the slot isn't empty while the load runs; the callback gets the zero-based index.
        var idList = new List<int>{hero.id};
        var hasLoadNames = ModelHelper.GetPrefabPathList(idList);
        StartCoroutine(ResourceMgr.LoadResBundle(hasLoadNames, () =>
        {
            if (transform.Find("GroundPoints/Points_0" + posIndex).Find("model") != null)
            {
                Destroy(transform.Find("GroundPoints/Points_0" + posIndex).Find("model").gameObject);
            }
            // createModel loads asynchronously, so the new entry of m_HeroModelArr is read once its load ends.
            createModel(hero, posIndex - 1, () =>
            {
                UICommon.SetLayerWithChild(m_HeroModelArr[posIndex - 1], gameObject.layer);
                if (callback != null)
                {
                    callback(posIndex - 1);
                }
            });
        }));
    }
    //设置模型动作
    public void SetModelAnimDead(int heroIndex, int posIndex)
    {
        // heroIndex picks the hero through HeroWrapper and posIndex (one-based) picks the model:
        // once DeadCD has passed, the standing loop plays, otherwise die plays once.
        if (HeroWrapper.GetHeroByIndex(heroIndex).DeadCD <= GlobalTools.GetNowTime())
        {
            m_HeroModelArr[posIndex - 1].animation.CrossFadeQueued("standZD", 0.2f, QueueMode.PlayNow);
            m_HeroModelArr[posIndex - 1].animation.wrapMode = WrapMode.Loop;
        }
        else
        {
            m_HeroModelArr[posIndex - 1].animation.CrossFadeQueued("die", 0.2f, QueueMode.PlayNow);
            m_HeroModelArr[posIndex - 1].animation.wrapMode = WrapMode.Once;
        }
    }
    //队长
    public void SetModelLeader(List<PELVATIA_OtherPlayerHeroInfo> heroIDList, int leaderId)
    {
        // On the first call the marker is taken from the UI and moved under touchPanel, so the UI
        // control must be set by then.
        if (m_uiLeader == null)
        {
            GameObject tempGo = m_uiFormation.gameObject;
            m_uiLeader = tempGo.transform.Find("zhengxiing/teamLeader").gameObject;
            m_uiLeader.transform.parent = tempGo.transform.Find("zhengxiing/touchPanel");
        }
        // With no list or a leaderId of 0 or less, the marker is hidden.
        if (heroIDList == null || leaderId <= 0)
        {
            m_uiLeader.SetActive(false);
            return;
        }
        int i = -1;
        // The first entry whose id equals leaderId gives the model index.
        for (int i2 = 0; i2 < heroIDList.Count; i2++)
        {
            if (heroIDList[i2] != null && heroIDList[i2].id == leaderId)
            {
                i = i2;
                break;
            }
        }
        // With no match or no loaded model, the marker keeps its last state rather than being
        // hidden.
        if (i < 0 || m_HeroModelArr[i] == null)
        {
            return;
        }
        Vector3 vector = m_Cam.GetComponent<Camera>().WorldToScreenPoint(m_HeroModelArr[i].transform.position);
        // Maps pixels back to centred frame units, 40.5 to the left, e.g. a model at (960, 540) on
        // 1920x1080 with a 1138x640 frame gives x = 569 - 569 - 40.5 = -40.5 and y = 320 - 320 =
        // 0.
        m_uiLeader.transform.localPosition = new Vector3(m_FrameDimensions.x / Screen.width * vector.x - m_FrameDimensions.x / 2f - 40.5f, m_FrameDimensions.y / Screen.height * vector.y - m_FrameDimensions.y / 2f, 0f);
        m_uiLeader.SetActive(true);
    }

    //模型拖动
    public void SetModelDrag(int index)
    {
        if (transform.Find("GroundPoints/Points_0" + index + "/model") != null)
        {
            transform.Find("GroundPoints/Points_0" + index).Find("model").localScale = transform.Find("GroundPoints/Points_0" + index).Find("model").localScale;
            // One-based index; the run animation loops while the model is dragged.
            transform.Find("GroundPoints/Points_0" + index).Find("model").gameObject.animation.CrossFadeQueued("attack_run", 0.2f, QueueMode.PlayNow);
            transform.Find("GroundPoints/Points_0" + index).Find("model").gameObject.animation.wrapMode = WrapMode.Loop;
        }
    }
    //模型放下
    public void SetModelDrop(int index)
    {
        if (transform.Find("GroundPoints/Points_0" + index + "/model") != null)
        {
            transform.Find("GroundPoints/Points_0" + index).Find("model").localScale = transform.Find("GroundPoints/Points_0" + index).Find("model").localScale;
            // Snaps the dropped model back onto its slot origin before the standing loop resumes.
            transform.Find("GroundPoints/Points_0" + index).Find("model").localPosition = new Vector3(0f, 0f, 0f);
            transform.Find("GroundPoints/Points_0" + index).Find("model").gameObject.animation.CrossFadeQueued("standZD", 0.2f, QueueMode.PlayNow);
            transform.Find("GroundPoints/Points_0" + index).Find("model").gameObject.animation.wrapMode = WrapMode.Loop;
            SetModelLeader(m_HeroIDList, m_LeaderId);
        }
    }
    //下阵
    public bool LeaveTeam(int index)
    {
        List<int> heroTeam = HeroWrapper.GetHeroTeam();
        // A team value of 1 blocks removal; otherwise the value is set to 0 and the scene model is
        // destroyed.
        if (heroTeam[index - 1] == 1)
        {
            return false;
        }
        heroTeam[index - 1] = 0;
        Destroy(transform.Find("GroundPoints/Points_0" + index).Find("model").gameObject);
        SetModelLeader(m_HeroIDList, m_LeaderId);
        return true;
    }
    //交换位置
    public bool ExchangeModel(int index1, int index2)
    {
        // One-based indices; same-slot moves and moves onto LockPos (zero-based, so compared with
        // index2 - 1) are refused.
        if (index1 == index2 || index2 - 1 == LockPos)
        {
            return false;
        }
        GameObject gameObject = null;
        if (m_HeroModelArr[index1 - 1] != null)
        {
            gameObject = m_HeroModelArr[index1 - 1];
        }
        GameObject gameObject2 = null;
        if (m_HeroModelArr[index2 - 1] != null)
        {
            gameObject2 = m_HeroModelArr[index2 - 1];
        }
        if (gameObject != null)
        {
            // Each model is moved under the other slot with its local scale kept, reset to the
            // slot origin and set back to the standing loop.
            gameObject = transform.Find("GroundPoints/Points_0" + index1).Find("model").gameObject;
            Vector3 localScale = gameObject.transform.localScale;
            gameObject.transform.parent = transform.Find("GroundPoints/Points_0" + index2);
            gameObject.transform.localScale = localScale;
            gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameObject.animation.Stop();
            gameObject.animation.CrossFadeQueued("standZD", 0.2f, QueueMode.PlayNow);
            gameObject.animation.wrapMode = WrapMode.Loop;
            m_HeroModelArr[index2 - 1] = gameObject;
        }
        // The array entries are swapped, and an empty slot carries its null across.
        m_HeroModelArr[index2 - 1] = gameObject;
        if (gameObject2 != null)
        {
            gameObject2 = transform.Find("GroundPoints/Points_0" + index2).Find("model").gameObject;
            Vector3 localScale2 = gameObject2.transform.localScale;
            gameObject2.transform.parent = transform.Find("GroundPoints/Points_0" + index1);
            gameObject2.transform.localScale = localScale2;
            gameObject2.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameObject2.animation.Stop();
            gameObject2.animation.CrossFadeQueued("standZD", 0.2f, QueueMode.PlayNow);
            gameObject2.animation.wrapMode = WrapMode.Loop;
        }
        m_HeroModelArr[index1 - 1] = gameObject2;
        // When both slots are empty nothing has moved, so the UI is not told.
        if (gameObject2 == null && gameObject == null)
        {
            return false;
        }
        // UI_Formation gets the one-based slot numbers.
        m_uiFormation.ExchangeHero(index1, index2);
        return true;
    }
    //死亡
    public IEnumerator SetModelDead(int index)
    {
        // Zero-based index; die plays only when the model is in its standing animation, so other
        // animations are not cut off.
        if (m_HeroModelArr[index] == null)
        {
            yield break;
        }
        if (m_HeroModelArr[index].animation.IsPlaying("standZD"))
        {
            m_HeroModelArr[index].animation.CrossFadeQueued("die", 0.25f, QueueMode.PlayNow);
            m_HeroModelArr[index].animation.wrapMode = WrapMode.Once;
        }
        yield return null;
    }

    //复活
    public IEnumerator SetModelRecover(int index)
    {
        // Zero-based index; plays win once, waits each frame until it stops or the model is
        // destroyed, then goes back to the standing loop.
        m_HeroModelArr[index].animation.CrossFadeQueued("win", 0.25f, QueueMode.PlayNow);
        m_HeroModelArr[index].animation.wrapMode = WrapMode.Once;
        while (m_HeroModelArr[index] != null && m_HeroModelArr[index].animation.isPlaying)
        {
            yield return null;
        }
        if (m_HeroModelArr[index] != null)
        {
            m_HeroModelArr[index].animation.PlayQueued("standZD", QueueMode.PlayNow);
            m_HeroModelArr[index].animation.wrapMode = WrapMode.Loop;
        }
    }
}
