/*
 * Shows server marquee notices as a small banner that slides one to three text lines into a
 * clipped panel. GetNotice copies the player's marquees and sorts them by priority. It keeps those
 * inside their start–end window, not during a running course and past their repeat interval, turns
 * reward notices into text, and queues them in StaticData.s_NeedPlayNoticeInfo. PlayNotice and
 * ShowNotice wrap each queued text into lines and animate it on the one banner object that Awake
 * stores in m_Notice, so Awake must run first. Only one notice plays at a time: ShowNotice removes
 * its entry and, when done, starts the next queued one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System; 

public class UI_SmallNotice : MonoBehaviour 
{
	/// <summary>
	/// The banner instance captured by Awake; every static method below animates or tests this one
	/// object, so it is null until an instance has woken.
	/// </summary>
	private static GameObject m_Notice;
	/// <summary>
	/// The one asset path that LoadUINoticeRes loads.
	/// </summary>
	public static List<string> GetResName(){
		List<string> namelist = new List<string>(){"MainUI/UI_SmallNotice"};
		return namelist;
	}
	public static void LoadUINoticeRes(LoadAssetBundle_Callback callback)
	{
		// Loading runs as a coroutine on UIManager's host object, so it completes later and
		// reports through callback.
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(),callback,null));
	}
	public static GameObject GetUINoticeObj()
	{
		return UIManager.GetSmallNotice().gameObject;
	}
	void Awake()
	{
		m_Notice=this.gameObject;
		UICommon.ScreenAutoFit(this.gameObject,true);
		// Adds a UIPanel if the prefab lacks one, because the clipping set here and the depth set
		// in SetDepth and ShowNotice read it.
		if(this.GetComponent<UIPanel>() == null)
		{
			this.gameObject.AddComponent<UIPanel>();
		}
		this.transform.Find("notice").localPosition = Vector3.zero;
		this.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		this.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f,4f,600f,82f);
		// Labels start at y -100, below the soft clip region (centre y 4, height 82, so about -37
		// to 45), which hides them until ShowNotice slides them in.
		this.transform.Find("notice/content1_lbl").localPosition = new Vector3(-2f,-100f,0f);
		this.transform.Find("notice/content2_lbl").localPosition = new Vector3(-2f,-100f,0f);
		this.transform.Find("notice/content3_lbl").localPosition = new Vector3(-2f,-100f,0f);
		// The background bar starts collapsed to 8 high; ShowNotice grows it when a notice
		// appears.
		this.transform.Find("notice/notice_bg_FBarH").GetComponent<UISprite>().height = 8;
		this.transform.Find("notice/notice_bg_FBarH").GetComponent<UISprite>().width = 504;
	}
	
	// Use this for initialization
	void Start () 
	{

	}
	
	public void SetDepth (UIPanel panel)
	{
		// Two above the given panel, so the banner draws over it.
		this.GetComponent<UIPanel>().depth = panel.depth +2;
	}
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Ascending priority; equal priorities compare as 0, and List.Sort is unstable, so ties may
	/// come out in any order.
	/// </summary>
	static int sortNotice(NTM_Marquee a , NTM_Marquee b)
	{
		if(a.priority < b.priority ){
			return -1;
		}else if(a.priority == b.priority)
		{
			return 0;
		}else {
			return 1;
		}
	}

	/// <summary>
	/// Returns true when the marquee may play now and, as a side effect, records
	/// PlayerData.SystemTime as its last play time. With no record the threshold stays 0, so it
	/// passes at once. Otherwise the threshold comes from the last recorded time and period through
	/// GlobalTools.GetTicksFromTime and is compared with GlobalTools.GetNowTime.
	/// </summary>
	public static bool CalNoticetime(NTM_Marquee mar)
	{
		long timeInterval =0;
		if(StaticData.s_NoticeCalTimeDic.ContainsKey(mar)){
			timeInterval = GlobalTools.GetTicksFromTime(StaticData.s_NoticeCalTimeDic[mar],0,0,0,0,mar.period,0);
		}
		long nowtime = GlobalTools.GetNowTime();
		if( nowtime >= timeInterval)
		{
			StaticData.s_NoticeCalTimeDic[mar] = PlayerData.SystemTime;
			return true;
		}
		else
		{
			return false;
		}
		
	}

	/// <summary>
	/// 计算字符串占多少长度(全角字符占2个长度,其余字符占1个长度)
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public static int calculatePlaces(string str)
	{
		int length = 0;
		char[] chars = str.ToCharArray();
		foreach (char c in chars)
		{
			// Characters from U+0391 to U+FFE5 (Greek, Cyrillic, CJK, full-width forms and more)
			// count 2, all others 1. Example: "ab中文" gives 1+1+2+2 = 6.
			if (c >= 0x391 && c <= 0xFFE5)
			{
				length += 2;
			}else{
				length ++;
			}
		}
		return length;
	}

	//初始化公告
	public static void GetNotice(MonoBehaviour parentObj)
	{
		List<NTM_Marquee>  listMar = new List<NTM_Marquee>();
		// Copying keeps Sort from reordering PlayerData.Marquees itself; the sorted copy is also
		// stored as s_NoticeInfolist.
		listMar = new List<NTM_Marquee>(PlayerData.Marquees);
		listMar.Sort(sortNotice);
		StaticData.s_NoticeInfolist = listMar;
		for(int i =0 ; i < listMar.Count ;i++ )
		{
			GameCourse g = GameCourse.GetCourseObj();
			//符合展示时间
			if(PlayerData.SystemTime >= listMar[i].start
			   && PlayerData.SystemTime<= listMar[i].end )
			{
				// While a course is running, due notices are skipped for this call, not held back.
				if(g == null || !g.IsDoingCourse())
				{
					//计算时间间隔
					if(CalNoticetime(listMar[i])){
						// Type 1 content is big-wheel JSON; a new marquee copies the timing and
						// priority fields and gets generated text. Type is not copied.
						if(listMar[i].type == 1)
						{
							NTM_BigWheelNotice wn = GameJson.ToObject<NTM_BigWheelNotice>(listMar[i].content);

							NTM_Marquee newmarquee = new NTM_Marquee();
							newmarquee.start = listMar[i].start;
							newmarquee.end = listMar[i].end;
							newmarquee.priority = listMar[i].priority;
							newmarquee.period = listMar[i].period;
							newmarquee.createtime = listMar[i].createtime;

							int itemid = UI_BigWheel.GetBigWheelRewardIDByIndex(wn.grid);
							// Reward ids from 10000 to 19999 are named from hero data, all others
							// from item data.
							if(itemid <10000||itemid >= 20000)
							{
								newmarquee.content = string.Format(GameData.GetLocalText("UI_BigWheel","Notice"),wn.name,ItemWrapper.FindItemInfo(itemid).Name);
							}else
							{
								newmarquee.content = string.Format(GameData.GetLocalText("UI_BigWheel","Notice"),wn.name,HeroWrapper.FindHeroInfo(itemid).Name);
							}
							StaticData.s_NeedPlayNoticeInfo.Add(newmarquee);
						}else if(listMar[i].type == 0)
						{
							// Type 0 content is already display text and is queued as is.
							StaticData.s_NeedPlayNoticeInfo.Add(listMar[i]);
						}else{

							// Any other type is also parsed as big-wheel JSON, and GameData builds
							// the text from the type, item id, name and star.
							NTM_BigWheelNotice wn = GameJson.ToObject<NTM_BigWheelNotice>(listMar[i].content);
							
							NTM_Marquee newmarquee = new NTM_Marquee();
							newmarquee.start = listMar[i].start;
							newmarquee.end = listMar[i].end;
							newmarquee.priority = listMar[i].priority;
							newmarquee.period = listMar[i].period;
							newmarquee.createtime = listMar[i].createtime;

							newmarquee.content = GameData.GetRewardWorldNoticebyTypeendID(listMar[i].type,wn.itemid,wn.name,wn.star);

							StaticData.s_NeedPlayNoticeInfo.Add(newmarquee);
						}
					}
				}
			}
		}
		//排序
		StaticData.s_NeedPlayNoticeInfo.Sort(sortNotice);

		// The queue is static and may still hold entries from earlier calls, so it is re-sorted
		// before playback.
		PlayNotice(parentObj);
	
	}
	//播放公告
	public static void PlayNotice(MonoBehaviour parentObj)
	{
		for(int i =0;i<StaticData.s_NeedPlayNoticeInfo.Count;i++)
		{
			// Empty texts are skipped but stay in the queue.
			if(StaticData.s_NeedPlayNoticeInfo[i].content == null || StaticData.s_NeedPlayNoticeInfo[i].content == string.Empty )
			{
				continue;
			}
			string s =StaticData.s_NeedPlayNoticeInfo[i].content;
			string[] strarry = s.Split('\n');
			List<string> InfoList = new List<string>();
			for(int j =0;j<strarry.Length;j++)
			{
				// A line wider than 58 places is broken after its first 24 characters. More than
				// 58 places means at least 30 characters, so index 24 always exists. Example: 40
				// CJK characters (80 places) give 24 characters, then 16 characters (32 places).
				if(calculatePlaces(strarry[j])>58)
				{
					StringBuilder  strb = new StringBuilder(strarry[j]);
					strb.Insert(24,"\n");
					string full =strb.ToString();
					string[] tempstrarry = full.Split('\n');
					InfoList.Add(tempstrarry[0]);
					// The remainder may be split once more at 24; the third piece gets no further
					// width check.
					if(calculatePlaces(tempstrarry[1])>58)
					{
						StringBuilder  tempstrb = new StringBuilder(tempstrarry[1]);
						tempstrb.Insert(24,"\n");
						string fulltemp =tempstrb.ToString();
						string[] temptempstrarry = fulltemp.Split('\n');
						InfoList.Add(temptempstrarry[0]);
						InfoList.Add(temptempstrarry[1]);
					}else{
						InfoList.Add(tempstrarry[1]);
					}
				}else{
					InfoList.Add(strarry[j]);
				}
			}
			// Coroutines cannot start on an inactive object, and a visible banner means a notice
			// is already playing.
			if(parentObj.gameObject.activeInHierarchy&&!m_Notice.activeInHierarchy)
			{
				// StartCoroutine runs ShowNotice at once up to its first yield, which activates
				// m_Notice and removes this entry. Later iterations then find the banner active,
				// so one call starts at most one notice.
				parentObj.StartCoroutine(ShowNotice(parentObj, i, InfoList, StaticData.s_NeedPlayNoticeInfo[i],
				                                    StaticData.s_NeedPlayNoticeInfo[i].period, true));
			}

		}
	
	}
	
	/// <summary>
	/// Plays Mar on the banner if it is free, then scans the queue and starts the next notice, so
	/// queued notices chain one after another.
	/// </summary>
	public static IEnumerator ShowNotice(MonoBehaviour parentObj,int index,List<string> Noticelist,NTM_Marquee Mar, int period,bool IsFirest = false)
	{
		Debug.Log("ShowNotice          "+Mar.content);
		// Another notice is showing: this one stays queued, and after one frame the scan below
		// still finds the banner active and starts nothing.
		if(m_Notice.activeInHierarchy)
		{
			Debug.Log("Going");
			yield return null;
		}
		else{
			// Only three label slots exist, so extra lines are dropped.
			if(Noticelist.Count > 3 )
			{
				Noticelist.RemoveRange(3, Noticelist.Count -3);
			}


			// Removed before playing so that the scan at the end does not start it again.
			StaticData.s_NeedPlayNoticeInfo.Remove(Mar);
			m_Notice.GetComponent<UIPanel>().depth = parentObj.GetComponent<UIPanel>().depth + 2;
			m_Notice.transform.Find("notice/content1_lbl").localPosition = new Vector3(-2f,-100f,0f);
			m_Notice.transform.Find("notice/content2_lbl").localPosition = new Vector3(-2f,-100f,0f);
			m_Notice.transform.Find("notice/content3_lbl").localPosition = new Vector3(-2f,-100f,0f);
			m_Notice.transform.Find("notice/notice_bg_FBarH").GetComponent<UISprite>().height = 8;
			m_Notice.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			// One line: a 62-high clip, the bar grows to 50 over 0.2 s, the label slides to y 0
			// and holds for 3 s, then everything reverses.
			if(Noticelist.Count == 1)
			{
				m_Notice.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f,4f,600f,62f);
				m_Notice.transform.Find("notice/content1_lbl").GetComponent<UILabel>().text= Noticelist[0];
			

				iAction.AddAction(m_Notice.transform.Find("notice/notice_bg_FBarH").gameObject,
				                  new ActionSprHeightChange(0.2f, 50f, 2));
				yield return new WaitForSeconds(0.2f);
				iAction.AddAction(m_Notice.transform.Find("notice/content1_lbl").gameObject,
				                  new ActionMoveTo(0.5f,new Vector3(-2f,0f,0f))
				                  );
				yield return new WaitForSeconds(3f);
				// The label jumps back below the clip before the bar shrinks back to 8.
				m_Notice.transform.Find("notice/content1_lbl").transform.localPosition = new Vector3(-2f,-100,0);
				iAction.AddAction(m_Notice.transform.Find("notice/notice_bg_FBarH").gameObject,
				                  new ActionSprHeightChange(0.2f, 8f, 8));
				yield return new WaitForSeconds(0.2f);
				m_Notice.SetActive(false);
			}else if(Noticelist.Count == 2)
			{
				m_Notice.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f,4f,600f,82f);
				m_Notice.transform.Find("notice/content1_lbl").GetComponent<UILabel>().text= Noticelist[0];
				m_Notice.transform.Find("notice/content2_lbl").GetComponent<UILabel>().text= Noticelist[1];
				
				
				iAction.AddAction(m_Notice.transform.Find("notice/notice_bg_FBarH").gameObject,
				                  new ActionSprHeightChange(0.2f, 80f, 2));
				yield return new WaitForSeconds(0.2f);
				iAction.AddAction(m_Notice.transform.Find("notice/content1_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,15f,0f))
				                  );
				iAction.AddAction(m_Notice.transform.Find("notice/content2_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,-15f,0f))
				                  );
				yield return new WaitForSeconds(6f);
				m_Notice.transform.Find("notice/content1_lbl").transform.localPosition = new Vector3(-2f,-100,0);
				m_Notice.transform.Find("notice/content2_lbl").transform.localPosition = new Vector3(-2f,-100,0);
				iAction.AddAction(m_Notice.transform.Find("notice/notice_bg_FBarH").gameObject,
				                  new ActionSprHeightChange(0.2f, 8f, 8));
				yield return new WaitForSeconds(0.2f);
				m_Notice.SetActive(false);
			}else if(Noticelist.Count == 3)
			{
				m_Notice.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f,4f,600f,82f);
				m_Notice.transform.Find("notice/content1_lbl").GetComponent<UILabel>().text= Noticelist[0];
				m_Notice.transform.Find("notice/content2_lbl").GetComponent<UILabel>().text= Noticelist[1];
				m_Notice.transform.Find("notice/content3_lbl").GetComponent<UILabel>().text= Noticelist[2];
				
				
				
				
				iAction.AddAction(m_Notice.transform.Find("notice/notice_bg_FBarH").gameObject,
				                  new ActionSprHeightChange(0.2f, 80f, 2));
				yield return new WaitForSeconds(0.2f);
				iAction.AddAction(m_Notice.transform.Find("notice/content1_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,15f,0f))
				                  );
				iAction.AddAction(m_Notice.transform.Find("notice/content2_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,-15f,0f))
				                  );
				yield return new WaitForSeconds(3f);
				iAction.AddAction(m_Notice.transform.Find("notice/content1_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,100f,0f))
				                  );
				iAction.AddAction(m_Notice.transform.Find("notice/content2_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,15f,0f))
				                  );
				iAction.AddAction(m_Notice.transform.Find("notice/content3_lbl").gameObject,
				                  new ActionMoveTo(0.5f, new Vector3(-2f,-15f,0f))
				                  );
				yield return new WaitForSeconds(4f);
				m_Notice.transform.Find("notice/content1_lbl").transform.localPosition = new Vector3(-2f,-100,0);
				m_Notice.transform.Find("notice/content2_lbl").transform.localPosition = new Vector3(-2f,-100,0);
				m_Notice.transform.Find("notice/content3_lbl").transform.localPosition = new Vector3(-2f,-100,0);
				iAction.AddAction(m_Notice.transform.Find("notice/notice_bg_FBarH").gameObject,
				                  new ActionSprHeightChange(0.2f, 8f, 8));
				yield return new WaitForSeconds(0.2f);
				m_Notice.SetActive(false);
			}
		}
		
		
		//重新监测配置信息
		for(int i =0 ; i < StaticData.s_NeedPlayNoticeInfo.Count ;i++ )
		{
			//符合展示时间
			if(PlayerData.SystemTime >= StaticData.s_NeedPlayNoticeInfo[i].start
			   && PlayerData.SystemTime <= StaticData.s_NeedPlayNoticeInfo[i].end )
			{
				// Unlike PlayNotice, this rescan has no empty-text skip, course check or
				// CalNoticetime call. Entries outside their window stay queued.
				string s =StaticData.s_NeedPlayNoticeInfo[i].content;
				string[] strarry = s.Split('\n');
				List<string> InfoList = new List<string>();
				for(int j =0;j<strarry.Length;j++)
				{
					if(calculatePlaces(strarry[j])>58)
					{
						StringBuilder  strb = new StringBuilder(strarry[j]);
						strb.Insert(24,"\n");
						string full =strb.ToString();
						string[] tempstrarry = full.Split('\n');
						InfoList.Add(tempstrarry[0]);
						if(calculatePlaces(tempstrarry[1])>58)
						{
							StringBuilder  tempstrb = new StringBuilder(tempstrarry[1]);
							tempstrb.Insert(24,"\n");
							string fulltemp =tempstrb.ToString();
							string[] temptempstrarry = fulltemp.Split('\n');
							InfoList.Add(temptempstrarry[0]);
							InfoList.Add(temptempstrarry[1]);
						}else{
							InfoList.Add(tempstrarry[1]);
						}
					}else{
						InfoList.Add(strarry[j]);
					}
				}



				if(parentObj.gameObject.activeInHierarchy){
					if(!m_Notice.activeInHierarchy)
					{
						// As in PlayNotice, the first start activates the banner, so later entries
						// only log until this new coroutine ends and rescans.
						parentObj.StartCoroutine(ShowNotice(parentObj,i, InfoList, StaticData.s_NeedPlayNoticeInfo[i],
						                                    StaticData.s_NeedPlayNoticeInfo[i].period, true));
					}else{
						Debug.Log("Going");
					}
				}
				
			}
			
		}
	}
}
