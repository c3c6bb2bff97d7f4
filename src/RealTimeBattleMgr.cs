/*
 * Declares an empty ProtoProc class and RealTimeBattleMgr, whose Start has an empty body.
 */
using UnityEngine;
using ProtoBuf;

public class ProtoProc
{
}

public class RealTimeBattleMgr
{
    public void Start()
    {
    }
}
