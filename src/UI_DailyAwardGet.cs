/*
 * Shows one cell per reward of a sign-in award, in a row copied from a hidden template, with
 * counts multiplied on double days, then plays the popup. Awake must run before InitDate, because
 * the template and the spacing are read there.
 */
using System.Collections.Generic;
using UnityEngine;

// The sign-in reward popup (MainUI/UI_DailyAwardGet) of UI_DailyReward: the day's rewards, doubled
// when the VIP level pays double (DailyAwardGetOpenType.Double); OK closes it.
public class UI_DailyAwardGet : MonoBehaviour
{
    private GameObject m_ItemObj;
    private Vector3 m_Offset;

    public static List<string> GetResName()
    {
        return new List<string>() { "MainUI/UI_DailyAwardGet" };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        transform.Find("title").GetComponent<UILabel>().text = GameData.GetLocalText("UI_DailyAwardGet", "GetAward");
        m_ItemObj = transform.Find("item").gameObject;
        m_ItemObj.SetActive(false);
        // The spacing is the x gap between the template and the pos marker. Each further cell is
        // shifted by one more step.
        m_Offset = new Vector3(transform.Find("pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        UIEventListener.Get(transform.Find("ok_btn").gameObject).onClick = (GameObject btn) => { UIManager.DestroyDailyAwardGet(); };
    }

    void Update()
    {
        // Escape closes the popup just as OK does. It is re-registered every frame.
        UIManager.SetEscapeCallback<UI_DailyAwardGet>(() => { UIManager.DestroyDailyAwardGet(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_DailyAwardGet>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    public void InitDate(DailyAwardGetOpenType type, NTM_SigninAward award)
    {
        int times = type == DailyAwardGetOpenType.Double ? 2 : 1;
        // RewNum is read with the same index as RewID, so it must be at least as long as RewID.
        for (int i = 0; i < award.RewID.Length; i++)
        {
            GameObject obj = Instantiate(m_ItemObj) as GameObject;
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = m_ItemObj.transform.localPosition + i * m_Offset;
            obj.SetActive(true);
            NGuiHelper.ChangeIconByID(obj.transform.Find("icon").GetComponent<UISprite>(), award.RewID[i]);
            NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("frame").GetComponent<UISprite>(), award.RewID[i]);
            // Example: RewNum 50 on a double day shows X100.
            obj.transform.Find("num").GetComponent<UILabel>().text = "X" + award.RewNum[i] * times;
        }
        // Runs after all cells exist, so they appear together with the popup.
        NGuiHelper.NGuiPopup(gameObject);
    }
}
