/*
 * Shows a player's team in the town's 3D scene and lets the user fly the camera to single heroes.
 * SetPlayerID loads the camera bundle, then calls initSelfData or initOtherData depending on
 * whether the id is the local player's. CreateCamera spawns the camera under the scene's Home node
 * and calls createHeroModel, which flies it from the main camera to the prefab pose and then runs
 * the hero, camera and formation callbacks. A hero picked by raycast or by the arrow buttons goes
 * through moveCamToHero, which fills the name, star, equipment and formation panels and sets
 * m_State to 1. OnDestroy removes what was built and rebuilds the local team in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// view角色信息的主UI
/// </summary>
public class UI_PlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Passed through CreateCamera into the formation's PlayerInfoMode; nothing in this class
    /// branches on it.
    /// </summary>
    public enum PlayerInfoType
    {
        MyPlayerInfo,
        FriendInfo,
        ArenaInfo,
        RobGold,
        BattleChoose,
        HeroList,
        ArenaAtk,
        ArenaDef,
        Mercenary,
        WorldBoss,
        Expedition,
        ExpeditionAtk,
        ArenaAtkSelf,
        Default,

    }
    // Values of m_State: 0 the team view, 1 one hero looked at closely
    public enum StateIndex
    {
        MyPlayerInfo = 0,
        TeamPlayerInfo = 1,
    }
    /// <summary>
    /// Overwritten with 100 in createHeroModel just before the fly-in duration is computed, so a
    /// value set in the inspector does not change that duration.
    /// </summary>
    public float speed = 0;

    /// <summary>
    /// Team slots in order; the arrow handlers and moveCamToHero index into it by position, and a
    /// null entry or an id below 1 counts as an empty slot that stops the arrows.
    /// </summary>
    protected List<PELVATIA_OtherPlayerHeroInfo> m_ListOtherPlayerHeroInfo = new List<PELVATIA_OtherPlayerHeroInfo>();
    protected UILabel m_PlayerTeamName;

    protected UILabel m_LblVipLv;
    protected int m_VipLv = 0;
    /// <summary>
    /// Stays -1 until SetPlayerID's bundle load finishes; it is then compared with PlayerData.PID
    /// to pick the self or other data path.
    /// </summary>
    int m_PID = -1;
    /// <summary>
    /// createHeroModel fires these after the fly-in move, in the order create-hero, move-camera,
    /// create-formation.
    /// </summary>
    protected Action_Callback m_MoveCamera1Callback;
    protected Action_Callback m_CreateHeroCallback;
    protected Action_Callback m_ChooseHeroCallback;
    protected Action_Callback m_CreateFormationCallback;

    protected UI_Formation_Hero m_Formation;

    protected UI_HeroEquip m_HeroEquip;

    protected GameObject m_HeroBadges;

    

    /// <summary>
    /// 0：鉴赏队伍，1：观看单人
    /// </summary>
    protected int m_State;                                     

    /// <summary>
    /// Instance of the PlayerInfoCamera prefab made in CreateCamera and parented under Home; it is
    /// null before that, which the background click handler checks.
    /// </summary>
    protected GameObject m_3DCamera;

    protected Vector3 m_CamOriginalPos;
    protected Quaternion m_CamOriginalRot;

    /// <summary>
    /// Searched by hero id in moveCamToHero for the rarity and star count; null entries are
    /// skipped.
    /// </summary>
    protected NTM_LineUp[] m_LineUps;
    protected NTM_Pet[] m_Pets;

    /// <summary>
    /// m_ActiveStar, m_Tags and m_TagStar are only handed on unchanged to m_HeroEquip.initData2.
    /// </summary>
    protected int m_ActiveStar;
    protected Dictionary<int, List<int>> m_Tags;
    protected Dictionary<int, int> m_TagStar;

    protected string m_TargetName;
    protected List<GameObject> m_ObjBadges = new List<GameObject>();
    /// <summary>
    /// Slot in m_ListOtherPlayerHeroInfo of the hero in focus; -1 until moveCamToHero finds a
    /// match, and kept as it was when no slot matches.
    /// </summary>
    private int m_CurTargetTeamIndex = -1;

    protected Action_Callback m_InitCallback;
    static Action_Callback cvm;

    protected GameObject m_BtnTagEquip;
    protected GameObject m_BtnTagBadge;

    protected GameObject m_ObjHeroInfo;
    protected UILabel m_uiLabelCombat; //战斗力字体

    List<GameObject> m_Stars = new List<GameObject>();

    protected Color m_Color;

    /// <summary>
    /// Lineup entry of the focused hero, set by moveCamToHero and read by the equipment tab
    /// handler.
    /// </summary>
    protected NTM_LineUp m_Hero;

    /// <summary>
    /// Resource paths this UI needs: those of the formation and equipment views plus the camera
    /// prefab, which SetPlayerID loads as a bundle and CreateCamera instantiates.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> ret = new List<string>();

        ret.AddRange(UI_Formation_Hero.GetResName());
        ret.AddRange(UI_HeroEquip.GetResName());
        ret.Add("Prefabs/Cutscenes/PlayerInfo/PlayerInfoCamera");
        return ret;
    }

    /// <summary>
    /// Applies the far lightmap of the loaded scene on each enable; a scene named "Town" gives
    /// "LightMap/Town/LightmapFar-0".
    /// </summary>
    void OnEnable()
    {
        Debug.Log("SceneMgr.LoadedSceneName: " + SceneMgr.LoadedSceneName);
        LightMapMgr.SetLightMaps(
            new List<string>()
            {
                "LightMap/" + SceneMgr.LoadedSceneName + "/LightmapFar-0",
            }
        );
    }
		
    protected void Awake()
    {
        // Takes the escape holder lock by this object's name; OnDestroy releases it by setting it
        // to string.Empty.
        UIManager.s_EscapeHolderClassLock = this.name;

        // The equipment panel comes from UIManager, is reparented here hidden at unit scale and is
        // destroyed with this UI in OnDestroy.
        m_HeroEquip = UIManager.GetHeroEquip2();
        m_HeroEquip.gameObject.SetActive(false);
        m_HeroEquip.transform.parent = this.transform;
        m_HeroEquip.transform.localScale = new Vector3(1, 1, 1);
        GameObject objCharacter = Town_Manager.SceneCtrl.GetCharacter();
        GameObject uiBg = UIManager.CreateUIBg(-1, gameObject);
        CloseArrow();

        // 英雄轮换
        UIEventListener.Get(transform.Find("tubiao_you").gameObject).onClick =
            delegate (GameObject _obj)
            {
                // Steps one slot back in the team list; MoveToTarget then finds the model whose
                // name holds that hero id.
                if (m_CurTargetTeamIndex - 1 >= 0 && m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex - 1] != null && m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex - 1].id > 0)
                {
                    MoveToTarget(m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex - 1].id);
                }
            };
        UIEventListener.Get(transform.Find("tubiao_zuo").gameObject).onClick =
            delegate (GameObject _obj)
            {
                // Steps one slot forward, e.g. from index 2 to slot 3, only when that slot holds a
                // hero with id above 0.
                if (m_CurTargetTeamIndex + 1 <= m_ListOtherPlayerHeroInfo.Count && m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex + 1] != null && m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex + 1].id > 0)
                {
                    MoveToTarget(m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex + 1].id);
                }
            };

        UIEventListener.Get(uiBg.transform.Find("uiBg").gameObject).onClick =
            delegate (GameObject _obj)
            {
                // moveCamToHero sets m_State to 1 and nothing here sets it back, so once a hero is
                // in view the background no longer picks heroes.
                if (m_State == 1 || m_3DCamera == null || m_Formation == null)
                {
                    return;
                }

                //得到鼠标点击的屏幕坐标点
                Ray ray = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition); 
                RaycastHit hit;     

                //射线检测碰撞体
                bool isCollider = Physics.Raycast(ray, out hit, 100000, 1);
                // Raycasts up to 100000 units against layer mask 1, which is Unity's Default layer
                // only; only colliders whose name contains "campModel" count as hero picks.
                if (isCollider && hit.collider.name.IndexOf("campModel") != -1)
                {
                    if (m_ChooseHeroCallback != null)
                    {
                        m_ChooseHeroCallback();
                    }
                    Camera camera = m_3DCamera.GetComponent<Camera>();
                    // Records the camera's local pose at the moment of the pick, before
                    // moveCamToHero starts tweening it.
                    m_CamOriginalPos = camera.transform.localPosition;
                    m_CamOriginalRot = camera.transform.localRotation;
                    moveCamToHero(hit.collider.gameObject);
                }
            };

        // The star row stays hidden until a hero is focused; SetHeroStarHorizontal shows it and
        // Update hides it while the hero info panel is inactive.
        transform.Find("gerenxinxi/star").gameObject.SetActive(false);

        m_uiLabelCombat = transform.Find("xyq/wzjm/zhandouli/zhandouli_zhi").GetComponent<UILabel>();
        m_ObjHeroInfo = transform.Find("xyq").gameObject;
        m_ObjHeroInfo.transform.localPosition = new Vector3(321, -33, 0); 
        m_HeroBadges = transform.Find("xyq/wzjm").gameObject;
        m_ObjHeroInfo.SetActive(false);
        // Needs m_HeroBadges, which is set two lines above.
        CreateBadgeObj();

        m_BtnTagEquip = transform.Find("xyq/zb_yq/hero_btn").gameObject;
        UIEventListener.Get(m_BtnTagEquip).onClick =
            delegate(GameObject obj)
            {
                // Rebinds the equipment panel to m_Hero by hiding it, clearing effects, filling it
                // and showing it again in that order; moveCamToHero uses the same sequence.
                SetHeroTagBtn(m_BtnTagEquip);
                m_HeroEquip.gameObject.SetActive(true);
                m_HeroEquip.setEquipShow(false);
                m_HeroEquip.DeleteEffect();
                m_HeroEquip.initData2(m_Hero, m_Pets, m_Tags, m_ActiveStar, m_TagStar);
                m_HeroEquip.setEquipShow(true);
            };
        
        m_BtnTagBadge = transform.Find("xyq/wz_yq/hero_btn").gameObject;
        UIEventListener.Get(m_BtnTagBadge).onClick =
            delegate (GameObject obj)
            {
                SetHeroTagBtn(m_BtnTagBadge);
                // The badge tab only hides the equipment panel; the badge objects are not refilled
                // here.
                m_HeroEquip.gameObject.SetActive(false);
                m_HeroEquip.setEquipShow(false);
            };
        m_ObjHeroInfo.SetActive(false);
    }

    /// <summary>
    /// Resets both tabs (pressed markers off, buttons on), then turns on the clicked button's
    /// sibling "hero_press" and hides the button, so exactly one tab looks pressed; the button's
    /// parent must have a "hero_press" child.
    /// </summary>
    private void SetHeroTagBtn(GameObject clickBtn)
    {
        transform.Find("xyq/wz_yq/hero_press").gameObject.SetActive(false);
        transform.Find("xyq/zb_yq/hero_press").gameObject.SetActive(false);
        m_BtnTagEquip.SetActive(true);
        m_BtnTagBadge.SetActive(true);

        clickBtn.transform.parent.Find("hero_press").gameObject.SetActive(true);
        clickBtn.SetActive(false);
    }
    /// <summary>
    /// 创建勋章对象
    /// </summary>
    private void CreateBadgeObj()
    {
        // zhuangbeitubiao1 is the template and stays first in m_ObjBadges; its level label is
        // hidden before copying so the copies start with it hidden.
        GameObject obj1 = m_HeroBadges.transform.Find("zhuangbeitubiao1").gameObject;
        obj1.transform.Find("weikaiqi/dengji").gameObject.SetActive(false);
        m_ObjBadges.Add(obj1);
        // Three copies named wenzhang0 to wenzhang2 go to the positions of zuobiao1 to zuobiao3,
        // leaving four badges in the list.
        for (int i = 0; i < 3; ++i)
        {
            GameObject copy = NGuiHelper.CopyObj(obj1, "wenzhang" + i);
            copy.transform.localPosition = m_HeroBadges.transform.Find("zuobiao" + (i + 1)).localPosition;
            m_ObjBadges.Add(copy);
        }
    }

    /// <summary>
    /// 收起方向箭头
    /// </summary>
    protected void CloseArrow()
    {
        // Both arrows start hidden; moveCamToHero shows each one only when that side has a
        // neighbouring hero.
        transform.Find("tubiao_you").gameObject.SetActive(false);
        transform.Find("tubiao_zuo").gameObject.SetActive(false);
    }

    protected void Start()
    {
        NGuiHelper.NGuiRebindFont(transform, "Fonts/FZYHJT");

        // The VIP label is only set when something has assigned m_LblVipLv; Awake does not.
        if (m_LblVipLv != null)
        {
            NGuiHelper.SetVipNum(m_LblVipLv, m_VipLv);
        }

        UIManager.SetDepth(transform.Find("tubiao_you").gameObject);
        UIManager.SetDepth(transform.Find("tubiao_zuo").gameObject);
        UIManager.SetDepth(m_HeroEquip.gameObject);
    }

    /// <summary>
    /// 返回
    /// </summary>
    protected void returnBack()
    {
        UIManager.ReturnLastUI(this);
    }

    protected void Update()
    {
        // Registers the escape callback again every frame, so escape always returns from this UI
        // while it is active.
        UIManager.SetEscapeCallback<UI_PlayerInfo>(new Escape_Callback(()=>
        {
            returnBack();
        }));

        if (!m_ObjHeroInfo.activeInHierarchy)
        {
            transform.Find("gerenxinxi/star").gameObject.SetActive(false);
        }
    }

    protected void OnDestroy()
    {
        // Releases the lock taken in Awake, then destroys the formation, equipment panel and
        // camera if they were made.
        UIManager.s_EscapeHolderClassLock = string.Empty;

        if (m_Formation != null)
        {
            Destroy(m_Formation.gameObject);
        }

        if (m_HeroEquip != null)
        {
            Destroy(m_HeroEquip.gameObject);
        }

        if (m_3DCamera != null)
        {
            Destroy(m_3DCamera);
        }

        if (Town_Manager.SceneCtrl != null)
        {
            // Rebuilds the local player's own team and pets in the town scene, passing 1 where
            // createHeroModel passes 0.
            Town_Manager.SceneCtrl.CreateTeamMember(HeroWrapper.GetTeamHeroInfoOnlyWithEquip(), 1);
            Town_Manager.SceneCtrl.CreateTeamPet(HeroWrapper.GetTeamPetCampInfo());
        }
    }

    /// <summary>
    /// Spawns the shown team and pets, takes the camera's prefab position, rotation and FOV as
    /// targets, snaps the camera to the main camera's world pose and FOV, hides the main camera and
    /// name plates, then tweens back to the targets.
    /// </summary>
    protected virtual void createHeroModel(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, List<PELVATIA_OtherPlayerPetInfo> petInfo = null)
    {
        Town_Manager.SceneCtrl.CreateTeamMember(heroIdList, 0);
        Town_Manager.SceneCtrl.CreateTeamPet(petInfo);

        GameObject camera = Town_Manager.SceneCtrl.GetMainCamera();
        // The targets are local values because CreateCamera has already parented the camera under
        // Home; it must run before this method.
        Vector3 targetPos = m_3DCamera.transform.localPosition;
        Quaternion targetRot = m_3DCamera.transform.localRotation;
        float targetFov = m_3DCamera.GetComponent<Camera>().fieldOfView;

        m_3DCamera.transform.position = camera.transform.localPosition + new Vector3(0, 5, 0);

        Quaternion focusRot = UICommon.SetCameraFocusPoint(m_3DCamera.GetComponent<Camera>(),
            Town_Manager.SceneCtrl.GetScene().transform.Find("Home").position);

        m_3DCamera.transform.position = camera.transform.position;
        m_3DCamera.transform.rotation = camera.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = camera.GetComponent<Camera>().fieldOfView;

        camera.SetActive(false);
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);
        speed = 100;
        // Duration is the square root of distance over speed; a local distance of 400 at speed 100
        // gives sqrt(4) = 2 seconds, shared by all three tweens.
        float time = Mathf.Sqrt((Vector3.Distance(m_3DCamera.transform.localPosition, targetPos) / speed));
        Debug.Log("time: " + time);
        iAction.AddAction(m_3DCamera,
            new ActionSequence(
                new ActionAcceleratedMoveTo(time, targetPos),
                new ActionCallback(() => {
                    // Runs when the move ends: the three callbacks fire, then the scene is shown
                    // and the player's character hidden.
                    if (m_CreateHeroCallback != null)
                    {
                        m_CreateHeroCallback();
                    }
                    if (m_MoveCamera1Callback != null)
                    {
                        m_MoveCamera1Callback();
                    }
                    if (m_CreateFormationCallback != null)
                    {
                        m_CreateFormationCallback();
                    }
                    Town_Manager.SceneCtrl.ShowScene(true);
                    Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                    
                })
                )
                );



        // FOV and rotation run as separate sequences of the same length, so they end together with
        // the move, which alone carries the callback.
        iAction.AddAction(m_3DCamera,
            new ActionSequence(
                new ActionCameraFov(time, targetFov)
                )
                );

        iAction.AddAction(m_3DCamera,
            new ActionSequence(
             new ActionRotateTo(time, targetRot))
        );
    }

    protected virtual void initSelfData()
    {

    }

    protected virtual void initOtherData(int pid)
    { 
    }

    protected void CreateCamera(List<PELVATIA_OtherPlayerHeroInfo> heroIdList, int leaderID, PlayerInfoType type, int lv, int fightPower, List<PELVATIA_OtherPlayerPetInfo> petList = null)
    {
        m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/PlayerInfo/PlayerInfoCamera");
        // Scales the prefab FOV by (16/9) divided by the screen aspect; 1920x1080 gives 1.0, while
        // 2400x1080 gives 0.8, turning a FOV of 40 into 32.
        float fov = m_3DCamera.GetComponent<Camera>().fieldOfView * (1.77777778f / Screen.width * Screen.height);
        m_3DCamera.GetComponent<Camera>().fieldOfView = fov;

        // Local pose is read before reparenting and set again after, so the prefab's pose is taken
        // relative to Home.
        Vector3 originalPos = m_3DCamera.transform.localPosition;
        Vector3 eulerAngles = m_3DCamera.transform.localEulerAngles;

        GameObject allHome = Town_Manager.SceneCtrl.GetScene();
        m_3DCamera.transform.parent = allHome.transform.Find("Home");
        m_3DCamera.transform.localPosition = originalPos;
        m_3DCamera.transform.localEulerAngles = eulerAngles;

        // Formation creation is deferred until the fly-in ends and keeps the arguments in the
        // closure.
        m_CreateFormationCallback = () => {
            m_Formation = UIManager.GetUIFormation();
            m_Formation.transform.parent = this.transform;
            m_Formation.SetFightPower(fightPower);
            m_Formation.PlayerInfoMode(heroIdList, leaderID, type, lv);
        };

        // Must come after the camera setup above, since createHeroModel reads m_3DCamera.
        createHeroModel(heroIdList, petList);
    }

    //动画结束后点击英雄的反应
    protected void moveCamToHero(GameObject targetObj)
    {
		// The second '_'-separated piece of the model name is parsed as the hero id, so "A_1005"
		// gives 1005.
		string[] parts=targetObj.name.Split(new char[]{'_'});
		GameObject allHome = Town_Manager.SceneCtrl.GetScene();
        allHome.transform.Find("SceneStaticRoot/yingdi_01").gameObject.SetActive(false);
        int heroId = int.Parse (parts [1]);

        // Both arrows are shown and faded here, then each is hidden again below when that side has
        // no neighbour.
        if (!transform.Find("tubiao_you").gameObject.activeInHierarchy)
        {
            transform.Find("tubiao_you").gameObject.SetActive(true);
        }
        if (!transform.Find("tubiao_zuo").gameObject.activeInHierarchy)
        {
            transform.Find("tubiao_zuo").gameObject.SetActive(true);
        }

        NGuiHelper.SetArrowFade(transform.Find("tubiao_you").gameObject);
        NGuiHelper.SetArrowFade(transform.Find("tubiao_zuo").gameObject);

        Camera camera = m_3DCamera.GetComponent<Camera>();
        Vector3 savePos = camera.transform.localPosition;
        Quaternion saveQuat = camera.transform.localRotation;
        // Temporarily places the camera 5.7 units above the hero ((0,1.5,0) times 3.8) with the
        // hero's rotation plus 3 degrees pitch.
        camera.transform.position = targetObj.transform.position + new Vector3(0, 1.5f, 0) * 3.8f;
        camera.transform.rotation = Quaternion.Euler(targetObj.transform.rotation.eulerAngles + new Vector3(3, 0, 0));
        Vector3 tempEulerAngle = camera.transform.rotation.eulerAngles;
        // The point 30 units ahead at screen centre becomes the end position, and yaw is turned
        // 180 degrees so the camera faces back toward the hero.
        Vector3 targetPos = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 30));
        Vector3 targetEulerAngle = new Vector3(tempEulerAngle.x, tempEulerAngle.y - 180, tempEulerAngle.z);
        camera.transform.eulerAngles = targetEulerAngle;
        camera.transform.position = targetPos;
        // Local values are read as tween targets, then the saved pose is restored so the tween
        // starts where the camera was.
        targetPos = camera.transform.localPosition;
        targetEulerAngle = camera.transform.localEulerAngles;
        camera.transform.localPosition = savePos;
        camera.transform.localRotation = saveQuat;

        // Hidden during the flight; the move callback shows it again with the hero's name.
        m_PlayerTeamName.gameObject.SetActive(false);

        PELVATIA_OtherPlayerHeroInfo heroInfo = null;

        //lineup
        NTM_LineUp lineup = null;
        // heroId must be present in m_LineUps, since lineup's Rare and Star are read later.
        for (int i = 0; i < m_LineUps.Length; i++)
        {
            if (m_LineUps[i] == null)
                continue;
            if (m_LineUps[i].id == heroId)
            {
                lineup = m_LineUps[i];
                break;
            }
        }

        int powerNum = 0;
        powerNum = HeroWrapper.GetTeamCombatPower(false);

        for (int i = 0; i < m_ListOtherPlayerHeroInfo.Count; i++)
        {
            if (m_ListOtherPlayerHeroInfo[i] != null && m_ListOtherPlayerHeroInfo[i].id == heroId)
            {
                heroInfo = m_ListOtherPlayerHeroInfo[i];
                m_CurTargetTeamIndex = i;
                break;
            }
        }

        // Hides tubiao_zuo when the hero is in the last slot or the next slot is empty; with six
        // slots, index 5 hides it.
        if (m_CurTargetTeamIndex == m_ListOtherPlayerHeroInfo.Count - 1 || m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex + 1] == null || m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex + 1].id < 1)
        {
            transform.Find("tubiao_zuo").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("tubiao_zuo").gameObject.SetActive(true);
        } 
        
        // Mirror check for tubiao_you: first slot or empty previous slot.
        if (m_CurTargetTeamIndex == 0 || m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex - 1] == null || m_ListOtherPlayerHeroInfo[m_CurTargetTeamIndex - 1].id < 1)
        {
            transform.Find("tubiao_you").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("tubiao_you").gameObject.SetActive(true);
        }

        // GameObject.Find only returns active objects, so this hides flower_group only while it is
        // still active.
        if (GameObject.Find("flower_group"))
        {
            GameObject.Find("flower_group").SetActive(false);
        }

        // Makes sure the model under each of the six slots Home0 to Home5 is active.
        for (int i = 0; i < 6; i++)
        {
            if (Town_Manager.SceneCtrl.GetScene().transform.Find("Home/Home" + i).GetChildCount() > 0)
            {
                Town_Manager.SceneCtrl.GetScene().transform.Find("Home/Home" + i).GetChild(0).gameObject.SetActive(true);
            }
        }

        // Moves over 0.5 seconds, then shows the name: m_TargetName when the hero's Identity is 0,
        // the table name otherwise, coloured by the lineup's rarity.
        iAction.AddAction(m_3DCamera,
            new ActionSequence(
                new ActionMoveTo(0.5f, targetPos),
                new ActionCallback((() =>
                {
                    tbl_HeroInfo tempInfo = HeroWrapper.FindHeroInfo(heroId);

                    m_PlayerTeamName.gameObject.SetActive(true);
                    if (tempInfo.Identity == 0)
                    {
                        m_PlayerTeamName.text = m_TargetName;
                    }
                    else
                    {
                        m_PlayerTeamName.text = tempInfo.Name;
                    }


                    NGuiHelper.SetItemRareWithoutOutline(m_PlayerTeamName, lineup.Rare);
                    m_PlayerTeamName.transform.localPosition=new Vector3(-14,260,0);					
					m_PlayerTeamName.applyGradient=false;                    

                })),
            new ActionInterval(0.25f),
            new ActionCallback(() => {
				})
            ));

        // Rotation runs beside the move for the same 0.5 seconds.
        iAction.AddAction(m_3DCamera,
            new ActionSequence(
                new ActionRotateTo(0.5f, Quaternion.Euler(targetEulerAngle))
                )
                );

        m_Hero = lineup;
        SetHeroStarHorizontal(lineup.Star);


        // While the hero info panel is inactive, the equipment tab is forced on and its panel
        // moved to wzjm's position; otherwise the panel is only refreshed if it is already
        // visible.
        if (!m_ObjHeroInfo.activeInHierarchy)
        {
            SetHeroTagBtn(m_BtnTagEquip);
            m_HeroEquip.gameObject.SetActive(true);
            m_HeroEquip.transform.Find("yingxiongzhuangbei").position = transform.Find("xyq/wzjm").position;
            m_HeroEquip.setEquipShow(false);
            m_HeroEquip.DeleteEffect();
            m_HeroEquip.initData2(lineup, m_Pets, m_Tags, m_ActiveStar, m_TagStar);
            m_HeroEquip.setEquipShow(true);
        }
        else
        {
            if (m_HeroEquip.gameObject.activeInHierarchy)
            {
                m_HeroEquip.setEquipShow(false);
                m_HeroEquip.DeleteEffect();
                m_HeroEquip.initData2(lineup, m_Pets, m_Tags, m_ActiveStar, m_TagStar);
                m_HeroEquip.setEquipShow(true);
            }
        }

        // The first time the formation panel is inactive, it slides in from x -750 to -338 over
        // 0.2 seconds.
        if (!m_Formation.transform.Find("zhengxiing").gameObject.activeInHierarchy)
        {
            m_Formation.transform.Find("zhengxiing").localPosition = new Vector3(-750, -36, 0);
            iAction.AddAction(m_Formation.transform.Find("zhengxiing").gameObject,
                new ActionMoveTo(0.2f, new Vector3(-338, -36)));
            m_Formation.SetFormationInPlayerInfo(heroId); 
        }
        else
        {
            m_Formation.SetFormationInPlayerInfo(heroId);
        }

        m_State = 1;

    }


#region
    /// <summary>
    /// 外部设置玩家id拉起此界面
    /// </summary>
    /// <param name="pid"></param>
    public void SetPlayerID(int pid)
    {
        // The camera bundle is loaded on UIManager's coroutine host; the data path starts only in
        // the load callback.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/PlayerInfo/PlayerInfoCamera", () => {
            m_PID = pid;
            if (m_PID == PlayerData.PID)
            {
                initSelfData();
            }
            else
            {
                initOtherData(m_PID);
            }
        }));
    }

    /// <summary>
    /// 外部设置移动到具体英雄
    /// </summary>
    /// <param name="index"></param>
    public void MoveToTarget(int index)
    {
        // The parameter is compared with the hero id parsed from each slot's model name, not with
        // a slot index; every matching slot among the six calls moveCamToHero.
        GameObject allHome = Town_Manager.SceneCtrl.GetScene();
        for (int i = 0; i < 6; i++)
        {
            if (allHome.transform.Find("Home/Home" + i).GetChildCount() > 0)
            {
                GameObject gameObject = allHome.transform.Find("Home/Home" + i).GetChild(0).gameObject;
                string[] parts = gameObject.name.Split(new char[] { '_' });
                int heroId = int.Parse(parts[1]);
                if (index == heroId)
                {
                    moveCamToHero(gameObject);
                }
            }
        }
    }
    /// <summary>
    /// 右上角星级表现
    /// </summary>
    /// <param name="starNum"></param>
    void SetHeroStarHorizontal(int starNum)
    {
        // Old stars are destroyed and the template hidden before starNum copies are made.
        transform.Find("gerenxinxi/star").gameObject.SetActive(true);
        for (int i = 0; i < m_Stars.Count; ++i)
        {
            Destroy(m_Stars[i]);
        }
        m_Stars.Clear();

        Vector3 offset = new Vector3(52, 0f, 0f);
        GameObject temp = transform.Find("gerenxinxi/star/star_pic").gameObject;
        temp.SetActive(false);
        for (int i = 0; i < starNum; ++i)
        {
            GameObject copy = null;
            copy = Instantiate(temp);
            copy.transform.parent = temp.transform.parent;
            copy.transform.localScale = new Vector3(1, 1, 1);
            // Offset uses integer division: 5 stars give -104, -52, 0, 52, 104, while 4 stars give
            // -104 to 52, half a step left of centre.
            copy.transform.localPosition = temp.transform.localPosition + (i - starNum / 2) * offset;
            copy.SetActive(true);
            m_Stars.Add(copy);
        }
    }

    /// <summary>
    /// 调整模型大小与位置
    /// </summary>
    void caluModelPos()
    {
        float scale = UICommon.CaluAutoFitScale().x;
        // Eases the aspect factor toward 1; a factor of 0.8 gives (0.8 - 1) * 0.6 + 1 = 0.88,
        // applied to all six Home slots.
        float scaleCamera = ((1.77777778f / Screen.width * Screen.height) - 1) * 0.6f + 1;
        GameObject allHome = Town_Manager.SceneCtrl.GetScene();
        Camera cm = m_3DCamera.GetComponent<Camera>();
        for (int i = 0; i < 6; i++)
        {
            allHome.transform.Find("Home/Home" + i).localScale = new Vector3(1, 1, 1) * scaleCamera;
        }
    }
    #endregion

    public void SetMoveCamera1Callback(Action_Callback callback)
    {
        // Fired by createHeroModel after the fly-in move, between the create-hero and
        // create-formation callbacks.
        m_MoveCamera1Callback = callback;
    }

    public virtual void SetInitCallback(Action_Callback callback)
    {
        m_InitCallback = callback;
    }
}
