/*
 * Holds the friend list, pending friend applications and the time each was last fetched, as static
 * state that InitData puts back to its empty start values.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsData {
    public static PELVATIA_MyFriendListInfo m_MyFriendList = null;
    public static float m_LastGetMyFriendTime = 0.0f;

    public static List<PELVATIA_FriendInfo> m_FriendApplyList = new List<PELVATIA_FriendInfo>();
    public static float m_LastGetFriendApplyTime = 0.0f;

    public static void InitData() {
        m_MyFriendList = null;
        m_LastGetMyFriendTime = 0.0f;

        m_FriendApplyList = new List<PELVATIA_FriendInfo>();
        m_LastGetFriendApplyTime = 0.0f;
    }
}
