/*
 * Supplies three ring objects that spin forever at different speeds under a given parent.
 * CreateCircle takes UIManager's instance the first time and clones it on later calls, marking
 * each clone so its OnDestroy leaves the shared entry and asset alone. It then starts the ring
 * rotations unless all three rings already have an ActionHandler. SwitchAim pauses or resumes
 * those rotations.
 */
using UnityEngine;

public class UI_HeroCircle : MonoBehaviour {
	
	public GameObject m_BigObj;
	public GameObject m_MidObj;
	public GameObject m_SmallObj;

	public bool m_IsClone = false;
	
	void Awake()
	{
		m_BigObj = transform.Find("donghua/dayuan").gameObject;
		m_MidObj = transform.Find("donghua/zhongyuan").gameObject;
		m_SmallObj = transform.Find("donghua/xiaoyuan").gameObject;
	}

	public static GameObject CreateCircle(GameObject parent, bool IsPlayAim = true, bool IsNeedAim=true)
	{
		GameObject uiObj = null;
		if (UIManager.UIExist<UI_HeroCircle>())
		{
			// The existing instance is copied, so its current components and state come along into
			// the clone.
			GameObject heroCircle = UIManager.GetHeroCircle(null).gameObject;
			uiObj = Instantiate(heroCircle);
			uiObj.GetComponent<UI_HeroCircle>().m_IsClone = true;
			uiObj.transform.parent = parent.transform;
			uiObj.transform.localPosition = new Vector3(0, 0, 0);
		}
		else
		{
			uiObj = UIManager.GetHeroCircle(parent).gameObject;
		}

		uiObj.transform.localScale = Vector3.one;

		if (IsNeedAim)
		{
			UI_HeroCircle circle = uiObj.GetComponent<UI_HeroCircle>();
			// Rotations start only when at least one ring lacks an ActionHandler, and all angles
			// are reset to zero first.
			if (circle.m_BigObj.GetComponent<ActionHandler>() == null || circle.m_MidObj.GetComponent<ActionHandler>() == null || circle.m_SmallObj.GetComponent<ActionHandler>() == null)
			{
				circle.m_BigObj.transform.eulerAngles = Vector3.zero;
				circle.m_MidObj.transform.eulerAngles = Vector3.zero;
				circle.m_SmallObj.transform.eulerAngles = Vector3.zero;
				// Each loop is four steps of the given time, so a full loop takes 50 s for the big
				// ring, 25 s for the middle ring and 12.5 s for the small ring. The middle ring
				// uses the reversed sequence.
				SetObjRot(circle.m_BigObj, 12.5f);
				SetObjRot2(circle.m_MidObj, 6.25f);
				SetObjRot(circle.m_SmallObj, 3.125f);
			}
		}
		return uiObj;
	}

	/// <summary>
	/// Steps through 90, -180, -90 and 0 degrees on z, then forces exactly zero and repeats
	/// forever.
	/// </summary>
	static void SetObjRot(GameObject obj, float time)
	{
		ActionRotateTo actRot = new ActionRotateTo(time, new Vector3(0, 0, 90));
		ActionRotateTo actRot1 = new ActionRotateTo(time, new Vector3(0, 0, -180));
		ActionRotateTo actRot2 = new ActionRotateTo(time, new Vector3(0, 0, -90));
		ActionRotateTo actRot3 = new ActionRotateTo(time, new Vector3(0, 0, 0));
		iAction.AddAction(obj, new ActionForever(new ActionSequence(new ActionBase[] { actRot, actRot1, actRot2, actRot3, new ActionCallback(delegate {
				obj.transform.eulerAngles = new Vector3(0, 0, 0);
			}) })));
	}
	
	/// <summary>
	/// Visits the same quarter angles in the opposite order: -90, -180, 90, 0.
	/// </summary>
	static void SetObjRot2(GameObject obj, float time)
	{
		ActionRotateTo actRot = new ActionRotateTo(time, new Vector3(0, 0, -90));
		ActionRotateTo actRot1 = new ActionRotateTo(time, new Vector3(0, 0, -180));
		ActionRotateTo actRot2 = new ActionRotateTo(time, new Vector3(0, 0, 90));
		ActionRotateTo actRot3 = new ActionRotateTo(time, new Vector3(0, 0, 0));
		iAction.AddAction(obj, new ActionForever(new ActionSequence(new ActionBase[] { actRot,actRot1, actRot2, actRot3, new ActionCallback(delegate {
				obj.transform.eulerAngles = new Vector3(0, 0, 0);
			}) })));
	}
	
	/// <summary>
	///觉醒英雄  需要关闭转动
	/// </summary>
	/// <param name="state"></param>
	public void SwitchAim(bool state){
		// Does nothing unless all three rings have an ActionHandler.
		if (this.m_BigObj.GetComponent<ActionHandler>() != null && this.m_MidObj.GetComponent<ActionHandler>() != null && this.m_SmallObj.GetComponent<ActionHandler>() != null)
		{
			if (state)
			{
				m_BigObj.GetComponent<ActionHandler>().enabled = true;
				m_MidObj.GetComponent<ActionHandler>().enabled = true;
				m_SmallObj.GetComponent<ActionHandler>().enabled = true;
			}
			else
			{
				m_BigObj.GetComponent<ActionHandler>().enabled = false;
				m_MidObj.GetComponent<ActionHandler>().enabled = false;
				m_SmallObj.GetComponent<ActionHandler>().enabled = false;
			}
		}
	}
	
	void Start () {
	}

	void Update () {
	
	}

	public static System.Collections.Generic.List<string> GetResName()
	{
		System.Collections.Generic.List<string> resNameList = new System.Collections.Generic.List<string>{
			"Tips/UI_HeroCircle",
		};
		return resNameList;
	}
	void OnDestroy()
	{
		// Clones return here so that destroying one does not remove UIManager's entry or release
		// the asset the original still uses.
		if (m_IsClone)
		{
			return;
		}
		UIManager.RemoveDict<UI_HeroCircle>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}
}
