/*
 * Shows a logo screen that scales itself up slightly after UICommon.ScreenAutoFit. FadeIn queues a
 * fade action and returns at once, while FadeOut is a coroutine that a caller can yield on.
 * OnDestroy releases the prefab path from GetResName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_CompanyLogoGI : MonoBehaviour {

    
    public static List<string> GetResName()
    {
        return new List<string> { "Prefabs/UI/Login/UI_CompanyLogoGI" };
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        // This multiplies whatever scale ScreenAutoFit left in place by 1.002.
        transform.localScale = Vector3.one * 1.002f;
        
    }

    public void FadeIn(float time)
    {
        iAction.AddAction(gameObject, new ActionFadeInNGUI(time, 1, .0f));
    }

    public IEnumerator FadeOut(float time)
    {
        // The lambda captures wait. The loop yields one frame at a time until the callback at the
        // end of the sequence clears it, so a caller yielding on FadeOut resumes only after that
        // callback has run.
        bool wait = true;
        iAction.AddAction(gameObject, new ActionSequence(new ActionFadeOutNGUI(time, -1), new ActionCallback(() => { wait = false; })));

        while (wait)
        {
            yield return null;
        }
    }
}
