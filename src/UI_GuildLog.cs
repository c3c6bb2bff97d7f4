/*
 * Shows the guild log as a vertical list of day blocks, each with a date header and one
 * time-stamped line per entry. The static OpenGuildLog requests the log, loads this window's
 * assets and groups the returned entries into m_LogInfoDic by a date key. It then calls Init,
 * which clones a hidden day template for each key and a pair of row labels for each entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UI_GuildLog : MonoBehaviour
{
    private GameObject						m_BtnClose;
	private GameObject						m_GoItem;

	/// <summary>
	/// Maps a date key to that day's entries in the order the server returned them. OpenGuildLog
	/// fills it before Init reads it.
	/// </summary>
	private Dictionary<int , List<NTM_GuildLogInfo>> m_LogInfoDic	= new Dictionary<int, List<NTM_GuildLogInfo>>();
	private List<GameObject> m_ItemList								= new List<GameObject>();

	public static List<string> GetResName(){
		List<string> resName = new List<string>(){
			"Union/UI_GuildLog",
		};
		return resName;
	}

    private void Awake()
    {
		UIManager.GrayShadeBg(-1, gameObject);
        UICommon.ScreenAutoFit(gameObject);

        m_BtnClose				=		transform.Find("close").gameObject;
		m_GoItem				=		transform.Find("items/ScrollView/item").gameObject;
		m_GoItem.SetActive(false);
		transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;

		UIEventListener.Get( m_BtnClose ).onClick	= 	delegate(GameObject _Btn){
			returnback( );
		}; 
    }

	private void returnback()
	{
		UIManager.DestroyGuildLog ();
	}
	private void Start () 
	{
		// Gives the scroll view's panel a depth one above this window's panel, so the list draws
		// over the window.
		transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth+1;
	}

    /// <summary>
    ///  对象公会日志
    /// </summary>
    public static void OpenGuildLog()
    {
		HttpCmd cmd = HttpCmd.CmdGetGuildLog();		
		// Runs on UIManager's coroutine host because this method is static and no window instance
		// exists yet.
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {			
			Debug.Log("GetGuildLog: " + strJson);
			if(HttpResult.Success == ret)
			{
				PELVATIA_GuildLog result = GameJson.ToObject<PELVATIA_GuildLog>(strJson);
				// A failed request or a non-success code opens nothing.
				if(result.rt == (int)HttpResult.Success)
				{
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_GuildLog.GetResName(), delegate()
					{
						UI_GuildLog	UserInfoLog = UIManager.GetGuildLog();
						for(int i=0; i<result.log.Length; i++)
						{
							List<int> _time = GlobalTools.GetMonthAndDay(result.log[i].log_time);
							// This is the grouping key for a day. Each of _time[0], _time[1] and
							// _time[2] takes its own decimal place range, so different dates
							// give different keys.
							int _Date = _time[0]*10000 + _time[1] * 100 + _time[2] ;
							List<NTM_GuildLogInfo> newlist = new List<NTM_GuildLogInfo>();
							newlist.Add(result.log[i]);
							// The first entry for a date creates that day's list; later entries
							// append to it.
							if(!UserInfoLog.m_LogInfoDic.ContainsKey(_Date))
							{							
								UserInfoLog.m_LogInfoDic.Add( _Date , newlist);
							}
							else
							{
								UserInfoLog.m_LogInfoDic[_Date].Add(result.log[i]);
							}
						}
						UserInfoLog.Init();
					}));
				}
			}
		}));
    }
    
    /// <summary>
    /// Places one block per key in the dictionary's enumeration order. timelist records the keys
    /// already placed, so each block can be offset from the previous one.
    /// </summary>
    public void Init()
	{
		int index = 0;
		List<int> timelist = new List<int>();
		foreach(int time in m_LogInfoDic.Keys)
		{
			GameObject obj   					= UnityEngine.Object.Instantiate( m_GoItem );
			obj.transform.parent				= m_GoItem.transform.parent;
			obj.transform.localScale			= new Vector3(1,1,1);

			if(index == 0)
			{
				obj.transform.localPosition		= m_GoItem.transform.localPosition;
			}
			else
			{
				// Each later block sits below the previous one by 22 units per previous-day entry
				// plus 44. A previous day with 3 entries puts the next block 22*3 + 44 = 110 units
				// lower.
				obj.transform.localPosition 	= new Vector3(m_GoItem.transform.localPosition.x ,m_ItemList[m_ItemList.Count-1].transform.localPosition.y- (22*m_LogInfoDic[timelist[timelist.Count-1]].Count + 44)  ,0);
			}
			obj.SetActive(true);

			// The header date comes from the day's first entry.
			List<int> _time = GlobalTools.GetMonthAndDay(m_LogInfoDic[time][0].log_time);
			m_ItemList.Add(obj);
			timelist.Add(time);

			obj.transform.Find("zhandou").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_GuildLog","Day"), _time[1], _time[2] );;

			for(int i=0;i<m_LogInfoDic[time].Count;i++)
			{
				// The sm and sj children are templates. They are hidden, then cloned once per
				// entry and stepped 20 units down per row, with both clones placed under sm's
				// parent.
				GameObject go_sm   					= obj.transform.Find("sm").gameObject;
				GameObject go_sj   					= obj.transform.Find("sj").gameObject;
				go_sm.SetActive(false);
				go_sj.SetActive(false);
				GameObject lab_sm   				= UnityEngine.Object.Instantiate( go_sm );
				GameObject lab_sj   				= UnityEngine.Object.Instantiate( go_sj );

				lab_sm.transform.parent				= obj.transform.Find("sm").parent;
				lab_sj.transform.parent				= obj.transform.Find("sm").parent;

				lab_sm.transform.localScale			= new Vector3(1,1,1);
				lab_sj.transform.localScale			= new Vector3(1,1,1);

				lab_sm.transform.localPosition		= new Vector3(go_sm.transform.localPosition.x ,go_sm.transform.localPosition.y -20*i ,0);
				lab_sj.transform.localPosition 		= new Vector3(go_sj.transform.localPosition.x ,go_sm.transform.localPosition.y -20*i  ,0);
				
				lab_sm.SetActive(true);
				lab_sj.SetActive(true);

				List<int> _HourSec = GlobalTools.GetDayHourMinSec(m_LogInfoDic[time][i].log_time);
				string _shenme;

				// An entry with an empty second content string is formatted with one argument and
				// any other with two, so log_content needs at least two elements.
				if(m_LogInfoDic[time][i].log_content[1]==string.Empty)
				{
					_shenme = string.Format(GameData.GetGuildLogDesByType(m_LogInfoDic[time][i].log_type), m_LogInfoDic[time][i].log_content[0]);
				}
				else
				{
					_shenme = string.Format(GameData.GetGuildLogDesByType(m_LogInfoDic[time][i].log_type), m_LogInfoDic[time][i].log_content[0],m_LogInfoDic[time][i].log_content[1]);
				}


				// Joins elements 1 and 2 of the GetDayHourMinSec list as plain integers without
				// padding, so 9 and 5 show as "9:5".
				lab_sj.GetComponent<UILabel>().text		=	_HourSec[1]+":"+_HourSec[2];
                lab_sm.GetComponent<UILabel>().text     =   _shenme;
			}
			index ++;
		}
	}

	private void Update()
    {
        UIManager.SetEscapeCallback<UI_GuildLog>(delegate() { returnback(); });
    }	
}
