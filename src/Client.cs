/*
 * Unity component that, on Awake, publishes itself as the static Instance and creates and starts
 * the static realtime battle manager.
 */
using UnityEngine;
using ProtoBuf;

public class Client : MonoBehaviour
{
	public static Client Instance = null;
	
	void Awake ()
	{
		Instance = this;
        realtimeMgr = new RealTimeBattleMgr();
        realtimeMgr.Start();
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnGUI ()
	{
	}

    public static void SendMsg<T>(ProtoIDDefine msgid, T msg)
    {
    }

    public static RealTimeBattleMgr realtimeMgr;
}
