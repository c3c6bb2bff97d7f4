/*
 * Loads the current scene's far lightmap bundle when the object is enabled and applies it once
 * loading finishes. The boss scene also loads a second map, LightmapFar-1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主城场景加载光照贴图
/// </summary>
public class Town_LightMapCtrl : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log("SceneMgr.LoadedSceneName: " + SceneMgr.LoadedSceneName);

        string fileName = "LightMap/" + SceneMgr.LoadedSceneName + "/LightmapFar-0";

        List<string> lightMap = new List<string> { fileName };

        if (SceneMgr.LoadedSceneName.Equals("LV_Battle_boss"))
        {
            lightMap.Add("LightMap/" + SceneMgr.LoadedSceneName + "/LightmapFar-1");
        }
       
        StartCoroutine(ResourceMgr.LoadResBundle(lightMap, delegate()
        {
            LightMapMgr.SetLightMaps(lightMap);
        }));
    }
}
