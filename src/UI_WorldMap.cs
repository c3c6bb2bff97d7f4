/*
 * Builds the world map screen. Awake spawns the 3D map and a WorldMap component, then for each
 * map-control row decides whether the entry is open, only shown or locked. It turns each row into
 * a marker cloned from the hidden func template, with its children pruned by state. Update pins
 * each marker every frame over its map object and adds a per-row offset from the table. The map is
 * destroyed together with this UI.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_WorldMap : MonoBehaviour
{
    public static List<string> GetResName()
    {
        List<string> resNames = new List<string>();
        resNames.AddRange(WorldMap.GetResName());
        resNames.Add("Prefabs/UI/WorldMap/UI_WorldMap");
        resNames.Add("Prefabs/Cutscenes/worldmap/worldmap");
        return resNames;
    }

    /// <summary>
    /// Pairs a scene object under map_01 with the UI marker that follows it on screen.
    /// </summary>
    class obj2UI
    {
        public GameObject obj;
        public GameObject ui;
    }

    private GameObject m_WorldObj;
    private WorldMap m_WorldMap;
    private GameObject m_Eventobj;
    /// <summary>
    /// Filled in Awake in table order; read by Update for positioning and by SetFingerToObj for
    /// lookup.
    /// </summary>
    private List<obj2UI> m_Obj2UIList = new List<obj2UI>();

    /// <summary>
    /// 获取世界地图控制脚本
    /// </summary>
    public WorldMap GetWorldMap()
    {
        return m_WorldMap;
    }

    void OnDestroy()
    {
        Destroy(m_WorldObj);
    }

    /// <summary>
    /// 转换光照图
    /// </summary>
    public void SetLightMap()
    {
        m_WorldMap.SetLightMap();
    }

    /// <summary>
    /// 设置指引显示
    /// </summary>
    public void SetFingerToObj(string prefabName)
    {
        // The arrow resources load first. The callback then points the finger at the first marker
        // whose name equals prefabName, since markers are named after their PrefabName.
        StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), () =>
        {
            for (int i = 0; i < m_Obj2UIList.Count; i++)
            {
                if (m_Obj2UIList[i].ui.name == prefabName)
                {
                    UIManager.GetGameLvArrow().setFingerTo(m_Obj2UIList[i].ui, new Vector3(17, 2, 0), new Vector3(1, 1, 1), UI_GameLvArrow.FingerDir.TopLeft);
                    if (prefabName == "LV_Town02")
                    {
                        // For this one entry the map root also turns over 0.3 toward z 2.73,
                        // keeping its current x and y angles.
                        iAction.AddAction(m_WorldObj.transform.Find("map_01").gameObject, new ActionRotateTo(0.3f, new Vector3(m_WorldObj.transform.Find("map_01").localEulerAngles.x, m_WorldObj.transform.Find("map_01").localEulerAngles.y, 2.73f)));
                    }
                    break;
                }
            }
        }));
    }


    /// <summary>
    /// 返回上一层界面
    /// </summary>
    public void ReturnLastUI()
    {
        UIManager.ReturnLastUI(this, () => { });
    }

    void Awake()
    {
        UIPoint.DelIdObj();

        UICommon.SetAnchorPosByScreen(new List<UIAnchor> {
            transform.Find("fanhui").gameObject.GetComponent<UIAnchor>()
        }, gameObject);

        m_WorldObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/worldmap/worldmap");
        m_WorldMap = m_WorldObj.AddComponent<WorldMap>();
        // Gives WorldMap a handle back to this UI.
        m_WorldMap.SetUIHandle(this);

        UIEventListener.Get(
            transform.Find("fanhui/liaolifanhui").gameObject).onClick = (_obj) =>
            {
                returnBack();
            };
        // Hides the func template, which only serves as a source for clones that are activated
        // later.
        transform.Find("func").gameObject.SetActive(false);
        m_Eventobj = transform.Find("duobeijiangli").gameObject;
        // The event badge template is hidden and only copied for the two special entries further
        // down.
        m_Eventobj.SetActive(false);
        List<tbl_worldMapControl> tbl_Datas = GameDataBase.GetData<tbl_worldMapControl>();
        for (int i = 0; i < tbl_Datas.Count; i++)
        {
            bool isOpen = false;
            //开启
            bool isShow = false;//显示
            // OpenType chooses the unlock rule: 0 is player level, 1 is main quest progress and 2
            // is guild level. Open is tested before show, so at most one flag is set, and any
            // other OpenType leaves the entry locked. Example for type 0: with OpenParam 20,
            // ShowParam 10 and level 15, the entry is shown but not open.
            switch (tbl_Datas[i].OpenType)
            {
                case 0:
                    if (PlayerData.GetPlayerLv() >= tbl_Datas[i].OpenParam)
                    {
                        isOpen = true;
                    }
                    else if (PlayerData.GetPlayerLv() >= tbl_Datas[i].ShowParam)
                    {
                        isShow = true;
                    }
                    break;
                case 1:
                    {
                        // A quest threshold counts as passed once the current main quest id is
                        // above it, or equal to it and finished. An equal id still in progress
                        // does not count.
                        if (QuestWrapper.MainQuestID > tbl_Datas[i].OpenParam ||
                            (QuestWrapper.MainQuestID == tbl_Datas[i].OpenParam && QuestWrapper.MainQuestState == QuestState.Finished))
                        {
                            isOpen = true;
                        }
                        else if (QuestWrapper.MainQuestID > tbl_Datas[i].ShowParam ||
                            (QuestWrapper.MainQuestID == tbl_Datas[i].ShowParam && QuestWrapper.MainQuestState == QuestState.Finished))
                        {
                            isShow = true;
                        }
                    }
                    break;
                case 2:
                    {
                        // Both guild checks require membership, so a player without a guild always
                        // sees a locked entry here.
                        if (PlayerData.GuildInfo.GuildId > 0 && PlayerData.GuildInfo.GuildLev >= tbl_Datas[i].OpenParam)
                        {
                            isOpen = true;
                        }
                        else if (PlayerData.GuildInfo.GuildId > 0 && PlayerData.GuildInfo.GuildLev >= tbl_Datas[i].ShowParam)
                        {
                            isShow = true;
                        }
                    }
                    break;
            }
            obj2UI li = new obj2UI();
            // Find uses PrefabName as the last path part, so the object's name equals PrefabName,
            // and Update uses that name to fetch this row's offset.
            li.obj = m_WorldMap.transform.Find("map_01/" + tbl_Datas[i].PrefabName).gameObject;
            // Each marker is a copy of the func template, named after PrefabName for
            // SetFingerToObj and placed under the template's parent with unit scale.
            li.ui = Instantiate(transform.Find("func").gameObject);
            li.ui.name = tbl_Datas[i].PrefabName;
            li.ui.transform.parent = transform.Find("func").parent;
            li.ui.transform.localScale = new Vector3(1, 1, 1);
            li.ui.transform.Find("icon").GetComponent<UISprite>().atlas = UICommon.GetAssetFromDict("Icons/Common/Main_UI_Icon").GetComponent<UIAtlas>();
            li.ui.transform.Find("icon").GetComponent<UISprite>().spriteName = tbl_Datas[i].SprName;
            // Only these two entries can get an extra badge. KingdomMission puts it on the right
            // at x 80 and Activity on the left at x -80, each with one background child hidden.
            if (tbl_Datas[i].PrefabName.Equals("KingdomMission") && UI_Activity.CheckKingdomMissionStageEvent())
            {
                GameObject obj = NGuiHelper.CopyObj(m_Eventobj, "KingdomMissionEvent");
                obj.transform.parent = li.ui.transform;
                obj.transform.localPosition = new Vector3(80, 42, 0);
                obj.SetActive(true);
                obj.transform.Find("duobeijiangli_bg").gameObject.SetActive(false);
            }
            else if (tbl_Datas[i].PrefabName.Equals("Activity") && UI_Activity.CheckActivityStageEvent())
            {
                GameObject obj = NGuiHelper.CopyObj(m_Eventobj, "ActivityEvent");
                obj.transform.parent = li.ui.transform;
                obj.transform.localPosition = new Vector3(-80, 42, 0);
                obj.SetActive(true);
                obj.transform.Find("dbjl_bg").gameObject.SetActive(false);
            }
            // UIType picks which child widgets survive. Every branch destroys the ones that do not
            // belong to its state and writes the row's Name into the label that remains. An
            // unknown UIType keeps all children.
            switch (tbl_Datas[i].UIType)
            {
                // Open and shown entries both keep the main button with the name, but a shown-only
                // entry loses its icon.
                case 1:
                    {
                        if (isShow || isOpen)
                        {
                            Destroy(li.ui.transform.Find("gengneng").gameObject);
                            Destroy(li.ui.transform.Find("guanka").gameObject);
                            Destroy(li.ui.transform.Find("weikaifang").gameObject);
                            li.ui.transform.Find("zhucheng_button/zhu").GetComponent<UILabel>().text = tbl_Datas[i].Name;

                            if (isShow)
                            {
                                Destroy(li.ui.transform.Find("icon").gameObject);
                            }
                        }
                        else
                        {
                            // Locked layout: only the "weikaifang" group with the name remains,
                            // minus its "kaiqi" child and the icon.
                            Destroy(li.ui.transform.Find("zhucheng_button").gameObject);
                            Destroy(li.ui.transform.Find("gengneng").gameObject);
                            Destroy(li.ui.transform.Find("guanka").gameObject);
                            Destroy(li.ui.transform.Find("weikaifang/kaiqi").gameObject);
                            Destroy(li.ui.transform.Find("icon").gameObject);
                            li.ui.transform.Find("weikaifang/weikaiqi_zi").GetComponent<UILabel>().text = tbl_Datas[i].Name;
                        }
                    }
                    break;
                // This type has no shown-only look; a shown entry gets the same locked layout as a
                // hidden one.
                case 2:
                    {
                        if (isOpen)
                        {
                            Destroy(li.ui.transform.Find("zhucheng_button").gameObject);
                            Destroy(li.ui.transform.Find("gengneng").gameObject);
                            Destroy(li.ui.transform.Find("weikaifang").gameObject);
                            li.ui.transform.Find("guanka/gengneng_zi").GetComponent<UILabel>().text = tbl_Datas[i].Name;
                            // The main quest marker stays only when the current main quest's Town
                            // equals this row's FuncParam.
                            if (QuestWrapper.FindQuestInfo(QuestWrapper.MainQuestID).Town != tbl_Datas[i].FuncParam)
                            {
                                Destroy(li.ui.transform.Find("guanka/zhuxian").gameObject);
                                Destroy(li.ui.transform.Find("guanka/zhuxian_bg").gameObject);
                            }
                        }
                        else
                        {
                            Destroy(li.ui.transform.Find("zhucheng_button").gameObject);
                            Destroy(li.ui.transform.Find("gengneng").gameObject);
                            Destroy(li.ui.transform.Find("guanka").gameObject);
                            Destroy(li.ui.transform.Find("weikaifang/kaiqi").gameObject);
                            Destroy(li.ui.transform.Find("icon").gameObject);
                            li.ui.transform.Find("weikaifang/weikaiqi_zi").GetComponent<UILabel>().text = tbl_Datas[i].Name;
                        }
                    }
                    break;
                case 3:
                    {
                        if (isOpen)
                        {
                            Destroy(li.ui.transform.Find("zhucheng_button").gameObject);
                            Destroy(li.ui.transform.Find("weikaifang").gameObject);
                            Destroy(li.ui.transform.Find("guanka").gameObject);

                            li.ui.transform.Find("gengneng/gengneng_zi").GetComponent<UILabel>().text = tbl_Datas[i].Name;
                        }
                        else if (isShow)
                        {
                            // A shown-only entry gets the locked layout but keeps "kaiqi", which
                            // shows the open-level text filled with OpenParam.
                            Destroy(li.ui.transform.Find("zhucheng_button").gameObject);
                            Destroy(li.ui.transform.Find("gengneng").gameObject);
                            Destroy(li.ui.transform.Find("guanka").gameObject);
                            Destroy(li.ui.transform.Find("icon").gameObject);
                            li.ui.transform.Find("weikaifang/weikaiqi_zi").GetComponent<UILabel>().text = tbl_Datas[i].Name;
                            li.ui.transform.Find("weikaifang/kaiqi/kaiqi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BadgeLock", "OpenLevel"), tbl_Datas[i].OpenParam);
                        }
                        else
                        {
                            Destroy(li.ui.transform.Find("zhucheng_button").gameObject);
                            Destroy(li.ui.transform.Find("gengneng").gameObject);
                            Destroy(li.ui.transform.Find("guanka").gameObject);
                            Destroy(li.ui.transform.Find("weikaifang/kaiqi").gameObject);
                            Destroy(li.ui.transform.Find("icon").gameObject);
                            li.ui.transform.Find("weikaifang/weikaiqi_zi").GetComponent<UILabel>().text = tbl_Datas[i].Name;
                        }
                    }
                    break;
            }

            // The clone starts inactive like its template, so it is activated only after pruning.
            li.ui.SetActive(true);

            m_Obj2UIList.Add(li);
        }
    }

    void Start()
    {

    }

    #region 返回
    private void returnBack()
    {
        ReturnLastUI();
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_WorldMap>(() =>
        {
            returnBack();
        });
        // Each marker projects its map object to the screen through the map camera, converts that
        // point back into UI world space with the UI camera, then adds the table offset in local
        // units. Example: a Position of [10, -20] shifts the marker 10 right and 20 down.
        for (int i = 0; i < m_Obj2UIList.Count; i++)
        {
            Camera cam = m_WorldObj.transform.Find("Camera").GetComponent<Camera>();
            Vector3 screenPos = cam.WorldToScreenPoint(m_Obj2UIList[i].obj.transform.position);
            Vector3 pos = UIManager.GetUICamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
            m_Obj2UIList[i].ui.transform.position = pos;

            // Looks up the row by object name, which equals PrefabName.
            tbl_worldMapControl tbl_World = GameData.GetWorldMapControl(m_Obj2UIList[i].obj.name);
            m_Obj2UIList[i].ui.transform.localPosition += new Vector3(tbl_World.Position[0], tbl_World.Position[1]);
        }
    }
    #endregion
}
