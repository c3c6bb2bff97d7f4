/*
 * Plays a data-driven cutscene. A static entry point collects and loads the asset bundles a story
 * needs, then creates a root prefab whose Story_Ctrl component reads the story's JSON into STM_*
 * records and turns each Main entry into a StoryRun_* event. Each frame the controller updates
 * every event whose prerequisite events have ended, and the events call back into it to fade, show
 * UI or run commands; once every event reports its end, the root is destroyed. Scene cameras, UI
 * roots and characters are hidden according to m_HideFlags and brought back on destroy according
 * to m_RestoreFlags, along with time scale, shadow distance, music and the loaded resources. The
 * running controller is tracked through one static reference that Awake sets and OnDestroy clears.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class Story_Ctrl : MonoBehaviour
{

    /// <summary>
    /// Name of the story JSON under Json/Story/ that Init reads; StartStory overwrites it before
    /// Start runs, so this default applies only when the component starts without going through
    /// StartStory.
    /// </summary>
    public string m_JsonPath = "story01";
    public bool m_ShowSkipBtn = true;

    /// <summary>
    /// Invoked once from OnDestroy and then cleared; it is skipped when the scene restart flag is
    /// set.
    /// </summary>
    public Action m_EndCallback = null;
    /// <summary>
    /// Receives the whole Type string of any command containing 'Callback', e.g. 'Callback:Boss'
    /// arrives unchanged.
    /// </summary>
    public CmdDelegate m_CmdCallback = null;
    /// <summary>
    /// Called with this controller on every EasyTouch touch-up while the story runs, wherever the
    /// touch lands.
    /// </summary>
    public ClickDelegate m_ClickCallback = null;
    /// <summary>
    /// Filled by StartStory with the list from GetStoryResList and released in OnDestroy.
    /// </summary>
    public List<string> m_ResList = null;   // 使用的资源列表, 释放过场资源用

    /// <summary>
    /// Bit masks read by Init and Restore: bit 1 covers the main scene camera, bit 2 the Character
    /// and Home objects (plus shadow distance on restore) and bit 4 the scene UI roots; the default
    /// value has all three bits set.
    /// </summary>
    public int m_RestoreFlags = 0x3FFFFFFF;
    public int m_HideFlags = 0x3FFFFFFF;


    /// <summary>
    /// Aspect factor relative to a 1136x640 layout, computed once when the class is first
    /// initialised: 1024x768 gives 768*1136/1024/640 ≈ 1.33 and 1920x1080 gives ≈ 0.998.
    /// CreateUIStory uses it as the fade plane's vertical scale.
    /// </summary>
    public static float s_ScreenAdjust = Screen.height * 1136.0f / Screen.width / 640f;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; StopStory and InStory go through it.
    /// </summary>
    private static Story_Ctrl s_StoryCtrl = null;
    /// <summary>
    /// Events in the order of the JSON Main array; Update walks this list each frame and
    /// FindEventByID searches it.
    /// </summary>
    private List<StoryRun_Base> m_Events = new List<StoryRun_Base>();

    private STM_Pack m_Pack = null;
    private GameObject m_SceneCamera = null;
    private GameObject m_SceneCharacter = null;
    private GameObject m_SceneHome = null;
    private GameObject m_SceneUIRoot = null;
    private GameObject m_SceneUICurtainRoot = null;
    private GameObject m_BtnSkip = null;
    private Camera m_Camera3D = null;
    private Camera m_CameraUI = null;
    private bool m_StoryBgm = false;
    private bool m_IsRealShadow = false;
    /// <summary>
    /// -1 means no backup was taken; Restore writes the shadow distance back only when a real value
    /// was saved.
    /// </summary>
    private float m_ShadowDistBak = -1.0f;
    /// <summary>
    /// Counts taps on the full-screen skip background; the second tap skips the story.
    /// </summary>
    private int m_ClickTimes = 0;
    /// <summary>
    /// Transparent tap catcher created by CreateUIStory, kept hidden until SetUISubtitleText first
    /// shows a subtitle.
    /// </summary>
    private GameObject m_UIbg = null;

    private static Escape_Callback bee = null;

    //--------Story Manager-------------

    public static List<string> GetStoryResList( string storyName )
    {
        // Collects every asset path the story needs, deduplicated through the set: the two story
        // UI prefabs, each object prefab whose path starts with '/', and the weapon assets of each
        // object with a positive PrefabRoleID.
        HashSet<string> allResHash = new HashSet<string>();

        allResHash.Add( "Prefabs/UI/Story/StoryRoot" );
        allResHash.Add( "Prefabs/UI/Story/UI_Story" );

        TextAsset txt = ResourceMgr.GetRes<TextAsset>( "Json/Story/" + storyName, true );
        STM_Pack pack = GameJson.ToObject<STM_Pack>( txt.text );
        for ( int i = 0; i < pack.Object.Length; ++i )
        {
            STM_Object pObj = pack.Object[ i ];
            string path = pObj.PrefabPath;
            // Only paths starting with '/' are prefabs to load, e.g. '/Hero/Knight' becomes
            // 'Prefabs/Hero/Knight'; paths such as 'Common/StoryFadeIn' are not added. Substring
            // needs a non-empty PrefabPath.
            if ( path.Substring( 0, 1 ) == "/" )
            {
                // add character
                allResHash.Add( "Prefabs" + path );
            }

            // add arm
            int roleID = pObj.PrefabRoleID;
            if ( roleID > 0 )
            {
                string[] weaponPathArr = ModelHelper.GetHeroWeaponResPath( roleID );
                if ( weaponPathArr != null )
                {
                    for ( int j = 0; j < weaponPathArr.Length; ++j )
                    {
                        // if equip collection null, no arm
                        if ( weaponPathArr[ j ] != "null" )
                        {
                            allResHash.Add( weaponPathArr[ j ] );
                        }
                    }
                }
            }
        }

        return allResHash.ToList();
    }
    /// <summary>
    /// 根据名字开始一个剧情动画
    /// </summary>
    /// <param name="storyName"></param>
    /// <param name="endCallback"></param>
    /// <param name="startCallback">Called after the story resources are loaded. Arg is Story_Ctrl</param>
    public static void StartStory( string storyName, System.Action endCallback, StartDelegate startCallback = null )
    {
        // Loading runs in three stages: the bundles of the resource list, then the story's prefab
        // folder, then the StoryRoot prefab is created and configured; each stage starts from the
        // completion callback of the one before.
        List<string> resList = GetStoryResList( storyName );

        // Some story names share another story's prefab folder: 'story03_1' loads
        // Prefabs/Story/story03 and 'startkr_2' loads Prefabs/Story/startkr; any other name uses
        // its own folder.
        string storyDataFolder = storyName == "story03_1" ? "story03" : storyName;
        storyDataFolder = storyName == "startkr_2" ? "startkr" : storyDataFolder;

        LoadAssetBundle_Callback loadBundleFinishedCallback = () =>
        {
            List<string> folderList = new List<string>()
            {
                "Prefabs/Story/" + storyDataFolder,
            };
            UIManager.GetCoroutineHost().StartCoroutine( ResourceMgr.LoadFolderResBundle( folderList
            , () =>
                {
                    // Creating the root runs Awake at once, but Unity defers Start, and with it
                    // Init, which reads m_JsonPath, until before the object's first Update, so the
                    // fields set below are in place when the JSON is read.
                    GameObject storyRoot = ResourceMgr.CreateGameObject( "Prefabs/UI/Story/StoryRoot" );

                    Story_Ctrl ctrl = storyRoot.GetComponent<Story_Ctrl>();
                    ctrl.m_JsonPath = storyName;
                    ctrl.m_EndCallback = endCallback;
                    ctrl.m_ResList = resList;
                    // startCallback runs before Init, so it can still change public settings such
                    // as the hide and restore masks or the command and click callbacks.
                    if ( startCallback != null ) { startCallback( ctrl ); }
                } ) );
        };

        // prefab
        UIManager.GetCoroutineHost().StartCoroutine( ResourceMgr.LoadResBundle( resList, loadBundleFinishedCallback ) );
    }

    /// <summary>
    /// 停止剧情动画
    /// </summary>
    public static void StopStory()
    {
        // Destroying the root lets OnDestroy do all restoring, releasing and the end callback;
        // nothing happens when no story is running.
        if ( s_StoryCtrl != null )
        {
            GameObject.Destroy( s_StoryCtrl.gameObject );
        }
    }
    /// <summary>
    /// 当前是否处于剧情动画中
    /// </summary>
    /// <returns></returns>
    public static bool InStory()
    {
        // Unity's null check also reports a destroyed controller as null, so this turns false once
        // the root is gone, even when OnDestroy returned early on a scene restart.
        return s_StoryCtrl != null;
    }

    //--------- MonoBehaviour -------------
    private void Awake()
    {
        // Registers the controller before anything can query InStory, and caches the story's own
        // UI camera that Init may switch off.
        s_StoryCtrl = this;
        m_CameraUI = transform.Find("StoryUIRoot/Camera").GetComponent<Camera>();
    }

    void Start()
    {
        // The handler is removed again in OnDestroy, except when OnDestroy returns early on a
        // scene restart.
        EasyTouch.On_TouchUp += OnTouchUp;

        Init();
    }

    void OnDestroy()
    {
        // On a scene restart every later step is skipped: hidden objects are not restored,
        // resources are not released, m_EndCallback is not invoked, and the touch handler and
        // static reference stay as they are.
        if ( SceneMgr.s_RestartFlag == true )
        {
            // not restore while scene restart.
            // eg: gunner combat story end.
            return;
        }

        // Restore runs before the end callback, so the callback sees the scene cameras, UI and
        // characters already reactivated according to m_RestoreFlags.
        Restore();

        if ( m_ResList != null )
        {
            ResourceMgr.ReleaseRes( m_ResList );
            m_ResList = null;
        }
        if ( m_EndCallback != null )
        {
            // Cleared after the call so it cannot be invoked a second time.
            m_EndCallback();
            m_EndCallback = null;
        }

        EasyTouch.On_TouchUp -= OnTouchUp;

        s_StoryCtrl = null;
    }

    // -------- protected ---------

    void Init()
    {
        // The speed is reset on start because a Speed command in an earlier story may have left
        // timeScale changed; Restore also resets it when the story ends.
        Time.timeScale = 1.0f;

        // The JSON must exist and parse; Build turns its Main entries into events before any scene
        // objects are looked up or hidden.
        TextAsset txt = ResourceMgr.GetRes<TextAsset>( "Json/Story/" + m_JsonPath, true );
        m_Pack = GameJson.ToObject<STM_Pack>( txt.text );

        Build();

        if ( Camera.main != null )
        {
            m_SceneCamera = Camera.main.gameObject;
            // The camera reference is kept even when bit 1 is clear, but Restore reactivates it
            // only when bit 1 of m_RestoreFlags is set.
            if ( ( m_HideFlags & 1 ) != 0 && m_SceneCamera != null )
            {
                m_SceneCamera.SetActive( false );
            }
        }

        m_SceneUIRoot = GameObject.Find( "UI Root" );
        m_SceneUICurtainRoot = GameObject.Find( "UI Curtain" );
        // Bit 4 hides the scene's UI roots; when they stay visible, the story's own UI camera is
        // disabled instead.
        if ( ( m_HideFlags & 4 ) != 0 )
        {
            if ( m_SceneUIRoot != null )
            {
                m_SceneUIRoot.SetActive( false );
            }
            if ( m_SceneUICurtainRoot != null )
            {
                m_SceneUICurtainRoot.SetActive( false );
            }
        }
        else
        {
            GetCameraUI().gameObject.SetActive( false );
        }

        m_SceneCharacter = GameObject.Find( "Character" );
        m_SceneHome = GameObject.Find( "Home" );
        // Bit 2 hides the scene's Character and Home objects found by name; objects missing from
        // the scene are skipped.
        if ( ( m_HideFlags & 2 ) != 0 )
        {
            if ( m_SceneCharacter != null )
            {
                m_SceneCharacter.SetActive( false );
            }
            if ( m_SceneHome != null )
            {
                m_SceneHome.SetActive( false );
            }
        }

        // The shadow distance is saved only if real shadows are on at this moment; a later
        // RealShadow command takes no backup, so Restore then leaves the distance as it is.
        if ( IsRealShadow )
        {
            m_ShadowDistBak = QualitySettings.shadowDistance;
        }
    }

    void OnClick( GameObject obj )
    {
        // The skip icon fades to black over 0.5 s and holds 0.2 s; destruction is delayed by 0.7
        // s, the sum of both, so it follows the fade.
        if ( obj == m_BtnSkip )
        {
            StoryFadeOut( 0.5f, 0.2f );
            GameObject.Destroy( gameObject, 0.7f );
        }
    }

    /// <summary>
    /// 剧情动画结束, 恢复之前隐藏的对象和操作
    /// </summary>
    void Restore()
    {
        // Each reference is cleared after reactivation, so a second Restore does not toggle the
        // same object again; references whose restore bit is off keep their objects hidden.
        if ( ( m_RestoreFlags & 1 ) != 0 && m_SceneCamera != null )
        {
            m_SceneCamera.SetActive( true );
            m_SceneCamera = null;
        }
        if ( ( m_RestoreFlags & 4 ) != 0 )
        {
            if ( m_SceneUIRoot != null )
            {
                m_SceneUIRoot.SetActive( true );
                m_SceneUIRoot = null;
            }
            if ( m_SceneUICurtainRoot != null )
            {
                m_SceneUICurtainRoot.SetActive( true );
                m_SceneUICurtainRoot = null;
            }
        }
        if ( ( m_RestoreFlags & 2 ) != 0 )
        {
            if ( m_SceneCharacter != null )
            {
                m_SceneCharacter.SetActive( true );
                m_SceneCharacter = null;
            }
            if ( m_SceneHome != null )
            {
                m_SceneHome.SetActive( true );
                m_SceneHome = null;
            }

            // 恢复 shadow 远近
            if ( IsRealShadow && m_ShadowDistBak != -1.0f )
            {
                QualitySettings.shadowDistance = m_ShadowDistBak;
            }
        }

        // Music is stopped only when a BGM command ran during this story.
        if ( m_StoryBgm )
        {
            Tools.StopBgm();
        }

        // Time scale is reset unconditionally, undoing any Speed command.
        Time.timeScale = 1.0f;
    }

    Transform CreateUIStory( Transform uiRoot )
    {
        // The Get* helpers used below all go through GetUIStory, which must find this new instance
        // as 'UI_Story' under uiRoot; otherwise GetUIStory would call CreateUIStory again.
        GameObject uiStory = ResourceMgr.CreateGameObject( "Prefabs/UI/Story/UI_Story", uiRoot );
        Transform trans = uiStory.transform;

        Vector3 uiSize = GetUIFadePlane().transform.localScale;
        // Only the fade plane's height is scaled by the screen aspect factor; the other axes keep
        // the prefab's values.
        uiSize.y = s_ScreenAdjust;
        GetUIFadePlane().transform.localScale = uiSize;

        // NGUI hide
        GetUIFadePlane().SetActive( false );
        GetUISubtitle().SetActive( false );
        GetUIDialog( "L" ).SetActive( false );
        GetUIDialog( "R" ).SetActive( false );
        GetUIMark( "gantan" ).SetActive( false );

        // adjust position
        UICommon.SetAnchorPosByScreen( new List<UIAnchor>()
        {
            uiStory.transform.Find("subtitle/black_bottom").gameObject.GetComponent<UIAnchor>(),
            uiStory.transform.Find("subtitle/black_top").gameObject.GetComponent<UIAnchor>(),
            uiStory.transform.Find("subtitle/text").gameObject.GetComponent<UIAnchor>(),
            uiStory.transform.Find("subtitle/tiaoguo").gameObject.GetComponent<UIAnchor>()
        }, uiStory, uiRoot.gameObject );

        // subtitle
        UILabel subtitleText = GetUISubtitle().transform.Find( "text" ).GetComponent<UILabel>();
        subtitleText.overflowMethod = UILabel.Overflow.ResizeFreely;
        subtitleText.effectStyle = UILabel.Effect.Outline;
        subtitleText.effectColor = Color.black;
        subtitleText.fontSize = 40;
        subtitleText.color = Color.yellow;

        // tiaoguo
        m_ShowSkipBtn = true;
        if ( m_ShowSkipBtn )
        {
            // Add trigger in order to skip, panel is below, need a bg upon
            m_UIbg = UIManager.CreateUIBgWithoutBlackPanel( -1, uiStory, 0.001f );
            // Taps are counted across the whole story: the first tap makes 1, the second makes 2
            // and triggers the same 0.5 s fade, 0.2 s hold and destruction as the skip icon, then
            // the counter resets.
            UIEventListener.Get( m_UIbg ).onClick = ( GameObject _obj ) =>
            {
                m_ClickTimes++;
                if ( m_ClickTimes >= 2 )
                {
                    StoryFadeOut( 0.5f, 0.2f );
                    GameObject.Destroy( gameObject, 0.7f );
                    m_ClickTimes = 0;
                }
            };
            m_UIbg.SetActive( false );

            // tap event
            m_BtnSkip = uiStory.transform.Find( "subtitle/tiaoguo/icon_skip" ).gameObject;
            UIEventListener.Get( m_BtnSkip ).onClick = OnClick;
            // skip text display
            UILabel tiaoguoText = uiStory.transform.Find( "subtitle/tiaoguo/tiaoguo_wenzi" ).GetComponent<UILabel>();
            // The skip label gets the same font that NGuiRebindFont assigns to loaded story
            // prefabs.
            tiaoguoText.trueTypeFont = ResourceMgr.GetFont( "Fonts/FZHTJW" );
        }
        else
        {
            uiStory.transform.Find( "subtitle/tiaoguo" ).gameObject.SetActive( m_ShowSkipBtn );
        }

        // Left
        UILabel speakerLeft = uiStory.transform.Find( "dialog_l/mingzi" ).GetComponent<UILabel>();
        // Both speaker labels resize to fit their text and pivot on their left edge.
        speakerLeft.overflowMethod = UILabel.Overflow.ResizeFreely;
        speakerLeft.alignment = NGUIText.Alignment.Left;
        speakerLeft.pivot = UIWidget.Pivot.Left;
        // right
        UILabel speakerRight = uiStory.transform.Find( "dialog_r/mingzi" ).GetComponent<UILabel>();
        speakerRight.overflowMethod = UILabel.Overflow.ResizeFreely;
        speakerRight.alignment = NGUIText.Alignment.Left;
        speakerRight.pivot = UIWidget.Pivot.Left;

        return trans;
    }

    /// <summary>
    /// Real shadows are on either after a RealShadow command or when the game setting uses hard
    /// shadows.
    /// </summary>
    public bool IsRealShadow { get { return m_IsRealShadow || GameSetting.ShadowType == ShadowTypeEnum.Hard; } }

    //------------public-------------

    public List<StoryRun_Base> Events
    {
        get { return m_Events; }
    }

    /// <summary>
    /// Linear search by Main entry ID; the first match wins for duplicate IDs, and null means no
    /// event has that ID.
    /// </summary>
    public StoryRun_Base FindEventByID( int id )
    {
        for ( int i = 0; i < m_Events.Count; ++i )
        {
            StoryRun_Base ev = m_Events[ i ];
            if ( ev.GetMainData().ID == id )
            {
                return ev;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves a target for story data: '2D' and 'UI' map to the story UI root; empty, 'null' or
    /// null map to the story root; any other name is looked up with Story_Util.FindChild under the
    /// root and falls back to the root when absent.
    /// </summary>
    public GameObject FindByName( string name )
    {
        GameObject ret = GetRoot();
        if ( name == "2D" || name == "UI" )
        {
            ret = GetUIRoot();
        }
        else if ( name != string.Empty && name != "null" && name != null )
        {
            Transform find = Story_Util.FindChild( ret.transform, name );
            if ( find != null )
            {
                ret = find.gameObject;
            }
        }
        if ( ret == null )
        {
            ret = GetRoot();
        }
        return ret;
    }

    public GameObject GetRoot()
    {
        return gameObject;
    }
    public GameObject GetUIRoot()
    {
        return transform.Find( "StoryUIRoot" ).gameObject;
    }
    public GameObject GetUIStory()
    {
        GameObject uiRoot = GetUIRoot();

        // The UI templates are created on first request and reused afterwards.
        Transform ret = uiRoot.transform.Find( "UI_Story" );
        if ( ret == null )
        {
            ret = CreateUIStory( uiRoot.transform );
        }

        return ret.gameObject;
    }
    public void UpdateCamera()
    {
        // NGUI's camera, skip
        // use the first active & Non-NGUI & Non-UI camera found as 3d camera
        Camera newFindCamera = null;
        // Each call moves to the first other active camera under the root that has no UICamera and
        // deactivates the previous one: with current camera A and active camera B, B becomes
        // current and A is switched off. With no other candidate, the current camera stays.
        Camera[] cameras = GetRoot().GetComponentsInChildren<Camera>();
        for ( int i = 0; i < cameras.Length; ++i )
        {
            if ( cameras[ i ].gameObject.GetComponent<UICamera>() == null && cameras[ i ] != m_Camera3D && cameras[ i ].gameObject.activeInHierarchy == true )
            {
                newFindCamera = cameras[ i ];
                break;
            }
        }

        if ( newFindCamera != null )
        {
            if ( m_Camera3D != null )
            {
                m_Camera3D.gameObject.SetActive( false );
            }

            m_Camera3D = newFindCamera;
        }
    }
    public Camera GetCamera3D()
    {
        // The 3D camera is looked up lazily on first use.
        if ( m_Camera3D == null )
        {
            UpdateCamera();
        }
        return m_Camera3D;
    }
    public Camera GetCameraUI()
    {
        return m_CameraUI;
    }

    public GameObject GetUIDialog( string direction )
    {
        if ( direction == "L" )
        {
            return GetUIStory().transform.Find( "dialog_l" ).gameObject;
        }
        return GetUIStory().transform.Find( "dialog_r" ).gameObject;
    }
    public GameObject GetUIMark( string markName )
    {
        return GetUIStory().transform.Find( "emoticon/" + markName ).gameObject;
    }
    public GameObject CreateDialog( string speakerName, string text, string direction, GameObject parent )
    {
        // The hidden template under UI_Story for the given side ('L' for left, anything else for
        // right) is cloned under parent with a reset local transform and the template's name.
        GameObject template = GetUIDialog( direction );
        GameObject dlg = GameObject.Instantiate( template ) as GameObject;
        dlg.transform.parent = parent.transform;
        dlg.name = template.name;
        dlg.transform.localPosition = Vector3.zero;
        dlg.transform.localRotation = Quaternion.identity;
        dlg.transform.localScale = Vector3.one;
        dlg.SetActive( true );
        // id set name
        int speakerId = 0;
        // A numeric speaker name is treated as an ID: '1001' is resolved through
        // ResWrapper.GetName, while 'Guard' is shown as written.
        if ( int.TryParse( speakerName, out speakerId ) )
        {
            speakerName = ResWrapper.GetName( speakerId, false, -1 );
        }

        // The text is wrapped in NGUI colour markup, closed by '[-]'.
        dlg.transform.Find( "text" ).GetComponent<UILabel>().text = "[5b3a0b]" + text + "[-]";
        dlg.transform.Find( "mingzi" ).GetComponent<UILabel>().text = speakerName;
        NGuiHelper.NGuiRebindFont( dlg.transform, string.Empty );
        return dlg;
    }
    public GameObject CreateMark( string markName, GameObject parent )
    {
        // Same cloning as CreateDialog, using the emoticon template of that name.
        GameObject template = GetUIMark( markName );
        GameObject mark = GameObject.Instantiate( template ) as GameObject;
        mark.name = template.name;
        mark.transform.parent = parent.transform;
        mark.transform.localPosition = Vector3.zero;
        mark.transform.localRotation = Quaternion.identity;
        mark.transform.localScale = Vector3.one;
        mark.SetActive( true );
        return mark;
    }

    public void StoryFadeOut( float fadeTime, float blackTime )
    {
        // Starts from a fully transparent black plane, then, after clearing actions on it, queues
        // a fade over fadeTime followed by a wait of blackTime.
        UIWidget planeSpr = GetUIFadePlane().GetComponent<UIWidget>();
        planeSpr.color = new Color( 0f, 0f, 0f, 0f );
        planeSpr.gameObject.SetActive( true );
        iAction.ClearAction( planeSpr.gameObject, false );
        iAction.AddAction( planeSpr.gameObject,
            new ActionSequence( new ActionBase[] {
                new ActionFadeInNGUI( fadeTime, 1.0f, 0.0f ),
                new ActionInterval (blackTime)
            } ) );
    }
    public GameObject GetUIFadePlane()
    {
        return GetUIStory().transform.Find( "white/white" ).gameObject;
    }
    public GameObject GetUISubtitle()
    {
        return GetUIStory().transform.Find( "subtitle" ).gameObject;
    }
    public void SetUISubtitleText( string text )
    {
        GameObject obj = GetUISubtitle();
        // Showing a subtitle also reveals the tap background, which is what enables the double-tap
        // skip.
        if ( obj != null )
        {
            obj.SetActive( true );
            m_UIbg.SetActive( true );
            UILabel txt = obj.transform.Find( "text" ).GetComponent<UILabel>();
            txt.text = text;
        }
    }

    public GameObject LoadPrefab( string prefabPath, GameObject parent = null )
    {
        if ( parent == null )
        {
            parent = GetRoot();
        }
        // On a failed load the error is logged and null is returned, so callers must check the
        // result.
        GameObject obj = ResourceMgr.CreateGameObject( prefabPath, parent.transform, true );
        if ( obj == null )
        {
            Debug.LogError( "Load prefab failed: " + prefabPath );
            return null;
        }

        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;

        // rebind font
        NGuiRebindFont( obj.transform );

        return obj;
    }
    void NGuiRebindFont( Transform root )
    {
        if ( root == null )
        {
            return;
        }

        // Depth-first: the root's label and then every descendant's label get the story font.
        UILabel lbl = root.GetComponent<UILabel>();
        if ( lbl != null )
        {
            lbl.trueTypeFont = ResourceMgr.GetFont( "Fonts/FZHTJW" );
        }

        for ( int i = 0; i < root.childCount; ++i )
        {
            Transform child = root.GetChild( i );
            NGuiRebindFont( child );
        }
    }
    public void RunCommand( STM_Main mainData )
    {
        // Type carries the command: 'Clear', 'Remove', 'Hide' and 'End' must match exactly, while
        // the rest are found by substring in the order tested here, so the first matching keyword
        // wins.
        string type = mainData.Type;
        string parent = mainData.Parent;

        // Clear only deactivates: 'Object' hides every direct child of the root except the UI
        // root, 'UI' hides the UI root's children except the UI camera and UI_Story and then the
        // subtitle, and 'Subtitle' hides just the subtitle.
        if ( type == "Clear" )
        {
            // clear object - do not destory any (fade, plane)
            if ( parent == "Object" )
            {
                GameObject uiRoot = GetUIRoot();
                for ( int i = 0; i < transform.childCount; ++i )
                {
                    GameObject childObj = transform.GetChild( i ).gameObject;
                    if ( childObj != uiRoot )
                    {
                        childObj.SetActive( false );
                    }
                }
            }
            // clear ngui object; subtitle, mark, dialog (do not destory)
            else if ( parent == "UI" )
            {
                GameObject cameraUI = GetCameraUI().gameObject;
                GameObject uiStory = GetUIStory();
                Transform uiRootTrans = GetUIRoot().transform;
                for ( int i = 0; i < uiRootTrans.childCount; ++i )
                {
                    GameObject childObj = uiRootTrans.GetChild( i ).gameObject;
                    // Children of the story UI root are hidden, except the UI camera and the
                    // story UI itself, whose subtitle is hidden below.
                    if ( childObj != cameraUI && childObj != uiStory )
                    {
                        childObj.SetActive( false );
                    }
                }
                GetUISubtitle().SetActive( false );
            }
            else if ( parent == "Subtitle" )
            {
                GetUISubtitle().SetActive( false );
            }
        }
        else if ( type == "Remove" )
        {
            // Destroying the found object's parent takes the object and everything else in that
            // container with it.
            if ( parent != string.Empty )
            {
                Transform rmTrans = Story_Util.FindChild( transform, parent );
                GameObject rm = rmTrans != null ? rmTrans.gameObject : null;
                if ( rm != null )
                {
                    // remove self (*Container)
                    GameObject.Destroy( rm.transform.parent.gameObject );
                }
            }
        }
        else if ( type == "Hide" )
        {
            // Unlike Remove, Hide keeps the object so it can be shown again.
            if ( parent != string.Empty )
            {
                Transform rmTrans = Story_Util.FindChild( transform, parent );
                GameObject rm = rmTrans != null ? rmTrans.gameObject : null;
                if ( rm != null )
                {
                    rm.SetActive( false );
                }
            }
        }
        else if ( type == "End" )
        {
            // Clearing the event list ends the story: Update's loop finds no events and destroys
            // the root, at the latest in the next frame.
            m_Events.Clear();
        }
        else if ( type.IndexOf( "Speed:" ) != -1 )
        {
            string flag = "Speed:";
            // The value follows the keyword: 'Speed:0.5' sets timeScale to 0.5 until another Speed
            // command or Restore; float.Parse throws on a malformed value.
            int contentIndex = type.IndexOf( flag ) + flag.Length;
            Time.timeScale = float.Parse( type.Substring( contentIndex ) );
        }
        else if ( type.IndexOf( "SE:" ) != -1 )
        {
            string flag = "SE:";
            int contentIndex = type.IndexOf( flag ) + flag.Length;
            // The rest of the string, 'door' for 'SE:door', is passed to Tools.PlaySound.
            Tools.PlaySound( type.Substring( contentIndex ) );
        }
        else if ( type.IndexOf( "BGM:" ) != -1 )
        {
            string flag = "BGM:";
            int contentIndex = type.IndexOf( flag ) + flag.Length;
            Tools.PlayBgm( type.Substring( contentIndex ), true );
            // The flag makes Restore stop the music when the story ends.
            m_StoryBgm = true;
        }
        else if ( type.IndexOf( "Text:" ) != -1 )
        {
            if ( parent != string.Empty )
            {
                // Parent is a path below StoryUIRoot; a missing object or one without a UILabel is
                // ignored.
                string path = "StoryUIRoot/" + parent;
                Transform findTrans = transform.Find( path );
                if ( findTrans != null )
                {
                    UILabel label = findTrans.GetComponent<UILabel>();
                    if ( label != null )
                    {
                        string flag = "Text:";
                        int contentIndex = type.IndexOf( flag ) + flag.Length;
                        label.text = type.Substring( contentIndex );
                    }
                }
            }
        }
        else if ( type.IndexOf( "RealShadow" ) != -1 )
        {
            // Enables IsRealShadow for the rest of this story; no shadow distance is backed up
            // here.
            m_IsRealShadow = true;
        }
        else if ( type.IndexOf( "Callback" ) != -1 )
        {
            if ( m_CmdCallback != null )
            {
                m_CmdCallback( type );
            }
        }
    }

    //------------private----------

    T SearchByID<T>( T[] array, int id ) where T : STM_Base
    {
        // Returns the first record with the ID, or null when none matches.
        for ( int i = 0; i < array.Length; ++i )
        {
            if ( array[ i ].ID == id )
            {
                return array[ i ];
            }
        }
        return null;
    }

    void Build()
    {
        // Each Main entry becomes one event: Object entries become fade events for the two Common
        // fade prefabs and object events otherwise, Subtitle and Dialog entries get their own
        // types, and any other Type becomes StoryRun_Cmd. Object, Subtitle and Dialog entries need
        // a record whose ID equals their TypeID.
        for ( int i = 0; i < m_Pack.Main.Length; ++i )
        {
            STM_Main mainData = m_Pack.Main[ i ];
            StoryRun_Base ev = null;
            if ( mainData.Type == "Object" )
            {
                STM_Object obj = SearchByID<STM_Object>( m_Pack.Object, mainData.TypeID );
                if ( obj.PrefabPath == "Common/StoryFadeIn" || obj.PrefabPath == "Common/StoryFadeOut" )
                {
                    ev = new StoryRun_Fade( obj );
                }
                else
                {
                    ev = new StoryRun_Object( obj );
                }
            }
            else if ( mainData.Type == "Subtitle" )
            {
                STM_Subtitle subtitle = SearchByID<STM_Subtitle>( m_Pack.Subtitle, mainData.TypeID );
                ev = new StoryRun_Subtitle( subtitle );
            }
            else if ( mainData.Type == "Dialog" )
            {
                STM_Dialog dialog = SearchByID<STM_Dialog>( m_Pack.Dialog, mainData.TypeID );
                ev = new StoryRun_Dialog( dialog );
            }
            else
            {
                ev = new StoryRun_Cmd();
            }

            if ( ev != null )
            {
                // SetMainData also calls the event's Prepare.
                ev.SetMainData( this, mainData );
                m_Events.Add( ev );
            }
        }

        // Prerequisites are resolved in a second pass because an event may list events that come
        // later in Main, and FindEventByID only sees events already added.
        for ( int i = 0; i < m_Events.Count; ++i )
        {
            m_Events[ i ].BuildPreEvent();
        }
    }

    void Update()
    {
        // 禁止点击返回
        UIManager.SetEscapeCallback<Story_Ctrl>( ( ) =>
        { return; } );
        // allEnd turns true as soon as one event has not ended, so the root is destroyed only in a
        // frame where every event's CheckEnd returned true; CheckEnd is also called for events
        // still waiting on prerequisites.
        bool allEnd = false;
        for ( int i = 0; i < m_Events.Count; ++i )
        {
            StoryRun_Base ev = m_Events[ i ];
            if ( ev.IsActive() )
            {
                // Updating an event may run a command that clears m_Events; the loop rereads Count
                // on each pass.
                ev.Update();
            }
            if ( ev.CheckEnd() == false )
            {
                allEnd = true;
            }
        }
        if ( !allEnd )
        {
            Destroy( gameObject );
        }
    }

    void OnTouchUp( Gesture gesture )
    {
        if ( m_ClickCallback != null )
        {
            m_ClickCallback( this );
        }
    }

    void OnGUI()
    {
        if ( m_Camera3D != null )
        {
            string name = m_Camera3D.name;
        }
        // Draws a one-character label in a 10x10 area at the screen's top-left on every GUI pass.
        GUI.Label( new Rect( 0.0f, 0.0f, 10.0f, 10.0f ), "." );
    }
}


/// <summary>
/// One step of the story timeline as read from JSON: Type selects the record array and TypeID the
/// record in it, or Type holds a command string.
/// </summary>
public class STM_Main
{
    public int StoryID = 0;
    public int ID = 0;
    public string Parent;
    /// <summary>
    /// Seconds until the event ends, counted on top of Delay; -1 never ends by time and -2 ends at
    /// once (see CheckEnd).
    /// </summary>
    public float Duration = 0.0f;
    public float Delay = 0.0f;
    /// <summary>
    /// IDs of Main entries that must end before this one starts; a -1 stops the list early. Must
    /// not be null, since BuildPreEvent reads its length.
    /// </summary>
    public int[] PreEvents;
    public int AutoDel = 0;
    public string Type;
    public int TypeID;
}
public class STM_Base
{
    public int ID = 0;
}
public class STM_Object : STM_Base
{
    public string PrefabPath;
    public int PrefabRoleID;
    /// <summary>
    /// For fade events, the first three values of PositionS are the plane colour's red, green and
    /// blue.
    /// </summary>
    public float[] PositionS;
    public float[] PositionE;
    public float[] RotationS;
    public float[] RotationE;
    public float[] Scale;
    public string AnimName;
    public float ShadowDist = -1.0f;    // 阴影的远近的光夹角一般是35度, 远近 = F(高度), 满足不了复杂情况
}

public class STM_Subtitle : STM_Base
{
    public string Text;
}
public class STM_Dialog : STM_Base
{
    public string Text;         // Bubble text
    public string SpeakerName;  // page left or right's name text. If empty, don't display bubble
    public float[] PosOffset;
    public string Direction;
    public int IconID;          // page left or right's icon if SpeakerName is not empty, and its portrait
}

/// <summary>
/// Base of timeline events: it tracks state and scaled elapsed time and decides when an event may
/// start and when it has ended. State goes from Inactive to Active once all prerequisites end;
/// subclasses may move it to Inited, and End is final.
/// </summary>
public class StoryRun_Base
{
    protected STM_Main m_MainData = null;
    protected StateEnum m_State = StateEnum.Inactive;
    protected float m_TimeElapse = 0.0f;
    protected Story_Ctrl m_Ctrl = null;
    /// <summary>
    /// Filled by BuildPreEvent after all events exist.
    /// </summary>
    protected List<StoryRun_Base> m_PreEvents = new List<StoryRun_Base>();

    public enum StateEnum
    {
        Inactive = 0,
        Active = 1,
        Inited = 2,
        End = 3
    }

    public StoryRun_Base()
    {
    }

    public void SetMainData( Story_Ctrl ctrl, STM_Main data )
    {
        m_Ctrl = ctrl;
        m_MainData = data;

        //prepare...
        Prepare();
    }
    public STM_Main GetMainData()
    {
        return m_MainData;
    }

    public void BuildPreEvent()
    {
        m_PreEvents.Clear();
        // Stops at the first -1 and drops IDs with no matching event: [3, 7, -1, 9] keeps events 3
        // and 7 if they exist and never looks at 9.
        for ( int i = 0; i < m_MainData.PreEvents.Length; ++i )
        {
            if ( m_MainData.PreEvents[ i ] == -1 )
            {
                break;
            }
            StoryRun_Base ev = m_Ctrl.FindEventByID( m_MainData.PreEvents[ i ] );
            if ( ev != null )
            {
                m_PreEvents.Add( ev );
            }
        }
    }

    /// <summary>
    /// Event is active if all pre events are end :
    /// </summary>
    /// <returns></returns>
    public virtual bool IsActive()
    {
        // State is re-evaluated only while Inactive: an event with no prerequisites becomes Active
        // on the first check, and once Active it never returns to Inactive.
        if ( m_State == StateEnum.Inactive )
        {
            m_State = StateEnum.Active;
            for ( int i = 0; i < m_PreEvents.Count; ++i )
            {
                if ( m_PreEvents[ i ].IsEnd() == false )
                {
                    m_State = StateEnum.Inactive;
                    break;
                }
            }
        }
        // Inited counts as active, so subclasses keep getting Update after initialising.
        return m_State == StateEnum.Active || m_State == StateEnum.Inited;
    }
    public virtual bool IsInited()
    {
        return m_State == StateEnum.Inited;
    }
    public virtual bool IsEnd()
    {
        return m_State == StateEnum.End;
    }
    public virtual void SetEnd()
    {
        m_State = StateEnum.End;
    }
    public virtual bool CheckEnd()
    {
        if ( m_State == StateEnum.End )
        {
            return true;
        }
        if ( m_MainData.Duration == -1.0f )
        {
            return false;
        }
        if ( m_MainData.Duration == -2.0f )
        {
            return true;
        }
        // With Duration 2 and Delay 1, the event ends once 3 s have elapsed. The elapsed > 0 test
        // keeps an event that has never been updated, such as one with Duration and Delay 0 still
        // waiting for prerequisites, from ending early.
        if ( m_TimeElapse > 0.0f && m_TimeElapse >= m_MainData.Duration + m_MainData.Delay )
        {
            SetEnd();
            return true;
        }
        return false;
    }

    public virtual void Prepare()
    {

    }
    public virtual void Update()
    {
        // Uses scaled delta time, so Speed commands stretch or shorten all event timings.
        m_TimeElapse += Time.deltaTime;
    }

    public virtual void OnTouchUp( Gesture gesture )
    {

    }

}

class StoryRun_Cmd : StoryRun_Base
{
    public StoryRun_Cmd() : base()
    {

    }

    public override void Update()
    {
        base.Update();

        // Fires once, when elapsed time passes Delay: the event is marked ended, so it no longer
        // counts as active and Update isn't called again, and then the command runs.
        if ( m_TimeElapse > m_MainData.Delay )
        {
            SetEnd();
            m_Ctrl.RunCommand( m_MainData );
        }
    }
}

class StoryRun_Fade : StoryRun_Base
{
    private STM_Object m_Data;
    private UIWidget m_SprPlane;
    public StoryRun_Fade( STM_Object data ) : base()
    {
        m_Data = data;
    }
    public override void Update()
    {
        base.Update();

        // Initialisation happens once, on the first update after Delay, by moving the state to
        // Inited.
        if ( m_TimeElapse > m_MainData.Delay && m_State == StateEnum.Active )
        {
            m_State = StateEnum.Inited;
            m_SprPlane = m_Ctrl.GetUIFadePlane().GetComponent<UIWidget>();
            // The colour comes from PositionS, while the plane's current alpha is kept.
            m_SprPlane.color = new Color( m_Data.PositionS[ 0 ], m_Data.PositionS[ 1 ], m_Data.PositionS[ 2 ], m_SprPlane.color.a );
            m_SprPlane.gameObject.SetActive( true );

            // StoryFadeIn runs ActionFadeOutNGUI and StoryFadeOut runs ActionFadeInNGUI on the
            // plane, each over the event's Duration and after clearing the plane's actions.
            if ( m_Data.PrefabPath == "Common/StoryFadeIn" )
            {
                iAction.ClearAction( m_SprPlane.gameObject, false );
                iAction.AddAction( m_SprPlane.gameObject, new ActionFadeOutNGUI( m_MainData.Duration, 1.0f ) );
            }
            else if ( m_Data.PrefabPath == "Common/StoryFadeOut" )
            {
                iAction.ClearAction( m_SprPlane.gameObject, false );
                iAction.AddAction( m_SprPlane.gameObject, new ActionFadeInNGUI( m_MainData.Duration, 1.0f, 0.0f ) );
            }
        }

    }

    public override void SetEnd()
    {
        base.SetEnd();

        // Ending hides the plane, but only if this event got as far as initialising.
        if ( m_SprPlane != null )
        {
            m_SprPlane.gameObject.SetActive( false );
        }
    }

}
