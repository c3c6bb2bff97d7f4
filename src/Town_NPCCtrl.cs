/*
 * Spawns town NPCs and drives each one in the scene. CreateNPC loads the model and weapon bundles,
 * places the model from its table entry, adds this component with its NPC data, and attaches a
 * floating name label. Each frame the component keeps its shadow in line with the shadow setting.
 * It also opens a speech bubble when the player walks into talk range. StartTalk and FinishTalk
 * turn the NPC toward the horizontal camera offset and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Town_NPCCtrl : MonoBehaviour
{
    enum State { Normal, Talk }

    //跟隨
    Vector3 m_CameraOffsetRelative = new Vector3(5, 4f, 14f);
    /// <summary>
    /// Holds m_CameraOffsetRelative rotated by the spawn rotation, computed once in Start.
    /// </summary>
    Vector3 m_CameraOffset;
    Quaternion m_RotOrigin;

    tbl_NpcInfo m_NpcInfo;

    Transform m_TransShadow;
    public int NpcID
    {
        get { return m_NpcInfo.ID; }
    }

    /// <summary>
    /// Starts far away, so an NPC spawned with the player already inside a TalkDist up to 9999
    /// still greets on its first check.
    /// </summary>
    float m_PlayerLastDist = 9999;

    State m_State;

    public static bool IsNpcAppear(int npcID)
    {
        // NPC 4 stays hidden while the main quest is before 10004, or is 10004 in the Started
        // state. Every other NPC always appears.
        if (npcID == 4)
        {
            int questEndID = 10004;
            if (QuestWrapper.MainQuestID < questEndID || (QuestWrapper.MainQuestID == questEndID && QuestWrapper.MainQuestState == QuestState.Started))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 检查特殊NPC是否出现
    /// </summary>
    public static void CheckNpcAppear()
    {
        // Spawns NPC 4 only while main quest 10004 is in the Started state.
        if (QuestWrapper.MainQuestID == 10004 && QuestWrapper.MainQuestState == QuestState.Started)
        {
            //显示谢斯拉NPC
            int npcID = 4;
            tbl_NpcInfo info = GameData.FindNpcInfo(npcID);
            CreateNPC(info, null, null);
        }
    }

    //创建NPC，含3D模型及UI
    //父节点可以为null，则默认
    public static void CreateNPC(tbl_NpcInfo info, Transform parentModel, Transform parentUI)
    {
        if (parentModel == null)
        {
            parentModel = GameObject.Find("Character/NPCRoot").transform;
        }
        if (parentUI == null)
        {
            parentUI = GameObject.Find("UI Root/ScenePlayerNames").transform;
        }

        List<string> resourceList = new List<string>();
        //npc模型
        resourceList.Add(info.Prefab);
        //武器
        string[] ret = ModelHelper.GetResPath3D(info.WeaponLookID);
        // The weapon is optional, and only its first resource path is loaded.
        if (ret != null && ret.Length > 0)
        {
            resourceList.Add(ret[0]);
        }

        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle (resourceList, delegate()
       {
           // Runs after both bundles have loaded, so the prefab can be instantiated from them.
           GameObject npc = ResourceMgr.CreateGameObject(info.Prefab, null, false, false);
           npc.transform.parent = parentModel;
           npc.transform.localPosition = GlobalTools.Float3ToVector3(info.Position);
           npc.transform.localEulerAngles = GlobalTools.Float3ToVector3(info.Rotation);
           npc.transform.localScale = GlobalTools.Float3ToVector3(info.Scale);
           CapsuleCollider collider = npc.GetComponent<CapsuleCollider>();
           if (collider == null)
           {
               collider = npc.AddComponent<CapsuleCollider>();
           }
           // Any existing capsule is reused, but it is reset to this solid, fixed size.
           collider.isTrigger = false;
           collider.center = new Vector3(0, 0.68f, 0);
           collider.radius = 0.5f;
           collider.height = 1.5f;
           
           Town_NPCCtrl ctrl = npc.AddComponent<Town_NPCCtrl>();
           // Must be set before the name label is bound below, because its NPC setter reads NpcID
           // from this component.
           ctrl.NpcInfo = info;

           GameObject uiNpcName = ResourceMgr.CreateGameObject("Prefabs/UI/Task/UI_NpcName", parentUI, true);
           Town_NPCName headLabel = uiNpcName.AddComponent<Town_NPCName>();
           headLabel.NPC = npc.transform;

           //精英NPC特殊处理
           if (info.GuildBoss)
           {
               // Guild boss NPCs get a hero weapon and lose the collider that was just configured.
               ModelHelper.ChangeWeapon(npc.transform, info.HeroID, info.WeaponStar, false);
               Destroy(collider);
           }
           else
           {
               ModelHelper.ChangeWeaponNPC(npc, info.WeaponLookID);
           }
       }));
    }

    public tbl_NpcInfo NpcInfo
    {
        set { m_NpcInfo = value; }
    }

    /// <summary>
    /// Touches only the animation. NpcInfo is still null when AddComponent triggers OnEnable.
    /// </summary>
    void OnEnable()
    {
        gameObject.animation.Stop();
        gameObject.animation.wrapMode = WrapMode.Loop;
        gameObject.animation.CrossFade("stand", 0.1f);
    }

    void Start()
    {
        m_RotOrigin = this.transform.rotation;
        gameObject.layer = LayerMask.NameToLayer("NPC");
        // Computed once from the spawn rotation, so every talk faces the same direction and
        // FinishTalk restores the same rotation.
        m_CameraOffset = m_RotOrigin * m_CameraOffsetRelative;

        //set animation wrap mode
        if (animation != null)
        {
            foreach (AnimationState animState in animation)
            {
                animState.wrapMode = WrapMode.Loop;
            }
        }
        CheckShadow();
    }

    void CheckShadow()
    {
        // Without NPC data no shadow is managed, so the check waits until NpcInfo is set.
        if (m_NpcInfo == null)
        {
            return;
        }
        // Checked every frame. Simple mode adds the shadow once and tracks its child named shadow;
        // any other mode destroys a tracked shadow.
        if(GameSetting.ShadowType == ShadowTypeEnum.Simple)
        {
            if (m_TransShadow == null)
            {
                ModelHelper.AddShadow(transform, m_NpcInfo.ID);
                m_TransShadow = transform.Find("shadow");
            }
        }
        else if (m_TransShadow != null)
        {
            Destroy(m_TransShadow.gameObject);
            m_TransShadow = null;
        }
    }

    void CheckDialog()
    {
        if (m_NpcInfo == null)
        {
            return;
        }
        float currentDist = (transform.position - Town_Manager.PlayerCtrl.transform.position).magnitude;
        // Fires only on the frame the distance crosses from at least TalkDist to below it. Staying
        // inside does not repeat it, but leaving and coming back does.
        if (currentDist < m_NpcInfo.TalkDist && m_PlayerLastDist >= m_NpcInfo.TalkDist)
        {
            this.StartCoroutine(UICommon.LoadUIRes(Town_NPCDialog.GetResName(),
                   delegate()
                   {
                       // The bubble is skipped while the task panel is open, and it is placed 7
                       // units above the NPC.
                       if (UIManager.FindUI<UI_TaskPanel1>() == null)
                       {
                           UIManager.GetTownNpcDialog().SetDialogInfo(m_NpcInfo, transform.position + new Vector3(0, 7, 0));
                       }
                   }));
        }
        m_PlayerLastDist = currentDist;
    }

    void Update()
    {
        CheckShadow();
        CheckDialog();
    }

    public Vector3 CameraOffset
    {
        get { return m_CameraOffset; }
    }

    public void StartTalk()
    {
        // Only the horizontal part is kept, so the NPC turns without tilting. With an identity
        // spawn rotation it faces along (5, 0, 14).
        Vector3 dest = m_CameraOffset;
        dest.y = 0;
        transform.rotation = Quaternion.LookRotation(dest);
    }

    public void FinishTalk()
    {
        transform.rotation = m_RotOrigin;
    }
}
