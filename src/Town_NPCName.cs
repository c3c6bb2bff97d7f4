/*
 * Keeps an NPC's name label and quest icon positioned over the NPC on screen. The NPC setter binds
 * the label to an NPC whose Town_NPCCtrl already has its data. It must run before Start reads the
 * name and the default icon atlas. Each frame Update projects the head point through the main
 * camera into UI space and fades and scales the label by depth. CheckQuest refreshes the icon when
 * main quest progress changes.
 */
using UnityEngine;

public class Town_NPCName : MonoBehaviour
{
    Vector3 m_Offset = new Vector3(0, 3.5f, 0);

    int m_NpcID;
    tbl_NpcInfo m_NpcInfo;

    UILabel m_LabelName;
    UISprite m_SprIcon;//闪叹号图片

    Camera m_uiCamera;

    Transform m_Owner;

    string[] m_AtlasInfoBak;

    /// <summary>
    /// These are compared against the live main quest. The starting values make the first check
    /// against a real quest refresh the icon.
    /// </summary>
    int m_MainQuestID = -1;
    QuestState m_MainQuestState = QuestState.Error;
    /// <summary>
    /// Starts at 1, so the 0.2 second gate is already open on the first call.
    /// </summary>
    float m_Timer = 1;

    public Transform NPC
    {
        set
        {
            m_Owner = value;
            m_NpcID = m_Owner.GetComponent<Town_NPCCtrl>().NpcID;
            m_NpcInfo = GameData.FindNpcInfo(m_NpcID);
        }
    }

    void Start()
    {
        m_uiCamera = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>();
        transform.Find("PlayerName").gameObject.SetActive(false);
        m_LabelName = transform.Find("NpcName/Name").GetComponent<UILabel>();
        m_SprIcon = transform.Find("NpcName/Icon").GetComponent<UISprite>();
        m_LabelName.text = ResWrapper.GetName(m_NpcID);
        int lookId = ResWrapper.GetLookID(m_NpcID);
        tbl_ResInfo res = GameData.FindResInfo(lookId);
        // Holds the default icon's three atlas entries, which are copied back before each refresh.
        m_AtlasInfoBak = res.Function_2D;
    }

    void CheckQuest()
    {
        m_Timer += Time.deltaTime;
        if (m_Timer < 0.2f)
        {
            return;
        }

        string[] atlasInfo = new string[3];

        int questId = QuestWrapper.MainQuestID;
        QuestState questState = QuestWrapper.MainQuestState;

        if (questId != m_MainQuestID || questState != m_MainQuestState)
        {

            atlasInfo[0] = m_AtlasInfoBak[0];
            atlasInfo[1] = m_AtlasInfoBak[1];
            atlasInfo[2] = m_AtlasInfoBak[2];

            m_MainQuestID = questId;
            m_MainQuestState = questState;

            int currentNpcID = QuestWrapper.GetMainQuestCurNPCID(m_MainQuestID);

            bool isCurNpc = false;
            // For the quest's current NPC, the icon comes from the NPC atlas and the sprite
            // follows the quest state. Any other state keeps the default sprite name.
            if (m_NpcID == currentNpcID)
            {
                atlasInfo[0] = "Character/NPC_Atlas_Area01";
                atlasInfo[2] = "C";
                switch (m_MainQuestState)
                {
                    case QuestState.Started:
                        atlasInfo[1] = "NPC_Task1_Icon";
                        break;
                    case QuestState.Accepted:
                        atlasInfo[1] = "NPC_Task2_Icon";
                        break;
                    case QuestState.Finished:
                        atlasInfo[1] = "NPC_Task3_Icon";
                        break;
                }
                isCurNpc = true;
            }
            
            // An atlas entry holding the text "null" means the NPC has no icon.
            if (atlasInfo[0] == "null")
            {
                m_SprIcon.gameObject.SetActive(false);
            }
            else
            {
                NGuiHelper.ChangeSpriteByAtlas(m_SprIcon, atlasInfo);
                // Other NPCs show their icon only once the player's level reaches LevelLimit.
                if ((isCurNpc || HeroWrapper.Player.level >= m_NpcInfo.LevelLimit))
                {
                    m_SprIcon.gameObject.SetActive(true);
                }
                else
                {
                    m_SprIcon.gameObject.SetActive(false);
                }
            }
        }
    }

    void Update()
    {
        // The label hides while the player talks, while the NPC is inactive, and when the head
        // point is behind the main camera (z not positive).
        bool isScale = Town_Manager.PlayerCtrl.PlayerState != Town_PlayerCtrl.State.Talk;
        if (isScale && !(m_Owner.gameObject.activeInHierarchy))
        {
            isScale = false;
        }
        if (isScale)
        {
            Vector3 point = m_Owner.position + m_Offset * Town_SceneCtrl.SCENE_SCALE;
            Vector3 position = UnityEngine.Camera.main.WorldToScreenPoint(point);
            if (position.z <= 0)
            {
                isScale = false;
            }
            else
            {
                Vector3 uiPos = m_uiCamera.ScreenToWorldPoint(position);
                Color color = m_LabelName.color;
                float p = 4.0f * Town_SceneCtrl.SCENE_SCALE;
                // uiPos.z serves as the distance. With SCENE_SCALE 1 the name turns invisible
                // below 4, and the scale is 6 / z but at least 0.4, so z 10 gives 0.6 and z 20
                // gives 0.4.
                if (uiPos.z < p)//距离小于多少的时候隐藏
                {
                    color.a = 0;
                }
                else
                {
                    color.a = 1;
                }
                m_LabelName.color = color;
                float scale = Mathf.Max(6.0f * Town_SceneCtrl.SCENE_SCALE / uiPos.z, 0.4f);
                // z is then fixed at 1, so the label's placement does not depend on depth.
                uiPos.z = 1;
                transform.localScale = new Vector3(scale, scale, 1);
                transform.position = uiPos;
            }
        }
        // Toggles the label's parent, which holds both the name and the icon.
        m_LabelName.transform.parent.gameObject.SetActive(isScale);

        CheckQuest();
    }
}
