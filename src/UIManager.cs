/*
 * Keeps at most one registered instance of each interface screen in a shared registry and builds
 * screens on demand from prefabs that are already loaded. Most accessors come in pairs. A Get
 * calls CreateGetUI, which reuses a registered instance or instantiates the prefab, adds the
 * screen component, registers it and raises it with SetDepth. A Destroy calls DestroyUI, which
 * destroys the object and unregisters it. Stacking order comes from a shared depth counter that
 * SetDepth hands out and advances, and CheckUITop compares panel depths and object names to decide
 * whether a screen is uppermost. Back navigation pushes short class names with AddLastUI, and
 * ReturnLastUI pops one, loads its resources on a coroutine host and rebuilds that screen in a
 * per-name branch.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Static registry of interface screens. Each screen is stored in StaticData.s_UIManagerDicUI under
/// the full type name of its component, so there is at most one registered instance per component
/// type. Depth ordering comes from the shared counter StaticData.s_UIManagerDepth, and back
/// navigation uses the short type names in StaticData.s_UIManagerGlobalUIStack.
/// </summary>
public class UIManager {

    // Label effect levels for NGuiHelper.SetLabelFont (its effect number): 2 is the outline most labels take
    public enum LabelFontSize { Font_20 = 2 }
    // Fonts under Fonts/ by name
    public enum FontName { FZHTJW }
    // Camera depths of the interface layers: the model cameras ("CameraMain") sit one above, at 4
    public enum UIZ { UI_3DEffect = 3 }
    // Screens that open a loading bar; the number is the first loading tip row they show
    public enum SCENE_MODULE { UI_CREATECHARACTER = 0 }

    //全局返回钮调用方法
    private static Escape_Callback m_Escape_Callback = null;
    /// <summary>
    /// When this holds a type name, only that screen type can replace the escape callback. When it
    /// is empty, any caller can.
    /// </summary>
    public static string s_EscapeHolderClassLock = string.Empty;
    /// <summary>
    /// sets the escape callback.
    /// </summary>
    /// <param name="callback">回调方法</param>
    /// <typeparam name="T">方法使用的界面</typeparam>
    public static void SetEscapeCallback<T>(Escape_Callback callback) where T : MonoBehaviour
    {
        // ToString gives the full type name, and that is what s_EscapeHolderClassLock is compared
        // against. A lock set from a short Name therefore matches only types declared outside a
        // namespace.
        string typeName = typeof(T).ToString();

        // Calls from other types are ignored silently while a lock holder is set, so the existing
        // callback stays in place.
        if(s_EscapeHolderClassLock != string.Empty && typeName != s_EscapeHolderClassLock)
            return;

        // The newest accepted call replaces any earlier callback. Passing null removes it, and
        // CallEscapeFunction then has nothing to run.
        m_Escape_Callback = callback;
    }
    /// <summary>
    /// call escape function.
    /// </summary>
    public static void CallEscapeFunction()
    {
        // Does nothing when no callback has been registered.
        if (m_Escape_Callback != null)
            m_Escape_Callback();
    }

    private static string m_EscapeHolder = null;

    /// <summary>
    /// 创建实例
    /// </summary>
    /// <param name="objSrc">Object source.</param>
    /// <param name="name">Name.</param>
    /// <param name="parent">Parent.</param>
    private static GameObject CreateObject(GameObject objSrc,string name,GameObject parent = null)
    {
        // A null parent falls back to UI Root. GetUIRoot builds a bare root object when the scene
        // has none, so a parent exists either way.
        if(parent == null)
            parent = UIManager.GetUIRoot().gameObject;
        // Instantiate copies the prefab taken from the asset dictionary. The renaming and
        // reparenting below act on the copy, not on the source asset.
        GameObject obj = UnityEngine.Object.Instantiate(objSrc) as GameObject;
        // The copy is named with the full type name so that CheckUITop and the GrayShade click
        // handler can match scene objects to registry keys. Instantiate would otherwise leave a
        // (Clone) suffix on the name.
        obj.name = name;
        // Assigning the parent through transform.parent keeps the world transform, so the local
        // values are reset after it rather than before.
        obj.transform.parent = parent.transform;
        // Zero local position and unit local scale put the screen at its parent's origin and at
        // its parent's scale, wherever the prefab was saved.
        obj.transform.localPosition = new Vector3(0,0,0);
        obj.transform.localScale = new Vector3(1,1,1);
        return obj;
    }

    /// <summary>
    /// 找到界面对象
    /// </summary>
    /// <returns>The U.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T FindUI<T>() where T : MonoBehaviour
    {
        // The key is the full type name (ToString), not the short Name that the back stack stores.
        string typeName = typeof(T).ToString();
        // ContainsKey is checked first so a missing key does not throw. Equals(null) then uses
        // UnityEngine.Object equality, which reports a destroyed object as equal to null. An entry
        // whose screen was destroyed outside DestroyUI therefore counts as absent, even though it
        // is still in the dictionary.
        if(StaticData.s_UIManagerDicUI.ContainsKey(typeName) 
            && !StaticData.s_UIManagerDicUI[typeName].Equals(null))
            return StaticData.s_UIManagerDicUI[typeName] as T;
        // Null covers both "never created" and "destroyed". CreateGetUI treats the two the same
        // way and builds a new instance.
        return null;
    }

    /// <summary>
    /// String-keyed version of FindUI for callers that only have a type name. The same rule
    /// applies: a destroyed entry counts as missing.
    /// </summary>
    public static MonoBehaviour FindUI(string typeName)
    {
        // The as cast also gives null when the entry is not a MonoBehaviour, such as the
        // blackPanel GameObject stored by CreateBlackCurtain. That key therefore reads as missing
        // here.
        if (StaticData.s_UIManagerDicUI.ContainsKey(typeName)
            && !StaticData.s_UIManagerDicUI[typeName].Equals(null))
            return StaticData.s_UIManagerDicUI[typeName] as MonoBehaviour;
        return null;
    }
    /// <summary>
    /// 创建所需要的UI（如果已经存在则不创建）
    /// </summary>
    /// <returns>The get U.</returns>
    /// <param name="resPath">Res path.</param>
    /// <param name="parent">界面的父节点.</param>
    /// <param name="forceCreate">是否强制创建（界面为单例）.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T CreateGetUI<T>(string resPath, GameObject parent = null, bool forceCreate=false) where T : MonoBehaviour
    {
        // typeName is used twice below: as the registry key, and as the name of a newly created
        // object.
        string typeName = typeof(T).ToString();
        // A destroyed instance that is still in the dictionary comes back as null here. It then
        // takes the creation path, and its entry is overwritten.
        T panel = FindUI<T>();
        // A reused screen that is already active keeps its current depth. Only a hidden one is
        // moved to the top.
        if(!forceCreate && panel != null)
        {
            if(!panel.gameObject.activeInHierarchy)
            {
                // Depth is assigned before activation, so the panel is already above the others on
                // its first visible frame.
                SetDepth(panel.gameObject);
                panel.gameObject.SetActive(true);
            }
            // A reused panel is returned without its data being re-initialised. Callers that need
            // fresh data call their own Init or Reset methods afterwards, as the ReturnLastUI
            // branches do.
            return panel;
        }
        // With forceCreate a new instance is built even when one is already registered. The old
        // object is not destroyed: it stays in the scene and loses its registry entry to the new
        // one.
        GameObject go = null;
        // Loading is not started here. The prefab must already be in the dictionary, otherwise
        // nothing is created.
        if(UICommon.GetAssetFromDict(resPath) != null)
        {
            // GetAssetFromDict is called twice with the same path: once for the presence test and
            // once for the instantiation.
            go = CreateObject(UICommon.GetAssetFromDict(resPath), typeName, parent);
            // The component is added at runtime rather than taken from the prefab, so the same
            // prefab can back several component types. Each type gets its own registry entry.
            T comp = go.AddComponent<T>();
            // Activation happens after the component is added, so the screen ends up visible even
            // when its prefab was saved inactive.
            go.SetActive(true);
            // Registration happens before SetDepth so that lookups made during depth assignment or
            // later in the frame find the new screen.
            StaticData.s_UIManagerDicUI[typeName] = comp;

            // SetDepth adds a UIPanel when the prefab root has none, then takes the next value of
            // the shared counter. This places the new screen above screens that took earlier
            // counter values.
            SetDepth(go);

            return comp;
        }
        // Null means the prefab is not in the asset dictionary. Callers must load a screen's
        // resources first, for example with UICommon.LoadUIRes and the screen's GetResName list,
        // as ReturnLastUI does before it calls the Get wrappers.
        return null;
    }

    /// <summary>
    /// 移除dict中型的界面对象（用于解决有些界面收集器无法回收）
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static void RemoveDict<T>() where T : MonoBehaviour
    {
        // Only the registry entry is removed; the object stays in the scene. The next
        // CreateGetUI<T> call no longer sees it and builds a fresh instance.
        string typeName = typeof(T).ToString();
        if (StaticData.s_UIManagerDicUI.ContainsKey(typeName))
        {
            StaticData.s_UIManagerDicUI.Remove(typeName);
        }
    }

    /// <summary>
    /// 销毁UI
    /// </summary>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    private static void DestroyUI<T>() where T : MonoBehaviour
    {
        // When the lookup fails, because the type was never created or its object is already gone,
        // nothing is removed. A stale entry for a destroyed object is left in the dictionary.
        T panel = FindUI<T>();
        if(panel == null)
            return;
        // Object.Destroy takes effect at the end of the frame. Renaming first means name-based
        // checks such as CheckUITop, which compare child names to type names, stop matching this
        // panel for the rest of the frame.
        panel.name = "del";
        // Destroying the GameObject also destroys every child screen parented under it, such as
        // the panels the hero getters attach to the hero screen. Their registry entries are not
        // removed here.
        UnityEngine.Object.Destroy(panel.gameObject);
        string typeName = typeof(T).ToString();
        // The entry is removed immediately, so FindUI<T> and UIExist<T> report the screen as gone
        // in this frame, even though the object lasts until the frame ends.
        StaticData.s_UIManagerDicUI.Remove(typeName);
    }

    /// <summary>
    /// String-keyed destroy. Unlike the generic version it does not rename the object before
    /// destruction.
    /// </summary>
    public static void DestroyUI(string typeName)
    {
        // typeName must be the full type name in the form GetType().ToString() produces. That is
        // why ReturnLastUI passes behaviour.GetType().ToString() and not the short Name kept on
        // the back stack.
        MonoBehaviour panel = FindUI(typeName);
        if (panel == null)
            return;
        // The object lives until the end of the frame. Its entry is removed right after, so
        // lookups by this name fail at once and CheckUITop's registry test stops counting it.
        UnityEngine.Object.Destroy(panel.gameObject);
        StaticData.s_UIManagerDicUI.Remove(typeName);
    }

    /// <summary>
    /// 销毁所有UI
    /// </summary>
    /// <param name="force">If set to <c>true</c> force.</param>
    public static void DestroyAllUI(bool force = false)
    {
		// Keys are collected first and removed after the loop, because a Dictionary cannot be
		// changed while it is being enumerated.
		List<string> removeKeys = new List<string>();
		foreach (var item in StaticData.s_UIManagerDicUI)
		{
			// The registry holds both screen components and plain GameObjects such as blackPanel,
			// so both kinds of value are turned into a GameObject here.
			GameObject go = item.Value as GameObject;
			// This != null test is Unity's, so a destroyed component gives no GameObject and go
			// stays null.
			if (go == null && (item.Value as MonoBehaviour) != null)
				go = ((MonoBehaviour)item.Value).gameObject;
			// Without force, screens that are active in the hierarchy keep both their object and
			// their entry, while hidden screens and leftovers of destroyed objects are removed.
			// With force, every entry is removed and every live object destroyed. Example: with
			// force false, an active main screen and a hidden mailbox leave only the main screen.
			if (go != null && !force && go.activeInHierarchy)
				continue;
			removeKeys.Add(item.Key);
			// Skips entries whose objects are already destroyed.
			if (go == null)
				continue;
			// Destroy is deferred to the end of the frame, while the entry removal after the loop
			// takes effect immediately.
			UnityEngine.Object.Destroy(go);
		}
        foreach (string key in removeKeys)
            StaticData.s_UIManagerDicUI.Remove(key);
    }


    /// <summary>
    /// True only when T is registered and its object has not been destroyed. The object's active
    /// state is ignored.
    /// </summary>
    public static bool UIExist<T>() where T: MonoBehaviour 
    {
        // Same presence test as FindUI<T>, returned as a bool without the cast.
        string typeName = typeof(T).ToString();
        if(!StaticData.s_UIManagerDicUI.ContainsKey(typeName)
            || StaticData.s_UIManagerDicUI[typeName].Equals(null))
            return false;
        return true;
    }

    /// <summary>
    /// 当前界面是否处于最top的界面
    /// </summary>
    public static bool CheckUITop<T>() where T : MonoBehaviour
    {
        string typeName = typeof(T).ToString();
        if(!StaticData.s_UIManagerDicUI.ContainsKey(typeName) 
            || StaticData.s_UIManagerDicUI[typeName].Equals(null))
            return false;
        // The cast expects a component under a type-name key. Only special string keys such as
        // blackPanel hold plain GameObjects.
        GameObject obj = ((MonoBehaviour)StaticData.s_UIManagerDicUI[typeName]).gameObject;

        // An inactive screen is never reported as top.
        if(obj.activeInHierarchy)
        {
            // The screen's own UIPanel, given to it by CreateGetUI through SetDepth, supplies the
            // depth that other panels are compared against.
            UIPanel panel = obj.GetComponent<UIPanel>();
			// Screens layered onto the curtain are checked first, then the direct children of UI
			// Root. Deeper descendants are not examined.
			Transform parent = GetCurtain().transform;
			// GetChildCount is the older Transform call and returns the same value as childCount.
			// The direct children of the curtain are visited in sibling order.
			for(int i = 0; i < parent.transform.GetChildCount(); ++i)
            {
                // Only the child's own object is searched for a UIPanel, so a panel on a
                // grandchild is not seen.
                UIPanel childPanel = parent.GetChild(i).GetComponent<UIPanel>();
                if(childPanel != null)
                {
                    // Children are matched by object name. This relies on CreateObject naming
                    // every instance after its type.
                    if(childPanel.name == typeName)
                        continue;
                    // Overlay panels that float above screens are skipped, so a visible tip or
                    // path-finding bar does not stop the screen below from counting as top.
                    if(childPanel.name == "UI_Tips" || childPanel.name == "UI_PathFinding" 
                        || childPanel.name == "UI_ConfirmDialogModel2" || childPanel.name == "UI_UpTips")
                        continue;
                    // Equal depth counts as covering, so two panels sharing a depth are both
                    // reported as not top.
                    if(childPanel.gameObject.activeInHierarchy 
                        && StaticData.s_UIManagerDicUI.ContainsKey(childPanel.name) 
                        && childPanel.depth >= panel.depth)
                    {
                        // A child blocks only when all three hold: it is active, its name is a
                        // registered screen, and its depth is at or above the screen's. Example: a
                        // screen at depth 40 with a registered active sibling at 45 or at 40 gives
                        // false. A sibling at 39 does not block.
                        return false;
                    }
                }
            }
            // Second pass, over UI Root's direct children, which is where CreateObject places
            // screens created without a parent. Screens parented under another screen are not
            // visited in either pass.
            parent = GetUIRoot().transform;
            for(int i = 0; i < parent.transform.GetChildCount(); ++i)
            {
                UIPanel childPanel = parent.GetChild(i).GetComponent<UIPanel>();
                if(childPanel != null)
                {   
                    if(childPanel.name == typeName)
                        continue;
                    // This pass skips three overlay names, and UI_UpTips is not one of them. A
                    // registered UI_UpTips panel under UI Root at a higher depth therefore does
                    // block here.
                    if(childPanel.name == "UI_Tips" || childPanel.name == "UI_PathFinding" || childPanel.name == "UI_ConfirmDialogModel2")
                        continue;
                    if(childPanel.gameObject.activeInHierarchy 
                        && StaticData.s_UIManagerDicUI.ContainsKey(childPanel.name) 
                        && childPanel.depth >= panel.depth)
                    {
                        return false;
                    }
                }
            }
            // Reaching this point means no registered, active, non-overlay panel on the curtain or
            // under UI Root has a depth at or above the screen's.
            return true;
        }
        return false;
    }

    /// <summary>
    ///设置对象的深度uiPanel
    /// </summary>
    /// <param name="obj">Obj.</param>
    public static void SetDepth(GameObject obj)
    {
        // Objects without a UIPanel are given one, so NGUI draws them as their own panel and this
        // depth can order them.
        UIPanel panel = obj.GetComponent<UIPanel>();
        if (panel == null)
        {
            panel = obj.AddComponent<UIPanel>();
        }
        // Post-increment gives the panel the counter's current value and then moves the counter on
        // by one. Example: counter 20 assigns depth 20 and leaves 21 for the next call, so later
        // screens draw above earlier ones.
        panel.depth = StaticData.s_UIManagerDepth++;

    }

    /// <summary>
    /// Empties the back stack. A following ReturnLastUI then takes the empty-stack path and goes
    /// back to the main screen.
    /// </summary>
    public static void ClearUIStack()
    {
        StaticData.s_UIManagerGlobalUIStack.Clear();
    }

    /// <summary>
    /// 添加最后跳转的界面类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static void AddLastUI<T>() where T : MonoBehaviour
    {
        // Short Name is used because ReturnLastUI compares popped entries against plain class-name
        // strings and resolves them by that name.
        string str = typeof(T).Name;
        // The push is skipped when the same name is already on top, so opening one screen twice in
        // a row leaves a single back entry. Example: the stack [UI_Hero] stays [UI_Hero] after
        // AddLastUI<UI_Hero>, and becomes [UI_Hero, UI_Pet] after AddLastUI<UI_Pet>.
        if (StaticData.s_UIManagerGlobalUIStack.Count == 0 || StaticData.s_UIManagerGlobalUIStack.Peek() != str)
            StaticData.s_UIManagerGlobalUIStack.Push(str);
    }

    /// <summary>
    /// 返回最后跳转的界面
    /// </summary>
	public static void ReturnLastUI(MonoBehaviour behaviour = null, LoadAssetBundle_Callback callback = null, bool isDestroyImmediatly = true)
    {
        // The host is a separate object, so coroutines started on it keep running after the
        // calling screen is destroyed further down.
        MonoBehaviour coroutineHost = GetCoroutineHost();
        // resName stays empty when the popped class has no GetResName. LoadUIRes is then started
        // on an empty list.
        List<string> resName = new List<string>();

        // Empty stack: falls back to the main screen. behaviour is destroyed before the main
        // screen is shown, and the final callback runs last.
        if (StaticData.s_UIManagerGlobalUIStack.Count < 1)
        {
            // On this path the list is replaced by the main screen's own resource list.
            resName = UI_MainUI.GetResName();

            // Loading runs as a coroutine, so ReturnLastUI returns before any screen is rebuilt.
            // Everything else on this path happens inside the delegate that LoadUIRes runs.
            coroutineHost.StartCoroutine(UICommon.LoadUIRes(resName,
                                 delegate
                                 {
										// On this path behaviour is destroyed whatever
										// isDestroyImmediatly says. It happens before ShowMainUI,
										// so the caller is already out of the registry when the
										// main screen is created or raised.
										if(behaviour != null)
											UIManager.DestroyUI(behaviour.GetType().ToString());
                                     UIManager.ShowMainUI(true);
									 if(callback != null)
									 	callback();
                                 }
                                 , null));
            // Returning here keeps the Pop below from running on an empty Stack, where Pop throws
            // InvalidOperationException.
            return;
        }

        // The entry is popped before loading starts, so it is consumed even if the reload never
        // completes.
        string lastUI = StaticData.s_UIManagerGlobalUIStack.Pop();
        // The executing assembly is the one that holds UIManager. Its short name is passed to
        // Types.GetType together with the popped class name.
        var assemlyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
        // Resolves the class from the popped name in the executing assembly and calls its static
        // parameterless GetResName, if one exists, to get the resource list. A class without that
        // method loads nothing here and relies on its branch to load what it needs.
        Type type = Types.GetType(lastUI, assemlyName.Name);
        // GetMethod with only a name finds a public method. Invoke with a null target and no
        // arguments then requires that method to be static and parameterless, and its result is
        // read as a List<string>.
        var method = type.GetMethod("GetResName");
        if (method != null)
            resName.AddRange(method.Invoke(null, null) as List<string>);

        // Every per-screen branch below runs inside this delegate, after the popped screen's
        // resources are loaded. Branches that need further screens start nested LoadUIRes calls of
        // their own.
        coroutineHost.StartCoroutine(UICommon.LoadUIRes(resName,
                         delegate
                         {
                             // Every destination except these three hides the town scene first.
                             // Branches that need the scene call ShowAll(true) again later.
                             if (!lastUI.Equals("UI_MainUI") 
                                 && !lastUI.Equals("UI_EchoChromeMain")
                                 && !lastUI.Equals("UI_RobGoldFormationAttack"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(false);
                             }
                             if (lastUI.Equals("UI_MainUI"))
                             {
                                 // ShowMainUI(true) turns the town scene back on and sets flag
                                 // 1001, so going back to the main screen restores the town view.
                                 ShowMainUI(true);

                             }
                             else if(lastUI.Equals("UI_FirstPay"))
                             {
                                 // The first-pay screen is only shown again to players at VIP
                                 // level 0. Everyone else goes to the main screen.
                                 if(PlayerData.VipLevel == 0)
                                     GetFirstPay();
                                 else
                                    ShowMainUI(true);
                             }		
                             else if (lastUI.Equals("UI_Activity"))
                             {
                                 // The outer load used the list from UI_Activity's own GetResName.
                                 // This inner list adds the world map resources when needed, and
                                 // it is loaded before the activity screen is rebuilt.
                                 List<string> resNames = new List<string>();
								 // The world map resources are loaded only when the activity was
								 // opened from the map, and its lightmap is then reapplied before
								 // the activity is rebuilt.
								 if(UI_Activity.s_IsFromWorldMap)
                                 resNames.AddRange(UI_WorldMap.GetResName());
                                 resNames.AddRange(UI_Activity.GetResName());
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNames,
                                                                                 	delegate
                                                                                	{
                                     				                                if(UI_Activity.s_IsFromWorldMap)
																						UIManager.GetWorldMap().SetLightMap();
                                                                                    // The activity screen is created or reused only
                                                                                    // after the inner load finishes. When the activity
                                                                                    // was opened from the map, the map's lightmap has
                                                                                    // already been set by this point.
                                                                                    UI_Activity activity = GetActivity();
                                                                                    activity.InitData(ActivityMode.Activity);
                                                                                    long curTime = PlayerData.SystemTime;
                                                                                    int curHour = GlobalTools.GetDayHour(curTime);
                                                                                    List<string> resName1 = UI_ChooseDifficulty.GetResName();
                                                                                    // Difficulty selection is loaded after the activity
                                                                                    // screen exists, so it is created later and gets a
                                                                                    // higher depth.
                                                                                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resName1
                                                                                                                                                    , delegate
                                                                                                                                                    {
                                                                                        // The difficulty screen is filled using the static
                                                                                        // UI_Activity.s_ActiveIndex.
                                                                                        UI_ChooseDifficulty chooseDifficulty = GetChooseDifficulty();
                                                                                        chooseDifficulty.InitData(UI_Activity.s_ActiveIndex);
                                                                                    }, null));
                                                                                }, null));
                             }	
                             else if (lastUI.Equals("UI_KingdomMission"))
                             {
                                 List<string> resNames = new List<string>();
								 // Same sequence as the UI_Activity branch, except the screen is
								 // the kingdom mission variant, which shares the activity prefab.
								 if(UI_Activity.s_IsFromWorldMap)
								{
	                                 resNames.AddRange(UI_WorldMap.GetResName());
								}
                                 resNames.AddRange(UI_Activity.GetResName());
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNames,
                                                                                 	delegate
                                                                                	{
                                     	                                          if(UI_Activity.s_IsFromWorldMap)
																				  	UIManager.GetWorldMap().SetLightMap();
									
                                                                                    // The kingdom mission component has its own registry
                                                                                    // entry, so it can exist alongside a UI_Activity
                                                                                    // instance built on the same prefab. InitData
                                                                                    // receives the KingdomMission mode.
                                                                                    UI_KingdomMission kingdomMission = UIManager.GetKingdomMission();
                                                                                    kingdomMission.InitData(ActivityMode.KingdomMission);
                                                                                    
																						long curTime = PlayerData.SystemTime;
                                                                                        int curHour = GlobalTools.GetDayHour(curTime);
                                                                                        List<string> resName1 = UI_ChooseDifficulty.GetResName();
                                                                                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resName1
                                                                                                                                                        , delegate
                                                                                                                                                        {
                                                                                            UI_ChooseDifficulty chooseDifficulty = UIManager.GetChooseDifficulty();
                                                                                            chooseDifficulty.InitData(UI_Activity.s_ActiveIndex);
                                                                                        }, null));
                                                                                        }, null));
                             }		
                             else if (lastUI.Equals("UI_BattleChoose_New"))
                             {
                                 // Fetching the screen is the whole restore: it is created, or
                                 // reactivated and raised, and its data is not reset.
                                 UIManager.GetBattleChooseUINew();
                             }
                             else if (lastUI.Equals("UI_BattleChooseLv3"))
                             {
                                 // The level-3 screen is restored through
                                 // UI_BattleChoose_New.ChooseBattle, not by calling
                                 // GetBattleChooseUILv3 here.
                                 UI_BattleChoose_New.ChooseBattle();
                             }
                             else if (lastUI.Equals("UI_FoodLv3"))
                             {
                                 // Only tab index 2 needs the backpack list and food data rebuilt.
                                 // Other tabs are left as restored.
                                 if (UI_FoodLv3.m_uiIndex == 2)
                                 {
                                     // The backpack list is reset first, then the food data is
                                     // rebuilt from the stored UI_FoodLv3.m_ItemId.
                                     UIManager.GetBackpackList().ResetUI();
                                     UIManager.GetFoodLv3().InitBackpackData(UI_FoodLv3.m_ItemId);
                                 }
                             }
                             else if (lastUI.Equals("UI_BackpackList"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(false);
                                 // The backpack screen comes from the outer load, and ResetUI runs
                                 // on the instance CreateGetUI returns.
                                 GetBackpackList().ResetUI();
                             }
                             else if (lastUI.Equals("UI_Equipment"))
                             {
                                 // The equipment screen is rebuilt with InitUI(false), the same
                                 // call the forge and power-up paths use for it.
                                 GetEquipment().InitUI(false);
                             }
                             else if (lastUI.Equals("UI_Pubs_New"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(false);
                                 // UI_Pubs_New.EnterBar does the restoring itself; nothing is
                                 // created directly in this branch.
                                 UI_Pubs_New.EnterBar();
                             }
                             else if (lastUI.Equals("UI_DailyReward"))
                             {
                                 // ShowMainUI runs its callback synchronously at its end. The
                                 // daily reward screen is therefore reset after the main screen is
                                 // shown and its tips are closed, and if it is created here it
                                 // sits above the main screen.
                                 ShowMainUI(true, delegate
                                 {
                                     GetDailyReward().ReSetData();
                                 });
                             }
                             else if (lastUI.Equals("UI_FoodLv4"))
                             {
                                 // The hero, food and rare-up resources are loaded together so all
                                 // three screens can be rebuilt in a single callback. The ComboUI
                                 // case does nothing.
                                 if (UI_FoodLv4.m_UIType == ComposeUIType.FoodUI)
                                 {
                                     List<string> resNamesHero = UI_Hero.GetResName();
                                     resNamesHero.AddRange(UI_FoodLv3.GetResName());
                                     resNamesHero.AddRange(UI_HeroRareUp.GetResName());
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNamesHero,
                                                                                      delegate
                                                                                      {
                                         UI_Hero heroUI = UIManager.GetHero();
                                         // The hero screen is rebuilt from UI_Hero.HeroID,
                                         // FoodConfigInfo.foodHeroIds and UI_Hero.m_BtnInd, all of
                                         // them static fields.
                                         UIManager.GetHero().InitData3(UI_Hero.HeroID, FoodConfigInfo.foodHeroIds, UI_Hero.m_BtnInd);
                                         UI_FoodLv4 ui = UIManager.GetFoodLv4();
                                         // The food screen is then filled from the FoodConfigInfo
                                         // static fields. It is created after the hero screen, so
                                         // it takes a higher counter depth before it is moved to
                                         // the curtain layer.
                                         ui.initData(FoodConfigInfo.foodFoodData, FoodConfigInfo.foodHeroId, FoodConfigInfo.foodPosition);

                                         // Moves the food screen onto the curtain layer after the
                                         // hero screen is rebuilt, so it stays on top.
                                         UICommon.SetUILayerCurtain(ui.gameObject);
                                     }, null));
                                 }
                                 else if (UI_FoodLv4.m_UIType == ComposeUIType.ComboUI)
                                 {
                                 }

                             }
                             else if (lastUI.Equals("UI_HeroList"))
                             {
                                 // Fetching the hero list creates or reactivates it; its data is
                                 // not reset.
                                 GetHeroList();
                             }
                             else if (lastUI.Equals("UI_HeroFormation"))
                             {
                                 UI_Formation_HeroList Formation = GetFormationHeroList();
                                 // The mode and the scroll view depth are applied inside
                                 // ShowFormation's callback, after ShowFormation has done its own
                                 // work.
                                 Formation.ShowFormation(delegate { Formation.SetFormation(Formation_HeroList_OpenType.HeroList); Formation.SetScrollViewDepth(); });
                             }
                             else if (lastUI.Equals("UI_Mission"))
                             {
                                 // s_IsFromHeroList picks the path. When it is clear, the main
                                 // screen is shown and the mission screen is rebuilt inside its
                                 // callback. When it is set, only the mission screen is rebuilt.
                                 if (!UI_Mission.s_IsFromHeroList)
                                 {
                                     ShowMainUI(true, delegate
                                     {
                                         GetMission().InitUI(false);
                                     });
                                 }
                                 else
                                 {
                                     GetMission().InitUI(false);
                                 }
                             }
                             else if (lastUI.Equals("UI_EchoChromeMain"))
                             {
                                 // Coming back from the combo-skill screen reopens the formation
                                 // hero list. The back entry is pushed again so a second back
                                 // returns here, and the from-type is switched so the skip screen
                                 // knows where it came from.
                                 if (UI_SkipComboSkill.s_FromType == FromType.Back)
                                 {
                                     // The flag is reset before loading so a later back does not
                                     // take this path again by mistake.
                                     UI_SkipComboSkill.s_FromType = FromType.Null;

                                     // Only the formation list resources are loaded on this path;
                                     // the echo main screen is not rebuilt here.
                                     List<string> resNamesHero = UI_Formation_HeroList.GetResName();
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNamesHero,
                                                                                              delegate
                                                                                              {
                                         // The push happens inside the load callback, after the
                                         // Pop that led here, so the echo entry is back on the
                                         // stack by the time the formation list appears.
                                         AddLastUI<UI_EchoChromeMain>();

                                         UI_SkipComboSkill.s_FromType = FromType.EchoChrome;

                                         UI_Formation_HeroList m_Formation = GetFormationHeroList();

                                         m_Formation.ShowFormation(delegate
                                         {
                                             m_Formation.SetFormation(Formation_HeroList_OpenType.HeroList);

                                             m_Formation.SetScrollViewDepth();
                                         });

                                     }, null));
                                 }
                                 else
                                 {
                                     // Hero data is refreshed before choosing which tower layer to
                                     // show.
                                     BattleTower_Manager.RefreshHeros();

                                     {
                                         // The inner braces only scope resNamesHero. The load
                                         // starts right after RefreshHeros returns.
                                         List<string> resNamesHero = UI_EchoChromeMain.GetResName();
                                         UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNamesHero,
                                                                                                  delegate
                                                                                                  {
                                             UI_EchoChromeMain echoChromeMain = UIManager.GetEchoChromeMain();
                                             // Below the max layer, the next layer is opened. At
                                             // the max layer with 3 or more stars, the next layer
                                             // is opened with the new-layer flag, unless the layer
                                             // has reached 300000 + GameConfig.maxTowerLv, in
                                             // which case the current layer is shown with the
                                             // final flag. At the max layer with fewer than 3
                                             // stars, the current layer is shown again.
                                             if (PlayerData.CurTowerLayer < PlayerData.MaxTowerLayer)
                                             {
                                                 // Example: current layer 12 with max layer 15 opens
                                                 // layer 13 without the new-layer flag.
                                                 echoChromeMain.Init(PlayerData.CurTowerLayer + 1, false);
                                             }
                                             else if (PlayerData.CurTowerLayer == PlayerData.MaxTowerLayer
                                                 && PlayerData.MaxTowerStar >= 3)
                                             {
                                                 // Example with maxTowerLv 50, at the max layer with
                                                 // 3 stars: a current layer of 300049 opens 300050
                                                 // with the new-layer flag, while 300050 stays on
                                                 // 300050 with the final flag.
                                                 if (PlayerData.CurTowerLayer >= 300000 + GameConfig.maxTowerLv)
                                                 {
                                                     echoChromeMain.Init(PlayerData.CurTowerLayer, false, true);
                                                 }
                                                 else
                                                     echoChromeMain.Init(PlayerData.CurTowerLayer + 1, true);
                                             }
                                             else if (PlayerData.CurTowerLayer == PlayerData.MaxTowerLayer
                                                 && PlayerData.MaxTowerStar < 3)
                                             {
                                                 // When the current layer is above the max layer,
                                                 // none of the three cases matches and Init is not
                                                 // called.
                                                 echoChromeMain.Init(PlayerData.CurTowerLayer, false);
                                             }
                                         }, null));
                                     }

                                     Debug.Log("Back UI_EchoChromeMain");
                                 }
                             }
                             else if (lastUI.Equals("UI_Arena"))
                             {
                                 // Zero fade frames, so the loading screen closes without a fade
                                 // once the hero models are ready.
                                 GetLoading().FadeFrameMax = 0;


                                 // GetLoading above creates or reuses the loading screen, so
                                 // WaitDestroyLoading later finds it through FindUI and tears it
                                 // down.
                                 Town_Manager.SceneCtrl.ShowAll(false);
                                 // The arena item object is switched on before the hero models are
                                 // added.
                                 UI_ArenaItem.GetArenaItem().SetActive(true);
                                 UI_Arena.AddHeroModle(delegate
                                 {
                                     // The loading screen is taken down only after the arena hero
                                     // models have been added.
                                     GetCoroutineHost().StartCoroutine(UIManager.WaitDestroyLoading());
                                 });
                             }
                             else if (lastUI.Equals("UI_ArenaReport"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(false);
                                 // With a null callback nothing runs once the models are added, so
                                 // no loading screen is torn down on this path.
                                 UI_Arena.AddHeroModle(null);
                             }
                             else if (lastUI.Equals("UI_ComboSkillSet"))
                             {
                                 UI_SkipComboSkill.s_FromType = FromType.SkillComboSet;
                                 // s_FromType is set before the combo skill set screen is fetched,
                                 // so that screen sees SkillComboSet when it starts.
                                 GetComboSkillSet();
                             }
                             else if (lastUI.Equals("UI_SevenDay"))
                             {
                                 // SetData refreshes the seven-day screen on the instance
                                 // CreateGetUI returns.
                                 GetSevenDay().SetData();
                             }
                             else if (lastUI.Equals("UI_Events"))
                             {
                                 ShowMainUI(true, delegate
                                 {
                                     // As with daily reward, the events screen is reset inside
                                     // ShowMainUI's synchronous callback, after the main screen is
                                     // up.
                                     GetEvents().ResetData();
                                 });
                             }
                             else if (lastUI.Equals("UI_Hero"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(false);
                                 // The hero screen is rebuilt from the same static hero id, id
                                 // list and tab index as in the food and forge paths.
                                 GetHero().InitData3(UI_Hero.HeroID, FoodConfigInfo.foodHeroIds, UI_Hero.m_BtnInd);

                                 if (BattleBackConfigInfo.backUIName.Equals("UI_HeroGetPath"))
                                 {
                                     // The hero path screen is created after the hero screen, so
                                     // SetDepth gives it a higher depth and it opens on top.
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(),
                                         delegate
                                         {
                                             var hero_GetPath = UIManager.GetHeroGetPath();
                                             hero_GetPath.ResetData(BattleBackConfigInfo.HeroID);
                                         }, null));
                                     
                                 }
                             }
                             else if (lastUI.Equals("UI_Pet"))
                             {
                                 // Pet data is saved before the optional hero-path screen is
                                 // opened on top.
                                 GetPet().SaveData();
                                 // backUIName is null-checked here before comparison. Some other
                                 // branches compare it directly.
                                 if (BattleBackConfigInfo.backUIName != null && BattleBackConfigInfo.backUIName.Equals("UI_HeroGetPath"))
                                 {

                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(),
                                         delegate
                                         {
                                             var hero_GetPath = UIManager.GetHeroGetPath();
                                             hero_GetPath.ResetData(BattleBackConfigInfo.HeroID);
                                         }, null));

                                 }
                             }
                             else if (lastUI.Equals("UI_PetDetail"))
                             {
                                 // InitUI receives the pet id and the tab index held in
                                 // UI_PetDetail's static fields.
                                 GetPetDetail().InitUI(UI_PetDetail.m_PetId, UI_PetDetail.m_BtnIndex);
                                 // IsHeroPath decides here. The hero and pet branches compare
                                 // BattleBackConfigInfo.backUIName instead.
                                 if (UI_PetDetail.IsHeroPath)
                                 {

                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(),
                                         delegate
                                         {
                                             var hero_GetPath = UIManager.GetHeroGetPath();
                                             hero_GetPath.ResetData(BattleBackConfigInfo.HeroID);
                                         }, null));
                                 }
                             }
                             else if (lastUI.Equals("UI_BoxShop"))
                             {
                                 GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BoxShop.GetResName(),
                                                                 delegate
                                                                 {
                                     // Creating the box shop is all this callback does; no data is
                                     // passed to the screen.
                                     UI_BoxShop ui = GetBoxShop();
                                 }, null));
                             }
                             else if (lastUI.Equals("UI_HeroPreview"))
                             {
                                 UI_HeroPreview ui = GetHeroPreview();
                                 // ResetDate runs before the preview is re-layered below.
                                 ui.ResetDate();
                                 // Re-layering and adding 1 places the preview above anything
                                 // created at the same counter value. The hero-path screen loaded
                                 // afterwards gets a later counter value and sits above it.
                                 SetDepth(ui.gameObject);
                                 ui.gameObject.GetComponent<UIPanel>().depth += 1;
                                 GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(),
                                     delegate
                                     {
                                         var hero_GetPath = UIManager.GetHeroGetPath();
                                         hero_GetPath.ResetData(BattleBackConfigInfo.HeroID);
                                     }, null));
                                 Town_Manager.SceneCtrl.ShowAll(false);
                             }
                             else if (lastUI.Equals("UI_ComboRareUp"))
                             {
                                 if (BattleBackConfigInfo.backUIName.Equals("UI_HeroGetPath"))
                                 {
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(),
                                         delegate
                                         {
                                             var hero_GetPath = UIManager.GetHeroGetPath();
                                             hero_GetPath.ResetData(BattleBackConfigInfo.HeroID);
                                         }, null));
                                 }
                                 Town_Manager.SceneCtrl.ShowAll(false);
                             }
                             else if (lastUI.Equals("UI_EquipForge"))
                             {
                                 // A positive HeroID means the forge was entered from a hero, so
                                 // the hero screen is rebuilt. Otherwise the equipment list is
                                 // rebuilt.
                                 if (UI_Hero.HeroID > 0)
                                 {
                                     // The three resource lists are merged, so one load covers the
                                     // hero, power-up and hero path screens created in the
                                     // callback.
                                     List<string> resNamesHero = UI_Hero.GetResName();
                                     resNamesHero.AddRange(UI_EquipPowerUp.GetResName());
                                     resNamesHero.AddRange(UI_HeroGetPath.GetResName());
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNamesHero,
                                                                                 delegate
                                                                                 {
                                         UIManager.GetHero().InitData3(UI_Hero.HeroID, FoodConfigInfo.foodHeroIds, UI_Hero.m_BtnInd);
                                         // Moves the depth counter 100 ahead so the power-up and
                                         // path screens created next sit well above the hero
                                         // screen and its child panels.
                                         StaticData.s_UIManagerDepth += 100;
                                         UIManager.GetEquipPowerUP().initData(UI_EquipPowerUp.m_EquipIndex);
                                         // The path screen is created last, after the power-up
                                         // screen, so it takes the highest counter value of the
                                         // three.
                                         UIManager.GetHeroGetPath().ResetData(BattleBackConfigInfo.HeroID);
                                     }, null));
                                 }
                                 else
                                 {
                                     // With no hero selected, the equipment screen takes the place
                                     // of the hero screen. Loading and depth handling are the same
                                     // as in the branch above.
                                     List<string> resNamesHero = UI_Equipment.GetResName();
                                     resNamesHero.AddRange(UI_EquipPowerUp.GetResName());
                                     resNamesHero.AddRange(UI_HeroGetPath.GetResName());
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNamesHero,
                                                                                 delegate
                                                                                 {
                                         UIManager.GetEquipment().InitUI(false);
                                         StaticData.s_UIManagerDepth += 100;
                                         UIManager.GetEquipPowerUP().initData(UI_EquipPowerUp.m_EquipIndex);
                                         UIManager.GetHeroGetPath().ResetData(BattleBackConfigInfo.HeroID);
                                     }, null));
                                 }
                                 Town_Manager.SceneCtrl.ShowAll(false);
                             }
                             else if (lastUI.Equals("UI_CoatOfArm"))
                             {
                                 // Fetching the coat of arms screen is enough; it is created or
                                 // reactivated.
                                 GetCoatOfArm();
                             }
                             else if (lastUI.Equals("UI_HeroBadgeInfo"))
                             {
                                 // ResetData runs on the created or reused badge info screen.
                                 GetHeroBadgeInfo().ResetData();
                             }
                             else if (lastUI.Equals("UI_BadgeHeros"))
                             {
                                 GetBadgeHeros();
                             }
                             else if (lastUI.Equals("UI_HeroSkill"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Hero.GetResName(),
                                                                                 delegate
                                                                                 {
                                     // Rebuilds the hero screen for the hero at index 1 with tab
                                     // 2.
                                     UIManager.GetHero().InitData3(HeroWrapper.GetHeroByIndex(1).id, HeroWrapper.GetHeroIds(), 2);
                                 }, null));
                             }
                             else if (lastUI.Equals("UI_HeroRareUp"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Hero.GetResName(),
                                                                                 delegate
                                                                                 {
                                     // InitData takes no tab index, unlike the InitData3 calls in
                                     // the nearby branches.
                                     UIManager.GetHero().InitData(HeroWrapper.GetHeroByIndex(1).id, HeroWrapper.GetHeroIds());
                                 }, null));
                             }
                             else if (lastUI.Equals("UI_BadgeLock"))
                             {
                                 // Falls back to the hero at index 1 when no hero is currently
                                 // selected.
                                 int HeroID = UI_Hero.HeroID > 0 ? UI_Hero.HeroID : HeroWrapper.GetHeroByIndex(1).id;
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Hero.GetResName(),
                                                                                 delegate
                                                                                 {

                                     // The lambda captures HeroID as it was chosen before the
                                     // load, so that id is used with tab 3 when the callback runs.
                                     UIManager.GetHero().InitData3(HeroID, HeroWrapper.GetHeroIds(), 3);
                                 }, null));
                             }
                             else if (lastUI.Equals("UI_BadgeSet"))
                             {
                                 // ResetData runs on the created or reused badge set screen.
                                 GetBadgeSet().ResetData();
                             }
                             else if (lastUI.Equals("UI_Friend"))
                             {
                                 UI_Friend friend = GetFriend();
                                 // The friend list data is refilled with InitFriendListData2.
                                 friend.InitFriendListData2();
                             }
                             else if (lastUI.Equals("UI_UnionMain"))
                             {
                                 // OpenGuildUI receives a callback, and the caller is destroyed
                                 // from inside it when immediate destruction was not requested.
                                 UI_MainUI.OpenGuildUI(delegate
                                 {
                                     // This destination destroys the caller only when
                                     // isDestroyImmediatly is false. The general case after the
                                     // chain handles true, so the caller is destroyed exactly
                                     // once.
                                     if (behaviour != null && !isDestroyImmediatly)
                                     {
                                         Debug.Log("behaviour.GetType(): " + behaviour.GetType().ToString());
                                         DestroyUI(behaviour.GetType().ToString());
                                     }
                                 });
                             }
                             else if (lastUI.Equals("UI_MyPlayerInfo"))
                             {
                                 UI_MyPlayerInfo ui = GetMyPlayerInfo();
                                 ui.SetIsMoveCam(false);
                                 // The player info screen is pointed at the player's own id with
                                 // camera movement turned off.
                                 ui.SetPlayerID(PlayerData.PID);
                             }
                             else if (lastUI.Equals("UI_ComboSkill"))
                             {
                                 GetComboSkill().InitData(false);
                             }
                             else if (lastUI.Equals("UI_ReadMail"))
                             {
                                 // Reopening a read mail rebuilds whichever screen the mailbox was
                                 // opened from. The mailbox is reopened on tab 1 and the mail view
                                 // is refilled from the saved mail info.
                                 if (UI_MailBox.m_GoMailBoxUIType == GoMailBoxUIType.MainUI)
                                 {
                                     // Two separate loads start inside ShowMainUI's callback, and
                                     // each creates its own screen in its own callback: the
                                     // mailbox on tab 1, and the read view from the saved mail.
                                     UIManager.ShowMainUI(true, delegate
                                     {
                                         UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_MailBox.GetResName(),
                                                                                         delegate
                                         {
                                             GetMailBox().InitUI(UI_MailBox.m_GoMailBoxUIType, 1);

                                         }, null));

                                         UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ReadMail.GetResName(),
                                                                                         delegate
                                         {
                                             // The read view is filled from the PELVATIA_Info of
                                             // the saved UI_ReadMail.m_MailInfo.
                                             GetReadMail().initData(UI_ReadMail.m_MailInfo.PELVATIA_Info);
                                         }, null));
                                     });
                                 }
                                 else if (UI_MailBox.m_GoMailBoxUIType == GoMailBoxUIType.PlayerInfoUI)
                                 {

                                     UI_MyPlayerInfo ui = GetMyPlayerInfo();
                                     ui.SetIsMoveCam(false);
                                     // The same player info setup as in the UI_MyPlayerInfo branch
                                     // is repeated before the camera callback is registered.
                                     ui.SetPlayerID(PlayerData.PID);
                                     // In the player-info case, the mailbox is opened only after
                                     // the camera move callback, so it is not covered by the
                                     // player-info transition.
                                     ui.SetMoveCamera1Callback(delegate
                                     {
                                         GetMailBox().InitUI(UI_MailBox.m_GoMailBoxUIType, 1);
                                         // Neither screen is loaded in this callback, so the
                                         // mailbox and read mail prefabs must already be in the
                                         // asset dictionary when it runs.
                                         GetReadMail().initData(UI_ReadMail.m_MailInfo.PELVATIA_Info);

                                     });


                                 }
                                 else if (UI_MailBox.m_GoMailBoxUIType == GoMailBoxUIType.PlunderUI)
                                 {
                                     UI_RobGold ui = GetRobGold();
                                     ui.Init(delegate
                                     {
                                         // OpenRobMail is called from inside the callback passed
                                         // to Init.
                                         ui.OpenRobMail();
                                     });
                                 }
                             }
                             else if (lastUI.Equals("UI_Formation_ArenaAttack"))
                             {
                                 UI_Formation_ArenaAttack formation_ArenaAttack = GetFormationArenaAttack();
                                 // The enemy lineup, leader and pets come from the saved opponent
                                 // in UI_ArenaInfo.s_NowArenaPlayerInfo.
                                 formation_ArenaAttack.SetEnemyAllFormation(UI_ArenaInfo.s_NowArenaPlayerInfo.targetinfo.lineup, UI_ArenaInfo.s_NowArenaPlayerInfo.targetinfo.Leader, UI_ArenaInfo.s_NowArenaPlayerInfo.targetinfo.Pets);
                                 // GetArenaInfo creates the arena info screen if it is missing,
                                 // and its m_ChallengeIndex is read here.
                                 formation_ArenaAttack.SetTargetIndex(GetArenaInfo().m_ChallengeIndex);
                                 // The two names shown are the player's nickname and the
                                 // opponent's name.
                                 formation_ArenaAttack.SetVsInfoNum(PlayerData.NickName, UI_ArenaInfo.s_NowArenaPlayerInfo.Name);
                             }
                             else if (lastUI.Equals("UI_Formation_ArenaDef"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Formation_ArenaDef.GetResName(),
                                                                                 delegate
                                                                                 {
                                     UI_Formation_ArenaDef m_Formation = GetFormationArenaDef();
                                     // The formation and the scroll view depth are set inside
                                     // ShowFormation's callback.
                                     m_Formation.ShowFormation(delegate
                                     {
                                         m_Formation.SetFormation();
                                         m_Formation.SetScrollViewDepth();
                                     });
                                 }, null));

                             }
                             else if (lastUI.Equals("UI_RobGold"))
                             {
                                 // Zero fade frames for the loading screen, as in the arena
                                 // branch.
                                 GetLoading().FadeFrameMax = 0;

                                 UI_RobGold ui = GetRobGold();
                                 Debug.Log("OpenRobGold");
                                 // Init receives a callback, and the state switch below runs
                                 // inside it.
                                 ui.Init(delegate
                                 {
                                     // Only state 2 (castle defence) needs an extra step after
                                     // Init. It reopens the castle defence view with the RobDef
                                     // from-type.
                                     switch (UI_RobGold.s_RobState)
                                     {
                                         //攻击城堡
                                         case 0:
                                             // States 0 and 1 need nothing beyond Init.
                                             break;
                                         //抢夺夺宝
                                         case 1:
                                             break;
                                         //城堡防守
                                         case 2:
                                             UI_SkipComboSkill.s_FromType = FromType.RobDef;
                                             // s_FromType is set first, so CastleBtnClick runs
                                             // with RobDef already in place. It is called with a
                                             // null argument.
                                             ui.CastleBtnClick(null);
                                             break;
                                     }
                                 });
                             }
                             else if (lastUI.Equals("UI_Formation_DefenseRobGold"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Formation_DefenseRobGold.GetResName(),
                                                                                 delegate
                                                                                 {
									UI_SkipComboSkill.s_FromType = FromType.RobDef;
                                     // Only the from-type is set and the screen fetched; no data
                                     // is pushed into it here.
                                     UI_Formation_DefenseRobGold mb = GetFormation_DefenseRobGold();
                                 }, null));
                             }
                             else if (lastUI.Equals("UI_RobGoldFormationAttack"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Formation_AttackRobGold.GetResName(),
                                                                                 delegate
                                                                                 {
                                     UI_RobGoldFormationAttack rebuildRaid = UIManager.GetRobGoldFormationAttack();
									// Hero data is set up on the attack screen before the attack
									// mode is set to 0 and the formation screen is fetched.
									rebuildRaid.InitHeroData();
									UI_SkipComboSkill.s_FromType = FromType.RobAtt;
									UI_Formation_AttackRobGold.s_AttackMode = 0;
                                     UI_Formation_AttackRobGold battleFormation = UIManager.GetFormation_AttackRobGold();
                                     Dictionary<int, int> battleTag = GlobalTools.ConvDicToDic<int>(UI_RobGold.s_nowTarget.targetinfo.Tags);

                                     // The enemy lineup, leader and pets come from the current
                                     // target's info, and null is passed as the fourth argument.
                                     battleFormation.SetEnemyAllFormation(UI_RobGold.s_nowTarget.targetinfo.lineup, UI_RobGold.s_nowTarget.targetinfo.Leader, UI_RobGold.s_nowTarget.targetinfo.Pets, null);
                                     // s_CurTarget is both the target index passed here and the
                                     // index into s_RobGoldInfo.Targets on the next line.
                                     battleFormation.SetTargetIndex(UI_RobGold.s_CurTarget);
                                     // Display data comes from the currently selected target
                                     // entry, and only the first award of that entry is shown.
                                     battleFormation.SetVsInfoNum(PlayerData.NickName, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Name, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade, UI_RobGold.s_RobGoldInfo.Exploit, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Exploit, UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Award[0]);
                                     // The filled formation screen is handed to the attack screen
                                     // as the last step.
                                     rebuildRaid.SetUIFormation(battleFormation);
                                 }, null));
                             }

                             else if (lastUI.Equals("UI_Formation_AttackWorldBoss"))
                             {
                                 // The town scene was hidden before this branch ran and is shown
                                 // again here.
                                 Town_Manager.SceneCtrl.ShowAll(true);
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Formation_AttackWorldBoss.GetResName(),
                                     delegate
                                     {
                                         UI_Formation_AttackWorldBoss m_Formation = GetFormation_AttackWorldBoss();

                                         m_Formation.ShowFormation(delegate
                                         {
                                             m_Formation.SetFormation();
                                             m_Formation.SetScrollViewDepth();
                                         });
                                     }, null));
                             }

                             else if (lastUI.Equals("UI_Formation_AttackRobGold"))
                             {
                                 // Mode 1 is the simulated attack against the player's own defence
                                 // teams. Each of those teams is converted into a 6-slot lineup.
                                 UI_Formation_AttackRobGold.s_AttackMode = 1;
                                 UI_Formation_AttackRobGold formation_AttackRobGold = UIManager.GetFormation_AttackRobGold();
                                 // The outer length follows the number of stored defence teams. An
                                 // empty list gives an empty array and no lineup.
                                 NTM_LineUp[][] nTM_LineUp = new NTM_LineUp[PlayerData.RobGoldDefenseTeam.Count][];//获取防守阵容
                                 for (int i = 0; i < nTM_LineUp.Length; i++)
                                 {
                                     // Each team is read as exactly 6 slots. A team stored with
                                     // fewer entries would throw here.
                                     nTM_LineUp[i] = new NTM_LineUp[6];
                                     for (int j = 0; j < nTM_LineUp[i].Length; j++)
                                     {
                                         // Each stored slot value is turned into lineup info, with
                                         // false as the second argument.
                                         nTM_LineUp[i][j] = HeroWrapper.GetHeroLineupInfo(PlayerData.RobGoldDefenseTeam[i][j], false);
                                     }
                                 }
                                 //获取防守阵容队长heroID
                                 int[] leaderList = new int[PlayerData.RobGoldDefenseTeamLeader.Count];
                                 for (int k = 0; k < leaderList.Length; k++)
                                 {
                                     // Leaders are stored as hero ids, and each is replaced by
                                     // that hero's index.
                                     leaderList[k] = HeroWrapper.GetHeroByID(PlayerData.RobGoldDefenseTeamLeader[k]).index;
                                 }
                                 // Pets come from the player's current pet lineup, and tags from
                                 // UI_HeroCollectMain.HeroTagCollectDic.
                                 formation_AttackRobGold.SetEnemyAllFormation(nTM_LineUp, leaderList, HeroWrapper.GetPetLineup().ToArray(), UI_HeroCollectMain.HeroTagCollectDic);
                                 formation_AttackRobGold.InitSimulateStartAttack();
                                 // Both sides show the player's nickname and the same exploit
                                 // value, with 1 as the last argument.
                                 formation_AttackRobGold.SetSimulateVsInfo(PlayerData.NickName, PlayerData.NickName, UI_RobGold.s_RobGoldInfo.Exploit, UI_RobGold.s_RobGoldInfo.Exploit, 1);
                             }
                             else if (lastUI.Equals("UI_EquipPowerUp"))
                             {
                                 // The back stack is cleared on this path, so backing out of the
                                 // power-up screen after this does not unwind further.
                                 ClearUIStack();
                                 // The power-up, equipment and hero lists are loaded together, so
                                 // each GemOn case can build the screens it needs.
                                 List<string> resNamesHero = UI_EquipPowerUp.GetResName();
                                 resNamesHero.AddRange(UI_Equipment.GetResName());
                                 resNamesHero.AddRange(UI_Hero.GetResName());
								 // The town scene is shown without the player character only when
								 // the equipment screen still exists.
								 if(UIExist<UI_Equipment>())
								 {
								 	Town_Manager.SceneCtrl.ShowAll(true);
								 	Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
								 }
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resNamesHero,
                                                                                 delegate
                                                                                 {
                                     // GemOn records which action led into the power-up screen. It
                                     // is reset to empty once the branch has run, so the next back
                                     // falls through to the default path.
                                     if (UI_EquipPowerUp.GemOn == "GemOn")
                                     {
                                         // The equipment screen is built before the power-up
                                         // screen, so the power-up screen takes the higher counter
                                         // depth.
                                         UIManager.GetEquipment().InitUI(false);
                                         UIManager.GetEquipPowerUP().initData(UI_EquipPowerUp.m_EquipIndex);

                                     }
                                     else if (UI_EquipPowerUp.GemOn == "GemOn2")
                                     {// 这个是用在打孔之后 再镶嵌一次的
                                         UIManager.GetEquipPowerUP().initData(UI_EquipPowerUp.m_EquipIndex);
                                     }
                                     else if (UI_EquipPowerUp.GemOn == "GemLevelUp")
                                     {
                                         if (UI_Hero.HeroID > 0)
                                         {
                                             NTM_Equipment wpData = EquipWrapper.GetPlayerEquipByIndex(UI_EquipPowerUp.m_EquipIndex);
                                             // UI_EquipGem.m_GemID takes the slot of the equipment
                                             // at m_EquipIndex before any screen is rebuilt.
                                             UI_EquipGem.m_GemID = wpData.Slot;
                                             UIManager.GetHero().InitData3(UI_Hero.HeroID, FoodConfigInfo.foodHeroIds, UI_Hero.m_BtnInd);
                                             // Depth counter jumps ahead by 100, then the power-up
                                             // panel gets a fresh depth plus 9, so it sits above
                                             // the hero screen and any child panels between them.
                                             StaticData.s_UIManagerDepth += 100;
                                             UI_EquipPowerUp ui = UIManager.GetEquipPowerUP();
                                             ui.initData(UI_EquipPowerUp.m_EquipIndex);
                                             //后一个界面要盖住前一个界面
                                             SetDepth(ui.gameObject);
                                             // Example: the counter at 30 jumps to 130. A newly
                                             // created power-up screen takes 130, SetDepth then
                                             // assigns it 131, and the +9 makes 140, leaving the
                                             // counter at 132.
                                             ui.gameObject.GetComponent<UIPanel>().depth += 9;
                                         }
                                         else
                                         {
                                             NTM_Equipment wpData = EquipWrapper.GetPlayerEquipByIndex(UI_EquipPowerUp.m_EquipIndex);
                                             // Same slot lookup as in the hero case, followed by
                                             // the equipment screen instead of the hero screen.
                                             UI_EquipGem.m_GemID = wpData.Slot;
                                             UI_Equipment ui = GetEquipment();
                                             ui.InitUI(false);
                                             UI_EquipPowerUp ui2 = UIManager.GetEquipPowerUP();
                                             ui2.initData(UI_EquipPowerUp.m_EquipIndex);
                                             //后一个界面要盖住前一个界面
                                             SetDepth(ui2.gameObject);
                                             // Same re-layering as in the hero case, but without
                                             // the 100 jump in the counter.
                                             ui2.gameObject.GetComponent<UIPanel>().depth += 9;
                                         }
                                     }
                                     else if (UI_EquipPowerUp.GemOn == "Recast")
                                     {
                                         List<int> userEquipIds = new List<int>();
                                         for (int i = 0; i < EquipWrapper.PlayerEquipCount; ++i)
                                         {
                                             // Collects the index of each of the first
                                             // PlayerEquipCount entries of PlayerData.Equips.
                                             userEquipIds.Add(PlayerData.Equips[i].index);
                                         }
                                         // A non-positive equip index falls back to the player's
                                         // first equipment. userEquipIds is only read in that
                                         // case.
                                         if (UI_EquipPowerUp.m_EquipIndex > 0)
                                         {
                                             UIManager.GetEquipPowerUP().initData(UI_EquipPowerUp.m_EquipIndex);
                                         }
                                         else
                                         {
                                             // userEquipIds[0] needs at least one equipment. With
                                             // none, the empty list cannot be indexed and an
                                             // exception is thrown.
                                             UIManager.GetEquipPowerUP().initData(userEquipIds[0]);
                                         }
                                     }
                                     else
                                     {
                                         // The default path rebuilds the equipment screen, then
                                         // picks the power-up index the same way the Recast case
                                         // does.
                                         UIManager.GetEquipment().InitUI(false);
                                         List<int> userEquipIds = new List<int>();
                                         for (int i = 0; i < EquipWrapper.PlayerEquipCount; ++i)
                                         {
                                             userEquipIds.Add(PlayerData.Equips[i].index);
                                         }
                                         if (UI_EquipPowerUp.m_EquipIndex > 0)
                                         {
                                             UIManager.GetEquipPowerUP().initData(UI_EquipPowerUp.m_EquipIndex);
                                         }
                                         else
                                         {
                                             UIManager.GetEquipPowerUP().initData(userEquipIds[0]);
                                         }
                                     }

                                     UI_EquipPowerUp.GemOn = string.Empty;

									 // With isDestroyImmediatly false, the caller is destroyed
									 // here, after the power-up screen is rebuilt. With true, the
									 // step at the end of the outer callback handles it instead.
									 if (behaviour != null && !isDestroyImmediatly)
                                     {
                                         Debug.Log("behaviour.GetType(): " + behaviour.GetType().ToString());
                                         DestroyUI(behaviour.GetType().ToString());
                                     }
                                 }, null));
                                 // This runs right after the load is started, so the scene shown
                                 // above when the equipment screen exists is hidden again here.
                                 Town_Manager.SceneCtrl.ShowAll(false);
                             }
                             else if (lastUI.Equals("UI_Shop"))
                             {
                                 // The shop is opened on the Gnome shop type with no callback.
                                 UI_Shop.GetShopUI(ShopTypeInfo.Gnome, null);
                             }
                             else if (lastUI.Equals("UI_Entrust"))
                             {
                                 // The entrust screen is rebuilt with InitUI(false).
                                 GetEntrust().InitUI(false);
                             }
                             else if (lastUI.Equals("UI_WorldBoss"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(true);
                                 // The town scene is shown before the world boss screen is
                                 // entered.
                                 GetWorldBoss().EnterWorldBoss();
                             }
							else if(lastUI.Equals("UI_WorldMap"))
							{
								// The world map only has its lightmap reapplied; the map itself is
								// created or reused by GetWorldMap.
								GetWorldMap().SetLightMap();
							}
                             else if (lastUI.Equals("UI_GuildBattle"))
                             {
                                 // Guild battle returns to whichever screen opened it. Other
                                 // values of s_LastUI do nothing here.
                                 string lastUIName = UI_GuildBattle.s_LastUI;
                                 // Equals is called on lastUIName, so s_LastUI must hold a string
                                 // whenever this branch runs.
                                 if (lastUIName.Equals("UI_UnionHall"))
                                 {
                                     UI_UnionHall.CreateUnionHall();
                                 }
                                 else if (lastUIName.Equals("UI_WorldMap"))
                                 {
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_WorldMap.GetResName(),
                                         delegate
                                         {
                                             UIManager.GetWorldMap().SetLightMap();
                                             // The map's lightmap is applied before the guild
                                             // battle is entered.
                                             UI_GuildBattle.EnterGuildBattle();
                                         }, null));
                                 }
                             
                             }
                             else if (lastUI.Equals("UI_UnionBattleMap"))
                             {
                                 UI_UnionBattleMap unionBattleMap = GetUnionBattleMap();
                                 // ResetData runs on the created or reused battle map screen.
                                 unionBattleMap.ResetData();
                             }
                             else if (lastUI.Equals("UI_VipTimelimitPackage"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_VipTimelimitPackage.GetResName(),
                                                                 delegate
                                                                 {
                                     ShowMainUI(true, delegate
                                     {
                                         // Finds the first VIP entry whose flag (key 102) is not
                                         // set. When every flag is set, index stays 0.
                                         List<tbl_VipConfig> data = GameDataBase.GetData<tbl_VipConfig>();
                                         // Example: flags for entries 0 and 1 set and entry 2
                                         // clear give index 2.
                                         int index = 0;
                                         for (int i = 0; i < data.Count; ++i)
                                         {
                                             if (!PlayerData.GetFlagByKeyAndId(102, i))
                                             {
                                                 index = i;
                                                 break;
                                             }
                                         }
                                         UI_VipTimelimitPackage ui = UIManager.GetVipTimelimitPackage();
                                         // The package screen is created inside ShowMainUI's
                                         // callback, after the main screen, so it takes the higher
                                         // depth.
                                         ui.InitData(index, true);
                                     });

                                 }, null));
                             }
                             else if (lastUI.Equals("UI_RentHeroMain"))
                             {
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_RentHeroMain.GetResName(),
                                                                 delegate
                                                                 {
                                     UI_RentHeroMain ui = GetRentHeroMain();
                                     // The rent list is requested before the main screen is
                                     // destroyed.
                                     ui.GetRentList();
                                     // The main screen is pushed before it is destroyed, so
                                     // backing out of the rent screen returns to the main screen.
                                     AddLastUI<UI_MainUI>();
                                     // DestroyMainUI also hides the town scene before it removes
                                     // the main screen.
                                     DestroyMainUI();
                                 }, null));
                             }
                             else if (lastUI.Equals("UI_RentHeroCheck"))
                             {
                                 // The rent-check screen needs fresh mercenary data from the
                                 // server. Nothing is shown when the request fails or rt is not 0.
                                 HttpCmd cmd = HttpCmd.CmdGethireinfo();
                                 // The request runs as a coroutine on the host. Its callback
                                 // receives the transport result and the raw JSON text.
                                 UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
                                                                             {
                                     // Two checks must both equal success: first the transport
                                     // result, then the rt code inside the parsed body.
                                     if (ret == HttpResult.Success)
                                     {
                                         Debug.Log("GetRentList:" + strJson);
                                         // GameJson.ToObject parses the body into the mercenary
                                         // response type.
                                         PELVATIA_Mercenaries pelvaTia_Mercenaries = GameJson.ToObject<PELVATIA_Mercenaries>(strJson);
                                         if (pelvaTia_Mercenaries.rt == (int)HttpResult.Success)
                                         {
                                             UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_RentHeroCheck.GetResName(),
                                                                                                     delegate
                                             {
                                                 UI_RentHeroCheck ui = GetRentHeroCheck();
                                                 // The shared dictionaries are cleared first.
                                                 // Otherwise the Add calls below would throw on keys
                                                 // left from an earlier visit.
                                                 UI_RentHeroMain.ClearDic();
                                                 // Entries are walked in order, and their positions
                                                 // become the dictionary values. Mercenaries needs at
                                                 // least one entry, because the Init call after the
                                                 // loop reads the last one.
                                                 for (int i = 0; i < pelvaTia_Mercenaries.Mercenaries.Length; ++i)
                                                 {
                                                     UI_RentHeroMain.s_ChangeBtnDic.Add(pelvaTia_Mercenaries.Mercenaries[i], i);
                                                     // The two dictionaries map entry to position and
                                                     // position to entry.
                                                     UI_RentHeroMain.s_ChangeBtnIndexDic.Add(i, pelvaTia_Mercenaries.Mercenaries[i]);
                                                     // Entries with type -1 also go into the hero info
                                                     // list.
                                                     if (pelvaTia_Mercenaries.Mercenaries[i].type == -1)
                                                         UI_RentHeroMain.s_HeroInfolist.Add(pelvaTia_Mercenaries.Mercenaries[i]);
                                                 }
                                                 // The last mercenary in the response is passed to
                                                 // Init, and flag 43 is passed for both counters.
                                                 ui.Init(pelvaTia_Mercenaries.Mercenaries[pelvaTia_Mercenaries.Mercenaries.Length - 1]
                                                             , PlayerData.GetFlagValueEx(43)
                                                             , PlayerData.GetFlagValueEx(43));
                                                 // Pushing the rent main screen before destroying it
                                                 // keeps it reachable with back.
                                                 AddLastUI<UI_RentHeroMain>();
                                                 DestroyMainUI();
                                                 // Both the main screen and the rent main screen are
                                                 // destroyed after the check screen is built.
                                                 DestroyRentHeroMain();
                                             }, null));
                                         }
                                     }
                                 }, MessageType.DEFAULT, 6));
                             }
                             else if (lastUI.Equals("UI_RentHeroChallenge"))
                             {
                                 Town_Manager.SceneCtrl.ShowAll(true);
                                 Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                                 // The mercenary formation opens for the saved legend hero name,
                                 // with the scene on and the character hidden.
                                 UI_Formation_Mercenary.OpenFrame(UI_RentHeroMain.s_lengendHeroName);
                             }
                             else if (lastUI.Equals("UI_BigWheel"))
                             {
                                 // Init runs on the created or reused wheel screen.
                                 GetBigWheel().Init();
                             }
                             else if (lastUI.Equals("UI_ShoppingGuide"))
                             {
                                 UIManager.ShowMainUI(true);
                                 // The main screen is shown first, so the shopping guide, created
                                 // after it, gets the higher depth.
                                 GetShoppingGuide();
                             }
                             else if (lastUI.Equals("UI_NewHero"))
                             {
                                 // The new-hero screen is reopened only when its own check allows
                                 // it. Otherwise nothing is rebuilt.
                                 if (UI_NewHero.IsShowNewHeroUI())
                                 {
                                     UIManager.ShowMainUI(true);
                                     Town_Manager.SceneCtrl.ShowAll(true);
                                     // The main screen and the scene are shown before the new-hero
                                     // screen is initialised on top of them.
                                     GetNewHero().Init();
                                 }
                             }
                             //图鉴界面侠客信息
                             else if (lastUI.Equals("UI_HeroCollectMain"))
                             {
                                 UI_HeroCollectMain main = GetHeroCollectMain();
                                 main.Init();
                                 // The info panel is reopened only when a collection entry was
                                 // selected before leaving.
                                 if (UI_HeroCollectMain.s_ChoosedHeroCollectInfo != null)
                                 {
                                     UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroCollectInfo.GetResName(),
                                         delegate
                                         {
                                             UI_HeroCollectInfo info = GetHeroCollectInfo();
                                             // The info panel is placed 5 above the collection
                                             // main panel so it covers it, regardless of the
                                             // global counter.
                                             info.gameObject.GetComponent<UIPanel>().depth = main.gameObject.GetComponent<UIPanel>().depth + 5;
                                             info.Init(UI_HeroCollectMain.s_ChoosedHeroCollectInfo);
                                         }, null));
                                 }
                             }
                             else if (lastUI.Equals("UI_SoulShop"))
                             {
                                 // InitUI runs on the created or reused soul shop.
                                 GetSoulShop().InitUI();
                             }
                             else if (lastUI.Equals("UI_Expedition"))
                             {
                                 // Restoring the expedition is left to
                                 // UI_Expedition.DoGetExpeditionInfo.
                                 UI_Expedition.DoGetExpeditionInfo();
                             }
                             else if (lastUI.Equals("UI_ExpeditionAtk"))
                             {
                                 UI_Expedition ex = FindUI<UI_Expedition>();
                                 // FindUI returns null when the expedition screen is gone, so this
                                 // branch needs that screen to still be registered.
                                 ex.OpenSpyPanel();
                             }
                             else if (lastUI.Equals("UI_CannonInfo"))
                             {
                                 // Cannon info needs the expedition screen underneath. The
                                 // expedition screen is created first when it is missing.
                                 if (UIExist<UI_Expedition>())
                                 {
                                     UI_CannonInfo.CreateUI();
                                 }
                                 else
                                 {
                                     UI_Expedition.CreateExpedition(delegate
                                     {
                                         UI_CannonInfo.CreateUI();
                                     });
                                 }
                             }
                             else if (lastUI.Equals("UI_UnionHall"))
                             {
                                 // The union hall is rebuilt through its own CreateUnionHall.
                                 UI_UnionHall.CreateUnionHall();
                             }
                             else if (lastUI.Equals("UI_StarPanel"))
                             {
                                 List<int> morphIdList = new List<int>();
                                 // The morph prefab for the player's current class is loaded
                                 // together with the star panel so the model is ready when
                                 // InitData runs.
                                 tbl_MorphInfo data = GameData.GetMorphInfoByIdAndRare(HeroWrapper.Player.id, HeroWrapper.Player.SuperClass);
                                 // The morph entry for the player's hero id and class supplies one
                                 // morph id, and that morph's prefab paths are appended to the
                                 // list.
                                 morphIdList.Add(data.MorphID);
                                 List<string> starPanelResName = UI_StarPanel.GetResName();
                                 starPanelResName.AddRange(ModelHelper.GetPrefabPathList(morphIdList));
                                 UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(starPanelResName,
        delegate
        			{
                                      UIManager.GetStarPanel().InitData();
         				}, null));
                             }
         			// Runs after the branch has started its work, not after that work finishes.
         			// Several branches are still loading at this point.
         			if(callback != null)
         			callback();
         			// When isDestroyImmediatly is true, the caller is destroyed here, after
         			// callback has run. Destroying by type name also removes its registry entry.
         			if(behaviour != null && isDestroyImmediatly)
                    {
         				Debug.Log("behaviour.GetType(): " + behaviour.GetType().ToString());
                        DestroyUI(behaviour.GetType().ToString());
                    }
                 }, delegate
                 {
                 }));

    }
    #region 协成者
    /// <summary>
    /// 查找协程
    /// </summary>
    /// <returns>The coroutine host.</returns>
    public static CoroutineHost FindCoroutineHost()
    {
        // Returns null when no active object named CoroutineHost exists. Unlike GetCoroutineHost,
        // it creates nothing.
        GameObject obj = GameObject.Find("CoroutineHost");
        if (obj == null)
            return null;
        return obj.GetComponent<CoroutineHost>();
    }
    /// <summary>
    /// 获取协程
    /// </summary>
    /// <returns>The coroutine host.</returns>
    public static CoroutineHost GetCoroutineHost()
    {
        // The screen registry is checked first. A host found or created below is not added to the
        // registry here.
        CoroutineHost host = FindUI<CoroutineHost>();
        if (host == null)
        {
            // GameObject.Find sees only active objects. A missing host object is created and a
            // missing component is added, so a host is returned in every case.
            GameObject obj = GameObject.Find("CoroutineHost");
            if (obj == null)
            {
                obj = new GameObject();
                obj.name = "CoroutineHost";
            }
            host = obj.GetComponent<CoroutineHost>();
            if (host == null)
                host = obj.AddComponent<CoroutineHost>();

        }

        return host;
    }
    #endregion
    #region 根节点 黑幕 摄像机
    /// <summary>
    /// 获取根节点
    /// </summary>
    /// <returns>The user interface root.</returns>
    public static GameObject GetUIRoot()
    {
        // The cached reference is tested with Unity's null check, so a root that was destroyed is
        // looked up again or rebuilt.
        if (StaticData.s_UIManagerUIRoot == null)
        {
            StaticData.s_UIManagerUIRoot = GameObject.Find("UI Root");
            if (StaticData.s_UIManagerUIRoot == null)
            {
                // A root made here is a bare GameObject with no camera or NGUI components.
                StaticData.s_UIManagerUIRoot = new GameObject();
                StaticData.s_UIManagerUIRoot.name = "UI Root";
            }
        }
        return StaticData.s_UIManagerUIRoot;
    }
    /// <summary>
    ///获取黑幕
    /// </summary>
    /// <returns>The curtain.</returns>
    public static GameObject GetCurtain()
    {
        // Unlike GetUIRoot, nothing is created here, and null is returned while the scene has no
        // active UI Curtain. CreateBlackCurtain is what instantiates the curtain prefab.
        if (StaticData.s_UIManagerUICurtain == null)
        {
            StaticData.s_UIManagerUICurtain = GameObject.Find("UI Curtain");
        }
        return StaticData.s_UIManagerUICurtain;
    }
    /// <summary>
    /// 获取摄像机
    /// </summary>
    /// <returns>The user interface camera.</returns>
    public static Camera GetUICamera()
    {
        if (GetUIRoot() == null)
            return null;
        // Transform.Find looks for a direct child named Camera under the root.
        GameObject obj = StaticData.s_UIManagerUIRoot.transform.Find("Camera").gameObject;
        if (obj == null)
            return null;
        return obj.GetComponent<Camera>();
    }
    #endregion
    #region 公司logo
    /// <summary>
    /// 获取公司logo
    /// </summary>
    /// <returns>The company logo.</returns>
    public static UI_CompanyLogo GetCompanyLogo()
    {
        // Logo screens use the plain CreateGetUI path, so null comes back until their Login
        // prefabs are in the asset dictionary.
        return CreateGetUI<UI_CompanyLogo>("Login/UI_CompanyLogo");
    }
    /// <summary>
    /// Login and logo screens follow the same pattern as the rest of this file: Get creates or
    /// reuses, Destroy removes and unregisters.
    /// </summary>
    public static void DestroyCompanyLogo()
    {
        DestroyUI<UI_CompanyLogo>();
    }
    public static UI_CompanyLogoV GetCompanyLogoV()
    {
        return CreateGetUI<UI_CompanyLogoV>("Login/UI_CompanyLogoV");
    }
    public static void DestroyCompanyLogoV()
    {
        DestroyUI<UI_CompanyLogoV>();
    }
    public static UI_CompanyLogoGI GetCompanyLogoGI()
    {
        return CreateGetUI<UI_CompanyLogoGI>("Login/UI_CompanyLogoGI");
    }
    public static void DestroyCompanyLogoGI()
    {
        DestroyUI<UI_CompanyLogoGI>();
    }
    #endregion
    #region 登陆界面
    public static UI_GameLogin GetGameLogin()
    {
        // Login uses the Login/UI_GameLogin prefab. Registration below builds a separate instance
        // from the same prefab.
        return CreateGetUI<UI_GameLogin>("Login/UI_GameLogin");
    }
    public static void DestroyGameLogin()
    {
        DestroyUI<UI_GameLogin>();
    }
    /// <summary>
    /// Register and server-list screens share prefabs with login and server. They are kept apart
    /// only by their component type.
    /// </summary>
    public static UI_GameRegister GetGameRegister()
    {
        return CreateGetUI<UI_GameRegister>("Login/UI_GameLogin");
    }
    public static void DestroyGameRegister()
    {
        DestroyUI<UI_GameRegister>();
    }
    public static UI_GameServer GetGameServer()
    {
        // The server and server list screens are both built from Login/UI_GameServer, each under
        // its own component type.
        return CreateGetUI<UI_GameServer>("Login/UI_GameServer");
    }
    public static void DestroyGameServer()
    {
        DestroyUI<UI_GameServer>();
    }

    public static UI_GameSeverList GetGameServerList()
    {
        return CreateGetUI<UI_GameSeverList>("Login/UI_GameServer");
    }

    public static void DestroyGameServerList()
    {
        DestroyUI<UI_GameSeverList>();
    }
    #endregion
    #region 更新界面
    /// <summary>
    /// Updating reuses the loading prefab under a different component, so both can exist at the
    /// same time with separate registry entries.
    /// </summary>
    public static UI_Updating GetUpdating()
    {
        return CreateGetUI<UI_Updating>("Loading/UI_Loading");
    }
    public static void DestroyUpdating()
    {
        DestroyUI<UI_Updating>();
    }
    /// <summary>
    /// Sets WaitEnd, waits frame by frame until the screen reports IsEnd, then destroys it. Does
    /// nothing when no updating screen is registered.
    /// </summary>
    public static IEnumerator WaitDestroyUpdating()
	{
		// The body runs only while the enumerator is being driven, for example by StartCoroutine.
		// Calling the method on its own does nothing.
		UI_Updating uiLoading = FindUI<UI_Updating>();
		if(uiLoading != null)
		{
			// WaitEnd asks the screen to finish, and IsEnd is then checked once per frame through
			// yield return null.
			uiLoading.WaitEnd = true;
			while(!uiLoading.IsEnd)
				yield return null;
			DestroyUpdating();
		}
    }
    #endregion
    #region 进度条界面
    public static UI_Loading GetLoading()
    {
        return CreateGetUI<UI_Loading>("Loading/UI_Loading");
    }
    public static void DestroyLoading()
    {
        DestroyUI<UI_Loading>();
    }
    /// <summary>
    /// Sets WaitEnd and waits for IsEnd. It then picks the background for the next loading screen
    /// and preloads its bundle, waits 3 more seconds for the 3D variant, and destroys the screen
    /// unless destroyFlag is false.
    /// </summary>
    public static IEnumerator WaitDestroyLoading(bool destroyFlag = true)
    {
        // Like WaitDestroyUpdating, this does nothing unless run as a coroutine, and nothing at
        // all when no loading screen is registered.
        UI_Loading uiLoading = FindUI<UI_Loading>();
        if (uiLoading != null)
        {
            uiLoading.WaitEnd = true;
            while (!uiLoading.IsEnd)
                yield return null;
            // Random.Range with integer bounds excludes the maximum, so s_BgIndex is 1 to 5.
            UI_Loading.s_BgIndex = UnityEngine.Random.Range(1, 6);
            List<string> resName = new List<string>();
            // Example: index 3 gives the path Prefabs/UI/Loading/LoadingBG_3_Atlas.
            resName.Add("Prefabs/UI/Loading/LoadingBG_" + UI_Loading.s_BgIndex + "_Atlas");
            // Yielding on the started coroutine pauses here until the bundle load finishes.
            yield return GetCoroutineHost().StartCoroutine(ResourceMgr.LoadStaticResBundle(resName, null));
            if (uiLoading.Is3DLoading)
            {
                yield return new WaitForSeconds(3.0f);
            }
            // With destroyFlag false the screen stays in place after the background is prepared,
            // so a caller can destroy it later.
            if (destroyFlag)
            {
                DestroyLoading();
            }
        }
    }
    #endregion
    #region 等待界面
    private static UI_Waiting GetWaiting(GameObject parent = null)
    {
        // parent is passed through. ShowWaiting calls this without a parent, so the overlay sits
        // under UI Root.
        return CreateGetUI<UI_Waiting>("Loading/UI_Waiting", parent);
    }
    private static void DestroyWaiting()
    {
        DestroyUI<UI_Waiting>();
    }
	/// <summary>
	/// Reference-counted waiting overlay. Each call adds 1 and HideWaiting subtracts 1. It is
	/// skipped entirely while the tower loading screen exists or a restart is in progress, so those
	/// calls add no count.
	/// </summary>
	public static void ShowWaiting(float hideInterval = 1.0f)
	{
		// UIExist ignores active state, so a tower loading screen that exists but is hidden also
		// suppresses the overlay.
		if(UIExist<UI_EchoChromeLoading>())
			return;
        if (SceneMgr.s_RestartFlag)
            return;
		// CreateGetUI reactivates and raises a hidden overlay, so the first call after a full hide
		// brings it back on top.
		UI_Waiting ret = UIManager.GetWaiting();
		// The count is raised before Init so the overlay knows it has at least one holder.
		ret.Ref++;
		// hideInterval, 1 second by default, is passed to Init on every call.
		ret.Init(hideInterval);
	}
	public static void HideWaiting()
	{
		// FindUI returns the overlay even while it is inactive, so its count can still be lowered.
		UI_Waiting ret = UIManager.FindUI<UI_Waiting>();
		if(ret != null)
		{
			// The count never drops below 0, and the overlay is hidden only when it reaches 0.
			// Example: two Show calls then one Hide leave Ref at 1 and the overlay visible.
			if(ret.Ref > 0)
				ret.Ref--;
			if(ret.Ref == 0)
			{
				// The overlay is hidden, not destroyed, and its Ref value stays on the instance
				// for the next ShowWaiting.
				ret.gameObject.SetActive(false);
			}
		}
	}
    #endregion
    #region 主界面UI
    public static UI_MainUI GetMainUI()
    {
        // The main screen is an ordinary registry entry, so ShowMainUI and DestroyMainUI reach it
        // through this method or FindUI.
        return CreateGetUI<UI_MainUI>("MainUI/UI_MainUI");
    }
	/// <summary>
	/// Shows or hides the main screen, creating it if needed. It keeps flag 1001 in step with
	/// visibility, shows the town scene when shown, and closes the notice and common tips either
	/// way. callback runs synchronously at the end.
	/// </summary>
	public static void ShowMainUI(bool flag, System.Action callback = null)
	{
		// GetMainUI creates the screen if needed, and CreateGetUI first reactivates and raises a
		// hidden one. A hide call on an already hidden screen therefore enables it briefly and
		// moves its depth before hiding it again.
		UI_MainUI ui = GetMainUI();
		ui.gameObject.SetActive(flag);
        if (flag)
        {
            // Flag 1001 tracks whether the main screen is visible.
            PlayerData.SetFlagValue(1001, true);
            Town_Manager.SceneCtrl.ShowAll(true);
        }
        else
        {
            PlayerData.SetFlagValue(1001, false);
        }
		// The played list is cleared on hide, so the entries are replayed the next time the main
		// screen is shown.
		if(flag == false)
			ui.m_IsPlayedlist.Clear();
		// The notice child is hidden on both show and hide.
		ui.m_Notice.gameObject.SetActive(false);
        UI_CommonTips.OffTips();
		if (callback != null)
			callback();
	}
	public static void DestroyMainUI()
	{
        // The scene is hidden first, then the main screen is destroyed and unregistered.
        Town_Manager.SceneCtrl.ShowAll(false);
        DestroyUI<UI_MainUI>();
	}

    public static void EnterMainUIChat(int _type)
    {
        // The chat flag and type are set before the main screen is shown. ShowMainUI already sets
        // flag 1001 and shows the scene, so the two lines after it repeat that work; the player
        // controller is stopped last.
        UI_MainUI.isOpenChat(true, _type);
			UIManager.ShowMainUI(true);
            PlayerData.SetFlagValue(1001, true);
            Town_Manager.SceneCtrl.ShowAll(true);
			Town_Manager.PlayerCtrl.Stop();
    }

    public static void EnterUnionHall(int _type)
    {
        // Only the hall's chat flag and type are set; no screen is created here.
        UI_UnionHall.isOpenChat(true, _type);
    }
    #endregion
    #region 任务面板
    /// <summary>
    /// Showing the first task panel also closes the add-friend dialog. Hiding creates the panel if
    /// it is missing.
    /// </summary>
    public static void ShowTaskPanel1(bool flag)
    {
        if (flag)
        {
            UIManager.GetTaskPanel1().gameObject.SetActive(true);
            // Showing the first task panel also removes the add-friend dialog. DestroyUI does
            // nothing when that dialog is missing.
            UIManager.DestroyAddFriendDialog();
        }
        else
        {
            // Hiding also goes through GetTaskPanel1, so a missing panel is created and raised,
            // then hidden.
            UIManager.GetTaskPanel1().gameObject.SetActive(false);
        }

    }
    private static UI_TaskPanel1 GetTaskPanel1()
    {
        return CreateGetUI<UI_TaskPanel1>("Task/UI_TaskPanel1");
    }
    public static UI_TaskPanel2 GetTaskPanel2()
    {
        return CreateGetUI<UI_TaskPanel2>("Task/UI_TaskPanel2");
    }
    public static UI_TaskPanel3 GetTaskPanel3()
    {
        return CreateGetUI<UI_TaskPanel3>("Task/UI_TaskPanel3");
    }
    public static void DestroyTaskPanel()
    {
        // All three task panels are destroyed and unregistered; any that are missing are skipped.
        DestroyUI<UI_TaskPanel1>();
        DestroyUI<UI_TaskPanel2>();
        DestroyUI<UI_TaskPanel3>();
    }
    #endregion
    #region 自动寻路界面
    /// <summary>
    /// Sets the auto-navigation flag before showing, so the panel sees navigation as active.
    /// </summary>
    public static void ShowPathFinding()
    {
        QuestWrapper.QuestAutoNavi = true;
        // The panel is used straight away, so Task/UI_PathFinding must be in the asset dictionary.
        UI_PathFinding uIPathFinding = UIManager.CreateGetUI<UI_PathFinding>("Task/UI_PathFinding");
        uIPathFinding.gameObject.SetActive(true);
    }
    public static void HidePathFinding()
    {
        UI_PathFinding ui = UIManager.FindUI<UI_PathFinding>();
        if (ui != null)
        {
            // In order: the navigation flag is cleared, the panel is hidden, and the path-finding
            // state is turned off.
            QuestWrapper.QuestAutoNavi = false;
            ui.gameObject.SetActive(false);
            UI_PathFinding.SetPathFinding(false);
        }
        // The tip timestamp is updated even when no path-finding panel exists.
        StaticData.s_TipTime = PlayerData.SystemTime;
    }
    public static void DestroyPathFinding()
    {
        DestroyUI<UI_PathFinding>();
    }
    #endregion
    #region 选关界面
    public static UI_BattleChoose_New GetBattleChooseUINew()
    {
        // Each battle choose level has its own prefab and registry entry, so several levels can be
        // open at the same time.
        return CreateGetUI<UI_BattleChoose_New>("BattleChoose/UI_BattleChoose_New");
    }
    public static void DestroyBattleChooseUINew()
    {
        DestroyUI<UI_BattleChoose_New>();
    }
    public static UI_TopTeam GetTopTeam()
    {
        return CreateGetUI<UI_TopTeam>("BattleChoose/UI_TopTeam");
    }
    public static void DestroyTopTeam()
    {
        DestroyUI<UI_TopTeam>();
    }
    public static UI_BattleChooseLv2_New GetBattleChooseUILv2New()
    {
        return CreateGetUI<UI_BattleChooseLv2_New>("BattleChoose/UI_BattleChooseLv2_New");
    }
    public static void DestroyBattleChooseUILv2New()
    {
        DestroyUI<UI_BattleChooseLv2_New>();
    }
    public static UI_BattleChooseLv3 GetBattleChooseUILv3()
    {
        return CreateGetUI<UI_BattleChooseLv3>("BattleChoose/UI_BattleChooseLv3");
    }
    public static void DestroyBattleChooseUILv3()
    {
        DestroyUI<UI_BattleChooseLv3>();
    }
    #endregion

    /// <summary>
    /// Returns the top control bar, creating it if needed. It is anchored to the top of UI Root
    /// with a -320 px offset and placed on layer 8. Reuse keeps the current local position while
    /// the scale is reset to 1.
    /// </summary>
    public static UI_TopControl GetTopControl(GameObject parent = null)
    {
        // rootObj comes from a scene search and serves as the anchor container. parent, which may
        // be any object, only decides where a new bar is attached.
        GameObject rootObj = GameObject.Find("UI Root");
        if (parent == null)
            parent = GetUIRoot().gameObject;
        UI_TopControl ret;
        UIAnchor uiAnchor;
        // The bar has its own literal registry key, UI_TopControl, and does not go through
        // CreateGetUI, so it takes no depth from the shared counter.
        if (StaticData.s_UIManagerDicUI.ContainsKey("UI_TopControl") && !StaticData.s_UIManagerDicUI["UI_TopControl"].Equals(null))
        {
            ret = StaticData.s_UIManagerDicUI["UI_TopControl"] as UI_TopControl;

            Vector3 lp = ret.transform.localPosition;
            ret.transform.localScale = Vector3.one;
            ret.transform.localPosition = lp;
            ret.gameObject.SetActive(true);
            ret.enabled = true;
            uiAnchor = ret.gameObject.GetComponent<UIAnchor>();

        }
        else
        {
            // Unlike CreateGetUI, there is no presence check before Instantiate, so the
            // MainUI/UI_TopControl prefab must be loaded first.
            GameObject obj = UnityEngine.Object.Instantiate(UICommon.GetAssetFromDict("MainUI/UI_TopControl")) as GameObject;
            obj.name = "UI_TopControl";
            // Parenting keeps the world transform. Only the scale is reset here, and the anchor
            // set below places the bar.
            obj.transform.parent = parent.transform;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            ret = obj.AddComponent<UI_TopControl>();
            // A new bar gets its own UIAnchor. A reused bar uses the one already attached.
            uiAnchor = obj.AddComponent<UIAnchor>();

            StaticData.s_UIManagerDicUI["UI_TopControl"] = ret;
        }
        // Anchor settings are applied on both paths, so a reused bar is re-anchored to the current
        // UI Root: top side, 320 px down.
        uiAnchor.side = UIAnchor.Side.Top;
        uiAnchor.container = rootObj;
        uiAnchor.pixelOffset = new Vector2(0f, -320f);

        // The bar's panel is enabled on both paths.
        ret.gameObject.GetComponent<UIPanel>().enabled = true;

        // Layer 8 is applied to the bar and to every child object.
        UICommon.SetLayerWithChild(ret.gameObject, 8);
        return ret;
    }
    public static UI_FoodLv3 GetFoodLv3()
    {
        return CreateGetUI<UI_FoodLv3>("Food/UI_FoodLv3");
    }
    public static void DestroyFoodLv3()
    {
        DestroyUI<UI_FoodLv3>();
    }
    public static UI_FoodLv4 GetFoodLv4()
    {
        return CreateGetUI<UI_FoodLv4>("Food/UI_FoodLv4");
    }
    public static void DestroyFoodLv4()
    {
        DestroyUI<UI_FoodLv4>();
    }
    public static UI_Hero GetHero()
    {
        return CreateGetUI<UI_Hero>("Hero/UI_Hero");
    }
    public static void DestroyHero()
    {
        // Child screens parented under the hero screen are destroyed and unregistered first, so no
        // registry entries are left pointing at them.
        DestroyHeroAttr();
        DestroyHeroSkill();
        DestroyUI<UI_Hero>();
    }
    public static UI_Strategy GetStrategy()
    {
        return CreateGetUI<UI_Strategy>("Hero/UI_Strategy");
    }
    public static void DestroyStrategy()
    {
        DestroyUI<UI_Strategy>();
    }
    /// <summary>
    /// Hero attribute, skill, equip and similar panels are parented under the hero screen, which is
    /// created first if needed. They go away when it is destroyed.
    /// </summary>
    public static UI_HeroAttr GetHeroAttr()
    {
        // GetHero creates or reactivates the hero screen, raising a hidden one, before the
        // attribute panel is attached under it.
        UI_Hero ui = GetHero();
        return CreateGetUI<UI_HeroAttr>("Hero/UI_HeroAttr", ui.gameObject);
    }
    public static void DestroyHeroAttr()
    {
        DestroyUI<UI_HeroAttr>();
    }
    public static UI_HeroSkill GetHeroSkill()
    {
        UI_Hero ui = GetHero();
        return CreateGetUI<UI_HeroSkill>("Hero/UI_HeroSkill", ui.gameObject);
    }
    public static void DestroyHeroSkill()
    {
        DestroyUI<UI_HeroSkill>();
    }
    public static UI_HeroList GetHeroList()
    {
        return CreateGetUI<UI_HeroList>("Hero/UI_HeroList");
    }
    public static void DestroyHeroList()
    {
        DestroyUI<UI_HeroList>();
    }
    /// <summary>
    /// Creates one full-screen black sprite under UI Curtain, instantiating the curtain prefab if
    /// the scene has none. The result is cached in the registry as a GameObject under "blackPanel",
    /// so later calls return the same object and ignore parent.
    /// </summary>
    public static GameObject CreateBlackCurtain(GameObject parent = null)
    {
        // Once the curtain is cached, the same object is returned and parent is ignored.
        if (StaticData.s_UIManagerDicUI.ContainsKey("blackPanel"))
        {
            return StaticData.s_UIManagerDicUI["blackPanel"] as GameObject;
        }
        // An existing curtain is reused; otherwise the curtain prefab is instantiated.
        if (GameObject.Find("UI Curtain") == null)
        {
            parent = UnityEngine.Object.Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
        }
        else
        {
            parent = GameObject.Find("UI Curtain");
        }
        // Instantiate gives the copy a (Clone) suffix, so it is renamed to the name that
        // GetCurtain and GameObject.Find look for.
        parent.name = "UI Curtain";
        GameObject ret = new GameObject();
        ret.transform.parent = parent.transform;
        ret.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        ret.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        ret.name = "blackPanel";
        UISprite sprite = ret.AddComponent<UISprite>();
        // The Icons/Bg/gray atlas must be in the asset dictionary, because the black sprite is
        // taken from it.
        sprite.atlas = UICommon.GetAssetFromDict("Icons/Bg/gray").GetComponent<UIAtlas>();
        sprite.spriteName = "black";
        // 2048+224 by 2048 is sized to cover the reference screen with margin on the wider side.
        sprite.SetDimensions(2048 + 224, 2048);

        // Layer 10, unlike the layer 8 used by the other backgrounds.
        UICommon.SetLayerWithChild(ret, 10);

        ret.SetActive(true);
        // It is stored as a GameObject, not a component, which is why DestroyAllUI and FindUI
        // handle both kinds of value.
        StaticData.s_UIManagerDicUI["blackPanel"] = ret;
        return ret;
    }
    public static void DestroyBlackCurtain()
    {
        if (StaticData.s_UIManagerDicUI.ContainsKey("blackPanel"))
        {
            // The object is destroyed and its entry removed, so the next CreateBlackCurtain builds
            // a new one.
            UnityEngine.Object.Destroy(StaticData.s_UIManagerDicUI["blackPanel"] as GameObject);
            StaticData.s_UIManagerDicUI.Remove("blackPanel");
        }
    }
	
	/// <summary>
	/// Modal gray shade at the given sprite depth, with a collider that blocks input behind it.
	/// Clicking it unregisters the parent and its direct children by name, then destroys the
	/// parent, so the whole dialog closes.
	/// </summary>
	public static GameObject GrayShade(int depth, GameObject parent, float alpha = 0.7f)
	{
        // The shade is anchored to UI Root's center, so it stays centred on screen wherever the
        // parent sits.
        GameObject rootObj = GameObject.Find("UI Root");
		GameObject ret = new GameObject();
		ret.name = "grayObj";
		UIAnchor uiAnchor = ret.AddComponent<UIAnchor>();
        uiAnchor.container = rootObj;
		uiAnchor.side = UIAnchor.Side.Center;
		uiAnchor.pixelOffset = new Vector2(0f, 0f);
		UISprite sprite = ret.AddComponent<UISprite>();
		sprite.atlas = UICommon.GetAssetFromDict("Icons/Bg/gray").GetComponent<UIAtlas>();
		sprite.spriteName = "black";
		sprite.alpha = alpha;
		sprite.SetDimensions(2048+224, 2048);
		// depth is the sprite's widget depth inside its panel. It orders the shade among the
		// dialog's widgets, not among screens.
		sprite.depth = depth;
		// The collider matches the sprite's 2272 by 2048 size, so clicks on the shade hit it and
		// not what lies behind it.
		ret.AddComponent<BoxCollider>().size = new Vector3(2048 + 224, 2048, 1);
		ret.transform.parent = parent.transform;
		ret.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ret.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		// UIEventListener.Get adds a listener if the shade has none, and assigning onClick sets
		// the handler.
		UIEventListener.Get(ret).onClick = delegate(GameObject button)
		{
            // The button is the shade itself, so its parent is the dialog being closed.
            StaticData.s_UIManagerDicUI.Remove(button.transform.parent.name);
			// Only direct children are checked, each using its name as a registry key. Child
			// screens made by CreateObject under the dialog lose their entries as well.
			for(int i = 0; i < parent.transform.childCount; ++i)
			{
                if (StaticData.s_UIManagerDicUI.ContainsKey(parent.transform.GetChild(i).name))
                    StaticData.s_UIManagerDicUI.Remove(parent.transform.GetChild(i).name);
			}

			// The power-up screen keeps a static tab index, which is reset so it does not reopen
			// on the old tab.
			if(parent.name == "UI_EquipPowerUp")
				UI_EquipPowerUp.m_BtnIndex = -1;

			// Destroying parent takes the shade and all child screens with it at the end of the
			// frame.
			UnityEngine.Object.Destroy(parent);
		};
		return ret;
	}
	/// <summary>
	/// Same shade as GrayShade but with no click handler. It blocks input without closing anything.
	/// </summary>
	public static GameObject GrayShadeBg(int depth, GameObject parent, float alpha = 0.7f)
	{
		// Built the same way as GrayShade: centred on UI Root, with the same size, depth and
		// collider.
		GameObject rootObj = GameObject.Find("UI Root");
		GameObject ret = new GameObject();
		ret.name = "grayObj";
		UIAnchor uiAnchor = ret.AddComponent<UIAnchor>();
		uiAnchor.container = rootObj;
		uiAnchor.side = UIAnchor.Side.Center;
		uiAnchor.pixelOffset = new Vector2(0f, 0f);
		UISprite sprite = ret.AddComponent<UISprite>();
		sprite.atlas = UICommon.GetAssetFromDict("Icons/Bg/gray").GetComponent<UIAtlas>();
		sprite.spriteName = "black";
		sprite.alpha = alpha;
		sprite.SetDimensions(2048+224, 2048);
		sprite.depth = depth;
		ret.AddComponent<BoxCollider>().size = new Vector3(2048 + 224, 2048, 1);
		ret.transform.parent = parent.transform;
		ret.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ret.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		return ret;
	}
	/// <summary>
	/// Full-screen background that shows the camera render texture through its own material copy,
	/// anchored to UI Root's center. Sizes assume a 640 px reference height. Example: 1920x1080
	/// with scale (1,1) gives ceil(640/1080*1920)+2 = 1140 by 642.
	/// </summary>
	public static GameObject CreateUIBgWithoutBlackPanel(int depth, GameObject parent, float alpha = 1.0f)
    {
        GameObject rootObj = GameObject.Find("UI Root");
		// The TextureAlpha prefab must carry a UITexture, which the lines below read with
		// GetComponent.
		GameObject ret = ResourceMgr.CreateGameObject("Prefabs/Scenes/Common/TextureAlpha");
		ret.name = "uiBg";
		ret.transform.parent = parent.transform;
		ret.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ret.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		UIAnchor uiAnchor = ret.AddComponent<UIAnchor>();
        uiAnchor.container = rootObj;
		uiAnchor.side = UIAnchor.Side.Center;
		uiAnchor.pixelOffset = new Vector2(0f, 0f);

        // Both dimensions are divided by this scale, so a larger scale gives a smaller texture in
        // reference units.
        Vector2 scale = UICommon.CaluAutoFitScale(true);
        UITexture tex = ret.GetComponent<UITexture>();
		tex.SetDimensions(Mathf.CeilToInt(640f / Screen.height * Screen.width / scale.x) + 2, Mathf.CeilToInt(640f / scale.y) + 2);
		tex.depth = depth;
		
		// Below 640 px the collider uses reference units plus a margin. Otherwise it uses raw
		// screen pixels.
		if (Screen.height < 640)
			tex.gameObject.AddComponent<BoxCollider>().size = new Vector3(640f / Screen.height * Screen.width + 10f, 650f, 1);
		else
			tex.gameObject.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1);
		// Alpha is kept at or above 1/255 so the texture is never fully transparent. The shader's
		// _Alpha gets the unclamped value.
		tex.alpha = alpha < 0.003921569f ? 0.003921569f : alpha;
		Material oldMat = tex.material;
		// The material is copied so setting the texture and alpha does not change the shared
		// material used by other instances.
		tex.material = UnityEngine.Object.Instantiate(tex.material) as Material;
		// The camera render texture from UICommon becomes the main texture of the copied material.
		tex.material.SetTexture("_MainTex", UICommon.GetCamRenderTexture());
		tex.material.SetFloat("_Alpha", alpha);
		// Toggling the object forces NGUI to rebuild the widget with the new material.
		tex.gameObject.SetActive(false);
		tex.gameObject.SetActive(true);
        
        return ret;
    }

    /// <summary>
    /// Background from CreateUIBgWithoutBlackPanel plus two 512 px black bars, above and below,
    /// that hide everything outside a 3:2 area. The bars sit on their own panel 99 above a fresh
    /// counter depth.
    /// </summary>
    public static GameObject CreateUIBg(int depth, GameObject parent, float alpha = 1.0f)
    {
        // ret is an empty holder for the textured background and the bar panel.
        GameObject ret = new GameObject();
        ret.name = "uibgParent";
        ret.transform.parent = parent.transform;
        ret.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        ret.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        // The textured background is built inside the holder with the given depth and alpha.
        CreateUIBgWithoutBlackPanel(depth, ret, alpha);

        // Screen size is read into floats so that width / 3 * 2 below is not integer division.
        float height = Screen.height;
        float width = Screen.width;
        Vector2 scale = UICommon.CaluAutoFitScale(true);
        GameObject p2 = new GameObject();
        p2.transform.parent = ret.transform;
        p2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        p2.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        SetDepth(p2);
        // Example: counter 50 gives the bar panel depth 50, which is raised to 149, and leaves the
        // counter at 51.
        p2.GetComponent<UIPanel>().depth += 99;
        GameObject go1 = new GameObject();
        go1.name = "blackBlock1";
        go1.transform.parent = p2.transform;
        go1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Each bar's collider matches its 2272 by 512 sprite, so the bars also block clicks.
        go1.AddComponent<BoxCollider>().size = new Vector3(2048 + 224, 512, 1);
        UISprite sprite1 = go1.AddComponent<UISprite>();
        sprite1.atlas = UICommon.GetAssetFromDict("Icons/Bg/gray").GetComponent<UIAtlas>();
        sprite1.spriteName = "black";
        sprite1.SetDimensions(2048 + 224, 512);
        // (height - width*2/3)/2 is the pixel gap between the screen and a 3:2 strip. Scaled to
        // the 640 reference, it places the bar's inner edge on the strip and its center 256 beyond
        // that. Example: 1920x1080, scale 1: gap -100 px, which is -59.26 reference units, so y =
        // 320 + 59.26 + 256 = 635.26.
        go1.transform.localPosition = new Vector3(0.0f, 320f / scale.y - (height - width / 3 * 2) / 2 / height * 640 / scale.y + 256, 0.0f);

        GameObject go2 = new GameObject();
        go2.name = "blackBlock2";
        go2.transform.parent = p2.transform;
        go2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go2.AddComponent<BoxCollider>().size = new Vector3(2048 + 224, 512, 1);
        UISprite sprite2 = go2.AddComponent<UISprite>();
        sprite2.atlas = UICommon.GetAssetFromDict("Icons/Bg/gray").GetComponent<UIAtlas>();
        sprite2.spriteName = "black";
        sprite2.SetDimensions(2048 + 224, 512);
        // Rotated 180 degrees so the second bar mirrors the first below the strip.
        go2.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        // Mirror of the first bar's formula with the signs flipped. Example: 1920x1080 at scale 1
        // gives y = -635.26.
        go2.transform.localPosition = new Vector3(0.0f, -320f / scale.y + (height - width / 3 * 2) / 2 / height * 640 / scale.y - 256, 0.0f);

        // Layer 8 is set on the whole holder, including the textured background and both bars.
        UICommon.SetLayerWithChild(ret, 8);
        return ret;
    }
    /// <summary>
    /// 装备属性界面
    /// </summary>
    public static UI_EquipDetail CreateUIEquipDetailUI()
    {
        // Equipment detail is a top-level screen under UI Root, not attached under the equipment
        // screen.
        return CreateGetUI<UI_EquipDetail>("Hero/UI_EquipDetail");
    }
    public static void DestroyUIEquipDetailUI()
    {
        DestroyUI<UI_EquipDetail>();
    }
    #region 难度箭头
    /// <summary>
    /// 获取难度箭头
    /// </summary>
    /// <returns>The user interface game lv arrow.</returns>
    public static UI_GameLvArrow GetGameLvArrow()
    {
        return CreateGetUI<UI_GameLvArrow>("BattleChoose/UI_GameLvArrow");
    }
    public static void DestroyGameLvArrow()
    {
        DestroyUI<UI_GameLvArrow>();
    }
    #endregion
    #region 战斗界面
    /// <summary>
    /// 战斗特效
    /// </summary>
    /// <returns>The battle label animation.</returns>
    public static UI_BattleLabelAnim GetBattleLabelAnim()
    {
        // The battle animation uses the BattleItem/UI_BattleAnim prefab under the
        // UI_BattleLabelAnim component.
        return CreateGetUI<UI_BattleLabelAnim>("BattleItem/UI_BattleAnim");
    }
    public static void DestroyBattleLabelAnim()
    {
        DestroyUI<UI_BattleLabelAnim>();
    }
    /// <summary>
    /// 战斗倒计时
    /// </summary>
    /// <returns>The battle chase.</returns>
    public static UI_BattleChase GetBattleChase()
    {
        return CreateGetUI<UI_BattleChase>("BattleItem/UI_BattleChase");
    }
    public static void DestroyBattleChase()
    {
        DestroyUI<UI_BattleChase>();
    }
    /// <summary>
    /// 战斗子项
    /// </summary>
    /// <returns>The battle item.</returns>
    public static UI_BattleItem GetBattleItem()
    {
        return CreateGetUI<UI_BattleItem>("BattleItem/UI_BattleItem");
    }
    public static void DestroyBattleItem()
    {
        DestroyUI<UI_BattleItem>();
    }
    #endregion
    #region
    public static UI_Tips GetTips()
    {
        // UI_Tips is one of the overlays CheckUITop skips, so it does not hide the screen below
        // it.
        return CreateGetUI<UI_Tips>("Tips/UI_Tips");
    }
    public static void DestroyTips()
    {
        DestroyUI<UI_Tips>();
    }
    /// <summary>
    /// 通用弹出文字界面
    /// </summary>
    /// <returns>The common tips.</returns>
    public static UI_CommonTips GetCommonTips()
    {
        return CreateGetUI<UI_CommonTips>("Tips/UI_CommonTips");
    }
    public static void DestroyCommonTips()
    {
        DestroyUI<UI_CommonTips>();
    }
    /// <summary>
    /// 弹出图片界面
    /// </summary>
    /// <returns>The pic tips.</returns>
    public static UI_PicTips GetPicTips()
    {
        return CreateGetUI<UI_PicTips>("Tips/UI_PicTips");
    }
    public static void DestroyPicTips()
    {
        DestroyUI<UI_PicTips>();
    }
    public static UI_UpTips GetUpTips()
    {
        // CheckUITop skips UI_UpTips only in its curtain pass.
        return CreateGetUI<UI_UpTips>("Tips/UI_UpTips");
    }
    public static void DestroyUpTips()
    {
        DestroyUI<UI_UpTips>();
    }
    public static UI_Taitou GetTaitou()
    {
        return CreateGetUI<UI_Taitou>("Tips/UI_Taitou");
    }
    public static void DestroyTaitou()
    {
        DestroyUI<UI_Taitou>();
    }
    /// <summary>
    /// 特定提示 
    /// </summary>
    /// <returns>The confirm dialog model1.</returns>
    public static UI_ConfirmDialogModel1 GetConfirmDialogModel1()
    {
        return CreateGetUI<UI_ConfirmDialogModel1>("Tips/UI_ConfirmDialogModel1");
    }
    public static void DestroyConfirmDialogModel1()
    {
        DestroyUI<UI_ConfirmDialogModel1>();
    }
    public static UI_ConfirmDialogModel2 GetConfirmDialogModel2()
    {
        // CheckUITop skips UI_ConfirmDialogModel2 in both of its passes.
        return CreateGetUI<UI_ConfirmDialogModel2>("Tips/UI_ConfirmDialogModel2");
    }
    public static void DestroyConfirmDialogModel2()
    {
        DestroyUI<UI_ConfirmDialogModel2>();
    }
    /// <summary>
    /// 药水界面
    /// </summary>
    /// <returns>The confirm dialog model3.</returns>
    public static UI_ConfirmDialogModel3 GetConfirmDialogModel3()
    {
        return CreateGetUI<UI_ConfirmDialogModel3>("Tips/UI_ConfirmDialogModel3");
    }
    public static void DestroyConfirmDialogModel3()
    {
        DestroyUI<UI_ConfirmDialogModel3>();
    }
    /// <summary>
    /// 装备界面
    /// </summary>
    /// <returns>The equipment.</returns>
    public static UI_Equipment GetEquipment()
    {
        return CreateGetUI<UI_Equipment>("Equipment/UI_Equipment");
    }
    public static void DestroyEquipment()
    {
        DestroyUI<UI_Equipment>();
    }
    public static UI_EquipPowerUp GetEquipPowerUP()
    {
        return CreateGetUI<UI_EquipPowerUp>("Equipment/UI_EquipPowerUp");
    }
    public static void DestroyEquipPowerUP()
    {
        // The level-up and forge panels, which their getters attach under the power-up screen, are
        // destroyed and unregistered first.
        DestroyEquipLevelUP();
        DestroyEquipForge();
        DestroyUI<UI_EquipPowerUp>();
    }
    public static UI_EquipLevelUp GetEquipLevelUP()
    {
        // The level-up panel is attached under the power-up screen, which is first created, or
        // reactivated and raised.
        UI_EquipPowerUp ui = GetEquipPowerUP();
        return CreateGetUI<UI_EquipLevelUp>("Equipment/UI_EquipLevelUp", ui.gameObject);
    }
    public static void DestroyEquipLevelUP()
    {
        DestroyUI<UI_EquipLevelUp>();
    }
    public static UI_EquipGem GetEquipGem()
    {
        UI_EquipPowerUp ui = GetEquipPowerUP();
        // The gem panel is built from a Hero prefab but attached under the power-up screen.
        return CreateGetUI<UI_EquipGem>("Hero/UI_EquipGem", ui.gameObject);
    }
    public static void DestroyEquipGem()
    {
        DestroyUI<UI_EquipGem>();
    }
    public static UI_EquipForge GetEquipForge()
    {
        UI_EquipPowerUp ui = GetEquipPowerUP();
        return CreateGetUI<UI_EquipForge>("Equipment/UI_EquipForge", ui.gameObject);
    }
    public static void DestroyEquipForge()
    {
        DestroyUI<UI_EquipForge>();
    }
    public static UI_EquipArouse GetEquipArouse()
    {
        UI_EquipPowerUp ui = GetEquipPowerUP();
        return CreateGetUI<UI_EquipArouse>("Equipment/UI_EquipArouse", ui.gameObject);
    }
    public static void DestroyEquipArouse()
    {
        DestroyUI<UI_EquipArouse>();
    }

    public static UI_ArouseDialog GetArouseDialog()
    {
        return CreateGetUI<UI_ArouseDialog>("Equipment/UI_ArouseDialog");
    }
    public static void DestroyArouseDialog()
    {
        DestroyUI<UI_ArouseDialog>();
    }
    #endregion
    #region 连击界面
    /// <summary>
    /// 获取战斗中的连击技能
    /// </summary>
    /// <returns>The battle combo skill item.</returns>
    public static UI_BattleComboSkillItem GetBattleComboSkillItem()
    {
        return CreateGetUI<UI_BattleComboSkillItem>("BattleItem/UI_BattleComboSkillItem");
    }
    public static void DestroyBattleComboSkillItem()
    {
        DestroyUI<UI_BattleComboSkillItem>();
    }
    /// <summary>
    /// 连击界面
    /// </summary>
    /// <returns>The battle combo number.</returns>
    public static UI_BattleComboNum GetBattleComboNum()
    {
        return CreateGetUI<UI_BattleComboNum>("BattleItem/UI_BattleComboNum");
    }
    public static void DestroyBattleComboNum()
    {
        DestroyUI<UI_BattleComboNum>();
    }
    /// <summary>
    /// 连击界面
    /// </summary>
    /// <returns>The battle hold on.</returns>
    public static UI_BattleHoldOn GetBattleHoldOn()
    {
        return CreateGetUI<UI_BattleHoldOn>("BattleItem/UI_BattleHoldOn");
    }
    public static void DestroyBattleHoldOn()
    {
        DestroyUI<UI_BattleHoldOn>();
    }
    /// <summary>
    /// 游戏暂停界面
    /// </summary>
    /// <returns>The game pause.</returns>
    public static UI_GamePause GetGamePause()
    {
        return CreateGetUI<UI_GamePause>("Tips/UI_GamePause");
    }
    public static void DestroyGamePause()
    {
        DestroyUI<UI_GamePause>();
    }
    #endregion
    #region 世界boss
    public static UI_ActiveBuff GetActiveBuff()
    {
        return CreateGetUI<UI_ActiveBuff>("WorldBoss/UI_ActiveBuff");
    }
    public static void DestroyActiveBuff()
    {
        DestroyUI<UI_ActiveBuff>();
    }
    public static UI_WorldBoss GetWorldBoss()
    {
        return CreateGetUI<UI_WorldBoss>("WorldBoss/UI_WorldBoss");
    }
    public static void DestroyWorldBoss()
    {
        DestroyUI<UI_WorldBoss>();
    }
	public static UI_WorldBossBless GetWorldBossBless()
	{
		return CreateGetUI<UI_WorldBossBless>("WorldBoss/UI_WorldBossBless");
	}
	public static void DestroyWorldBossBless()
	{
		DestroyUI<UI_WorldBossBless>();
	}
    public static UI_ShareArena GetShareArena()
    {
        return CreateGetUI<UI_ShareArena>("Share/UI_ShareArena");
    }
    public static void DestroyShareArena()
    {
        DestroyUI<UI_ShareArena>();
    }
    public static void ShowShareArena(int rank, int combatPower, System.Action callback = null)
    {
        // The share screen's resources load first. Once the screen exists, Init receives the rank,
        // the combat power and the caller's callback.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShareArena.GetResName(), delegate()
        {
            UIManager.GetShareArena().Init(rank, combatPower, callback);
        },null));
    }
    public static UI_SharePve GetSharePve()
    {
        return CreateGetUI<UI_SharePve>("Share/UI_SharePve");
    }
    public static void DestroySharePve()
    {
        DestroyUI<UI_SharePve>();
    }
    public static void ShowSharePve(int stageNum, int combatPower,System.Action callback = null)
    {
        // Same load-then-init pattern as ShowShareArena, with the stage number in place of the
        // rank.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_SharePve.GetResName(), delegate()
        {
            UIManager.GetSharePve().Init(stageNum, combatPower, callback);
        }, null));
    }

    public static UI_ShareTower GetShareTower()
    {
        return CreateGetUI<UI_ShareTower>("Share/UI_ShareTower");
    }
    public static void DestroyShareTower()
    {
        DestroyUI<UI_ShareTower>();
    }
    public static void ShowShareTower(int stageNum, int combatPower,System.Action callback = null)
    {
        // Same load-then-init pattern, on the tower share screen.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ShareTower.GetResName(), delegate()
        {
            UIManager.GetShareTower().Init(stageNum, combatPower, callback);
        }, null));
    }
    public static UI_ShareFriendSelect GetShareFriendSelect()
    {
        return CreateGetUI<UI_ShareFriendSelect>("Share/UI_ShareFriendSelect");
    }
    public static void DestroyShareFriendSelect()
    {
        DestroyUI<UI_ShareFriendSelect>();
    }
    public static UI_WorldBossDamadge GetWorldBossDamadge()
    {
        return CreateGetUI<UI_WorldBossDamadge>("WorldBoss/UI_WorldBossDamadge");
    }
    public static void DestroyWorldBossDamadge()
    {
        DestroyUI<UI_WorldBossDamadge>();
    }
    public static UI_WorldBossBattleEnd GetWorldBossBattleEnd()
    {
        return CreateGetUI<UI_WorldBossBattleEnd>("WorldBoss/UI_WorldBossBattleEnd");
    }
    public static void DestroyWorldBossBattleEnd()
    {
        DestroyUI<UI_WorldBossBattleEnd>();
    }
    public static UI_WorldBossWeekAward GetWorldBossWeekAward()
    {
        return CreateGetUI<UI_WorldBossWeekAward>("WorldBoss/UI_WorldBossWeekAward");
    }
    public static void DestroyWorldBossWeekAward()
    {
        DestroyUI<UI_WorldBossWeekAward>();
    }
    public static UI_BattlePetAnim GetBattlePetAnim()
    {
        return CreateGetUI<UI_BattlePetAnim>("BattleItem/UI_BattlePetAnim");
    }
    public static void DestroyBattlePetAnim()
    {
        DestroyUI<UI_BattlePetAnim>();
    }
    #endregion
    #region
    public static UI_CreateCharacter GetCreateCharacter()
    {
        return CreateGetUI<UI_CreateCharacter>("Login/UI_CreateCharacter");
    }
    public static void DestroyCreateCharacter()
    {
        DestroyUI<UI_CreateCharacter>();
    }
    /// <summary>
    /// 获取城镇npc对话dialog
    /// </summary>
    /// <returns>The town npc dialog.</returns>
    public static Town_NPCDialog GetTownNpcDialog()
    {
        // The town and battle dialogs share the BattleItem/UI_BattleDialog prefab under different
        // components, so each has its own entry.
        return CreateGetUI<Town_NPCDialog>("BattleItem/UI_BattleDialog");
    }
    public static void DestroyTownNpcDialog()
    {
        DestroyUI<Town_NPCDialog>();
    }
    /// <summary>
    /// 获取战斗中npc对话dialog
    /// </summary>
    /// <returns>The battle dialog.</returns>
    public static UI_BattleDialog GetBattleDialog()
    {
        return CreateGetUI<UI_BattleDialog>("BattleItem/UI_BattleDialog");
    }
    public static void DestroyBattleDialog()
    {
        DestroyUI<UI_BattleDialog>();
    }
    public static UI_BattleHeroIntro GetBattleHeroIntro()
    {
        return CreateGetUI<UI_BattleHeroIntro>("BattleItem/UI_BattleHeroIntro");
    }
    public static void DestroyBattleHeroIntro()
    {
        DestroyUI<UI_BattleHeroIntro>();
    }
    public static UI_HeroPreview GetHeroPreview()
    {
        return CreateGetUI<UI_HeroPreview>("Pubs/UI_HeroPreview");
    }
    public static void DestroyHeroPreview()
    {
        DestroyUI<UI_HeroPreview>();
    }
    #endregion
    #region 果丸酒馆
    public static UI_PubsItem GetPubsItem()
    {
        return CreateGetUI<UI_PubsItem>("Pubs/UI_PubsItem");
    }
    public static void DestroyPubsItem()
    {
        DestroyUI<UI_PubsItem>();
    }
    #endregion
    #region 竞技场
    public static UI_ArenaRankUp GetArenaRankUp()
    {
        return CreateGetUI<UI_ArenaRankUp>("Arena/UI_ArenaRankUp");
    }
    public static void DestroyArenaRankUp()
    {
        DestroyUI<UI_ArenaRankUp>();
    }
    public static UI_ShoppingGuide GetShoppingGuide()
    {
        return CreateGetUI<UI_ShoppingGuide>("Tips/UI_ShoppingGuide");
    }
    public static void DestroyShoppingGuide()
    {
        DestroyUI<UI_ShoppingGuide>();
    }
    public static UI_ArenaTop GetArenaTop()
    {
        return CreateGetUI<UI_ArenaTop>("Arena/UI_ArenaTop");
    }
    public static void DestroyArenaTop()
    {
        DestroyUI<UI_ArenaTop>();
    }
    #endregion
    #region 果丸酒馆
    public static UI_PubsHero GetPubsHero()
    {
        return CreateGetUI<UI_PubsHero>("Pubs/UI_PubsHero");
    }
    public static void DestroyPubsHero()
    {
        DestroyUI<UI_PubsHero>();
    }
    public static UI_HeroGetPath GetHeroGetPath()
    {
        return CreateGetUI<UI_HeroGetPath>("Pubs/UI_HeroGetPath");
    }
    public static void DestroyHeroGetPath()
    {
        DestroyUI<UI_HeroGetPath>();
    }
    public static UI_HeroSkillPreview GetHeroSkillPreview()
    {
        return CreateGetUI<UI_HeroSkillPreview>("Pubs/UI_HeroSkillPreview");
    }
    public static void DestroyHeroSkillPreview()
    {
        DestroyUI<UI_HeroSkillPreview>();
    }
    public static UI_StarPanel GetStarPanel()
    {
        return CreateGetUI<UI_StarPanel>("StarPanel/UI_StarPanel");
    }
    public static void DestroyStarPanel()
    {
        DestroyUI<UI_StarPanel>();
    }
    public static UI_PubsTenPump GetPubsTenPump()
    {
        return CreateGetUI<UI_PubsTenPump>("Pubs/UI_PubsTenPump");
    }
    public static void DestroyPubsTenPump()
    {
        DestroyUI<UI_PubsTenPump>();
    }
    public static UI_PubsBackground GetPubsBackground()
    {
        return CreateGetUI<UI_PubsBackground>("Pubs/UI_PubsBackground");
    }
    public static void DestroyPubsBackground()
    {
        DestroyUI<UI_PubsBackground>();
    }
    public static UI_PubsBg GetPubsBg()
    {
        return CreateGetUI<UI_PubsBg>("Pubs/UI_PubsBg");
    }
    public static void DestroyPubsBg()
    {
        DestroyUI<UI_PubsBg>();
    }
    #endregion
    #region 布阵界面
	/// <summary>
	/// The first call creates the formation normally. Later calls use forceCreate, so every call
	/// after the first instantiates a new instance and registers it in place of the previous one.
	/// </summary>
	public static UI_Formation_Hero GetUIFormation()
	{
		if (!UIExist<UI_Formation_Hero>())
			return CreateGetUI<UI_Formation_Hero>("Formation/UI_Formation");
		return CreateGetUI<UI_Formation_Hero>("Formation/UI_Formation", null, true);
	}
	public static void DestroyUIFormation()
	{
		DestroyUI<UI_Formation_Hero>();
	}
    public static UI_HeroEquip GetHeroEquip()
    {
        UI_Hero ui = GetHero();
        // The equip panel is attached under the hero screen, which is created or raised first.
        return CreateGetUI<UI_HeroEquip>("Hero/UI_HeroEquip", ui.gameObject);
    }
    public static void DestroyHeroEquip()
    {
        DestroyUI<UI_HeroEquip>();
    }
    /// <summary>
    /// Unparented version of the hero equip panel. It shares the registry entry with GetHeroEquip,
    /// so only one of the two is registered at a time.
    /// </summary>
    public static UI_HeroEquip GetHeroEquip2()
    {
        return CreateGetUI<UI_HeroEquip>("Hero/UI_HeroEquip");
    }
    public static UI_HeroRareUp GetHeroRareUp()
    {
        UI_Hero ui = GetHero();
        return CreateGetUI<UI_HeroRareUp>("Hero/UI_HeroRareUp", ui.gameObject);
    }
    public static void DestroyHeroRareUp()
    {
        DestroyUI<UI_HeroRareUp>();
    }
    public static UI_HeroStarUp GetHeroStarUp()
    {
        UI_Hero ui = GetHero();
        return CreateGetUI<UI_HeroStarUp>("Hero/UI_HeroStarUp", ui.gameObject);
    }
    public static void DestroyHeroStarUp()
    {
        DestroyUI<UI_HeroStarUp>();
    }
    public static UI_SuccessDialog GetSuccessDialog()
    {
        return CreateGetUI<UI_SuccessDialog>("Tips/UI_SuccessDialog");
    }
    public static void DestroySuccessDialog()
    {
        DestroyUI<UI_SuccessDialog>();
    }
    public static UI_SuccessDialog2 GetSuccessDialog2()
    {
        return CreateGetUI<UI_SuccessDialog2>("Hero/UI_SuccessDialog2");
    }
    public static void DestroySuccessDialog2()
    {
        DestroyUI<UI_SuccessDialog2>();
    }
    public static UI_SuccessDialog3 GetSuccessDialog3()
    {
        return CreateGetUI<UI_SuccessDialog3>("Tips/UI_SuccessDialog3");
    }
    public static void DestroySuccessDialog3()
    {
        DestroyUI<UI_SuccessDialog3>();
    }
    #endregion

    #region Technical
    public static UI_CreateCharacter2 GetCreateCharacter2()
    {
        return CreateGetUI<UI_CreateCharacter2>("Login/UI_CreatCharacter2");
    }
    public static void DestroyCreateCharacter2()
    {
        DestroyUI<UI_CreateCharacter2>();
    }
    #endregion
    #region 选择装备界面
    /// <summary>
    /// 选择装备要提升的等级
    /// </summary>
    /// <returns>The equip level up aim.</returns>
    public static UI_EquipLvUpAim GetEquipLvUpAim()
    {
        UI_EquipLevelUp ui = GetEquipLevelUP();
        // The aim panel is attached under the level-up panel, which itself sits under the power-up
        // screen. Both are created or raised first.
        return CreateGetUI<UI_EquipLvUpAim>("Equipment/UI_EquipLvUpAim", ui.gameObject);
    }

    public static UI_EquipLvUpAim GetEquipLvUpAim2()
    {
        // Unparented version under UI Root. It shares the UI_EquipLvUpAim registry entry with
        // GetEquipLvUpAim.
        return CreateGetUI<UI_EquipLvUpAim>("Equipment/UI_EquipLvUpAim");
    }
    public static void DestroyEquipLvUpAim()
    {
        DestroyUI<UI_EquipLvUpAim>();
    }
    #endregion
    #region 游戏简介
    public static UI_GameIntroduction GetGameIntroduction()
    {
        return CreateGetUI<UI_GameIntroduction>("Tips/UI_GameIntroduction");
    }
    public static void DestroyGameIntroduction()
    {
        DestroyUI<UI_GameIntroduction>();
    }
    #endregion
    #region jadestone
    public static UI_GoldStone GetGoldStone()
    {
        return CreateGetUI<UI_GoldStone>("MainUI/UI_GoldStone");
    }
    public static void DestroyGoldStone()
    {
        DestroyUI<UI_GoldStone>();
    }
    #endregion
    public static UI_Notice GetNotice()
    {
        return CreateGetUI<UI_Notice>("MainUI/UI_Notice");
    }
    public static void DestroyNotice()
    {
        DestroyUI<UI_Notice>();
    }
    #region 神界宝箱商城
    public static UI_BoxShop GetBoxShop()
    {
        return CreateGetUI<UI_BoxShop>("MainUI/UI_BoxShop");
    }
    public static void DestroyBoxShop()
    {
        DestroyUI<UI_BoxShop>();
    }
    public static UI_BoxShopFragment GetBoxShopFragment()
    {
        return CreateGetUI<UI_BoxShopFragment>("MainUI/UI_BoxShopFragment");
    }
    public static void DestroyBoxShopFragment()
    {
        DestroyUI<UI_BoxShopFragment>();
    }
    #endregion
    #region 竞赛专用
    public static UI_Arena GetArenaMain()
    {
        return CreateGetUI<UI_Arena>("Arena/UI_Arena");
    }
    public static void DestroyArenaMain()
    {
        DestroyUI<UI_Arena>();
    }
    public static UI_Pubs_New GetPubs_New()
    {
        return CreateGetUI<UI_Pubs_New>("Pubs/UI_Pubs_New");
    }
    public static void DestroyPubs_New()
    {
        DestroyUI<UI_Pubs_New>();
    }
    public static UI_ArenaReport GetArenaReport()
    {
        return CreateGetUI<UI_ArenaReport>("Arena/UI_ArenaReport");
    }
    public static void DestroyArenaReport()
    {
        DestroyUI<UI_ArenaReport>();
    }
    public static UI_ArenaRank GetArenaRank()
    {
        return CreateGetUI<UI_ArenaRank>("Arena/UI_ArenaRank");
    }
    public static void DestroyArenaRank()
    {
        DestroyUI<UI_ArenaRank>();
    }
    public static UI_PVPBattleEnd GetPVPBattleEnd()
    {
        return CreateGetUI<UI_PVPBattleEnd>("Battle/UI_PVPBattleEnd");
    }
    public static void DestroyPVPBattleEnd()
    {
        DestroyUI<UI_PVPBattleEnd>();
    }
    public static UI_PvPDailyReward GetPvPDailyReward()
    {
        return CreateGetUI<UI_PvPDailyReward>("Arena/UI_PvPDailyReward");
    }
    public static void DestroyPvPDailyReward()
    {
        DestroyUI<UI_PvPDailyReward>();
    }
    #endregion
    #region 纹章
    /// <summary>
    /// 侠客纹章界面
    /// </summary>
    /// <returns></returns>
    public static UI_CoatOfArm GetCoatOfArm()
    {
        return CreateGetUI<UI_CoatOfArm>("CoatOfArm/UI_CoatOfArm");
    }
    public static void DestroyCoatOfArm()
    {
        DestroyUI<UI_CoatOfArm>();
    }
    /// <summary>
    /// 侠气背包界面
    /// </summary>
    /// <returns></returns>
    public static UI_BadgeBag GetBadgeBag()
    {
        return CreateGetUI<UI_BadgeBag>("CoatOfArm/UI_BadgeBag");
    }
    public static void DestroyBadgeBag()
    {
        DestroyUI<UI_BadgeBag>();
    }
    public static UI_Transformation GetTransformation()
    {
        return CreateGetUI<UI_Transformation>("StarPanel/UI_Transformation");
    }
    public static void DestroyTransformation()
    {
        DestroyUI<UI_Transformation>();
    }
    public static UI_HeroLvUp GetHeroLvUp()
    {
        return CreateGetUI<UI_HeroLvUp>("Tips/UI_HeroLvUp");
    }
    public static void DestroyHeroLvUp()
    {
        DestroyUI<UI_HeroLvUp>();
    }

    #region 纹章scroll锁
    public static UI_BadgeLock GetBadgeLock()
    {
        UI_Hero ui = GetHero();
        return CreateGetUI<UI_BadgeLock>("CoatOfArm/UI_BadgeLock", ui.gameObject);
    }
    public static void DestroyBadgeLock()
    {
        DestroyUI<UI_BadgeLock>();
    }
    #endregion
    #region 预设UI_BadgeSet
    public static UI_BadgeSet GetBadgeSet()
    {
        return CreateGetUI<UI_BadgeSet>("CoatOfArm/UI_BadgeSet");
    }
    public static void DestroyBadgeSet()
    {
        DestroyUI<UI_BadgeSet>();
    }
    #endregion
    #region 预设UI_HeroMorph
    public static UI_HeroMorph GetHeroMorph()
    {
        UI_Hero ui = GetHero();
        return CreateGetUI<UI_HeroMorph>("Hero/UI_HeroMorph", ui.gameObject);
    }
    public static void DestroyHeroMorph()
    {
        DestroyUI<UI_HeroMorph>();
    }
    #endregion
    #region 预设UI_BadgeImprovedRight
    public static UI_BadgeImprovedRight GetBadgeImprovedRight()
    {
        return CreateGetUI<UI_BadgeImprovedRight>("CoatOfArm/UI_BadgeImprovedRight");
    }
    public static void DestroyBadgeImprovedRight()
    {
        DestroyUI<UI_BadgeImprovedRight>();
    }
    #endregion
    #region 预设UI_BadgeImprovedLeft
    public static UI_BadgeImprovedLeft GetBadgeImprovedLeft(GameObject parent = null)
    {
        return CreateGetUI<UI_BadgeImprovedLeft>("CoatOfArm/UI_BadgeImprovedLeft", parent);
    }
    public static void DestroyBadgeImprovedLeft()
    {
        DestroyUI<UI_BadgeImprovedLeft>();
    }
    #endregion
    public static UI_ChangeSkillName GetChangeSkillName()
    {
        return CreateGetUI<UI_ChangeSkillName>("Hero/UI_ChangeSkillName");
    }
    public static void DestroyChangeSkillName()
    {
        DestroyUI<UI_ChangeSkillName>();
    }
    public static UI_BackpackList GetBackpackList()
    {
        return CreateGetUI<UI_BackpackList>("Backpack/UI_BackpackList");
    }
    public static void DestroyBackpackList()
    {
        DestroyUI<UI_BackpackList>();
    }
    public static UI_OpenItem GetOpenItem()
    {
        return CreateGetUI<UI_OpenItem>("Backpack/UI_OpenItem");
    }
    public static void DestroyOpenItem()
    {
        DestroyUI<UI_OpenItem>();
    }
    public static UI_SellItem GetSellItem()
    {
        return CreateGetUI<UI_SellItem>("Backpack/UI_SellItem");
    }
    public static void DestroySellItem()
    {
        DestroyUI<UI_SellItem>();
    }
    #region 预设UI_AutoSell
    public static UI_AutoSell GetAutoSell()
    {
        return CreateGetUI<UI_AutoSell>("Shop/UI_AutoSell");
    }
    public static void DestroyAutoSell()
    {
        DestroyUI<UI_AutoSell>();
    }
    #endregion
    #region 预设UI_ShopBlack
    public static UI_Shop GetShop()
    {
        return CreateGetUI<UI_Shop>("Shop/UI_Shop");
    }
    public static void DestroyShop()
    {
        DestroyUI<UI_Shop>();
    }
    
    /// <summary>
    /// Black-market shop uses a different prefab but the same UI_Shop component, so it shares the
    /// normal shop's registry entry, and either Destroy removes whichever one is registered.
    /// </summary>
    public static UI_Shop GetShopBlack()
    {
        return CreateGetUI<UI_Shop>("Shop/UI_ShopBlack");
    }
    public static void DestroyShopBlack()
    {
        DestroyUI<UI_Shop>();
    }
    #endregion
    public static UI_MapDialog GetMapDialog()
    {
        return CreateGetUI<UI_MapDialog>("BattleChoose/UI_MapDialog");
    }
    public static void DestroyMapDialog()
    {
        DestroyUI<UI_MapDialog>();
    }
    public static UI_Friend GetFriend()
    {
        return CreateGetUI<UI_Friend>("Friend/UI_Friend");
    }
    public static void DestroyFriend()
    {
        DestroyUI<UI_Friend>();
    }
    public static UI_SearchId GetSearchId()
    {
        return CreateGetUI<UI_SearchId>("Friend/UI_SearchId");
    }
    public static void DestroySearchId()
    {
        DestroyUI<UI_SearchId>();
    }
    public static UI_AddFriendsDialog GetAddFriendDialog()
    {
        return CreateGetUI<UI_AddFriendsDialog>("Friend/UI_AddFriendsDialog");
    }
    public static void DestroyAddFriendDialog()
    {
        DestroyUI<UI_AddFriendsDialog>();
    }
    public static UI_MailBox GetMailBox()
    {
        return CreateGetUI<UI_MailBox>("Mail/UI_MailBox");
    }
    public static void DestroyMailBox()
    {
        DestroyUI<UI_MailBox>();
    }
    public static UI_ReadMail GetReadMail()
    {
        return CreateGetUI<UI_ReadMail>("Mail/UI_ReadMail");
    }
    public static void DestroyReadMail()
    {
        DestroyUI<UI_ReadMail>();
    }
    public static UI_BattleWin GetBattleWin()
    {
        return CreateGetUI<UI_BattleWin>("Battle/UI_BattleWin");
    }
    public static void DestroyBattleWin()
    {
        DestroyUI<UI_BattleWin>();
    }
    public static UI_BreakRecord GetBreakRecord()
    {
        return CreateGetUI<UI_BreakRecord>("Battle/UI_BreakRecord");
    }
    public static void DestroyBreakRecord()
    {
        DestroyUI<UI_BreakRecord>();
    }
    public static UI_BattleFailure GetBattleFailure()
    {
        return CreateGetUI<UI_BattleFailure>("Battle/UI_BattleFailure");
    }
    public static void DestroyBattleFailure()
    {
        DestroyUI<UI_BattleFailure>();
    }
    public static UI_MyPlayerInfo GetMyPlayerInfo()
    {
        // The player info screen is built from PlayerInfo/UI_PlayerInfo under the UI_MyPlayerInfo
        // component.
        return CreateGetUI<UI_MyPlayerInfo>("PlayerInfo/UI_PlayerInfo");
    }
    /// <summary>
    /// The town scene is hidden before the player info screen is destroyed.
    /// </summary>
    public static void DestroyMyPlayerInfo()
    {
        // ShowScene(false) is used here, not ShowAll(false) as in DestroyMainUI and
        // DestroyUnionHall.
        Town_Manager.SceneCtrl.ShowScene(false);
        DestroyUI<UI_MyPlayerInfo>();
        
    }
    /// <summary>
    /// 获取英雄头像和品质ui
    /// </summary>
    /// <returns>The hero circle.</returns>
    /// <param name="parent">Parent.</param>
    public static UI_HeroCircle GetHeroCircle(GameObject parent = null)
    {
        // parent is passed through, so the hero circle can sit under a given object; null places
        // it under UI Root.
        return CreateGetUI<UI_HeroCircle>("Tips/UI_HeroCircle", parent);
    }
    public static UI_RobGold GetRobGold()
    {
        return CreateGetUI<UI_RobGold>("RobGold/UI_RobGold");
    }
    public static void DestroyRobGold()
    {
        DestroyUI<UI_RobGold>();
    }

    public static UI_FriendInfo GetFriendInfo()
    {
        return CreateGetUI<UI_FriendInfo>("PlayerInfo/UI_FriendInfo");
    }
    public static void DestroyFriendInfo()
    {
        DestroyUI<UI_FriendInfo>();
    }
    public static UI_ChangeNameConfirm GetChangeNameConfirm()
    {
        return CreateGetUI<UI_ChangeNameConfirm>("Tips/UI_ChangeName");
    }
    public static void DestroyChangeNameConfirm()
    {
        DestroyUI<UI_ChangeNameConfirm>();
    }
    public static UI_ArenaInfo GetArenaInfo()
    {
        return CreateGetUI<UI_ArenaInfo>("PlayerInfo/UI_ArenaInfo");
    }
    public static void DestroyArenaInfo()
    {
        DestroyUI<UI_ArenaInfo>();
    }
    public static UI_MopUpResult GetMopUpResult()
    {
        return CreateGetUI<UI_MopUpResult>("BattleChoose/UI_MopUpResult");
    }
    public static void DestroyMopUpResult()
    {
        DestroyUI<UI_MopUpResult>();
    }
  
    /// <summary>
    /// 扫荡界面
    /// </summary>
    /// <returns>The user interface auto sweep.</returns>
    public static UI_AutoSweep GetUIAutoSweep()
    {
        return CreateGetUI<UI_AutoSweep>("AutoSweep/UI_AutoSweep");
    }
    public static void DestroyUIAutoSweep()
    {
        DestroyUI<UI_AutoSweep>();
    }
    /// <summary>
    /// 连击技能
    /// </summary>
    /// <returns>The combo skill.</returns>
    public static UI_ComboSkill GetComboSkill()
    {
        return CreateGetUI<UI_ComboSkill>("ComboSkill/UI_ComboSkill");
    }
    public static void DestroyComboSkill()
    {
        DestroyUI<UI_ComboSkill>();
    }
    /// <summary>
    /// 连击技能配置界面
    /// </summary>
    /// <returns>The combo skill set.</returns>
    public static UI_ComboSkillSet GetComboSkillSet()
    {
        return CreateGetUI<UI_ComboSkillSet>("ComboSkill/UI_ComboSkillSet");
    }
    public static void DestroyComboSkillSet()
    {
        DestroyUI<UI_ComboSkillSet>();
    }
    public static UI_ComboChoose GetComboChoose()
    {
        return CreateGetUI<UI_ComboChoose>("ComboSkill/UI_ComboChoose");
    }
    public static void DestroyComboChoose()
    {
        DestroyUI<UI_ComboChoose>();
    }
    public static UI_ComboSkillReset GetComboSkillReset()
    {
        return CreateGetUI<UI_ComboSkillReset>("ComboSkill/UI_ComboSkillReset");
    }
    public static void DestroyComboSkillReset()
    {
        DestroyUI<UI_ComboSkillReset>();
    }
    public static UI_ComboSkillPreview GetComboSkillPreview()
    {
        return CreateGetUI<UI_ComboSkillPreview>("ComboSkill/UI_ComboSkillPreview");
    }
    public static void DestroyComboSkillPreview()
    {
        DestroyUI<UI_ComboSkillPreview>();
    }
    //获取爆连击技能释放界面
    public static UI_SkipComboSkill GetSkipComboSkill()
    {
        // As with the formation, calls after the first force a new instance.
        if (!UIExist<UI_SkipComboSkill>())
            return CreateGetUI<UI_SkipComboSkill>("ComboSkill/UI_SkipComboSkill");
        return CreateGetUI<UI_SkipComboSkill>("ComboSkill/UI_SkipComboSkill", null, true);
    }
    public static void DestroySkipComboSkill()
    {
        DestroyUI<UI_SkipComboSkill>();

    }
#endregion
	#region 掠夺购买次数
	public static UI_PlunderBuyTimes GetPlunderBuyTimes()
	{
		return CreateGetUI<UI_PlunderBuyTimes>("Tips/UI_PlunderBuyTimes");
	}
	public static void DestroyPlunderBuyTimes()
	{
		DestroyUI<UI_PlunderBuyTimes>();
	}
	#endregion
	#region 掠夺布阵界面
	public static UI_RobGoldFormationDefence GetRobGoldFormationDefence()
	{
		// The defence and attack rob-gold formations share the RobGold/UI_RobGoldAD prefab, each
		// under its own entry.
		return CreateGetUI<UI_RobGoldFormationDefence>("RobGold/UI_RobGoldAD");
	}
	public static void DestroyRobGoldFormationDefence()
	{
		DestroyUI<UI_RobGoldFormationDefence>();
	}
	public static UI_RobGoldFormationAttack GetRobGoldFormationAttack()
	{
		return CreateGetUI<UI_RobGoldFormationAttack>("RobGold/UI_RobGoldAD");
	}
	public static void DestroyRobGoldFormationAttack()
	{
		DestroyUI<UI_RobGoldFormationAttack>();
	}
    /// <summary>
    /// These formation variants share the UI_Formation prefab. Each component type has its own
    /// registry entry, so several can exist at once.
    /// </summary>
    public static UI_Formation_DefenseRobGold GetFormation_DefenseRobGold()
    {
        return CreateGetUI<UI_Formation_DefenseRobGold>("Formation/UI_Formation");
    }
	public static void DestroyFormation_DefenseRobGold()
	{
		DestroyUI<UI_Formation_DefenseRobGold>();
	}
    public static UI_Formation_AttackRobGold GetFormation_AttackRobGold()
    {
        return CreateGetUI<UI_Formation_AttackRobGold>("Formation/UI_Formation");
    }
	public static void DestroyFormation_AttackRobGold()
	{
		DestroyUI<UI_Formation_AttackRobGold>();
	}
	public static UI_Formation_AttackWorldBoss GetFormation_AttackWorldBoss()
	{
		return CreateGetUI<UI_Formation_AttackWorldBoss>("Formation/UI_Formation");
	}
	public static void DestroyFormation_AttackWorldBoss()
	{
		DestroyUI<UI_Formation_AttackWorldBoss>();
	}
	#endregion
    #region 连击技能等级详情界面
    public static UI_ComboSkillInfo GetComboSkillInfo()
    {
        return CreateGetUI<UI_ComboSkillInfo>("ComboSkill/UI_ComboSkillInfo");
    }
    public static void DestroyComboSkillInfo()
    {
        DestroyUI<UI_ComboSkillInfo>();
    }
    #endregion
    #region 宝石升级界面
    public static UI_GemLevelUp GetGemLevelUp()
    {
        return CreateGetUI<UI_GemLevelUp>("Hero/UI_GemLevelUp");
    }
    public static void DestroyGemLevelUp()
    {
        DestroyUI<UI_GemLevelUp>();
    }
    #endregion
    #region integrated  大事件
    public static UI_BigEvent GetBigEvent()
    {
        return CreateGetUI<UI_BigEvent>("MainUI/UI_BigEvent");
    }
    public static void DestroyBigEvent()
    {
        DestroyUI<UI_BigEvent>();
    }
    #endregion
    #region 解锁界面
    public static UI_ComboUnLock GetComboUnLock()
    {
        return CreateGetUI<UI_ComboUnLock>("ComboSkill/UI_ComboUnLock");
    }
    public static void DestroyComboUnLock()
    {
        DestroyUI<UI_ComboUnLock>();
    }
    #endregion
    #region 掠夺失败界面
    public static UI_RobGoldFailure GetRobGoldFailure()
    {
        return CreateGetUI<UI_RobGoldFailure>("RobGold/UI_RobGoldFailure");
    }
    public static void DestroyRobGoldFailure()
    {
        DestroyUI<UI_RobGoldFailure>();
    }
	#endregion
    #region 逆天改命界面
    public static UI_LimitTimeShop GetLimitTimeShop()
    {
        return CreateGetUI<UI_LimitTimeShop>("Battle/UI_LimitTimeShop");
    }
    public static void DestroyLimitTimeShop()
    {
        DestroyUI<UI_LimitTimeShop>();
    }
    #endregion
    #region 自动扫荡界面
    /// <summary>
    /// 任务界面
    /// </summary>
    /// <returns></returns>
    public static UI_Mission GetMission()
    {
        return CreateGetUI<UI_Mission>("Task/UI_Mission");
    }
    public static void DestroyMission()
    {
        DestroyUI<UI_Mission>();
    }

    /// <summary>
    /// 充值界面
    /// </summary>
    /// <returns></returns>
    public static UI_Recharge GetRecharge()
    {
        return CreateGetUI<UI_Recharge>("Recharge/UI_Recharge");
    }
    public static void DestroyRecharge()
    {
        DestroyUI<UI_Recharge>();
    }

    /// <summary>
    /// 难度选择界面
    /// </summary>
    /// <returns></returns>
    public static UI_ChooseDifficulty GetChooseDifficulty()
    {
        return CreateGetUI<UI_ChooseDifficulty>("Active/UI_ChooseDifficulty");
    }
    public static void DestroyChooseDifficulty()
    {
        DestroyUI<UI_ChooseDifficulty>();
    }

    /// <summary>
    /// 活动界面
    /// </summary>
    /// <returns></returns>
    public static UI_Activity GetActivity()
    {
        return CreateGetUI<UI_Activity>("Active/UI_Activity");
    }
    public static void DestroyActivity()
    {
        DestroyUI<UI_Activity>();
    }

    #region 神界任务
    public static UI_KingdomMission GetKingdomMission()
    {
        // Kingdom mission is another component on the Active/UI_Activity prefab, with its own
        // entry.
        return CreateGetUI<UI_KingdomMission>("Active/UI_Activity");
    }
    public static void DestroyKingdomMission()
    {
        DestroyUI<UI_KingdomMission>();
    }

    #endregion
    /// <summary>
    /// 每日奖励界面
    /// </summary>
    /// <returns></returns>
    public static UI_DailyReward GetDailyReward()
    {
        return CreateGetUI<UI_DailyReward>("MainUI/UI_DailyReward");
    }
    public static void DestroyDailyReward()
    {
        DestroyUI<UI_DailyReward>();
    }

    /// <summary>
    /// 每日奖励领取界面
    /// </summary>
    /// <returns></returns>
	public static UI_DailyAwardGet GetDailyAwardGet()
	{
		return CreateGetUI<UI_DailyAwardGet>("MainUI/UI_DailyAwardGet");
	}
	public static void DestroyDailyAwardGet()
	{
		DestroyUI<UI_DailyAwardGet>();
	}

	public static UI_Chat GetChat(GameObject uiMain)
	{
		// The chat panel is attached under the main screen object passed in.
		return CreateGetUI<UI_Chat>("MainUI/UI_Chat",uiMain);
	}
	public static void DestroyChat()
	{
		DestroyUI<UI_Chat>();
	}
	public static UI_MissionDialog GetMissionDialog()
	{
        return CreateGetUI<UI_MissionDialog>("Task/UI_MissionDialog");
	}

	public static void DestroyMissionDialog()
	{
        DestroyUI<UI_MissionDialog>();
	}
    #endregion
    #region 掠夺奖励界面
    public static UI_PlunderReward GetPlunderReward()
    {
        return CreateGetUI<UI_PlunderReward>("Tips/UI_PlunderReward");
    }
    public static void DestroyPlunderReward()
    {
        DestroyUI<UI_PlunderReward>();
    }
	#endregion
    #region 掠夺布阵界面
    public static UI_HeroFormation GetHeroFormation()
    {
        // Hero formation is one more component on the RobGold/UI_RobGoldAD prefab.
        return CreateGetUI<UI_HeroFormation>("RobGold/UI_RobGoldAD");
    }
    public static void DestroyHeroFormation()
    {
        DestroyUI<UI_HeroFormation>();
    }
	#endregion
    #region 教程界面
    public static UI_GameCourseAnim GetGameCourseAnim()
    {
        return CreateGetUI<UI_GameCourseAnim>("GameGuide/UI_GameGuide");
    }
    public static void DestroyGameCourseAnim()
    {
        DestroyUI<UI_GameCourseAnim>();
    }
    
    #endregion
    #region 宠物主要界面
    public static UI_Pet GetPet()
    {
        return CreateGetUI<UI_Pet>("Pet/UI_Pet");
    }
    public static void DestroyPet()
    {
        DestroyUI<UI_Pet>();
    }
	#endregion
	#region 委托界面
	public static UI_Entrust GetEntrust()
	{
		return CreateGetUI<UI_Entrust>("Entrust/UI_Entrust");
	}
	public static void DestroyEntrust()
	{
		DestroyUI<UI_Entrust>();
	}
	
	public static UI_ConsignationInfo GetConsignationInfo()
	{
		return CreateGetUI<UI_ConsignationInfo>("Entrust/UI_ConsignationInfo");
	}
	public static void DestroyConsignationInfo()
	{
		DestroyUI<UI_ConsignationInfo>();
	}
	
	public static UI_EntrustHeroList GetEntrustHeroList()
	{
		return CreateGetUI<UI_EntrustHeroList>("Entrust/UI_EntrustHeroList");
	}
	public static void DestroyEntrustHeroList()
	{
		DestroyUI<UI_EntrustHeroList>();
	}
	
	public static UI_EntrustReward GetEntrustReward()
	{
		return CreateGetUI<UI_EntrustReward>("Entrust/UI_EntrustReward");
	}
	public static void DestroyEntrustReward()
	{
		DestroyUI<UI_EntrustReward>();
	}
	public static UI_FirstPayReward GetFirstPayReward()
	{
		return CreateGetUI<UI_FirstPayReward>("Recharge/UI_FirstPayReward");
	}
	public static void DestroyFirstPayReward()
	{
		DestroyUI<UI_FirstPayReward>();
	}
	public static UI_SkipEntrust GetSkipEntrust()
	{
		// Skip entrust is built from the Battle/UI_LimitTimeShop prefab, the same one
		// GetLimitTimeShop uses.
		return CreateGetUI<UI_SkipEntrust>("Battle/UI_LimitTimeShop");
	}
	public static void DestroySkipEntrust()
	{
		DestroyUI<UI_SkipEntrust>();
	}
	public static UI_EntrustStartConfirm GetEntrustStartConfirm()
	{
		return CreateGetUI<UI_EntrustStartConfirm>("Entrust/UI_EntrustStartConfirm");
	}
	public static void DestroyEntrustStartConfirm()
	{
		DestroyUI<UI_EntrustStartConfirm>();
	}
	#endregion
    #region 委托界面
    /// <summary>
    /// Pet detail reuses the hero prefab. Pet page, evolution and team panels are parented under
    /// it.
    /// </summary>
    public static UI_PetDetail GetPetDetail()
    {
        return CreateGetUI<UI_PetDetail>("Hero/UI_Hero");
    }
    public static void DestroyPetDetail()
    {
        DestroyUI<UI_PetDetail>();
    }
    public static UI_PetNewSkill GetPetNewSkill()
    {
        return CreateGetUI<UI_PetNewSkill>("Pet/UI_PetNewSkill");
    }
    public static void DestroyPetNewSkill()
    {
        DestroyUI<UI_PetNewSkill>();
    }
    public static UI_PetChangeSkillSuccess GetPetChangeSkillSuccess()
    {
        return CreateGetUI<UI_PetChangeSkillSuccess>("Pet/UI_PetChangeSkillSuccess");
    }
    public static void DestroyPetChangeSkillSuccess()
    {
        DestroyUI<UI_PetChangeSkillSuccess>();
    }

    public static UI_PetPage GetPetPage()
    {
        // GetPetDetail creates or raises the pet detail screen first, and the page is attached
        // under it.
        return CreateGetUI<UI_PetPage>("Pet/UI_PetPage", GetPetDetail().gameObject);
    }
    public static void DestroyPetPage()
    {
        DestroyUI<UI_PetPage>();
    }
    public static UI_PetEvo GetPetEvo()
    {
        return CreateGetUI<UI_PetEvo>("Pet/UI_PetEvo", GetPetDetail().gameObject);
    }
    public static void DestroyPetEvo()
    {
        DestroyUI<UI_PetEvo>();
    }
    public static UI_PetTeam GetPetTeam()
    {
        // Pet team uses the formation prefab, attached under the pet detail screen.
        return CreateGetUI<UI_PetTeam>("Formation/UI_Formation", GetPetDetail().gameObject);
    }
    public static void DestroyPetTeam()
    {
        DestroyUI<UI_PetTeam>();
    }
    public static UI_PetFoodList GetPetFoodList()
    {
        return CreateGetUI<UI_PetFoodList>("Pet/UI_PetFoodList");
    }
    public static void DestroyPetFoodList()
    {
        DestroyUI<UI_PetFoodList>();
    }
    public static UI_PetSkillChange GetPetSkillChange()
    {
        return CreateGetUI<UI_PetSkillChange>("Pet/UI_PetSkillChange");
    }
    public static void DestroyPetSkillChange()
    {
        DestroyUI<UI_PetSkillChange>();
    }
    #endregion
    #region 掠夺拉人丢漂流瓶
    public static UI_DriftBottleConfirm GetDriftBottleConfirm()
    {
        return CreateGetUI<UI_DriftBottleConfirm>("RobGold/UI_DriftBottleConfirm");
    }
    public static void DestroyDriftBottleConfirm()
    {
        DestroyUI<UI_DriftBottleConfirm>();
    }
    #endregion
    #region 掠夺战炮详细
    public static UI_RobGoldCannonInfo GetRobGoldCannonInfo()
    {
        return CreateGetUI<UI_RobGoldCannonInfo>("RobGold/UI_CannonResearch");
    }
    public static void DestroyRobGoldCannonInfo()
    {
        DestroyUI<UI_RobGoldCannonInfo>();
    }
    #endregion
    #region 掠夺排行败荣誉
    public static UI_RobHonor GetRobHonor()
    {
        return CreateGetUI<UI_RobHonor>("RobGold/UI_RobHonor");
    }
    public static void DestroyRobHonor()
    {
        DestroyUI<UI_RobHonor>();
    }
    #endregion
    #region 掠夺战报详情
    public static UI_RobGoldReport GetRobGoldReport()
    {
        return CreateGetUI<UI_RobGoldReport>("RobGold/UI_RobGoldReport");
    }
    public static void DestroyRobGoldReport()
    {
        DestroyUI<UI_RobGoldReport>();
    }
	#endregion
	#region 掠夺战炮升级界面
	public static UI_UnlockCannon GetUnlockCannon()
	{
		return CreateGetUI<UI_UnlockCannon>("RobGold/UI_UnlockCannon");
	}
	public static void DestroyUnlockCannon()
	{
		DestroyUI<UI_UnlockCannon>();
	}
	public static UI_CannonDetail GetCannonDetail()
	{
		return CreateGetUI<UI_CannonDetail>("RobGold/UI_CannonDetail");
	}
	public static void DestroyCannonDetail()
	{
		DestroyUI<UI_CannonDetail>();
	}
    #endregion
	#region 解决横向预制体占据纵向预制体资源问题 添加新预制体

	public static UI_Formation_ArenaDef GetFormationArenaDef()
	{
		// Arena defence, hero list, arena attack and expedition attack are all built from
		// Formation/UI_Formation, each under its own entry.
		return CreateGetUI<UI_Formation_ArenaDef>("Formation/UI_Formation");
	}
	public static void DestroyFormationArenaDef()
	{
		DestroyUI<UI_Formation_ArenaDef>();
	}
    public static UI_Formation_HeroList GetFormationHeroList()
    {
        return CreateGetUI<UI_Formation_HeroList>("Formation/UI_Formation");
    }
    public static void DestroyFormationHeroList()
    {
        DestroyUI<UI_Formation_HeroList>();
    }
    public static UI_Formation_ArenaAttack GetFormationArenaAttack()
	{
		return CreateGetUI<UI_Formation_ArenaAttack>("Formation/UI_Formation");
	}
	public static void DestroyFormationArenaAttack()
	{
		DestroyUI<UI_Formation_ArenaAttack>();
	}
	public static UI_ExpeditionAtk GetExpeditionAtk()
	{
		return CreateGetUI<UI_ExpeditionAtk>("Formation/UI_Formation");
	}
	public static void DestroyExpeditionAtk()
	{
		DestroyUI<UI_ExpeditionAtk>();
	}
	public static UI_ArenaAttack GetArenaAttack()
	{
		// Arena attack and expedition hero use RobGold/UI_RobGoldAD, each under its own component.
		return CreateGetUI<UI_ArenaAttack>("RobGold/UI_RobGoldAD");
	}
	public static void DestroyArenaAttack()
	{
		DestroyUI<UI_ArenaAttack>();
	}
    public static UI_ExpeditionHero GetExpeditionHero()
    {
        return CreateGetUI<UI_ExpeditionHero>("RobGold/UI_RobGoldAD");
    }
    public static void DestroyExpeditionHero()
    {
        DestroyUI<UI_ExpeditionHero>();
    }
	#endregion
	#region 模糊界面使得侠客化天
	public static UI_CannonStarRaise GetCannonStarRaise()
	{
		return CreateGetUI<UI_CannonStarRaise>("RobGold/UI_CannonStarRaise");
	}
	public static void DestroyCannonStarRaise()
	{
		DestroyUI<UI_CannonStarRaise>();
	}
	#endregion
	#region 经验类型侠客增加经验
	public static UI_HeroAddExp GetHeroAddExp()
	{
		return CreateGetUI<UI_HeroAddExp>("Hero/UI_HeroAddExp");
	}
	public static void DestroyHeroAddExp()
	{
		DestroyUI<UI_HeroAddExp>();
	}
	#endregion
	#region 新手有礼
	public static UI_SevenDay GetSevenDay()
	{
		return CreateGetUI<UI_SevenDay>("MainUI/UI_SevenDay");
	}
	public static void DestroySevenDay()
	{
		DestroyUI<UI_SevenDay>();
	}
	#endregion
	#region 活动
	public static UI_Events GetEvents()
	{
		return CreateGetUI<UI_Events>("Active/UI_Events");
	}
	public static void DestroyEvents()
	{
		DestroyUI<UI_Events>();
	}
	#endregion
	#region 设置
	public static UI_GameSetting GetGameSetting()
	{
		return CreateGetUI<UI_GameSetting>("MainUI/UI_GameSetting");
	}
	public static void DestroyGameSetting()
	{
		DestroyUI<UI_GameSetting>();
	}
	#endregion
    #region 首充
    public static UI_FirstPay GetFirstPay()
    {
        return CreateGetUI<UI_FirstPay>("MainUI/UI_FirstPay");
    }
    public static void DestroyFirstPay()
    {
        DestroyUI<UI_FirstPay>();
    }
    #endregion
    #region 图鉴升段
    public static UI_HeroRareTip GetHeroRareTip()
    {
        return CreateGetUI<UI_HeroRareTip>("HeroRareTip/UI_HeroRareTip");
    }
    public static void DestroyHeroRareTip()
    {
        DestroyUI<UI_HeroRareTip>();
    }
    #endregion


    #region 升星宝箱
    public static UI_StarBox GetStarBox()
    {
        return CreateGetUI<UI_StarBox>("StarBox/UI_StarBox");
    }
    public static void DestroyStarBox()
    {
        DestroyUI<UI_StarBox>();
    }
    #endregion
    #region 永斯莱姆
    public static UI_EchoChromeMain GetEchoChromeMain()
    {
        return CreateGetUI<UI_EchoChromeMain>("EchoChrome/UI_EchoChromeMain");
    }
    public static void DestroyEchoChromeMain()
    {
        DestroyUI<UI_EchoChromeMain>();

    }
    public static UI_EchoChromePass GetEchoChromePass()
    {
        return CreateGetUI<UI_EchoChromePass>("EchoChrome/UI_EchoChromePass");
    }
    public static void DestroyEchoChromePass()
    {
        DestroyUI<UI_EchoChromePass>();
    }
    #endregion
    #region 特定限时礼包
    public static UI_VipTimelimitPackage GetVipTimelimitPackage()
    {
        return CreateGetUI<UI_VipTimelimitPackage>("VipTimelimitPackage/UI_VipTimelimitPackage");
    }
    public static void DestroyVipTimelimitPackage()
    {
        DestroyUI<UI_VipTimelimitPackage>();
    }
    #endregion
    #region 每日修行日记
    public static UI_AddManual GetAddManual()
    {
        return CreateGetUI<UI_AddManual>("AddManual/UI_AddManual");
    }
    public static void DestroyAddManual()
    {
        DestroyUI<UI_AddManual>();
    }
    public static UI_Alert GetAlert()
    {
        return CreateGetUI<UI_Alert>("Alert/UI_Alert");
    }
    public static void DestroyAlert()
    {
        DestroyUI<UI_Alert>();
    }
    #endregion
    #region 豪华福利领取界面
    public static UI_LuxuryReward GetLuxuryReward()
    {
        // Luxury reward is built from the daily reward prefab under its own component, so both
        // screens can exist at once.
        return CreateGetUI<UI_LuxuryReward>("MainUI/UI_DailyReward");
    }
    public static void DestroyLuxuryReward()
    {
        DestroyUI<UI_LuxuryReward>();
    }
	#endregion
	#region 租借界面
	public static UI_RentHeroMain GetRentHeroMain()
	{
		return CreateGetUI<UI_RentHeroMain>("RentHero/UI_RentHeroMain");
	}
	public static void DestroyRentHeroMain()
	{
		DestroyUI<UI_RentHeroMain>();
	}
	#endregion

    #region 租借按钮翻页界面
    public static UI_RentHeroPassChallenge GetRentHeroPassChallenge()
    {
        return CreateGetUI<UI_RentHeroPassChallenge>("RentHero/UI_RentHeroPassChallenge");
    }
    public static void DestroyRentHeroPassChallenge()
    {
        DestroyUI<UI_RentHeroPassChallenge>();
    }
    #endregion

	#region 租借挑战界面
	public static UI_RentHeroChallenge GetRentHeroChallenge()
	{
		return CreateGetUI<UI_RentHeroChallenge>("RentHero/UI_RentHeroChallenge");
	}
	public static void DestroyRentHeroChallenge()
	{
		DestroyUI<UI_RentHeroChallenge>();
	}
	#endregion
	
	#region 租借查看界面
	public static UI_RentHeroCheck GetRentHeroCheck()
	{
		return CreateGetUI<UI_RentHeroCheck>("RentHero/UI_RentHeroCheck");
	}
	public static void DestroyRentHeroCheck()
	{
		DestroyUI<UI_RentHeroCheck>();
	}
	#endregion
	#region QQ登录
	public static UI_QQLogin GetQQLogin()
	{
		return CreateGetUI<UI_QQLogin>("Login/UI_QQLogin");
	}
	public static void DestroyQQLogin()
	{
		DestroyUI<UI_QQLogin>();
	}
	#endregion
    #region 世界地图
	public static UI_WorldMap GetWorldMap()
	{
		return CreateGetUI<UI_WorldMap>("WorldMap/UI_WorldMap");
	}
	public static void DestroyWorldMap()
	{
		DestroyUI<UI_WorldMap>();
	}
    #endregion
    #region 战斗界面
	public static UI_Mercenary_Panel GetMercenaryPanel()
	{
		// The mercenary panel and the mercenary formation use the shared rob-gold and formation
		// prefabs, each under its own entry.
		return CreateGetUI<UI_Mercenary_Panel>("RobGold/UI_RobGoldAD");
	}
	public static void DestroyMercenaryPanel()
	{
		DestroyUI<UI_Mercenary_Panel>();
	}
	public static UI_Formation_Mercenary GetFormationMercenary()
	{
		return CreateGetUI<UI_Formation_Mercenary>("Formation/UI_Formation");
	}
	public static void DestroyFormationMercenary()
	{
		DestroyUI<UI_Formation_Mercenary>();
	}
	#endregion
	#region 永斯莱母所有的 扫荡推图 有提示(扩建界面就需要渲染图片)
	public static UI_EchoChromeSweep GetEchoChromeSweep()
	{
		return CreateGetUI<UI_EchoChromeSweep>("EchoChrome/UI_EchoChromeSweep");
	}
	public static void DestroyEchoChromeSweep()
	{
		DestroyUI<UI_EchoChromeSweep>();
	}

	#endregion
	#region 永斯莱母特殊的 排行表 有提示(扩建界面就需要渲染图片)
	public static UI_EchoChromeRankingList GetEchoChromeRankingList()
	{
		return CreateGetUI<UI_EchoChromeRankingList>("EchoChrome/UI_EchoChromeRankingList");
	}
	public static void DestroyEchoChromeRankingList()
	{
		DestroyUI<UI_EchoChromeRankingList>();
	}
	#endregion
    #region 好友相当
    public static UI_EchoChromeAddFriend GetEchoChromeAddFriend()
    {
        return CreateGetUI<UI_EchoChromeAddFriend>("EchoChrome/UI_EchoChromeAddFriend");
    }
    public static void DestroyEchoChromeAddFriend()
    {
        DestroyUI<UI_EchoChromeAddFriend>();
    }
    #endregion
	#region 永斯莱母特殊的 加载界面 无提示(检查是否还需要扩建界面 现在暂时渲染图片)
	public static UI_EchoChromeLoading GetEchoChromeLoading()
	{
		// While this screen exists, ShowWaiting returns without showing the overlay.
		return CreateGetUI<UI_EchoChromeLoading>("EchoChrome/UI_EchoChromeLoading");
	}
	public static void DestroyEchoChromeLoading()
	{
		DestroyUI<UI_EchoChromeLoading>();
	}
	#endregion
    public static UI_PlayerHead GetPlayerHead()
    {
        return CreateGetUI<UI_PlayerHead>("PlayerInfo/UI_PlayerHead");
    }
    public static void DestroyPlayerHead()
    {
        DestroyUI<UI_PlayerHead>();
    }

    #region 积分奖励界面
    public static UI_ArenaScoreReward GetArenaScoreReward()
    {
        return CreateGetUI<UI_ArenaScoreReward>("Arena/UI_ArenaScoreReward");
    }
    public static void DestroyArenaScoreReward()
    {
        DestroyUI<UI_ArenaScoreReward>();
    }
    #endregion
    #region 排名奖励界面
    public static UI_ArenaRankReward GetArenaRankReward()
    {
        return CreateGetUI<UI_ArenaRankReward>("Arena/UI_ArenaRankReward");
    }
    public static void DestroyArenaRankReward()
    {
        DestroyUI<UI_ArenaRankReward>();
    }
    #endregion
    #region 更换纹章
    public static UI_ChangeBadge GetChangeBadge()
    {
        return CreateGetUI<UI_ChangeBadge>("Badge/UI_ChangeBadge");
    }
    public static void DestroyChangeBadge()
    {
        DestroyUI<UI_ChangeBadge>();
    }
    #endregion
    #region 更换侠客
    public static UI_BadgeHeros GetBadgeHeros()
    {
        return CreateGetUI<UI_BadgeHeros>("Badge/UI_BadgeHeros");
    }
    public static void DestroyBadgeHeros()
    {
        DestroyUI<UI_BadgeHeros>();
    }
    #endregion
    #region 侠客信息
	public static UI_HeroBadgeInfo GetHeroBadgeInfo()
	{
		return CreateGetUI<UI_HeroBadgeInfo>("Badge/UI_HeroBadgeInfo");
	}
	public static void DestroyHeroBadgeInfo()
	{
		DestroyUI<UI_HeroBadgeInfo>();
	}
    #endregion 
	#region Hero upanishads
    public static UI_HeroUpanishads GetHeroUpanishads()
	{
		return CreateGetUI<UI_HeroUpanishads>("Badge/UI_HeroUpanishads");
	}
	public static void DestroyHeroUpanishads()
	{
		DestroyUI<UI_HeroUpanishads>();
	}
	#endregion
    #region 创建工会
    public static UI_CreateUnion GetCreateUnion()
    {
        return CreateGetUI<UI_CreateUnion>("Union/UI_CreateUnion");
    }
    public static void DestroyCreateUnion()
    {
        DestroyUI<UI_CreateUnion>();
    }
    #endregion
    #region 选择工会图标
    public static UI_SetUnionIcon GetSetUnionIcon()
    {
        return CreateGetUI<UI_SetUnionIcon>("Union/UI_SetUnionIcon");
    }
    public static void DestroySetUnionIcon()
    {
        DestroyUI<UI_SetUnionIcon>();
    }
    #endregion
    public static UI_UnionRecommend GetUnionRecommend()
    {
        return CreateGetUI<UI_UnionRecommend>("Union/UI_UnionRecommend");
    }
    public static void DestroyUnionRecommend()
    {
        DestroyUI<UI_UnionRecommend>();
    }
    public static UI_CreateUnionConfirm GetCreateUnionConfirm()
    {
        return CreateGetUI<UI_CreateUnionConfirm>("Union/UI_CreateUnionConfirm");
    }
    public static void DestroyCreateUnionConfirm()
    {
        DestroyUI<UI_CreateUnionConfirm>();
    }
    #region 主界面
    public static UI_UnionMain GetUnionMain()
    {
        return CreateGetUI<UI_UnionMain>("Union/UI_UnionMain");
    }
    public static void DestroyUnionMain()
    {
        DestroyUI<UI_UnionMain>();
    }
    #endregion
    #region 公会介绍界面
    public static UI_GuildHeroTip GetGuildHeroTip()
    {
        return CreateGetUI<UI_GuildHeroTip>("Union/UI_GuildHeroTip");
    }
    public static void DestroyGuildHeroTip()
    {
        DestroyUI<UI_GuildHeroTip>();
    }
    #endregion
    #region 设置公告
    public static UI_UnionSetNotice GetUnionSetNotice()
    {
        return CreateGetUI<UI_UnionSetNotice>("Union/UI_UnionSetNotice");
    }
    public static void DestroyUnionSetNotice()
    {
        DestroyUI<UI_UnionSetNotice>();
    }
    #endregion
    #region 公会管理
    public static UI_UnionManage GetUnionManage()
    {
        return CreateGetUI<UI_UnionManage>("Union/UI_UnionManage");
    }
    public static void DestroyUnionManage()
    {
        DestroyUI<UI_UnionManage>();
    }
    #endregion
    #region 公会设置
    public static UI_UnionSet GetUnionSet()
    {
        return CreateGetUI<UI_UnionSet>("Union/UI_UnionSet");
    }
    public static void DestroyUnionSet()
    {
        DestroyUI<UI_UnionSet>();
    }
    #endregion
    #region 申请列表
    public static UI_UnionApply GetUnionApply()
    {
        return CreateGetUI<UI_UnionApply>("Union/UI_UnionApply");
    }
    public static void DestroyUnionApply()
    {
        DestroyUI<UI_UnionApply>();
    }
    #endregion
    #region 公会捐献
    public static UI_UnionDonate GetUnionDonate()
    {
        return CreateGetUI<UI_UnionDonate>("Union/UI_UnionDonate");
    }
    public static void DestroyUnionDonate()
    {
        DestroyUI<UI_UnionDonate>();
    }
    #endregion
	#region 龙王来袭
    public static UI_GuildBattle GetGuildBattle()
    {
        // Guild battle is another component on the Active/UI_Activity prefab, separate from
        // UI_Activity and UI_KingdomMission.
        return CreateGetUI<UI_GuildBattle>("Active/UI_Activity");
    }
    public static void DestroyGuildBattle()
    {
        DestroyUI<UI_GuildBattle>();
    }
    public static UI_UnionBattleMap GetUnionBattleMap()
    {
        return CreateGetUI<UI_UnionBattleMap>("Union/UI_UnionBattleMap");
    }
    public static void DestroyUnionBattleMap()
    {
        DestroyUI<UI_UnionBattleMap>();
    }
    public static UI_UnionBattleEnd GetUnionBattleEnd()
    {
        return CreateGetUI<UI_UnionBattleEnd>("Union/UI_UnionBattleEnd");
    }
    public static void DestroyUnionBattleEnd()
    {
        DestroyUI<UI_UnionBattleEnd>();
    }
    public static UI_UnionItemRewardLog GetUnionItemRewardLog()
    {
        return CreateGetUI<UI_UnionItemRewardLog>("Union/UI_UnionItemRewardLog");
    }
    public static void DestroyUnionItemRewardLog()
    {
        DestroyUI<UI_UnionItemRewardLog>();
    }
    #endregion
    #region
    public static UI_GuildWar GetGuildWar()
    {
        return CreateGetUI<UI_GuildWar>("Union/UI_GuildWar");
    }
    public static void DestroyGuildWar()
    {
        DestroyUI<UI_GuildWar>();
    }
    public static UI_SendTeam GetSendTeam()
    {
        return CreateGetUI<UI_SendTeam>("Union/UI_SendTeam");
    }
    public static void DestroySendTeam()
    {
        DestroyUI<UI_SendTeam>();
    }
    public static UI_MyTeams GetMyTeams()
    {
        return CreateGetUI<UI_MyTeams>("Union/UI_MyTeams");
    }
    public static void DestroyMyTeams()
    {
        DestroyUI<UI_MyTeams>();
    }
    public static UI_GuildSkill GetGuildSkill()
    {
        return CreateGetUI<UI_GuildSkill>("Union/UI_GuildSkill");
    }
    public static void DestroyGuildSkill()
    {
        DestroyUI<UI_GuildSkill>();
    }
    public static UI_GuildSkillState GetGuildSkillState()
    {
        return CreateGetUI<UI_GuildSkillState>("Union/UI_GuildSkillState");
    }
    public static void DestroyGuildSkillState()
    {
        DestroyUI<UI_GuildSkillState>();
    }
    #endregion

    #region 添加用户协议 协议框
    public static UI_UserTreaty GetUserTreaty()
    {
        return CreateGetUI<UI_UserTreaty>("Login/UI_UserTreaty");
    }
    public static void DestroyUserTreaty()
    {
        DestroyUI<UI_UserTreaty>();
    }	
	#endregion

    public static UI_UserEvaluation GetUserEvaluation()
    {
        return CreateGetUI<UI_UserEvaluation>("Tips/UI_UserEvaluation");
    }
    public static void DestroyUserEvaluation()
    {
        DestroyUI<UI_UserEvaluation>();
    }

    public static UI_LoginPackage GetLoginPackage()
    {
        return CreateGetUI<UI_LoginPackage>("Active/UI_LoginPackage");
    }
    public static void DestroyLoginPackage()
    {
        DestroyUI<UI_LoginPackage>();
    }

    #region  神界排行
    public static UI_RankList GetRankList()
    {
        return CreateGetUI<UI_RankList>("MainUI/UI_RankList");
    }
    public static void DestroyRankList()
    {
        DestroyUI<UI_RankList>();
    }
    #endregion
    #region 侠侣
    public static UI_Relationship GetRelationship()
    {
        return CreateGetUI<UI_Relationship>("Formation/UI_Relationship");
    }
    public static void DestroyRelationship()
    {
        DestroyUI<UI_Relationship>();
    }
    #endregion
    #region 幸运超市
    public static UI_BigWheel GetBigWheel()
    {
        return CreateGetUI<UI_BigWheel>("Active/UI_BigWheel");
    }
    public static void DestroyBigWheel()
    {
        DestroyUI<UI_BigWheel>();
    }
	public static UI_BigWheelTenReward GetBigWheelTenReward()
	{
		return CreateGetUI<UI_BigWheelTenReward>("Active/UI_BigWheelTenReward");
	}
	public static void DestroyBigWheelTenReward()
	{
		DestroyUI<UI_BigWheelTenReward>();
	}
    #endregion
    #region 小喇叭
    public static UI_SmallNotice GetSmallNotice()
    {
        return CreateGetUI<UI_SmallNotice>("MainUI/UI_SmallNotice");
    }
    public static void DestroySmallNotice()
    {
        DestroyUI<UI_SmallNotice>();
    }
    #endregion
    #region 龙王来袭
    public static UI_GuildDamageRankList GetGuildDamageRankList()
    {
        return CreateGetUI<UI_GuildDamageRankList>("Union/UI_GuildDamageRankList");
    }
    public static void DestroyGuildDamageRankList()
    {
        DestroyUI<UI_GuildDamageRankList>();
    }
    public static UI_ItemRewardList GetGuildItemRewardList()
    {
        return CreateGetUI<UI_ItemRewardList>("Union/UI_ItemRewardList");
    }
    public static void DestroyGuildItemRewardList()
    {
        DestroyUI<UI_ItemRewardList>();
    }
    public static UI_PlayerRewardList GetGuildPlayerRewardList()
    {
        return CreateGetUI<UI_PlayerRewardList>("Union/UI_PlayerRewardList");
    }
    public static void DestroyGuildPlayerRewardList()
    {
        DestroyUI<UI_PlayerRewardList>();
    }
    public static UI_GuildPassTimeRankList GetGuildPassTimeRankList()
    {
        return CreateGetUI<UI_GuildPassTimeRankList>("Union/UI_GuildPassTimeRankList");
    }
    public static void DestroyGuildPassTimeRankList()
    {
        DestroyUI<UI_GuildPassTimeRankList>();
    }
    public static UI_GuildPlayerKillDamageList GetGuildPlayerKillDamageList()
    {
        return CreateGetUI<UI_GuildPlayerKillDamageList>("Union/UI_GuildPlayerKillDamageList");
    }
    public static void DestroyGuildPlayerKillDamageList()
    {
        DestroyUI<UI_GuildPlayerKillDamageList>();
    }
    public static UI_GuildRewardItemByHand GetGuildRewardItemByHand()
    {
        return CreateGetUI<UI_GuildRewardItemByHand>("Union/UI_GuildRewardItemByHand");
    }
    public static void DestroyGuildRewardItemByHand()
    {
        DestroyUI<UI_GuildRewardItemByHand>();
    }
    public static UI_GuildLog GetGuildLog()
    {
        return CreateGetUI<UI_GuildLog>("Union/UI_GuildLog");
    }
    public static void DestroyGuildLog()
    {
        DestroyUI<UI_GuildLog>();
    }
    #endregion

    #region 纸牌
    public static UI_Recast GetRecast()
    {
        return CreateGetUI<UI_Recast>("Equipment/UI_Recast");
    }
    public static void DestroyRecast()
    {
        DestroyUI<UI_Recast>();
    }
    #endregion
    #region 主界面上侠客的刷新显示
    public static UI_NewHero GetNewHero()
    {
        return CreateGetUI<UI_NewHero>("Tips/UI_NewHero");
    }
    public static void DestroyNewHero()
    {
        DestroyUI<UI_NewHero>();
    }
    #endregion
    #region 神界商店
    public static UI_SoulShop GetSoulShop()
    {
        return CreateGetUI<UI_SoulShop>("Shop/UI_SoulShop");
    }
    public static void DestroySoulShop()
    {
        DestroyUI<UI_SoulShop>();
    }
    #endregion
    #region 果丸活动
    public static UI_PubsActive GetPubsActive()
    {
        return CreateGetUI<UI_PubsActive>("Active/UI_PubsActive");
    }
    public static void DestroyPubsActive()
    {
        DestroyUI<UI_PubsActive>();
    }
    #endregion
    #region 图鉴
    public static UI_HeroCollectMain GetHeroCollectMain()
    {
        return CreateGetUI<UI_HeroCollectMain>("Task/UI_HeroCollectMain");
    }
    public static void DestroyHeroCollectMain()
    {
        DestroyUI<UI_HeroCollectMain>();
    }
    public static UI_HeroCollectInfo GetHeroCollectInfo()
    {
        return CreateGetUI<UI_HeroCollectInfo>("Task/UI_HeroCollectInfo");
    }
    public static void DestroyHeroCollectInfo()
    {
        DestroyUI<UI_HeroCollectInfo>();
    }
    public static UI_HeroCollectPro GetHeroCollectPro()
    {
        return CreateGetUI<UI_HeroCollectPro>("Task/UI_HeroCollectPro");
    }
    public static void DestroyHeroCollectPro()
    {
        DestroyUI<UI_HeroCollectPro>();
    }
    #endregion
    #region 公会争霸
    public static UI_GuildWarMyTeam GetGuildWarMyTeam()
    {
        return CreateGetUI<UI_GuildWarMyTeam>("GuildWar/UI_GuildWarMyTeam");
    }
    public static void DestroyGuildWarMyTeam()
    {
        DestroyUI<UI_GuildWarMyTeam>();
    }
    public static UI_GuildWarDispatch GetGuildWarDispatch()
    {
        return CreateGetUI<UI_GuildWarDispatch>("GuildWar/UI_GuildWarDispatch");
    }
    public static void DestroyGuildWarDispatch()
    {
        DestroyUI<UI_GuildWarDispatch>();
    }
    public static UI_GuildWarSetTeam GetGuildWarSetTeam()
    {
        return CreateGetUI<UI_GuildWarSetTeam>("GuildWar/UI_GuildWarSetTeam");
    }
    public static void DestroyGuildWarSetTeam()
    {
        DestroyUI<UI_GuildWarSetTeam>();
    }
    #endregion
    #region 公会战报
    public static UI_EquipChoose GetEquipChoose()
    {
        return CreateGetUI<UI_EquipChoose>("Equipment/UI_EquipChoose");
    }
    public static void DestroyEquipChoose()
    {
        DestroyUI<UI_EquipChoose>();
    }
    #endregion
    public static UI_UnlockCondition GetUnlockCondition()
    {
        return CreateGetUI<UI_UnlockCondition>("ComboSkill/UI_UnlockCondition");
    }
    public static void DestroyUnlockCondition()
    {
        DestroyUI<UI_UnlockCondition>();
    }
    #region 功能开启
    public static UI_NewFunctionTip GetNewFunctionTip()
    {
        return CreateGetUI<UI_NewFunctionTip>("MainUI/UI_NewFunctionTip");
    }
    public static void DestroyNewFunctionTip()
    {
        DestroyUI<UI_NewFunctionTip>();
    } 
    #endregion
    #region 比别的游戏差的有的东西 新功能(天启神工)
    public static UI_Expedition GetExpedition()
    {
        return CreateGetUI<UI_Expedition>("Expedition/UI_Expedition");
    }
    public static void DestroyExpedition()
    {
        DestroyUI<UI_Expedition>();
    }
    public static UI_ExpeditionRecover GetExpeditionRecover()
    {
        return CreateGetUI<UI_ExpeditionRecover>("Expedition/UI_ExpeditionRecover");
    }

    public static void DestroyExpeditionRecover()
    {
        DestroyUI<UI_ExpeditionRecover>();
    }

    public static UI_OpenDrift GetOpenDrift()
    {
        return CreateGetUI<UI_OpenDrift>("Expedition/UI_OpenDrift");
    }

    public static void DestroyOpenDrift()
    {
        DestroyUI<UI_OpenDrift>();
    }
    public static UI_CannonInfo GetCannonInfo()
    {
        return CreateGetUI<UI_CannonInfo>("Expedition/UI_CannonInfo");
    }

    public static void DestroyCannonInfo()
    {
        DestroyUI<UI_CannonInfo>();
    }
    public static UI_ExpeditionWin GetExpeditionWin()
    {
        return CreateGetUI<UI_ExpeditionWin>("Expedition/UI_ExpeditionWin");
    }
    public static void DestroyExpeditionWin()
    {
        DestroyUI<UI_ExpeditionWin>();
    }
    public static UI_ClearExpedition GetClearExpedition()
    {
        return CreateGetUI<UI_ClearExpedition>("Expedition/UI_ClearExpedition");
    }
    public static void DestroyClearExpedition()
    {
        DestroyUI<UI_ClearExpedition>();
    }
    #endregion 
    #region  强化侠客徽章
    public static UI_MeltBadge GetMeltBadge()
    {
        return CreateGetUI<UI_MeltBadge>("Badge/UI_MeltBadge");
    }
    public static void DestroyMeltBadge()
    {
        DestroyUI<UI_MeltBadge>();
    }
    #endregion
    #region 选择侠客徽章的品质
    public static UI_ChooseBadgeRare GetChooseBadgeRare()
    {
        return CreateGetUI<UI_ChooseBadgeRare>("Badge/UI_ChooseBadgeRare");
    }
    public static void DestroyChooseBadgeRare()
    {
        DestroyUI<UI_ChooseBadgeRare>();
    }
    #endregion
    #region 侠客强化
    public static UI_RecommendUpanishads GetRecommendUpanishads()
    {
        return CreateGetUI<UI_RecommendUpanishads>("Badge/UI_RecommendUpanishads");
    }
    public static void DestroyRecommendUpanishads()
    {
        DestroyUI<UI_RecommendUpanishads>();
    }
    #endregion
    public static UI_LuckeyCat GetLuckeyCat()
    {
        return CreateGetUI<UI_LuckeyCat>("Active/UI_LuckeyCat");
    }
    public static void DestroyLuckeyCat()
    {
        DestroyUI<UI_LuckeyCat>();
    }
    public static UI_InviteKKFriend GetInviteKKFriend()
    {
        return CreateGetUI<UI_InviteKKFriend>("Friend/UI_InviteKKFriend");
    }
    public static void DestroyInviteKKFriend()
    {
        DestroyUI<UI_InviteKKFriend>();
    }

    #region 升级连击技能确认界面
    public static UI_ComboSkillUpConfirm GetComboSkillUpConfirm()
    {
        return CreateGetUI<UI_ComboSkillUpConfirm>("ComboSkill/UI_ComboSkillUpConfirm");
    }
    public static void DestroyComboSkillUpConfirm()
    {
        DestroyUI<UI_ComboSkillUpConfirm>();
    }
    #endregion

    public static UI_UnionHall GetUnionHall()
    {
        return CreateGetUI<UI_UnionHall>("Union/UI_UnionHall");
    }
    /// <summary>
    /// Hides the town scene after removing the hall.
    /// </summary>
    public static void DestroyUnionHall()
    {
        DestroyUI<UI_UnionHall>();
		// The hall is destroyed first and the town scene hidden after; DestroyMainUI does these
		// two steps in the opposite order.
		Town_Manager.SceneCtrl.ShowAll(false);
    }
}
