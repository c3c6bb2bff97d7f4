/*
 * Shows one of three battle labels on demand and hides it once its animation ends. Awake attaches
 * an Animation component to the three label children, each with its clip from the shared asset
 * dictionary, and hides them. ShowAnim picks a label by BattleAnimMode, shows it, plays it, and
 * starts HideBG to hide it again. The resource names from GetResName are released when the object
 * is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_BattleLabelAnim : MonoBehaviour
{

    private GameObject m_animBoss;
    private GameObject m_animReward;
    private GameObject m_animOutTime;

    /// <summary>
    /// The same list is passed to UICommon.ReleaseAssetFromDict in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "BattleItem/UI_BattleAnim",
            "Anim/ui_goblin_1"
        };
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);

        // The zhandoukaishi child is only hidden here and gets no Animation.
        transform.Find("zhandoukaishi").gameObject.SetActive(false);

        m_animBoss = transform.Find("BOSS").gameObject;
        Animation boss_anim = m_animBoss.gameObject.AddComponent<Animation>();
        boss_anim.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/ui_goblin_boss");
        // The clip is set as the default and also registered under its own name, so the
        // argument-less Play in ShowAnim finds it.
        boss_anim.AddClip(boss_anim.clip, boss_anim.clip.name);
        // Autoplay is off, so a label only moves when ShowAnim calls Play.
        boss_anim.playAutomatically = false;
        m_animBoss.SetActive(false);

        m_animReward = transform.Find("huodebaozang").gameObject;
        Animation reward_anim = m_animReward.gameObject.AddComponent<Animation>();
        reward_anim.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/ui_goblin_1");
        reward_anim.AddClip(reward_anim.clip, reward_anim.clip.name);
        reward_anim.playAutomatically = false;
        m_animReward.SetActive(false);

        m_animOutTime = transform.Find("zhandouchaoshi").gameObject;
        Animation outtime_anim = m_animOutTime.gameObject.AddComponent<Animation>();
        outtime_anim.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/ui_goblin_1");
        outtime_anim.AddClip(outtime_anim.clip, outtime_anim.clip.name);
        outtime_anim.playAutomatically = false;
        m_animOutTime.SetActive(false);
    }

    /// <summary>
    /// Checks once per frame until the Animation stops, then deactivates the object, so it
    /// disappears as soon as its clip finishes.
    /// </summary>
    private IEnumerator HideBG(GameObject obj)
    {
        while (obj.animation.isPlaying)
        {
            yield return null;
        }

        obj.SetActive(false);
    }

    /// <summary>
    /// Any mode other than BOSS, Box or TimeOut returns null and activates nothing.
    /// </summary>
    public GameObject ShowAnim(BattleAnimMode showMode)
    {
        GameObject item = null;
        switch (showMode)
        {
            case BattleAnimMode.BOSS:
                item = m_animBoss;
                break;
            case BattleAnimMode.Box:
                item = m_animReward;
                break;
            case BattleAnimMode.TimeOut:
                item = m_animOutTime;
                break;
        }
        if (item == null)
        {
            return null;
        }
        item.SetActive(true);
        // Play must come before StartCoroutine, because HideBG makes its first isPlaying check at
        // once. If the clip were not yet playing, the label would be hidden straight away.
        item.animation.Play();
        StartCoroutine(HideBG(item));
        return item;
    }
}
