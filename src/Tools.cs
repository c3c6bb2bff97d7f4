/*
 * Static audio and rendering helpers shared by the UI. The volume and mute setters push their
 * values straight to the BGM and SE AudioSources on the coroutine host. Click sounds are found by
 * building the clicked object's full hierarchy path and looking it up in the sound table, falling
 * back to a default entry, with an optional delay run through the action system. Each sound-effect
 * name is throttled so it plays at most once per 50 ms. Background music is loaded from
 * m_BgmPrefabPath and started on the BGM source.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tools : System.Object
{
    public const string DefaultAnim = "standZD";

    public static string m_SoundPrefabPath = "Prefabs/Sounds/SE/";
    public static string m_BgmPrefabPath = "Prefabs/Sounds/BGM/";

    private static float m_GameVolume = 0.0f;
    private static string m_BgmBackground = null;
    private static bool m_BgmEnabled = true;
    private static bool m_SoundEnabled = true;
    /// <summary>
    /// The PropellingEnabled getter returns GameSetting.GetPropellingFlag(); a value assigned
    /// through the setter is kept only in this field.
    /// </summary>
    private static bool m_PropellingEnabled = true;
    /// <summary>
    /// Last realtime, in seconds, at which each sound-effect file name was played; it drives the 50
    /// ms throttle in PlaySound.
    /// </summary>
    private static SortedDictionary<string, float> m_SePlayTime = new SortedDictionary<string, float>();
    public static bool PropellingEnabled
    {
        get { return GameSetting.GetPropellingFlag(); }
        set
        {
            m_PropellingEnabled = value;
        }
    }
    //设置游戏音量
    public static float GameVolume
    {
        set
        {
            // Only the BGM source takes this volume; sound effects read GameSetting.GetGameVol()
            // each time one plays.
            m_GameVolume = value;
            AudioSource audio = UIManager.GetCoroutineHost().AudioSourceBGM;
            audio.volume = value;
        }
        get
        {
            return m_GameVolume;
        }
    }
    //设置是否播放bgm
    public static bool BgmEnabled
    {
        set
        {
            m_BgmEnabled = value;
            AudioSource audio = UIManager.GetCoroutineHost().AudioSourceBGM;
            audio.mute = !value;
        }
        get
        {
            return m_BgmEnabled;
        }
    }
    //设置是否播放音效
    public static bool SoundEnabled
    {
        set
        {
            m_SoundEnabled = value;
            AudioSource audio = UIManager.GetCoroutineHost().AudioSourceSE;
            audio.mute = !value;
        }
        get
        {
            return m_SoundEnabled;
        }
    }

    #region Click Sound
    /// <summary>
    /// Walks up the parents to the root, so a node "Ok" under "Panel" under "UI" yields
    /// "UI/Panel/Ok".
    /// </summary>
    static string GetObjPath(Transform node)
    {
        string path = node.name;

        node = node.parent;

        while (node != null)
        {
            path = node.name + "/" + path;
            node = node.parent;
        }

        return path;
    }

    public static void PlaySound(GameObject obj)
    {
        string path = GetObjPath(obj.transform);
        PlaySoundByObjPath(path);
    }

    public static void PlaySoundByObjPath(string path)
    {
        tbl_SoundEffectInfo soundInfo = GameData.GetSoundByPath(path);
        // A missing table entry falls back to the default clip; if that is also missing, nothing
        // is played.
        if (soundInfo == null)
        {
            // default clip
            soundInfo = GameData.GetSoundDefault();
        }
        if (soundInfo != null)
        {
            Debug.LogWarning("PlaySound " + path);
            PlaySound(soundInfo.SE, soundInfo.Delay);
        }
    }

    static void PlaySound(string fileName, float delay)
    {
        if (delay <= 0)
        {
            PlaySound(fileName);
        }
        else
        {
            // The delayed play is attached to the coroutine host's GameObject rather than to the
            // clicked object.
            iAction.AddAction(UIManager.GetCoroutineHost().gameObject,
                new ActionSequence(
                    new ActionInterval(delay),
                    new ActionCallback(() => PlaySound(fileName))));
        }
    }
    #endregion

    public static void PlaySound(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return;

        AudioSource audio = UIManager.GetCoroutineHost().AudioSourceSE;
        if (audio != null)
        {
            float currentTime = Time.realtimeSinceStartup;
            float lpTime = 0.0f;

            // A name never played before uses 0 as its last time, so it passes the throttle.
            if (m_SePlayTime.ContainsKey(fileName))
                lpTime = m_SePlayTime[fileName];

            // Example: plays at 10.00 and a call at 10.03 is dropped without updating the time, so
            // a call at 10.06 plays, since 0.06 ≥ 0.05.
            if (currentTime - lpTime < 0.05f)
                return;

            m_SePlayTime[fileName] = currentTime;

            AudioClip clip = ResourceMgr.GetRes<AudioClip>(m_SoundPrefabPath + fileName);
            ResourceMgr.ReleaseRes(m_SoundPrefabPath + fileName);
            // The shared SE source's volume is reset from the game setting before each one-shot.
            audio.volume = GameSetting.GetGameVol();
            audio.PlayOneShot(clip);//播放音效
        }
    }

    public static void StopBgm()
    {
        // Uses FindCoroutineHost and returns quietly when there is no host, where the other
        // methods call GetCoroutineHost directly.
        CoroutineHost host = UIManager.FindCoroutineHost();
        if (host == null) return;
        AudioSource audio = host.AudioSourceBGM;
        if (audio != null)
            audio.Stop();
    }

    public static void PlayBgm(string fileName, bool loop = true)
    {
        // Records the requested track in m_BgmBackground before playing it.
        m_BgmBackground = fileName;
        _PlayBgm(fileName, loop);
    }

    public static void PlaySpecialBgm(string fileName, bool loop = true)
    {
    }

    public static void RestoreBgm(bool loop = true)
    {
    }

    static void _PlayBgm(string fileName, bool loop = true)
    {
        AudioSource audio = UIManager.GetCoroutineHost().AudioSourceBGM;
        if (audio != null)
        {
            // Replaces whatever clip the BGM source held, so only one background track plays at a
            // time.
            audio.clip = ResourceMgr.GetRes<AudioClip>(m_BgmPrefabPath + fileName);
            audio.loop = loop;
            audio.volume = GameSetting.GetGameVol();
            audio.Play();
        }
    }

    public static void PlayVideo(string fileName)
    {
        // Full-screen on a black background with playback controls hidden.
        Handheld.PlayFullScreenMovie(fileName, Color.black, FullScreenMovieControlMode.Hidden);
    }

    /// <summary>
    /// Sets a float on every material of this renderer that has the property; with isChangeChild it
    /// recurses depth-first through the whole subtree, and a node without a renderer is skipped but
    /// its children are still visited.
    /// </summary>
    public static void setMaterialsSetFloat(Transform tf, string name, float value, bool isChangeChild)
    {
        if (tf.renderer != null)
        {
            for (int i = 0; i < tf.renderer.materials.Length; i++)
            {
                Material tfMaterials = tf.renderer.materials[i];

                //有些材质没有该字段
                if (tfMaterials.HasProperty(name))
                {
                    tfMaterials.SetFloat(name, value);
                }
            }
        }

        if (isChangeChild)
        {
            for (int i = 0; i < tf.childCount; i++)
            {
                setMaterialsSetFloat(tf.GetChild(i), name, value, isChangeChild);
            }
        }
    }

}
