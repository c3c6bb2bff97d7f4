/*
 * Tracks and performs scene changes through static state shared across the game. SceneSwitch waits
 * until no HTTP work is running and records the current scene and the last town scene. It then
 * either loads the target directly or stores it in m_NextSceneName and loads the loading scene;
 * SceneSwitchAsync or SceneSwitchSync later load that stored name after releasing all resources.
 * SwitchToLogin sets s_RestartFlag, which makes the other switch methods here return without
 * loading.
 */
using System.Collections;
using UnityEngine;

public class SceneMgr {
    public const string m_LoadingSceneName = "LV_Loading";
    public static bool s_RestartFlag = false;
    public static bool s_SwitchSceneFlag = false;    //场景切换时设置为true, 其他地方方用到DontDestroyOnLoad的地方检查改标志 如果为true立刻回调自己的Destroy()方法, 销毁自己
    public static bool s_InterruptFlag = false; //如果为true 阻止场景切换
    public static string LoadedSceneName {
        get { return Application.loadedLevelName; }
    }
    public static string m_LastSceneName = string.Empty;
    public static string m_LastTownSceneName = string.Empty;
    public static string m_NextSceneName = string.Empty;
    // Loading bar time between the two character creation screens (UI_CreateCharacter2 takes 0.7s back)
    public static float s_LoadingBarTime2 = 0.7f;

    public static void InitData() {
        m_LastTownSceneName = string.Empty;
        m_LastSceneName = string.Empty;
        m_NextSceneName = string.Empty;
    }

    public static string LastSceneName {
        get { return m_LastSceneName; }
    }

    public static string LastTownSceneName {
        get { return m_LastTownSceneName; }
    }

    public static string NextSceneName {
        get { return m_NextSceneName; }
    }

    //判断是否战斗场景
    public static bool IsBattleScene(string sceneName = null) {
        if (sceneName == null) {
            sceneName = Application.loadedLevelName;
        }

        // Substring match, so any scene whose name contains the tag counts; with no argument the
        // currently loaded scene is tested. The three checks below work the same way.
        return sceneName.IndexOf("LV_Battle") != -1;
    }

    //判断是否城镇场景
    public static bool IsTownScene(string sceneName = null) {
        if (sceneName == null) {
            sceneName = Application.loadedLevelName;
        }

        return sceneName.IndexOf("LV_Town") != -1;
    }

    public static bool IsLoginScene(string sceneName = null) {
        if (sceneName == null) {
            sceneName = Application.loadedLevelName;
        }
        return sceneName.IndexOf("LV_Login") != -1;
    }

    public static bool IsOpeningScene(string sceneName = null) {
        if (sceneName == null) {
            sceneName = Application.loadedLevelName;
        }
        return sceneName.IndexOf("LV_Opening") != -1;
    }

    public static UnityEngine.AsyncOperation SceneSwitchAsync() {
        if (s_RestartFlag) {
            return null;
        }

        // Returns null here and when restarting, so callers must check the result before waiting
        // on it.
        if (m_NextSceneName == string.Empty) {
            return null;
        }

        ResourceMgr.ReleaseAllRes();
        AsyncOperation rs = Application.LoadLevelAsync(m_NextSceneName);
        return rs;
    }

    //切换场景
    public static IEnumerator SceneSwitchSync() {
        // Polls once per frame until the HTTP layer reports no work in progress, so a pending
        // request finishes before the scene is unloaded.
        while(HttpBase.WorkFlag) {
            yield return null;
        }
        SceneSwitchSync1();
    }

    private static void SceneSwitchSync1() {
        if (s_RestartFlag) {
            return;
        }

        if (m_NextSceneName == string.Empty) {
            return;
        }

        ResourceMgr.ReleaseAllRes();
        Application.LoadLevel(m_NextSceneName);
    }

    //切换场景，带Loading界面
    public static IEnumerator SceneSwitch(string sceneName, bool loadingUI = false) {
        while(HttpBase.WorkFlag) {
            yield return null;
        }
        SceneSwitch1(sceneName, loadingUI);
    }

    private static void SceneSwitch1(string sceneName, bool loadingUI = false) {
        if (s_RestartFlag) {
            return;
        }

        // Recorded before the interrupt check, so an interrupted switch still updates the last
        // scene and last town scene.
        m_LastSceneName = Application.loadedLevelName;

        if (IsTownScene(m_LastSceneName)) {
            m_LastTownSceneName = m_LastSceneName;
        }
        if (IsBattleScene(sceneName)) {
            // Snapshots the main quest state only when entering a battle scene from a different
            // scene, so reloading the same battle keeps the earlier snapshot.
            if (sceneName != m_LastSceneName) {
                Town_SceneCtrl.m_QuestState = QuestWrapper.MainQuestState;
            }
        }

        if (loadingUI) {
            // Set before the interrupt check, so the flag is raised even when s_InterruptFlag
            // stops the load.
            s_SwitchSceneFlag = true;
            if (s_InterruptFlag) {
                return;
            }
            Debug.Log("s_SwitchSceneFlag true");


            // An empty target means going back to the most recently recorded town scene.
            if (sceneName.Equals(string.Empty)) {
                sceneName = m_LastTownSceneName;
            }

            m_NextSceneName = sceneName;

            Application.LoadLevel(m_LoadingSceneName);
        } else {
            Application.LoadLevel(sceneName);
        }
    }

    public static void SwitchToLogin() {
        s_RestartFlag = true;
        HttpBase.ClearCookies();
        Application.LoadLevel("LV_Login");
    }
}
