/*
 * Shows the notice for the first running event in s_Events, filling its name, description and icon
 * in Init, and registering close by button and escape. IsShowNewHeroUI lets callers check
 * beforehand whether it should appear. Closing sets a static flag that nothing here resets, so
 * after that the notice is not offered again.
 */
using System.Collections.Generic;
using UnityEngine;

// The new hero notice (Tips/UI_NewHero) of event type 18 (PlayerData puts those events in s_Events):
// shown over the main screen while such an event runs, until the player closes it.
public class UI_NewHero : MonoBehaviour
{
    public static List<NTM_Event> s_Events = new List<NTM_Event>();
    private static bool s_IsClosed = false;

    public static List<string> GetResName()
    {
        return new List<string>() { "Tips/UI_NewHero" };
    }

    // The running new hero event, or null.
    static NTM_Event GetCurEvent()
    {
        // List order wins, and the window includes its start but not its end: with StartTime 100
        // and EndTime 200, SystemTime 100 matches and 200 doesn't.
        for (int i = 0; i < s_Events.Count; i++)
        {
            if (s_Events[i].StartTime <= PlayerData.SystemTime && s_Events[i].EndTime > PlayerData.SystemTime)
            {
                return s_Events[i];
            }
        }
        return null;
    }

    public static bool IsShowNewHeroUI()
    {
        return !s_IsClosed && GetCurEvent() != null;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        UIEventListener.Get(transform.Find("close").gameObject).onClick = (GameObject btn) => { Close(); };
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_NewHero>(() => { Close(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_NewHero>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    public void Init()
    {
        NTM_Event ev = GetCurEvent();
        if (ev == null)
        {
            return;
        }
        transform.Find("name").GetComponent<UILabel>().text = ev.Name;
        transform.Find("des").GetComponent<UILabel>().text = ev.Desc;
        int heroID;
        // A non-numeric Icon leaves the prefab's sprite unchanged.
        if (int.TryParse(ev.Icon, out heroID))
        {
            NGuiHelper.ChangeIconByID(transform.Find("icon").GetComponent<UISprite>(), heroID);
        }
        NGuiHelper.NGuiPopup(gameObject);
    }

    void Close()
    {
        // Being static, the flag survives this object's destruction and also blocks later events.
        s_IsClosed = true;
        UIManager.DestroyNewHero();
    }
}
