using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for the story player.
/// </summary>
public class Story_Util
{
    // A path below root ("a/b"), or else the first descendant of that name.
    public static Transform FindChild(Transform root, string name)
    {
        Transform ret = root.Find(name);
        return ret != null ? ret : GlobalTools.FindChild(root, name);
    }

    // The heroes sent on an entrust leave in a short story; the code names no story for it, so the
    // callback runs at once.
    public static void StartStory_Entrust(List<int> heroIds, System.Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
