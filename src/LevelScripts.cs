/*
 * Two scene entry scripts. LV_Loading resets the time scale and hands off to the loading UI's
 * scene switch. LV_Opening sets up player data, waits for the loading screen to go away, then
 * plays a story. When the story ends, it enters a fixed PvE stage for the built-in first story, or
 * returns to the last town scene otherwise.
 */
using UnityEngine;
using System.Collections;

//载入的场景

public class LV_Loading : MonoBehaviour
{
    void Start()
    {
        // Resets time to normal speed in case an earlier scene left it paused or scaled.
        Time.timeScale = 1;
        UIManager.GetLoading().StartSwitchScene();
    }
}

//载入的场景
public class LV_Opening : MonoBehaviour
{
    public static string storyName = "story01";

    public int m_PlayerIndex;

	void Start()
    {
		PlayerData.Init();

        UIManager.GetCoroutineHost();

        if (PlayerData.IsLogined)
        {
        	m_PlayerIndex = HeroWrapper.PlayerIndex;
    	}

        if (storyName == "story01")//内置剧情，判定第一场战斗
        {
            TalkingGameHelper.OnEvent("400002-首战剧情动画载入完成", "type");
        }

        StartCoroutine(StartStory());
    }

    IEnumerator StartStory()
    {
        UIManager.GetLoading();

        yield return StartCoroutine(UIManager.WaitDestroyLoading(false));

		Story_Ctrl.StartStory(storyName
			, () =>
			{//RunEnd
                if (storyName == "story01")//内置剧情，判定第一场战斗
                {
                    TalkingGameHelper.OnEvent("400003-进入首战战斗载入页", "type");

                    StageWrapper.SetFullStageID(110001);
                    StageWrapper.StageEnterPvE();
                }
                else
                {
                    UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch(SceneMgr.LastTownSceneName, true));
                }
			}
			, (ctrl) =>
			{//Start
                ctrl.m_ShowSkipBtn = false;

				UIManager.DestroyLoading();
			});

        ResourceMgr.CreateGameObject("Prefabs/Scenes/Common/BlackHand");
    }
}
