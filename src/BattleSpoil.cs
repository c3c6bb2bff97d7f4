/*
 * Groups one battle object with the spoil objects that belong to it.
 */
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

#region 类结构体

class BattleSpoil
{
    public GameObject battle = null;
    public List<GameObject> spoilList = new List<GameObject>();
}

#endregion
