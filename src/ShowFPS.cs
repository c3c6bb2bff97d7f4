/*
 * Shows a debug overlay with frame rate, device and session details, toggled at runtime by a touch
 * gesture. Touch events mark which screen regions a single touch passes over in a bit set; on
 * release, an exact match toggles the shared s_ShowFPS flag. Update measures the frame rate only
 * while the overlay is visible, and OnGUI draws it through a high-depth camera that Start adds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShowFPS : MonoBehaviour {
    private float m_LastTime = 0.0f;
    private int   m_FrameCount = 0;
    private float m_UpdateInterval = 0.5f;
    private float m_Fps = 0.0f;
    private float m_WarningFps = 28f;	//帧率警告 (高于该帧率显示白色) 低于这个帧率的显示红色

    public static int s_MemoryWarningCount = 0;
    private int   m_TouchFlag = 0;
    private int   m_TotalMemory = 0;	//当前分配的内存
    private int   m_UsedMemory = 0;		//已使用的Unity堆内存
    private int   m_FreeMemory = 0;		//有待保留的Unity堆内存
    private string m_StrIP = string.Empty;
    
	public static bool s_CloseLesson = false;
	public static bool s_ShowFPS     = false;
    
    private void Awake()
    {
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;
    }

    private void OnDestroy()
    {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchUp -= OnTouchUp;
    }

    /// <summary>
    /// Built once when the class is first initialized, from the screen size at that moment: four
    /// corner squares of one eighth of each dimension, plus three of the same size across the
    /// middle row, centre, left and right. For 1024x768 each region is 128x96.
    /// </summary>
    private static Rect[] s_Corners = new Rect[]
    {
        new Rect(0, 0, Screen.width / 8, Screen.height / 8),
        new Rect(Screen.width * 7 / 8, 0, Screen.width / 8, Screen.height / 8),
        new Rect(0, Screen.height * 7 / 8, Screen.width / 8, Screen.height / 8),
        new Rect(Screen.width * 7 / 8, Screen.height * 7 / 8, Screen.width / 8, Screen.height / 8),

        new Rect(Screen.width * 7 / 16, Screen.height * 7 / 16, Screen.width / 8, Screen.height / 8),
        new Rect(Screen.width * 3 / 16, Screen.height * 7 / 16, Screen.width / 8, Screen.height / 8),
        new Rect(Screen.width * 11 / 16, Screen.height * 7 / 16, Screen.width / 8, Screen.height / 8),
    };

    private void AddTouchPoint(Vector2 point)
    {
        for (int i = 0; i < s_Corners.Length; ++i)
        {
            if (s_Corners[i].Contains(point))
            {
                // Sets bit i for the first region containing the point; the mask keeps the shift
                // inside 0 to 31.
                m_TouchFlag |= 1 << (i & 0x1f);
                break;
            }
        }
    }

    private void OnTouchStart(Gesture gesture)
    {
        // A new touch clears the bits so only regions visited by this touch count.
        m_TouchFlag = 0;
        AddTouchPoint(gesture.position);
    }

    private void OnTouchDown(Gesture gesture)
    {
        AddTouchPoint(gesture.position);
    }

    private void OnTouchUp(Gesture gesture)
    {
        // Toggles only when the visited regions equal this exact set, so touching an extra region
        // or missing one cancels the gesture.
        if (m_TouchFlag == 0x0000006f)
        {
            s_ShowFPS = !s_ShowFPS;
        }
        m_TouchFlag = 0;
    }

    private void Start()
    {
        gameObject.name = "GuiShowFPS";
        gameObject.layer = LayerMask.NameToLayer("UnityGUI");

        Camera camera = gameObject.AddComponent<Camera>();
        // The camera renders only its own layer and clears nothing, so it draws over the image
        // left by lower-depth cameras.
        camera.cullingMask = (1 << gameObject.layer);
        camera.clearFlags  = CameraClearFlags.Nothing;
        camera.depth       = 9999.0f;
        gameObject.AddComponent<GUILayer>();
        m_LastTime = Time.realtimeSinceStartup;
        m_FrameCount = 0;

        transform.localPosition = new Vector3(0.01f, 0.83f, 0);
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    private void OnGUI()
    {
        if (s_ShowFPS)
        {
            // Red at or below 28 frames per second, white above.
            GUI.color = (m_Fps <= m_WarningFps) ? Color.red : Color.white;
            GUI.skin.label.fontSize = 36;
            GUI.Label(new Rect(10, Screen.height * 0.18f, 100, 40), m_Fps.ToString("F2"));

            GUI.color = Color.green;
            GUI.skin.label.fontSize = 20;
            GUI.Label(new Rect(10, Screen.height * 0.25f, 400, 25), "System Mem：" + m_TotalMemory + ", " + SystemInfo.systemMemorySize);
            GUI.Label(new Rect(10, Screen.height * 0.30f, 200, 25), "Used Mem：" + m_UsedMemory);
            GUI.Label(new Rect(10, Screen.height * 0.35f, 200, 25), "Free Mem：" + m_FreeMemory);
            GUI.Label(new Rect(10, Screen.height * 0.40f, 200, 25), "Warning Times：" + s_MemoryWarningCount);
            GUI.Label(new Rect(10, Screen.height * 0.45f, 600, 25), "Screen：" + Screen.width + ", " + Screen.height + ", " + SystemInfo.deviceModel);
            GUI.Label(new Rect(10, Screen.height * 0.50f, 200, 25), "IP：" + PlayerData.IP);
            List<int> timeList = GlobalTools.GetYearMonthDayHourMinSec(PlayerData.SystemTime);
            GUI.Label(new Rect(10, Screen.height * 0.55f, 1000, 25), "Time：" + "Y:" + timeList[0] + " M:" + timeList[1] + " D:" + timeList[2] + " H:" + timeList[3] + " Min:" + timeList[4] + " S:" + timeList[5]);
			GUI.Label(new Rect(10, Screen.height * 0.60f, 200, 25), "CloseLesson：" + s_CloseLesson);

            // On the login scene the overlay also lets the zone server address be replaced;
            // pressing ChangeIP builds the URL from the typed host with port 8888 and restarts at
            // login.
            if (SceneMgr.LoadedSceneName == "LV_Login") {
                GUI.Label(new Rect(10, 10, 300, 30), HttpConfig.ZoneSvrUrl);
                m_StrIP = GUI.TextField(new Rect(10, 40, 300, 30), m_StrIP);
                if (GUI.Button(new Rect(320, 40, 80, 30), "ChangeIP")) {
                    HttpConfig.ZoneSvrUrl = "http://" + m_StrIP + ":8888";
                    SceneMgr.SwitchToLogin();
                }
            }
        }
    }

    private void Update()
    {
        if (s_ShowFPS)
        {
            ++m_FrameCount;
            if (Time.realtimeSinceStartup > m_LastTime + m_UpdateInterval)
            {
                // Averages over at least half a second of real time: for example, 30 frames
                // counted over 0.52 seconds gives about 57.69.
                m_Fps = m_FrameCount / (Time.realtimeSinceStartup - m_LastTime);
                m_FrameCount = 0;
                m_LastTime = Time.realtimeSinceStartup;
            }
        }
    }
}
