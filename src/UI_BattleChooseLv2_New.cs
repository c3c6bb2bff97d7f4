using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The stage map of a dungeon (BattleChoose/UI_BattleChooseLv2_New), put inside the campaign screen
// (UI_BattleChoose_New) and the guild battle map (UI_UnionBattleMap): one button a stage of
// StageWrapper.DungeonID with its number, name and stars, greyed while closed. A tap on an open
// stage sets s_NowChooseID and opens its detail (UI_BattleChoose_New.ChooseBattle); the screen it is
// in is put on the back stack first, so that the detail's close returns to it.
public class UI_BattleChooseLv2_New : MonoBehaviour
{
    public static int s_NowChooseID;

    public GameObject m_tip1;
    public GameObject m_tip2;

    private GameObject m_StageObj;
    private Vector3 m_Offset;
    private GameObject m_Finger;
    private GameObject m_Model;
    private GameObject m_Dialog;
    private bool m_IsRight = false;
    private Dictionary<int, GameObject> m_StageObjs = new Dictionary<int, GameObject>();

    public static List<string> GetResName()
    {
        return new List<string>() { "BattleChoose/UI_BattleChooseLv2_New" };
    }

    void Awake()
    {
        m_tip1 = transform.Find("tip1").gameObject;
        m_tip2 = transform.Find("tip2").gameObject;
        m_StageObj = transform.Find("map/stage").gameObject;
        m_StageObj.SetActive(false);
        m_Offset = transform.Find("map/pos").localPosition - m_StageObj.transform.localPosition;
        m_Finger = transform.Find("finger").gameObject;
        m_Finger.SetActive(false);
        m_Model = transform.Find("model").gameObject;
        m_Dialog = transform.Find("dialog").gameObject;
        m_Dialog.SetActive(false);
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_BattleChooseLv2_New>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // Rebuilds the stage buttons of the current dungeon, a frame after the parent has set the
    // dungeon (the world and difficulty buttons start it as a coroutine).
    public IEnumerator InitMap()
    {
        yield return null;
        foreach (GameObject obj in m_StageObjs.Values)
        {
            Destroy(obj);
        }
        m_StageObjs.Clear();
        m_Finger.SetActive(false);
        DestroyDialog();

        List<tbl_StageInfo> stages = StageWrapper.GetDungeonStageInfo(StageWrapper.DungeonID);
        for (int i = 0; i < stages.Count; i++)
        {
            int stageID = stages[i].StageID;
            bool isOpen = StageWrapper.CheckStageIsOpen(stageID);
            GameObject obj = Instantiate(m_StageObj) as GameObject;
            obj.name = stageID.ToString();
            obj.transform.parent = m_StageObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = m_StageObj.transform.localPosition + i * m_Offset;
            obj.SetActive(true);
            obj.transform.Find("num").GetComponent<UILabel>().text = stages[i].Number;
            obj.transform.Find("name").GetComponent<UILabel>().text = stages[i].StageName;
            int stars = StageWrapper.GetStageStar(stageID);
            for (int j = 0; j < 3; j++)
            {
                obj.transform.Find("star" + (j + 1)).gameObject.SetActive(j < stars);
            }
            obj.transform.Find("icon").GetComponent<UIWidget>().color = isOpen ? Color.white : new Color(0.3f, 0.3f, 0.3f);
            UIEventListener.Get(obj).onClick = (GameObject btn) =>
            {
                if (m_IsRight || !StageWrapper.CheckStageIsOpen(stageID, true))
                {
                    return;
                }
                s_NowChooseID = stageID;
                if (UIManager.UIExist<UI_BattleChoose_New>())
                    UIManager.AddLastUI<UI_BattleChoose_New>();
                else if (UIManager.UIExist<UI_UnionBattleMap>())
                    UIManager.AddLastUI<UI_UnionBattleMap>();
                UI_BattleChoose_New.ChooseBattle();
            };
            m_StageObjs[stageID] = obj;
        }
        HideModel(false);
    }

    // The map is pushed aside (world list shown): its stages take no taps then.
    public void SetRightState(bool isRight)
    {
        m_IsRight = isRight;
        HideModel(isRight);
    }

    public void DestroyDialog()
    {
        m_Dialog.SetActive(false);
    }

    // The next or previous dungeon, moving to the next or previous world at the ends of its range.
    public void MoveMap(bool isNext)
    {
        StageWrapper.DungeonID += isNext ? 1 : -1;
        tbl_TownInfo town = StageWrapper.FindTownInfo(StageWrapper.WorldID);
        if (town != null && StageWrapper.DungeonID % 100 > town.Range)
        {
            StageWrapper.WorldID++;
        }
        else if (town != null && StageWrapper.DungeonID % 100 < town.RangeMin)
        {
            StageWrapper.WorldID--;
        }
        StartCoroutine(InitMap());
    }

    public void HideModel(bool hide)
    {
        m_Model.SetActive(!hide);
    }

    // The guide's finger on a stage's button.
    public void SetFingerTo(int stageId)
    {
        if (!m_StageObjs.ContainsKey(stageId))
        {
            return;
        }
        m_Finger.transform.localPosition = m_StageObjs[stageId].transform.localPosition;
        m_Finger.SetActive(true);
    }
}
