using System;
using System.Collections.Generic;
using UnityEngine;

// The player's level-up popup (Tips/UI_HeroLvUp): the level before and after and the stamina now;
// closing it clears PlayerData.LeaderLevelUp (so that it shows once) and runs the callback.
public class UI_HeroLvUp : MonoBehaviour
{
    private HeroLevelUpOpenType m_OpenType = HeroLevelUpOpenType.Normal;
    private Action m_Callback;

    public static List<string> GetResName()
    {
        return new List<string>() { "Tips/UI_HeroLvUp" };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        // drawn by the curtain's camera, as the popups after a sweep are, over the stage detail and the sweep's result
        UICommon.SetUILayerCurtain(gameObject);
        UIEventListener.Get(transform.Find("ok_btn").gameObject).onClick = (GameObject btn) => { Close(); };
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_HeroLvUp>(() => { Close(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_HeroLvUp>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    public void InitData(int fromLv, int toLv, HeroLevelUpOpenType type, Action callback = null)
    {
        m_OpenType = type;
        m_Callback = callback;
        transform.Find("level/from").GetComponent<UILabel>().text = fromLv.ToString();
        transform.Find("level/to").GetComponent<UILabel>().text = toLv.ToString();
        transform.Find("power/num").GetComponent<UILabel>().text = PlayerData.PvEPower + "/" + PlayerData.MaxPvEPower;
        NGuiHelper.NGuiPopup(gameObject);
    }

    void Close()
    {
        PlayerData.LeaderLevelUp = 0;
        UIManager.DestroyHeroLvUp();
        if (m_Callback != null)
        {
            m_Callback();
        }
    }
}
