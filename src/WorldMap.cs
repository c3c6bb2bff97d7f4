/*
 * Drives a world map scene where a full-screen drag surface spins the map_01 child around its
 * local z axis, with inertia after release and a springback past fixed bounds. Pressing a 3D
 * object on the map runs the function named by that object's GameData row. Awake wires the drag
 * delegates and touch handlers, Update applies the inertia, and OnTouchDown and OnTouchUp raycast
 * from the scene camera to pick, enlarge and activate objects. The quaternion field tracks
 * map_01's rotation between drag and inertia steps. The static CameraRot carries the rotation from
 * one instance's OnDestroy to the next instance's Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 世界地图主场景
/// </summary>
public class WorldMap : MonoBehaviour 
{
#region 基础功能代码
    /// <summary>
    /// 摄像机转角记录
    /// </summary>
    static Quaternion CameraRot;
    /// <summary>
    /// Becomes false after the first Awake, so later instances restore CameraRot instead of
    /// recording it.
    /// </summary>
    static bool FirstIn = true;

    //声明用的变量
    float resistance;
    /// <summary>
    /// Horizontal movement of the drag surface in the latest drag step; Update also uses it as the
    /// per-frame decay step for resistance.
    /// </summary>
    float speed;
    /// <summary>
    /// Drag surface position at the previous drag step, used to compute speed.
    /// </summary>
    Vector3 lastPos;
    /// <summary>
    /// Base rotation that the inertia step subtracts from. It must equal map_01's rotation whenever
    /// inertia starts, so it is refreshed on every release and after each springback.
    /// </summary>
    Quaternion quaternion;
    Quaternion quaternion2;
    /// <summary>
    /// Full-screen drag surface created in Awake and destroyed in OnDestroy; its presses also arm
    /// object picking.
    /// </summary>
    GameObject obj;
    Camera m_3DCam;
    bool m_IsEnterFunc = false;
    /// <summary>
    /// Map object currently enlarged by a press. Its scale must be divided by the same ScaleInUI
    /// before it is replaced or cleared.
    /// </summary>
    GameObject m_CurObj;

    /// <summary>
    /// 适用于在预加载阶段的静态方法 只有与界面强相关的资源才能放在这里 通用资源尽量放在DefaultBundle里
    /// </summary>
    /// <returns></returns>
    public static List<string> GetResName()
    {
        // Static, so the paths can be loaded before any instance exists; the two lightmap paths
        // match the ones SetLightMap applies.
        List<string> ResName = new List<string>
        {
            "Prefabs/Cutscenes/worldmap/worldmap",
            "LightMap/WorldMap/LightmapFar-0",
            "LightMap/WorldMap/LightmapNear-0",
        };
        return ResName;
    }

    void OnDestroy()
    {
        // Saved before teardown so the next instance's Awake reopens the map at the same angle.
        CameraRot = transform.Find("map_01").localRotation;
        Destroy(obj);
        // The EasyTouch events are static, so without unsubscribing they would keep calling into
        // this destroyed component.
        EasyTouch.On_TouchUp -= OnTouchUp;
        EasyTouch.On_TouchDown -= OnTouchDown;
    }

    public void SetLightMap()
    {
        LightMapMgr.SetLightMaps(new List<string>
        {
            "LightMap/WorldMap/LightmapFar-0",
            "LightMap/WorldMap/LightmapNear-0",
        });
    }

    //执行顺序始终在start之前
    void Awake()
    {
        UICommon.SetLayerWithChild(this.gameObject, 0);
        quaternion = gameObject.transform.Find("map_01").localRotation;
        obj = UIManager.GrayShadeBg(-1, UIManager.GetUIRoot(), 0.01f);
        // The drag delegates read the surface's localPosition to measure movement.
        lastPos = obj.transform.localPosition;           //记录位置

        // The first instance records the map's authored rotation; later ones restore the rotation
        // saved by the previous OnDestroy.
        if (FirstIn)
        {
            FirstIn = false;
            CameraRot = transform.Find("map_01").localRotation;
        }
        else
        {
            transform.Find("map_01").localRotation = CameraRot;
        }

        // temp2 and needreturn are locals captured by all three drag delegates, so they persist
        // across the press, move and release of one drag.
        Quaternion temp2 = Quaternion.Euler(new Vector3(0, 0, 0));        //相机速度中间量
        bool needreturn = false;

        NGuiHelper.SetDragItem(obj,
            delegate(GameObject _obj)                 //当鼠标按下时
            {
                // Pressing stops any inertia still running in Update.
                resistance = 0;
                m_DragState = true;
                lastPos = _obj.transform.localPosition;
            },

           delegate(GameObject _obj)                //拖拽移动
           {
            // Example: if the surface moved from x 0 to x 30, speed is 30 and z drops by 30 / 150
            // = 0.2 degrees; a negative speed raises z.
            speed = _obj.transform.localPosition.x - lastPos.x;
            lastPos = _obj.transform.localPosition;                 //记录当前位置
            // Rotation before this step, kept as the springback target if the step overshoots.
            temp2 = transform.Find("map_01").localRotation;
            Vector3 temp = transform.Find("map_01").localRotation.eulerAngles - new Vector3(0, 0, speed / 150);

            transform.Find("map_01").localRotation = Quaternion.Euler(temp);        //拖动改变角度

            // Bounds are checked on the sine of the radian z angle from ToEuler, so the wrap of
            // the angle does not matter. Past the upper bound while still moving toward it, z is
            // pinned at Asin(0.066) and a springback is flagged.
            if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) > 0.066f && speed <= 0)
            {
                transform.Find("map_01").localRotation = Quaternion.EulerRotation(
                                new Vector3(transform.Find("map_01").localRotation.ToEuler().x,
                                        transform.Find("map_01").localRotation.ToEuler().y,
                                        Mathf.Asin(0.066f)));
                needreturn = true;
            }
            else if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) < -0.118f && speed > 0)
            {
                // Mirror for the lower bound: a positive speed lowers z, so pinning applies only
                // while moving further past -0.118.
                transform.Find("map_01").localRotation = Quaternion.EulerRotation(
                                new Vector3(transform.Find("map_01").localRotation.ToEuler().x,
                                        transform.Find("map_01").localRotation.ToEuler().y,
                                        Mathf.Asin(-0.118f)));
                needreturn = true;
            }
           },

            delegate(GameObject _obj)                //拖拽释放
            {
            m_DragState = false;
            // On an overshoot, dragging is disabled while map_01 turns for 0.2 seconds back to
            // temp2. temp2 is nudged 0.005 radian inward when map_01 sits beyond the tighter 0.06
            // or -0.11 sine limits. The callback then resets the surface, resyncs quaternion and
            // re-enables dragging.
            if (needreturn)                 //归位
            {
                NGuiHelper.DisableDragItem(_obj);

                //让地图自动归位
                if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) > 0.06f)
                    temp2 = Quaternion.EulerAngles(temp2.ToEulerAngles() + new Vector3(0, 0, -0.005f));
                else if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) < -0.11f)
                    temp2 = Quaternion.EulerAngles(temp2.ToEulerAngles() + new Vector3(0, 0, +0.005f));

                iAction.AddAction(transform.Find("map_01").gameObject,
                        new ActionSequence(
                            new ActionRotateTo(0.2f, temp2),
                            new ActionCallback(delegate()
                                {
                                speed = 0;
                                _obj.transform.localPosition = new Vector3(0, 0, 0);
                                quaternion = transform.Find("map_01").localRotation;
                                NGuiHelper.EnableDragItem(_obj);
                                needreturn = false;
                                })));
            }
            else
            {
                // Otherwise the last step's speed becomes the starting inertia for Update, and the
                // surface returns to its origin so the next drag measures from zero.
                resistance = speed;
                _obj.transform.localPosition = new Vector3(0, 0, 0);
                quaternion = transform.Find("map_01").localRotation;
            }
            }
        );

        // Sized to the screen so a press anywhere reaches the drag surface.
        obj.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1);

        // Low hides every Medium and High detail child; Medium hides only the High one.
        if (GameSetting.GraphicsType == GraphicsTypeEnum.Low)
        {
            transform.Find("Camera/Medium").gameObject.SetActive(false);
            transform.Find("map_01/Medium").gameObject.SetActive(false);
            transform.Find("map_01/High").gameObject.SetActive(false);
        }
        else if (GameSetting.GraphicsType == GraphicsTypeEnum.Medium)
        {
            transform.Find("map_01/High").gameObject.SetActive(false);
        }

        m_3DCam = transform.Find("Camera").GetComponent<Camera>();
        EasyTouch.On_TouchUp += OnTouchUp;
        EasyTouch.On_TouchDown += OnTouchDown;
        // A press on the drag surface arms object picking; OnTouchDown ignores touches until this
        // has fired.
        UIEventListener.Get(obj).onPress = delegate(GameObject __obj, bool state)
        {
            if (state)
            {
                m_IsClickObj = true;
            }
        };
    }
    void Start()
    {
    }

    //每帧执行地图逻辑
    void Update()
    {
        Quaternion nowQuaternion = transform.Find("map_01").localRotation;

        // Each frame sets z to the tracked base angle minus resistance / 75 degrees, then shrinks
        // resistance by speed / 5. Release sets resistance equal to speed, so it runs out in about
        // five frames. For example, speed 10 gives 10, 8, 6, 4, 2, turning z by 30 / 75 = 0.4
        // degrees in total.
        if (resistance != 0)               //滑动惯性
        {
            // Rotation before this frame's step, compared below to tell whether the map is still
            // moving outward.
            Quaternion tempuqa = transform.Find("map_01").localRotation;

            transform.Find("map_01").localRotation = Quaternion.Euler(quaternion.eulerAngles - new Vector3(0, 0, resistance / 75));
            quaternion = transform.Find("map_01").localRotation;

            //根据是左右边的回弹调整阻力。
            if (resistance > 0)
            {
                resistance -= speed / 5;
                // Near-zero or overshot remainders snap to exactly zero, which ends inertia and
                // lets OnTouchUp activate objects again.
                if (resistance < 0.001)                        //惯性施加值随时间减小
                {
                    resistance = 0;
                }
            }
            else
            {
                resistance -= speed / 5;
                if (resistance > -0.001)                        //惯性施加值随时间减小
                {
                    resistance = 0;
                }
            }

            //超出左边界
            if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) > 0.068f)             //防止回弹时发生多次近似操作
            {
                // Acts only when this step moved further past the upper bound. Dragging is
                // disabled, z is pinned at Asin(0.068), and map_01 turns 0.005 radian back inside
                // over 0.2 seconds before quaternion is resynced and dragging is re-enabled.
                // Zeroing resistance stops further inertia.
                if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) > Mathf.Sin(tempuqa.ToEuler().z))
                {
                    NGuiHelper.DisableDragItem(obj);
                    //将摄像机角度固定为左侧边界
                    transform.Find("map_01").localRotation = Quaternion.EulerRotation(
                                        new Vector3(transform.Find("map_01").localRotation.ToEuler().x,
                                                transform.Find("map_01").localRotation.ToEuler().y,
                                                Mathf.Asin(0.068f)));

                    //让摄像机回弹。当回弹到边界时触发过程
                    tempuqa = Quaternion.EulerRotation(transform.Find("map_01").localRotation.ToEuler() + new Vector3(0, 0, -0.005f));
                    iAction.AddAction(transform.Find("map_01").gameObject,
                            new ActionSequence(
                                new ActionRotateTo(0.2f, tempuqa),
                                new ActionCallback(delegate()
                                    {
                                    quaternion = transform.Find("map_01").localRotation;
                                    NGuiHelper.EnableDragItem(obj);
                                    }
                            )));

                    resistance = 0;
                }
            }

            //超出右边界
            if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) < -0.122f)         //防止回弹时发生多次近似操作
            {
                // Mirror for the lower bound at -0.122, springing back 0.005 radian upward.
                if (Mathf.Sin(transform.Find("map_01").localRotation.ToEuler().z) < Mathf.Sin(tempuqa.ToEuler().z))
                {
                    NGuiHelper.DisableDragItem(obj);
                    //将摄像机角度固定为右侧边界
                    transform.Find("map_01").localRotation = Quaternion.EulerRotation(
                                        new Vector3(transform.Find("map_01").localRotation.ToEuler().x,
                                                transform.Find("map_01").localRotation.ToEuler().y,
                                                Mathf.Asin(-0.122f)));

                    //让摄像机回弹。当回弹到边界时触发过程
                    tempuqa = Quaternion.EulerRotation(transform.Find("map_01").localRotation.ToEuler() + new Vector3(0, 0, +0.005f));
                    iAction.AddAction(transform.Find("map_01").gameObject,
                            new ActionSequence(
                                new ActionRotateTo(0.2f, tempuqa),
                                new ActionCallback(delegate()
                                    {
                                    quaternion = transform.Find("map_01").localRotation;
                                    NGuiHelper.EnableDragItem(obj);
                                    }
                            )));

                    resistance = 0;
                }
            }
        }
    }
    /// <summary>
    /// Set by a press on the drag surface and cleared at the end of every OnTouchUp.
    /// </summary>
    bool m_IsClickObj = false;    //碰撞物体被按下状态
    /// <summary>
    /// True between drag press and release; OnTouchDown picks nothing while it is set.
    /// </summary>
    bool m_DragState = false;    //拖拽状态
    void OnTouchDown( Gesture act )
    {
        if (!m_IsClickObj || m_DragState)
        {
            return;
        }
        // The ray length is the camera-to-map distance times 100000, and layer mask 1 limits hits
        // to layer 0.
        float dis = Vector3.Distance(
                m_3DCam.transform.position,
                transform.Find("map_01").position
            );
        Ray ray = m_3DCam.GetComponent<Camera>().ScreenPointToRay(act.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, dis * 100000f, 1))
        {
            // Pressing a new object restores the previous one's scale and enlarges the new one by
            // its ScaleInUI. Pressing the same object again does not multiply its scale a second
            // time.
            if (m_CurObj != hit.collider.transform.gameObject)
            {
                if (m_CurObj != null)
                {
                    var tbl = GameData.GetWorldMapControl(m_CurObj.name);
                    if (tbl != null)
                    {
                        m_CurObj.transform.localScale /= tbl.ScaleInUI;
                    }
                }
                m_CurObj = hit.collider.gameObject;
                var tbl1 = GameData.GetWorldMapControl(m_CurObj.name);
                if (tbl1 != null)
                {
                    hit.collider.transform.localScale *= tbl1.ScaleInUI;
                }
            }
        }
    }
    void OnTouchUp(Gesture act)
    {
        if (m_IsClickObj)
        {
            float dis = Vector3.Distance(
                    m_3DCam.transform.position,
                    transform.Find("map_01").position
                );
            Ray ray = m_3DCam.GetComponent<Camera>().ScreenPointToRay(act.position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, dis * 100000f, 1))
            {
                // Activation needs the release to hit the object that was pressed and the inertia
                // to be spent, so a flick across the map triggers nothing.
                if (m_CurObj == hit.collider.transform.gameObject)
                {
                    if (resistance < 0.001 && resistance > -0.001)     //当摄像机角度稳定时触发
                    {
                        GotoFunc(m_CurObj.name);
                    }
                }
            }
        }
        // The enlarged object is restored on every release, whether or not the release hit it.
        if (m_CurObj != null)
        {
            var tbl = GameData.GetWorldMapControl(m_CurObj.name);
            if (tbl != null)
            {
                m_CurObj.transform.localScale /= tbl.ScaleInUI;
                m_CurObj = null;
            }
        }
        m_IsClickObj = false;
    }
    /// <summary>
    /// Looks up the object's row by name and dispatches on its FuncName. A name without a row does
    /// nothing, and an unknown FuncName shows the not-open hint. Paths that leave the map call
    /// AddLastUI&lt;UI_WorldMap&gt; before DestroyWorldMap.
    /// </summary>
    public void GotoFunc(string name)
    {
        var tbl = GameData.GetWorldMapControl(name);
        if (tbl != null)
        {
            switch (tbl.FuncName)
            {
                case "switchTown":
                    var cityInfo = GameData.FindTownInfo(tbl.FuncParam);
                    Debug.Log(Application.loadedLevelName);
                    // Choosing the town already loaded only closes the map through m_WorldMap,
                    // which SetUIHandle must have set beforehand.
                    if (Application.loadedLevelName == cityInfo.Level)
                    {
                        m_WorldMap.ReturnLastUI();
                    }
                    else if (Town_Exit.CheckTownOpen(tbl.FuncParam))
                    {
                        UIManager.DestroyWorldMap();
                        Town_Exit.SwitchTown(tbl.FuncParam);
                    }
                    else
                    {
                        UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, tbl.Tips);
                    }
                    break;
                case "UI_BattleChoose_New":
                    if (Town_Exit.CheckTownOpen(tbl.FuncParam))
                    {
                        StageWrapper.WorldID = tbl.FuncParam;
                        // Any difficulty whose integer value is 4 or higher is reset to Normal
                        // before the stage chooser opens.
                        if ((int)StageWrapper.Difficulty >= 4)
                        {
                            StageWrapper.Difficulty = HardLevel.Normal;
                        }
                        // The map is destroyed only in the callback, after the chooser's resources
                        // have loaded and its UI exists.
                        StartCoroutine(UICommon.LoadUIRes(UI_BattleChoose_New.GetResName(),
                            delegate()
                        {
                            UIManager.GetBattleChooseUINew();
                            UIManager.AddLastUI<UI_WorldMap>();
                            UIManager.DestroyWorldMap();
                        }));
                    }
                    else
                    {
                        UI_Tips.MessageHint(UIManager.GetCoroutineHost().gameObject, tbl.Tips);
                    }
                    break;
                case "UI_Arena":
                    if (GameData.GetSystemIsOpen<UI_Arena>(tbl.FuncParam, true))
                    {
                        UI_Arena.EnterArena(delegate()
                        {
                            UIManager.AddLastUI<UI_WorldMap>();
                            UIManager.DestroyWorldMap();
                        });
                    }
                    break;
                case "UI_Expedition":
                    if (GameData.GetSystemIsOpen<UI_Expedition>(tbl.FuncParam, true))
                    {
                        UI_Expedition.CreateExpedition(delegate()
                        {
                            UIManager.AddLastUI<UI_WorldMap>();
                            UIManager.DestroyWorldMap();
                        });
                    }
                    break;
                case "UI_KingdomMission":
                    if (GameData.GetSystemIsOpen<UI_KingdomMission>(tbl.FuncParam, true))
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_Activity.GetResName(),
                            delegate()
                        {
                            var kingdomMission = UIManager.GetKingdomMission();
                            kingdomMission.InitData(ActivityMode.KingdomMission);
                        }));
                    }
                    break;
                case "UI_Activity":
                    if (GameData.GetSystemIsOpen<UI_Activity>(tbl.FuncParam, true))
                    {
                        StartCoroutine(UICommon.LoadUIRes(UI_Activity.GetResName(),
                            delegate()
                        {
                            var activity = UIManager.GetActivity();
                            activity.InitData(ActivityMode.Activity);
                        }));
                    }
                    break;
                case "UI_EchoChromeMain":
                    if (GameData.GetSystemIsOpen<UI_EchoChromeMain>(tbl.FuncParam, true))
                    {
                        UIManager.AddLastUI<UI_WorldMap>();
                        var info = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
                        // The scene name is the current tower stage's battle map plus a _tower
                        // suffix.
                        string sceneName = info.BattleMap + "_tower";
                        StageWrapper.LoadBattleScene(sceneName, false);
                        BattleTower_Manager.s_BGM = "battle01";
                    }
                    break;
                case "UI_WorldBoss":
                    if (GameData.GetSystemIsOpen<UI_WorldBoss>(tbl.FuncParam, true))
                    {
                        UIManager.AddLastUI<UI_WorldMap>();
                        UIManager.AddLastUI<UI_WorldBoss>();
                        Debug.Log(GameData.GetLocalText("UI_MainUI", "worldboss"));

                        // Runs on the coroutine host rather than this component, because
                        // coroutines started on a MonoBehaviour stop when its GameObject is
                        // destroyed.
                        UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle_boss", true));
                        UIManager.DestroyWorldMap();
                    }
                    break;
                case "UI_GuildBattle":
                    if (GameData.GetSystemIsOpen<UI_UnionMain>(tbl.FuncParam, true))
                    {
                        // Guild battle needs both the union system open and the guild level
                        // requirement met.
                        if (GameData.GetGuildSystemIsOpen("UI_GuildBattle", PlayerData.GuildInfo.GuildLev, true))
                        {
                            UI_GuildBattle.EnterGuildBattle();
                        }
                    }
                    break;
                default:
                    UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_MainUI", "notOpen"));
                    break;
            }
        }
    }
    UI_WorldMap m_WorldMap;

    /// <summary>
    /// Must be called before a switchTown press on the current town, whose path uses this handle.
    /// </summary>
    public void SetUIHandle(UI_WorldMap worldMap)
    {
        m_WorldMap = worldMap;
    }

#endregion
}
