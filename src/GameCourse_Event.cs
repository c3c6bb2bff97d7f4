// Guide action kinds (tbl_GameCourseAction.Type): 0 click, 1 story, 2 UI animation as the table column says; the others in order of first use.
public enum GameCourse_Event
{
	DoClick = 0,
	PlayStory = 1,
	PlayUIAnim = 2,
	WaitPathFindingEnd,
	ClickWithNpcUI,
	NpcUIAnim,
	EnterPveBattle,
	SwtichStoryScene,
	DynamicClickBtn,
	DoClickUIAnim,
	DoClickWithNpcUIAnim,
	DoTipsWithNpcUIAnim,
	DoTipsUIAnim,
	DoClickUIEnterFunc,
	DoPlayUIAnimInWorldMap,
	DoClickBtnNoFinger2,
	DoClickBtnNoFinger1,
}
