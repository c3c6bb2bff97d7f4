using UnityEngine;

public class Town_PlayerName : MonoBehaviour
{
    UILabel m_Name;

    private Transform m_Owner = null;        //父节点对象
    private Camera m_uiCamera = null;
    private Vector3 m_Offset = new Vector3(0f, 3.5f, 0f);//偏移量
    private GameObject m_Root = null;

    private UILabel m_LabelName;
    private UILabel m_LabelTitle;
    private UISprite m_SprIcon;

    /// <summary>
    /// Runs its body only once, since m_Root being set marks the lookups as done; Init and
    /// WorldBossCDTimeLeft both call it before touching the labels, and it hides the NpcName child
    /// so only the player layout shows.
    /// </summary>
    private void InitCtrl()
    {
        if (m_Root != null)
            return;

        transform.Find("NpcName").gameObject.SetActive(false);
        m_Root = transform.Find("PlayerName").gameObject;
        m_LabelName = transform.Find("PlayerName/Name").GetComponent<UILabel>();
        m_LabelTitle = transform.Find("PlayerName/chenhao").GetComponent<UILabel>();
        m_SprIcon = transform.Find("PlayerName/Icon").GetComponent<UISprite>();
    }

    void Awake()
    {
        m_uiCamera = UIManager.GetUICamera();
    }

    void Update()
    {
        // With no owner the tag has nothing to follow, so it destroys itself.
        if (m_Owner == null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        // Hidden while the local player is in the Talk state or the owner is inactive.
        if (Town_Manager.PlayerCtrl.PlayerState != Town_PlayerCtrl.State.Talk && m_Owner.gameObject.activeInHierarchy)
        {
            m_Root.SetActive(true);
        }
        else
        {
            m_Root.SetActive(false);
        }

        if (m_Root.activeInHierarchy && m_Root.activeSelf)
        {
            // Projects a point above the owner through the main camera to the screen, then back
            // into UI space; z keeps the depth from the projection.
            Vector3 _OnwerPos = m_Owner.position + m_Offset * Town_SceneCtrl.SCENE_SCALE;
            Vector3 _ScreenPos = Camera.main.WorldToScreenPoint(_OnwerPos);
            Vector3 _NpcUiPos = m_uiCamera.ScreenToWorldPoint(_ScreenPos);
            float LimitDistance = 4 * Town_SceneCtrl.SCENE_SCALE;
            // Too close to the camera (under 4 × SCENE_SCALE), the tag is hidden.
            if (_NpcUiPos.z < LimitDistance)
            {
                m_Root.SetActive(false);
            }
            else
            {
                float _LimitDis = 6 * Town_SceneCtrl.SCENE_SCALE;
                // Shrinks with depth but never below 0.4; with SCENE_SCALE 1, z 12 gives 0.5 and z
                // 20 gives 0.4.
                float _scale = Mathf.Max(_LimitDis / _NpcUiPos.z, 0.4f);
                // Depth is only used for scaling; the tag itself sits at z 1.
                _NpcUiPos.z = 1;
                transform.localScale = new Vector3(_scale, _scale, 1f);
                transform.position = _NpcUiPos;
            }
        }
    }

    public void Init(Transform owner, NTM_OtherPlayer data)
    {
        InitCtrl();
        m_Owner = owner;
        m_LabelName.text = data.name;

        if (GameData.GetSystemIsOpen<UI_RobGold>(-1, false))
        {
            // The title lookup uses exploit minus 1000; no match hides both the title and the
            // icon.
            tbl_RobTitle rob = GameData.GetRobTitleByHonor(data.exploit - 1000);
            if (rob != null)
            {
                this.m_LabelTitle.text = rob.Title;
                NGuiHelper.ChangeIconByLookID(this.m_SprIcon, rob.LookID);
            }
            else
            {
                this.m_LabelTitle.gameObject.SetActive(false);
                this.m_SprIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            this.m_LabelTitle.gameObject.SetActive(false);
            this.m_SprIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Binds the tag to owner without a title or icon and hands back the name label for the caller
    /// to fill.
    /// </summary>
    public UILabel WorldBossCDTimeLeft(Transform owner)
    {
        InitCtrl();
        m_Owner = owner;
        this.m_LabelTitle.gameObject.SetActive(false);
        this.m_SprIcon.gameObject.SetActive(false);
        return m_LabelName;
    }
}
