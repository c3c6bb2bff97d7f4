/*
 * Shows a logo screen whose content label starts hidden in Awake and is revealed by Init, with the
 * title label set to white both times. GetResName gives the prefab path that OnDestroy passes to
 * UICommon.ReleaseAssetFromDict.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CompanyLogo : MonoBehaviour {

    UILabel m_LabelTitle;
    UILabel m_LabelContent;

    public static List<string> GetResName()
    {
        return new List<string> { "Prefabs/UI/Login/UI_CompanyLogo" };
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        // transform.Find returns null for a missing child, so a renamed child makes this line
        // throw a NullReferenceException.
        m_LabelContent = transform.Find("neirong").GetComponent<UILabel>();
        m_LabelContent.gameObject.SetActive(false);
        m_LabelTitle = transform.Find("biaoti").GetComponent<UILabel>();
        m_LabelTitle.color = Color.white;
    }

    public void Init()
    {
        m_LabelContent.gameObject.SetActive(true);
        m_LabelTitle.color = Color.white;
    }
	
}
