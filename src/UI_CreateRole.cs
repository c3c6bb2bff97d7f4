/*
 * Drives the character-creation scene. One instance is tracked in a static GameObject field and
 * created on demand from the CreateRole prefab. CreateMod fills it with two hero models parented
 * under it. OnDestroy tears it down by releasing the same prefab and model paths that GetResName
 * lists. CreateMod names the archer "gongshou", and ArcherAnim finds it by that name, so CreateMod
 * must run before ArcherAnim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// 创建角色界面逻辑
/// </summary>
public class UI_CreateRole : MonoBehaviour
{
	/// <summary>
	/// Static handle to the live scene object. Awake sets it, OnDestroy clears it, and
	/// GetCreateRole, Hide and ArcherAnim read it, so one instance is expected at a time.
	/// </summary>
	public static GameObject m_uiCreateRole;

	private GameObject m_AnimArcher;					//弓箭手的特效和动画
	
	/// <summary>
	/// 资源释放列表，切勿修改，否则程序异常
	/// </summary>
	public static List<string> GetResName()
	{
		// Model prefab paths for hero IDs 10001 and 10003, the same two IDs CreateMod spawns, plus
		// the scene prefab. OnDestroy releases exactly this list.
		List<string> res_name = ModelHelper.GetPrefabPathList(new List<int> { 10001, 10003 });
		res_name.Add("Prefabs/Scenes/Login/CreateRole");
		return res_name;
	}
	
	/// <summary>
	/// 创建角色界面销毁前事件
	/// </summary>
	void OnDestroy()
	{
		// Cleared first so GetCreateRole builds a fresh instance instead of returning the
		// destroyed one.
		m_uiCreateRole = null;
		UIManager.RemoveDict<UI_CreateRole>();
		UICommon.ReleaseAssetFromDict( GetResName() );
	}
    
	void Awake()
	{
		Story_Ctrl.StopStory();
		m_uiCreateRole = gameObject;
        m_uiCreateRole.transform.Find("effect_xuanren_1").gameObject.SetActive(false);
       
    }

    /// <summary>
    /// 创建英雄单模
    /// </summary>
    /// <param name="HeroID">英雄ID</param>
    /// <param name="name">模型名字</param>
    /// <param name="Rotation">模型朝向</param>
    private GameObject CreateHeroMod(int HeroID, string name, int Rotation)
    {
        GameObject m_hero = ModelHelper.CreateModel(HeroID, null, true);
        if (m_hero != null)
        {
            ModelHelper.ChangeWeapon(m_hero.transform, HeroID, -1, true);
            // Both heroes sit at the local origin of this object, so only the yaw passed in as
            // Rotation differs between them.
            m_hero.transform.parent = transform;
            m_hero.transform.localPosition = Vector3.zero;
            m_hero.transform.localRotation = Quaternion.Euler(new Vector3(0, Rotation, 0));
            m_hero.name = name;

            List<string> HeroAnims = new List<string>();
            for (int i = 0; i < HeroAnims.Count; i++)
            {
                m_hero.animation.Play(HeroAnims[i]);
                m_hero.animation.wrapMode = WrapMode.Once;
            }
            iAction.AddAction(m_hero, new ActionForever(new ActionPlayModelAnim(m_hero, HeroAnims)));
        }
        else
        {
            Debug.LogError("Find Hero Mod failed");
        }
        // Returns null when the model could not be created, after logging the error, so callers
        // must check before using it.
        return m_hero;
    }
	
	/// <summary>
	/// 创建模型回调
    /// </summary>
    public void CreateMod()
    {
        GameObject m_Knight = CreateHeroMod(10001, "zhanshi", 180);
        GameObject m_Archer = CreateHeroMod(10003, "gongshou", 180);
	}

    public static UI_CreateRole GetCreateRole()
    {
        if (m_uiCreateRole == null)
        {
            // Lazily instantiates the scene prefab when no instance is tracked, then hands back
            // its UI_CreateRole component.
            m_uiCreateRole = ResourceMgr.CreateGameObject("Prefabs/Scenes/Login/CreateRole", null, false, false, true, false);
        }
        return m_uiCreateRole.GetComponent<UI_CreateRole>();
    }
	public static void Hide()
	{
		if( m_uiCreateRole != null )
		{
			m_uiCreateRole.gameObject.SetActive(false);
		}
	}
	
	public IEnumerator ArcherAnim()
	{
		// The guard stops a second call from spawning another effect while one is showing. After
		// about 3.7 seconds (1 hidden, 2.7 visible) the effect is destroyed and the field reset,
		// so the sequence can play again.
		if (m_AnimArcher == null)
		{
			GameObject Archer = m_uiCreateRole.transform.Find("gongshou").gameObject;
			// Waits, on the shared coroutine host, until the effect bundle has loaded before the
			// effect object is created from it.
			yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Effects/effect_xuanren_caidai", null));
			m_AnimArcher = ResourceMgr.CreateGameObject("Prefabs/Effects/effect_xuanren_caidai", null,false,false,true,false);
			m_AnimArcher.transform.parent = Archer.transform;
			m_AnimArcher.transform.localPosition = Vector3.zero;
			m_AnimArcher.SetActive(false);
	
			yield return new WaitForSeconds(1);
	
			m_AnimArcher.SetActive(true);
			
			yield return new WaitForSeconds(2.7f);
		
			Destroy(m_AnimArcher);
			m_AnimArcher = null;
		}
	}

}
