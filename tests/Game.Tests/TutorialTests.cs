using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// Tests of a class run in the order of their names, where each goes on from where the one before left the game.
public class ByNameOrderer : ITestCaseOrderer
{
	public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase => testCases.OrderBy(t => t.TestMethod.Method.Name);
}

// The tutorial as a new player goes through it with the Player's commands from the town's main screen: the first guide
// (the map button, the map, its story), then the arena's opening once the first quest is handed in. The lessons are
// open only while these tests run (the harness keeps them closed for the other jobs).
[Collection("Game jobs tutorial")]
[TestCaseOrderer("ByNameOrderer", "Game.Tests")]
public class TutorialTests
{
	const string Main = "UI Root/UI_MainUI/", Map = Main + "bottom/flex/flex_btn";

	// the town's main screen, with a new character where the game is not there yet
	static void ToMainScreen()
	{
		GameHarness.ToServerChoice();
		if (!Tree().Contains("UI_MainUI"))
		{
			const string Create = "UI Root/UI_CreateCharacter2/";
			GameHarness.Run("click UI Root/UI_QQLogin/kaishi/kaishimaoxiang_button/kaishi");
			GameHarness.WaitFor("icon_skip");
			GameHarness.Run("click " + Create + "tiaoguo/icon_skip", "click " + Create + "xuanzuyingxiong/renwuanniu3/anniu2", "wait 3",
				"click " + Create + "yixuanze/wanjiamingzi/name", "input " + Create + "yixuanze/wanjiamingzi/name Pupil", "click " + Create + "yixuanze/kaishimaoxiang_button/anniu1i");
			Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI", 120));
		}
	}

	static string Tree() => GameHarness.Run("tree");

	// runs frames until the screen no longer shows the text
	static string WaitGone(string text)
	{
		string tree = Tree();
		for (int i = 0; i < 60 && tree.Contains(text); i++)
			tree = GameHarness.Run("wait 0.5", "tree");
		return tree;
	}

	// a test with the lessons open (the harness closes them as it starts the game)
	static void WithLessons(System.Action test)
	{
		GameHarness.Start();
		ShowFPS.s_CloseLesson = false;
		try { test(); }
		finally { ShowFPS.s_CloseLesson = true; }
	}

	// the first guide on the main screen: a finger on the map button, whose copy alone takes a touch over the blocker (a
	// touch on the button lands on it); touched, the map opens and the guide goes on to its next steps (the map turns,
	// then its story starts)
	[Fact]
	public void FirstGuideStepRunsAndAdvancesOnItsClick() => WithLessons(() =>
	{
		ToMainScreen();
		string tree = GameHarness.WaitFor("flex_btn(Clone)");
		Assert.Contains("courseObj", tree);
		Assert.Contains("flex_btn(Clone)  [button]\n              New Game Object\n            shouzhi", tree);
		Assert.Equal(1, GameCourse.GetCourseObj().GetCurCourseID());
		// a touch elsewhere, on another button or on the town (an NPC), is taken by the guide's blocker, drawn above them
		tree = GameHarness.Run("click " + Main + "bottom/bottom1/1401/obj_btn", "click Character/NPCRoot/NPC_Dorin", "wait 10", "tree");
		Assert.DoesNotContain("UI_HeroList", tree);
		Assert.DoesNotContain("UI_TaskPanel", tree);
		GameHarness.Run("click " + Map);
		Assert.Contains("UI_WorldMap", GameHarness.WaitFor("map_01"));
		Assert.Contains("StoryRoot", GameHarness.WaitFor("StoryRoot"));
		Assert.Equal(1, GameCourse.GetCourseObj().GetCurCourseID());
	});

	// the guide's story plays its events in their order: the fade, a figure walking in with the subtitle, then the
	// captain's words; at its end the story goes, the screens come back and the guide is done for good
	[Fact]
	public void GuideStoryPlaysItsEventsToTheEnd() => WithLessons(() =>
	{
		string tree = GameHarness.WaitFor("The forest road lies beyond the town.");
		Assert.Contains("WarriorContainer", tree);
		Assert.DoesNotContain("UI_WorldMap", tree);
		tree = GameHarness.WaitFor("mingzi  \"Captain\"");
		Assert.Contains("Goblins hold the forest road. Open the map and drive them off.", tree);
		Assert.DoesNotContain("The forest road lies beyond the town.", tree);
		tree = WaitGone("StoryRoot");
		Assert.Contains("UI_WorldMap", tree);
		Assert.False(Story_Ctrl.InStory());
		Assert.Equal(-1, GameCourse.GetCourseObj().GetCurCourseID());
		Assert.Equal("1", GameSetting.GetValue("GameCourse_ID", "1"));
		// a level-up that no screen has shown yet, as a hand-in with no panel leaves it (the first quest's, where the
		// missions' test handed it in before): the arena's guide waits for it (the next test)
		PlayerData.LeaderLevelUp = 1;
		GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		GameHarness.WaitFor("UI_MainUI");
		Assert.DoesNotContain("flex_btn(Clone)", GameHarness.Run("wait 1", "tree"));
		Assert.NotEqual(1, GameCourse.GetCourseObj().GetCurCourseID());
	});

	// the arena's button shows its condition until the first quest is done (taken, its stage won, handed in, as the
	// missions do it where no job test has yet); then a guide flies the arena's icon in, and the button opens the arena.
	// Handed in at level 1, the guide comes at once; handed in before with a level-up not shown, it waits, laying no
	// blocker: the main screen takes touches, and the guide comes once the next fight is won (its level-up shown)
	[Fact]
	public void NewFunctionOpensWhenItsQuestIsDone() => WithLessons(() =>
	{
		ToMainScreen();
		if (PlayerData.GetQuestStateByID(10001) != QuestState.Error)
		{
			Assert.Contains("obj_lbl2  \"After: The forest road\"", Tree());
			GameHarness.Run("click " + Main + "taskInfo/task_frame", "wait 3", "click UI Root/UI_TaskPanel1/back/back_btn", "wait 1");
			Won(110101);
			GameHarness.Run("click " + Main + "taskInfo/task_frame", "wait 3");
		}
		else
		{
			Assert.DoesNotContain("courseObj", GameHarness.Run("wait 1", "tree"));
			GameHarness.Run("click " + Map);
			Assert.Contains("UI_WorldMap", GameHarness.WaitFor("map_01"));
			GameHarness.Run("click worldmap/map_01/Forest");
			CampaignTests.ToFirstChapter();
			CampaignTests.FullStamina();
			// 1-1 has its three stars (and 2-2 a star): the fights go on, and the win's return leads to the stage's detail
			CampaignOnTests.Fight(110101);
			GameHarness.Run("click UI Curtain/UI_BattleChooseLv3/guanbi", "wait 2", "click UI Root/UI_BattleChoose_New/fanhui/btn_fanhui");
			GameHarness.WaitFor("liaolifanhui");
			GameHarness.Run("click UI Root/UI_WorldMap/fanhui/liaolifanhui");
		}
		Assert.Contains("UI_NewFuncOpenAnim", GameHarness.WaitFor("function_tubiao  <Main_Arena>"));
		WaitGone("UI_NewFuncOpenAnim");
		// the main screen's buttons made anew, the arena's among them
		string tree = GameHarness.WaitFor("obj_lbl2  \"Arena\"");
		Assert.Equal("1", GameSetting.GetValue("GameCourse_ID", "2"));
		Assert.Single(Regex.Matches(tree, "obj_lbl2  \"Arena\""));
		Assert.DoesNotContain("After: The forest road", tree);
		GameHarness.Run("click " + Main + "bottom/bottom1/2101/obj_btn");
		Assert.Contains("UI_Arena", GameHarness.WaitFor("liaolifanhui"));
		GameHarness.Run("click UI Root/UI_Arena/fanhui/liaolifanhui");
		Assert.Contains("UI_MainUI", GameHarness.WaitFor("UI_MainUI"));
	});

	// a stage won, as the campaign reports it to the server (the battle itself is the campaign's job)
	static void Won(int stage)
	{
		bool done = false;
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdPveBattleStart(1, stage), (r, j) =>
			UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(HttpCmd.CmdPveBattleResult(3, 0, 0, new List<int>(), new List<SuperSkillNode>()),
				(r2, j2) => { PlayerData.UpdateItemChange(GameJson.ToObject<PELVATIA_CommonReward>(j2).ItemChange, j2); done = true; }))));
		for (int i = 0; i < 50 && !done; i++) FrameLoop.Run(0.1f);
	}
}

// The rules the tutorial rests on, with the shipped tables.
public class TutorialRuleTests
{
	static string Table(string name) => File.ReadAllText(Path.Combine(GameHarness.Root, "Resources", "Json", "GameData", name + ".json"));

	// a function that opens after a main quest: shut while the quest is offered or taken, open once it is finished and
	// after it is handed in (the next quest offered)
	[Fact]
	public void ArenaOpensOnceTheFirstQuestIsFinished()
	{
		GameTestEnv.Start(("quest_info", Table("quest_info")), ("sequence_info", Table("sequence_info")), ("main_ui_control", Table("main_ui_control")));
		PlayerData.UpdateQuests(null, new[] { 10001 });
		Assert.False(GameData.GetMainUISystemIsOpen<UI_Arena>(-1));
		PlayerData.UpdateQuests(new[] { new NTM_Mission { MissionID = 10001, State = 1 } }, null);
		Assert.False(GameData.GetMainUISystemIsOpen<UI_Arena>(-1));
		PlayerData.UpdateQuests(new[] { new NTM_Mission { MissionID = 10001, State = 2, Schedule = 1 } }, null);
		Assert.True(GameData.GetMainUISystemIsOpen<UI_Arena>(-1));
		PlayerData.UpdateQuests(new[] { new NTM_Mission { MissionID = 10001, State = 3, Schedule = 1 } }, new[] { 10002 });
		Assert.Equal(10002, QuestWrapper.MainQuestID);
		Assert.True(GameData.GetMainUISystemIsOpen<UI_Arena>(-1));
	}
}
