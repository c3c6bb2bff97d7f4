/*
 * Static helpers for the share screens: an off-screen capture of UI layers to a PNG file, and
 * read-only player details (name, server label, combat power, and leader icon and frame) that the
 * cards display.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_ShareUtil
{
    static bool s_StageNeedShare = false;

    /// <summary>
    /// Waits for the end of the frame, then renders a copy of the UI camera, limited to layers 13
    /// and 8, into a screen-sized render texture and copies rect into an RGB texture saved as PNG.
    /// The temporary camera and render texture are destroyed before the write, and callback runs
    /// afterwards whether or not the write succeeded.
    /// </summary>
    public static IEnumerator Take(Rect rect, Action callback = null)
    {
        yield return new WaitForEndOfFrame();
        GameObject objCamera = new GameObject();
        objCamera.name = "ShotCamera";
        objCamera.transform.parent = GameObject.Find("UI Root").transform;
        objCamera.transform.localPosition = Vector3.zero;
        objCamera.transform.localScale = Vector3.one;
        Camera newCamera = objCamera.AddComponent<Camera>();
        objCamera.AddComponent<UICamera>();
        newCamera.CopyFrom(GameObject.Find("UI Root/Camera").GetComponent<Camera>());
        newCamera.cullingMask = (1 << 13) | (1 << 8);

        RenderTexture renderTex = new RenderTexture(Screen.width, Screen.height, 0);
        newCamera.targetTexture = renderTex;
        newCamera.Render();
        newCamera.targetTexture = null;
        RenderTexture.active = renderTex;

        Texture2D mTexture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

        // ReadPixels reads from RenderTexture.active, so the render texture must be active here,
        // and rect must lie within its Screen.width × Screen.height size.
        mTexture.ReadPixels(rect, 0, 0);
        mTexture.Apply();

        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderTex);
        UnityEngine.Object.Destroy(objCamera);

        try
        {
            File.WriteAllBytes("aaa.png", mTexture.EncodeToPNG());
        }
        catch (Exception e)
        {
            Debug.LogWarning("Screenshot could not be saved: " + e.Message);
        }

        if (callback != null)
        {
            callback();
            callback = null;
        }
    }

    #region 战报

    public static int CombatPower
    {
        get
        {
            return HeroWrapper.GetTeamCombatPower(false);
        }
    }

    public static string PlayerName
    {
        get
        {
            return PlayerData.NickName;
        }
    }

    public static string ServerName
    {
        get
        {
            // For example, server ID 12 gives "Server 12".
            return "Server " + UI_GameServer.s_ServerID.ToString();
        }
    }

    public static void ChangeShareIcon(UISprite spr)
    {
        // 10001 is used until the player is logged in, then the team leader ID; either is mapped
        // through GetLookID to choose the icon.
        int id = 10001;
        if (PlayerData.IsLogined)
        {
            id = HeroWrapper.GetTeamLeaderID();
        }
        int lookId = ResWrapper.GetLookID(id);
        NGuiHelper.ChangeIconByLookID(spr, lookId);
    }

    public static void ChangeShareFrame(UISprite spr)
    {
        // Uses the same fallback and team-leader ID as the icon, passed straight to
        // ChangeSmallFrameByID.
        int lookID = 10001;
        if (PlayerData.IsLogined)
        {
            lookID = HeroWrapper.GetTeamLeaderID();
        }
        NGuiHelper.ChangeSmallFrameByID(spr, lookID, -1);
    }

    public static void BattleShareStart()
    {
        
    }

    public static IEnumerator BattleShareEnd()
    {
        yield break;
    }
        #endregion
}
