using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies a scene's baked light maps ("LightMap/<scene>/LightmapFar-0"...). Stand-in for the engine's
/// LightmapSettings: rendering is not done here, so the applied maps are only kept.
/// </summary>
public class LightMapMgr
{
    public static List<Texture2D> s_LightMaps = new List<Texture2D>();

    public static void SetLightMap(string path)
    {
        SetLightMaps(new List<string>() { path });
    }

    public static void SetLightMaps(List<string> paths)
    {
        s_LightMaps.Clear();
        for (int i = 0; i < paths.Count; i++)
        {
            s_LightMaps.Add(ResourceMgr.GetRes<Texture2D>(paths[i], true));
        }
    }
}
