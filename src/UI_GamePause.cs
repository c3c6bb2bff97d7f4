/*
 * Pause overlay that resumes the game on Escape or on any touch release. Resuming restores the
 * saved time scale and clears Battle_Manager.PauseFlag before the overlay closes.
 */
using UnityEngine;

public class UI_GamePause : MonoBehaviour {

	GameObject m_Cover = null;
	float m_TimeScaleBak;
	private static bool s_ShowFlag = false;
	public static bool ShowFlag
	{
		get
		{
			return s_ShowFlag;
		}
		set
		{
			s_ShowFlag = value;
		}
	}
	void Awake () {
		UICommon.ScreenAutoFit(gameObject);
		m_Cover = UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);
	}

	void Start () {
		// Any touch-up anywhere resumes the game; the handler is removed again in OnDestroy.
		EasyTouch.On_TouchUp += OnTouchUp;
	}

	void OnTouchUp (Gesture act)
	{
		returnBack();
	}
	public static System.Collections.Generic.List<string> GetResName()
	{
		System.Collections.Generic.List<string> resNameList = new System.Collections.Generic.List<string>{
			"Tips/UI_GamePause",
		};
		return resNameList;
	}

	void OnDestroy()
	{
		EasyTouch.On_TouchUp -= OnTouchUp;
		UIManager.RemoveDict<UI_GamePause>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	public void SetTimeScale(float timeScale)
	{
		// Call this before the game resumes. If it is never called, the field stays 0 and
		// returnBack sets Time.timeScale to 0.
		m_TimeScaleBak = timeScale;
	}

	void returnBack()
	{
		Time.timeScale = m_TimeScaleBak;
		Battle_Manager.PauseFlag = false;
		UIManager.DestroyGamePause();
	}
	
	void Update(){
		UIManager.SetEscapeCallback<UI_GamePause>(
			delegate() {
				returnBack();
				
			}
			);
	}
}
