/*
 * Shows a dialog with three toggles, each backed by a flag in a shared list that starts all true.
 * A click on a toggle flips its sibling marker image and the matching flag. OK hands the flag list
 * to the melt badge screen through RefreshChoose, then closes; close and cancel close without
 * passing anything. On destroy the dialog unregisters itself and releases the prefab named by
 * GetResName.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ChooseBadgeRare : MonoBehaviour {
    GameObject m_BtnOk;
    GameObject m_BtnCancel;
    GameObject m_BtnClose;
    GameObject m_BtnChoose1;
    GameObject m_BtnChoose2;
    GameObject m_BtnChoose3;
    /// <summary>
    /// Holds three flags at indexes 0 to 2, filled in Awake; OK passes this same list object to
    /// RefreshChoose.
    /// </summary>
    List<bool> m_IsChoosed = new List<bool>();

    /// <summary>
    /// Builds a new one-entry list of the prefab path; OnDestroy uses it to release that asset.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> res = new List<string>();
        res.Add("Badge/UI_ChooseBadgeRare");
        return res;
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_ChooseBadgeRare>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        UICommon.ScreenAutoFit(gameObject, true);

        m_BtnOk = transform.Find("ok_btn/ok").gameObject;
        m_BtnCancel = transform.Find("cancel_btn/cancel").gameObject;
        m_BtnClose = transform.Find("back").gameObject;
        m_BtnChoose1 = transform.Find("item/arrow_bg").gameObject;
        m_BtnChoose2 = transform.Find("item2/arrow_bg").gameObject;
        // The third toggle is under "item1" and the second under "item2", so flag 1 tracks item2
        // and flag 2 tracks item1.
        m_BtnChoose3 = transform.Find("item1/arrow_bg").gameObject;
        // With every flag starting true, pressing OK without any clicks reports all three items as
        // chosen.
        for (int i = 0; i < 3; ++i){
            m_IsChoosed.Add(true);
        }
        UICommon.SetGameObjToCurtain(gameObject);

        UIEventListener.Get(m_BtnClose).onClick = delegate (GameObject btn) { returnback(); };
        UIEventListener.Get(m_BtnOk).onClick = delegate (GameObject btn) {
            // The flags are handed over before returnback destroys this dialog.
            UIManager.GetMeltBadge().RefreshChoose(m_IsChoosed);
            returnback();
        };
        UIEventListener.Get(m_BtnCancel).onClick = delegate (GameObject btn) { returnback(); };

        UIEventListener.Get(m_BtnChoose1).onClick = delegate (GameObject btn) { 
            // The current state is read from whether the sibling arrow_pic is active in the
            // hierarchy, not from the flag, and the flag is then set to match the new visibility.
            if (m_BtnChoose1.transform.parent.Find("arrow_pic").gameObject.activeInHierarchy){
                m_IsChoosed[0] = false;
                m_BtnChoose1.transform.parent.Find("arrow_pic").gameObject.SetActive(false);
            }
            else{
                m_IsChoosed[0] = true;
                m_BtnChoose1.transform.parent.Find("arrow_pic").gameObject.SetActive(true);
            }
        };
        UIEventListener.Get(m_BtnChoose2).onClick = delegate (GameObject btn) {
            if (m_BtnChoose2.transform.parent.Find("arrow_pic").gameObject.activeInHierarchy){
                m_IsChoosed[1] = false;
                m_BtnChoose2.transform.parent.Find("arrow_pic").gameObject.SetActive(false);
            }
            else{
                m_IsChoosed[1] = true;
                m_BtnChoose2.transform.parent.Find("arrow_pic").gameObject.SetActive(true);
            }
        };
        UIEventListener.Get(m_BtnChoose3).onClick = delegate (GameObject btn) {
            if (m_BtnChoose3.transform.parent.Find("arrow_pic").gameObject.activeInHierarchy){
                m_IsChoosed[2] = false;
                m_BtnChoose3.transform.parent.Find("arrow_pic").gameObject.SetActive(false);
            }
            else{
                m_IsChoosed[2] = true;
                m_BtnChoose3.transform.parent.Find("arrow_pic").gameObject.SetActive(true);
            }
        };

    }
    /// <summary>
    /// All three exit buttons end here.
    /// </summary>
    void returnback(){
        UIManager.DestroyChooseBadgeRare();
    }

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
