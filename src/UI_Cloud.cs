/*
 * Shows a cloud layer prefab over a map screen, with behaviour chosen by a static mode: battle
 * selection flies one randomly chosen cloud group across and repeats, gold robbery flies
 * semi-transparent clones in pairs, and expedition shows one still group. CreateCloud loads the
 * bundle asynchronously and builds the single instance, whose Start later reads the parent and
 * depth stored by SetParentAndDepth, so that call must come first. The flying coroutines start a
 * timed move whose end callback raises m_Start, and they poll that flag every frame before
 * launching the next cloud. OnDestroy releases the same resource names that creation loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Cloud : MonoBehaviour
{
    /// <summary>
    /// Static so the single live instance can be found and guarded across calls; after Destroy,
    /// Unity's overloaded null comparison makes it compare equal to null, so CreateCloud can build
    /// a new one.
    /// </summary>
    static GameObject m_Self;
    /// <summary>
    /// These two are set by SetParentAndDepth and read only in Start, so they must be set before
    /// the loaded instance starts.
    /// </summary>
    static GameObject m_Parent;
    static int m_depth;

    /// <summary>
    /// Static because CreateCloud sets it before the component exists and Start reads it later.
    /// </summary>
    static UseCloudMod m_CurMod;
    /// <summary>
    /// Duration passed to every ActionMoveTo that carries a cloud across the screen.
    /// </summary>
    const float m_FlyTime = 60;
    GameObject m_FlyCloud;

    /// <summary>
    /// Raised by the end-of-move callbacks and polled by the fly coroutines, which reset it before
    /// the next cloud starts.
    /// </summary>
    bool m_Start = false;

    /// <summary>
    /// Returns at once while an instance exists; otherwise the mode is stored and the prefab is
    /// built only after the resource bundle finishes loading on the UI coroutine host.
    /// </summary>
    public static void CreateCloud(UseCloudMod mod = UseCloudMod.BattleChoose)
    {
        if (m_Self != null)
            return;

        m_CurMod = mod;
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(GetResName(),
        delegate
        {
            m_Self = ResourceMgr.CreateGameObject("Prefabs/UI/BattleChoose/UI_CloudMap");
            m_Self.AddComponent<UI_Cloud>();
            m_Self.name = "UI_Clouds";
            // Expedition uses layer 8 and every other mode layer 10, applied to the whole
            // hierarchy.
            if (m_CurMod == UseCloudMod.Expedition)
                UICommon.SetLayerWithChild(m_Self, 8);
            else
                UICommon.SetLayerWithChild(m_Self, 10);
        }));
    }

    public static void DestroyCloud()
    {
        if (m_Self != null)
            GameObject.Destroy(m_Self);
    }
    public static void SetParentAndDepth(GameObject parent,int depth)
    {
        m_depth = depth;
        m_Parent = parent;
    }

    public static GameObject Cloud()
    {
        return m_Self;
    }

    /// <summary>
    /// The same list is used to load in CreateCloud and to release in OnDestroy, keeping the two
    /// matched.
    /// </summary>
    public static List<string> GetResName()
    {
        var list = new List<string>
        {
	        "Prefabs/UI/BattleChoose/UI_CloudMap"
        };

        return list;
    }

    /// <summary>
    /// Unregisters from UIManager and releases the bundle loaded by CreateCloud.
    /// </summary>
    void OnDestroy() 
    {
        UIManager.RemoveDict<UI_Cloud>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
    }

    /// <summary>
    /// Order matters: the panel is moved under the stored parent and its scale reset before
    /// clipping and mode setup, and the stored depth is applied last; m_Parent must be non-null
    /// here.
    /// </summary>
    void Start()
    {
        transform.parent = m_Parent.transform;
        transform.localScale = new Vector3(1, 1, 1);
        GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip; //方正剪裁
        if (m_CurMod == UseCloudMod.BattleChoose)
        {
            // The clip width grows with half the screen width using integer division; a 1136 wide
            // screen gives 568 + 482 = 1050.
            GetComponent<UIPanel>().clipRange = new Vector4(-2, -76, Screen.width / 2 + 482, 413);
            StartCoroutine(StartFly());
        }
        else if (m_CurMod == UseCloudMod.GoldRob)
        {
            // Gold robbery dims the listed sprites to two thirds opacity before the clones fly.
            setCloudAlpgh(0.667f);
            GetComponent<UIPanel>().baseClipRegion = new Vector4(120, 75, 3000, 1400);
            StartCoroutine(RobStartFly());
        }
        else if (m_CurMod == UseCloudMod.Expedition)
        {
            GetComponent<UIPanel>().baseClipRegion = new Vector4(120, 75, 3000, 1400);
            ExpeditionCloud();
        }
        gameObject.GetComponent<UIPanel>().depth = m_depth;
    }
    void Update()
    {
    }

    /// <summary>
    /// Hides Map1 to Map3 and stretches Map4's Group0 sprite to a height of 960; nothing moves in
    /// this mode.
    /// </summary>
    void ExpeditionCloud()
    {
        transform.Find("CloudMap/Map1").gameObject.SetActive(false);
        transform.Find("CloudMap/Map2").gameObject.SetActive(false);
        transform.Find("CloudMap/Map3").gameObject.SetActive(false);
        transform.Find("CloudMap/Map4/Group0").GetComponent<UISprite>().height = 960;
    }

    /// <summary>
    /// Each pass hides all four groups, shows one, places it at x = half the screen width and moves
    /// it over m_FlyTime to x = -Screen.width/2 - 284, keeping its y. On a 1136 wide screen that is
    /// 568 to -852. The next pass waits until the move's callback raises m_Start.
    /// </summary>
    IEnumerator StartFly()
    {
        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so this yields 0 or 1 and
            // picks Map1 or Map2.
            int cloudIndex = UnityEngine.Random.Range(0, 2);

            transform.Find("CloudMap/Map1").gameObject.SetActive(false);
            transform.Find("CloudMap/Map2").gameObject.SetActive(false);
            transform.Find("CloudMap/Map3").gameObject.SetActive(false);
            transform.Find("CloudMap/Map4").gameObject.SetActive(false);

            switch (cloudIndex)
            {
                case 0:
                    m_FlyCloud = transform.Find("CloudMap/Map1").gameObject;
                    break;
                case 1:
                    m_FlyCloud = transform.Find("CloudMap/Map2").gameObject;
                    break;
                case 2:
                    m_FlyCloud = transform.Find("CloudMap/Map3").gameObject;
                    break;
            }

            m_FlyCloud.SetActive(true);
            m_FlyCloud.transform.localPosition = new Vector3(Screen.width / 2, m_FlyCloud.transform.localPosition.y, 0);

            iAction.AddAction(m_FlyCloud, new ActionSequence(new ActionMoveTo(m_FlyTime, new Vector3(-Screen.width + Screen.width / 2 - 284, m_FlyCloud.transform.localPosition.y, 0)),
            new ActionCallback(delegate ()
                {
                    m_Start = true;
                })));

            // Yields one frame at a time until the callback fires, then clears the flag so the
            // next pass waits again.
            while (!m_Start)
            {
                yield return null;
            }

            m_Start = false;
        }
    }

    /// <summary>
    /// Hides all four originals, then clones the chosen one under the same parent with the same
    /// scale; indices 0 to 2 map to Map1 to Map3. The clone starts inactive because its source was
    /// just hidden, so it is activated before being returned while the originals stay hidden.
    /// </summary>
    GameObject getCloudCopy(int cloudIndex)
    {
        GameObject cloudObj = null;

        transform.Find("CloudMap/Map1").gameObject.SetActive(false);
        transform.Find("CloudMap/Map2").gameObject.SetActive(false);
        transform.Find("CloudMap/Map3").gameObject.SetActive(false);
        transform.Find("CloudMap/Map4").gameObject.SetActive(false);

        switch (cloudIndex)
        {
            case 0:
                cloudObj = transform.Find("CloudMap/Map1").gameObject;
                break;
            case 1:
                cloudObj = transform.Find("CloudMap/Map2").gameObject;
                break;
            case 2:
                cloudObj = transform.Find("CloudMap/Map3").gameObject;
                break;
        }

        GameObject cloud = null;

        cloud = UnityEngine.Object.Instantiate(cloudObj) as GameObject;
        cloud.transform.parent = cloudObj.transform.parent;
        cloud.transform.localScale = cloudObj.transform.localScale;
        cloud.SetActive(true);

        return cloud;
    }

    /// <summary>
    /// Sets every listed sprite to white with the given alpha. Each path must exist in the prefab,
    /// since Find returns null for a missing child and the GetComponent call would then throw.
    /// </summary>
    void setCloudAlpgh(float alpha)
    {
        List<string> cloudList = new List<string>();

        cloudList.Add("CloudMap/Map1/Group1/cloud_1");
        cloudList.Add("CloudMap/Map1/Group2/cloud_1");
        cloudList.Add("CloudMap/Map1/Group3/cloud_1");
        cloudList.Add("CloudMap/Map1/Group4/cloud_2");
        cloudList.Add("CloudMap/Map1/Group5/cloud_2");
        cloudList.Add("CloudMap/Map1/Group6/cloud_3");
        cloudList.Add("CloudMap/Map1/Group7/cloud_2");
        cloudList.Add("CloudMap/Map2/Group1/cloud_1");
        cloudList.Add("CloudMap/Map2/Group2/cloud_6");
        cloudList.Add("CloudMap/Map2/Group3/cloud_4");
        cloudList.Add("CloudMap/Map3/Group1/cloud_1");
        cloudList.Add("CloudMap/Map3/Group1/cloud_2");
        cloudList.Add("CloudMap/Map3/Group2/cloud_1");
        cloudList.Add("CloudMap/Map3/Group2/cloud_2");
        cloudList.Add("CloudMap/Map3/Group3/cloud_1");
        cloudList.Add("CloudMap/Map3/Group3/cloud_3");
        cloudList.Add("CloudMap/Map3/Group4/cloud_1");
        cloudList.Add("CloudMap/Map3/Group4/cloud_2");

        for (int i = 0;i < cloudList.Count; ++i)
        {
            UISprite cloudSprite = this.transform.Find(cloudList[i]).GetComponent<UISprite>(); 
            cloudSprite.color = new Color(1, 1, 1, alpha);
        }
    }

    /// <summary>
    /// Starts one pair of clones at x = half the screen width at their original heights, then loops
    /// launching pairs from x = Screen.width to x = -2 * Screen.width with a shared random vertical
    /// shift. Each pair's first clone carries the callback that destroys both clones and raises
    /// m_Start, and the loop waits for that before the next pair.
    /// </summary>
    IEnumerator RobStartFly()
    {
        // Yields 0 or 1, so the pair is Map1 with Map2 or Map2 with Map3, and the Map name built
        // from the index reads the matching original's height.
        int _index = UnityEngine.Random.Range(0, 2);
        GameObject obj = getCloudCopy(_index);
        GameObject obj2 = getCloudCopy(_index + 1);
        obj.transform.localPosition = new Vector3(Screen.width / 2, transform.Find("CloudMap/Map" + (_index + 1)).localPosition.y, 0);
        obj2.transform.localPosition = new Vector3(Screen.width / 2, transform.Find("CloudMap/Map" + (_index + 2)).localPosition.y, 0);

        iAction.AddAction(obj2, new ActionMoveTo(m_FlyTime, new Vector3(-Screen.width + Screen.width / 2 - 284, transform.Find("CloudMap/Map" + (_index + 2)).localPosition.y, 0)));

        iAction.AddAction(obj, new ActionSequence(new ActionMoveTo(m_FlyTime, new Vector3(-Screen.width + Screen.width / 2 - 284, transform.Find("CloudMap/Map" + (_index + 1)).localPosition.y, 0)),
            new ActionCallback(delegate ()
            {
                Destroy(obj2);
                Destroy(obj);
                m_Start = true;
            })));

        while (true)
        {
            int index = UnityEngine.Random.Range(0, 2);

            GameObject _obj = getCloudCopy(index);
            GameObject _obj2 = getCloudCopy(index + 1);

            // Both bounds are ints, so the shift is a whole number from -320 to 639, applied
            // equally to both clones so the pair keeps its spacing.
            float height = UnityEngine.Random.Range(-320, 640);
            _obj.transform.localPosition = new Vector3(Screen.width, transform.Find("CloudMap/Map" + (index + 1)).localPosition.y + height, 0);
            _obj2.transform.localPosition = new Vector3(Screen.width, transform.Find("CloudMap/Map" + (index + 2)).localPosition.y + height, 0);

            iAction.AddAction(_obj2, new ActionMoveTo(m_FlyTime, new Vector3(-2 * Screen.width, transform.Find("CloudMap/Map" + (index + 2)).localPosition.y + height, 0)));

            iAction.AddAction(_obj, new ActionSequence(new ActionMoveTo(m_FlyTime, new Vector3(-2 * Screen.width, transform.Find("CloudMap/Map" + (index + 1)).localPosition.y + height, 0)),
                new ActionCallback(delegate ()
                {
                    Destroy(_obj2);
                    Destroy(_obj);
                    m_Start = true;
                })));

            // The first pass starts in the same frame as the opening pair and has the same
            // duration, so either pair's callback can end this first wait.
            while (!m_Start)
            {
                yield return null;
            }
            m_Start = false;
        }
    }
}
