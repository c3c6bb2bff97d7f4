/*
 * Floats a list of strings up from a parent's position as colored labels, one after another.
 * CreateBuoyAim stores the callback in a static field and starts BuoyAim on the manager's
 * coroutine host. BuoyAim clones the hidden "obj" label once per string, 0.2 s apart; each clone
 * fades in, moves to (0,160,0) over 1.5 s and fades out. When the last has finished it destroys
 * the clones and calls the callback. A running count on the shared instance lets overlapping calls
 * share it, and the instance is destroyed only when the count drops to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UI_UpTips : MonoBehaviour {
	
    GameObject m_Obj;
    GameObject m_Bg;

    /// <summary>
    /// Static hand-off of the latest callback; each sequence copies it when it starts.
    /// </summary>
    static System.Action m_Callback;

    /// <summary>
    /// Number of BuoyAim runs currently using this instance.
    /// </summary>
    int m_RunningCount;
	
	void Awake () {
        UICommon.ScreenAutoFit(gameObject);

        m_Obj = transform.Find("obj").gameObject;
        m_Obj.transform.localPosition = new Vector3(0, -20, 0);

        UILabel uiLabel = m_Obj.GetComponent<UILabel>();
        uiLabel.alpha = 0;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
        m_Obj.SetActive(false);

        m_Bg = transform.Find("bg").gameObject;
        m_Bg.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
    public static void CreateBuoyAim(GameObject parent, List<string> des, System.Action callback = null)
    {
        m_Callback = callback;
		// Runs on the manager's host, not on this component, which BuoyAim may destroy at its end.
		UIManager.GetCoroutineHost().StartCoroutine(BuoyAim(parent, des));
    } 

    static IEnumerator BuoyAim(GameObject parent, List<string> des)
    {
        // StartCoroutine runs the body up to its first yield at once, so this copy is made inside
        // CreateBuoyAim's call, before any later call can overwrite the static field.
        System.Action callback = m_Callback;
        GameObject curtain;
        if (GameObject.Find("UI Curtain") == null)
        {
            curtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
        }
        else
        {
            curtain = GameObject.Find("UI Curtain");
        }

        curtain.name = "UI Curtain";

        UI_UpTips tips = UIManager.GetUpTips();
        // Counted before any wait, so an overlapping run sees this one as still active.
        tips.m_RunningCount++;
        tips.transform.parent = curtain.transform;
        tips.transform.position = parent.transform.position;

        UICommon.SetLayerWithChild(tips.m_Obj, 10);

        float gapTime = 0.2f;
        float inTime = 0.1f;
        float outTime = 0.3f;
        float moveTime = 1.5f;
        Vector3 endPos = new Vector3(0, 160, 0);

        List<GameObject> objs = new List<GameObject>();

        // With an empty list no clones are made; the run waits moveTime (1.5 s), calls the
        // callback and decrements the count.
        for (int i = 0; i < des.Count; i++)
        {
            if (tips.m_Obj != null) {
                GameObject obj = Instantiate(tips.m_Obj);
                obj.transform.parent = tips.m_Obj.transform.parent;
                obj.transform.localPosition = tips.m_Obj.transform.localPosition;
                obj.SetActive(true);
                obj.AddComponent<UIPanel>();
                obj.GetComponent<UILabel>().text = des[i];
                // Text with '[' stays white so NGUI color codes in it apply; otherwise text with
                // '-' is red and the rest green. Example: "-20" shows red and "+20" green.
                if (des[i].Contains("["))
                {
                    obj.GetComponent<UILabel>().color = Color.white;
                }
                else if (des[i].Contains("-"))
                {
                    obj.GetComponent<UILabel>().color = Color.red;
                }
                else
                {
                    obj.GetComponent<UILabel>().color = Color.green;
                }
                

                UIManager.SetDepth(obj);

                obj.transform.localScale = new Vector3(1, 1, 1);

                objs.Add(obj);

                NGuiHelper.NGuiPopup(obj);

                // Child widgets fade in over 0.1 s, stay 1.1 s (1.5 - 0.1 - 0.3), then fade out
                // over 0.3 s, in step with the clone itself.
                for (int j = 0; j < obj.transform.childCount; j++)
                {
                    Transform sTrans = obj.transform.GetChild(j);
                    UIWidget widget = sTrans.GetComponent<UIWidget>();
                    if (widget != null)
                    {
                        ActionFadeInNGUI ChildFadeIn = new ActionFadeInNGUI(inTime, 1, 0);
                        ActionInterval ChildDis = new ActionInterval(moveTime - inTime - outTime);
                        ActionFadeOutNGUI ChildFadeOut = new ActionFadeOutNGUI(outTime, 1);

                        iAction.AddAction(sTrans.gameObject, new ActionSequence(new ActionBase[] { ChildFadeIn, ChildDis, ChildFadeOut }));
                    }
                }

                ActionFadeInNGUI FadeIn = new ActionFadeInNGUI(inTime, 1, 0);
                ActionInterval Dis = new ActionInterval(moveTime - inTime - outTime);
                ActionFadeOutNGUI FadeOut = new ActionFadeOutNGUI(outTime, 1);
                // The move runs alongside the fade sequence, so the label travels for the whole
                // 1.5 s it is visible.
                ActionMoveTo MoveTo = new ActionMoveTo(moveTime, endPos);

                iAction.AddAction(obj, MoveTo);
                iAction.AddAction(obj, new ActionSequence(new ActionBase[] { FadeIn, Dis, FadeOut }));

                yield return new WaitForSeconds(gapTime);
            }
        }

        // Example: 3 strings take 0.6 s to spawn, then this waits 0.6 + 1.5 = 2.1 s more, past the
        // end of the last clone's 1.5 s animation.
        yield return new WaitForSeconds(gapTime * des.Count + moveTime);

        // 动画播放完毕销毁文字对象
        for (int i = 0; i < objs.Count; i++)
        {
            Destroy(objs[i]);
        }
        
        // Called once per run with that run's own copy, after its clones are gone.
        if (callback != null)
            callback();

        // 销毁带有遮罩层的对象
        if (--tips.m_RunningCount <= 0)
        {
            UIManager.DestroyUpTips();
        }
    }
}
