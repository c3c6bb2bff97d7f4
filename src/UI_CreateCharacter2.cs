/*
 * Runs the character-creation screen: an intro cutscene, a choice between two classes, a name
 * prompt, and the server request that creates the player. GetResName must run first because it
 * sets the static m_path that Awake reads. Awake builds the UI and spawns every cutscene object
 * hidden. Start launches PlayStartAnim, which ends in SetUIShow, unless the skip button calls
 * SetUIShow earlier; m_Flag makes sure it runs once. Class buttons call InitData and
 * SetCameraMove. SetHeroModShow moves the chosen model under the m_Weapon pivot, which Update and
 * BtnDrag rotate, and Update also runs the camera spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_CreateCharacter2 : MonoBehaviour
{
   
    /// <summary>
    /// Written by the instance CreatePlayer and read by the static CreatePlayer(bool), so that
    /// method can also be called later without this screen.
    /// </summary>
    public static string s_NickName;

	/// <summary>
	/// Holds m_HeroClass at submit time, which is 0 or 2.
	/// </summary>
	public static int s_PlayerType;

	/// <summary>
	/// Each entry packs three bar counts as decimal digits, decoded in setProperties: 353 gives 3
	/// yellow, 5 green and 3 blue bars. A digit above 5 would look up a bar that the reset loop
	/// never touches.
	/// </summary>
	private static int[] RoleData = new int[]{353,245};

	/// <summary>
	/// Index 0 is used for class 0 and index 1 for any class above 0, matching the index rule in
	/// setProperties.
	/// </summary>
	private static string[] m_JobName = new string[]
	{
		GameData.GetLocalText("UI_CreateCharacter", "Zhanshi"),
		GameData.GetLocalText("UI_CreateCharacter", "Gongjianshou"),
	};

	/// <summary>
	/// Usage by index: [0] is the model shown for camera index 1, [1] the model for index 2, [2]
	/// the root holding the camera rig, [3] the intro cutscene prefab and [4] the selection scene
	/// prefab.
	/// </summary>
	private static string[] NormalPath = { "position 2", "jsb", "position 1/position001 1", "Prefabs/Cutscenes/CeatePlayer/story05_1", "Prefabs/Cutscenes/CeatePlayer/story05_2"};
	private static string[] IosPath = { "position", "jsb", "position 2/position001 1", "Prefabs/Cutscenes/CeatePlayer/story05_1_2", "Prefabs/Cutscenes/CeatePlayer/story05_2_2" };

	/// <summary>
	/// Lists the assets this screen loads and later releases in OnDestroy. It is also the only
	/// place m_path is assigned, so it must be called before Awake reads m_path[3] and m_path[4].
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> result = new List<string>();
		result.Add("Prefabs/UI/Login/UI_CreatCharacter2");
		result.Add("Prefabs/Scenes/Opening/guochang5");
		result.Add("Prefabs/Cutscenes/CeatePlayer/effect_characterselect");
		result.Add("Prefabs/Cutscenes/CeatePlayer/effect_characterselect_universe");
		result.Add("Prefabs/Scenes/Opening/dizuo_yanjiang");
		result.Add("Prefabs/Scenes/Opening/dizuo_shuijing");
		result.Add("LightMap/LV_CharacterSelect/LightmapFar-0");
		result.Add("LightMap/LV_CharacterSelect/LightmapNear-0");
		m_path = NormalPath;
		result.Add(m_path[3]);
		result.Add(m_path[4]);
		return result;
	}

    /// <summary>
    /// True while the input still shows the hint text. The onSelect handler clears it, and
    /// CreatePlayer refuses to submit while it is set, so the hint is never sent as a name.
    /// </summary>
    private bool m_IsNoName = true;

    /// <summary>
    /// Destroys the cutscene objects, puts back the ambient colour saved in Awake, and unregisters
    /// the screen. The null checks allow DestroyAll or SetUIShow to have removed some objects
    /// already.
    /// </summary>
    void OnDestroy()
    {
        if(m_Story != null)
            Destroy(m_Story);
        if (m_Story2 != null)
            Destroy(m_Story2);
        if (m_StorySence != null)
            Destroy(m_StorySence);
        if (m_StorySence2 != null)
            Destroy(m_StorySence2);

		RenderSettings.ambientLight = m_RenderSettingColor;
		UIManager.RemoveDict<UI_CreateCharacter2>();
		// Calling GetResName here also sets m_path to NormalPath again as a side effect.
		UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Lays out the UI and hides every panel and cutscene object; they appear later in
    /// PlayStartAnim and SetUIShow.
    /// </summary>
    void Awake()
    {
        UICommon.SetAnchorPosByScreen(new List<UIAnchor>
        {
            transform.Find("fanhui").gameObject.GetComponent<UIAnchor>(),
            transform.Find("xuanzuyingxiong").gameObject.GetComponent<UIAnchor>(),
            transform.Find("yixuanze/wanjiamingzi").gameObject.GetComponent<UIAnchor>(),
            transform.Find("yixuanze/genghuanyingxiong").gameObject.GetComponent<UIAnchor>(),
            transform.Find("yixuanze/kaishimaoxiang_button").gameObject.GetComponent<UIAnchor>(),
            transform.Find("zhiyeshuoming1").gameObject.GetComponent<UIAnchor>(), 
            transform.Find("tiaoguo").gameObject.GetComponent<UIAnchor>(), 
        }, gameObject);

        m_BtnWarrior = transform.Find("xuanzuyingxiong/renwuanniu3/anniu2").gameObject;
        BoxCollider warriorCollider = m_BtnWarrior.GetComponent<BoxCollider>();
        // Enlarges the click area to 300x500 with its centre raised 200 units, so the whole figure
        // above the button is clickable.
        warriorCollider.center = new Vector3(0, 200f, 0);
        warriorCollider.size = new Vector3(300f, 500f, 1f);
        // The icons are resized before the button group is cloned below, so the archer copy
        // inherits the 110x110 size and the 6-unit shift.
        UISprite classicon = m_BtnWarrior.transform.parent.Find("zhiyetubiao").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(classicon, 2);
        UISprite classname = m_BtnWarrior.transform.parent.Find("gongjianshou_icon").GetComponent<UISprite>();
        classname.SetDimensions(110, 110);
        classname.transform.localPosition -= new Vector3(0, 6f, 0);
        classname = m_BtnWarrior.transform.parent.Find("zhanshi_icon").GetComponent<UISprite>();
        classname.SetDimensions(110, 110);
        classname.transform.localPosition -= new Vector3(0, 6f, 0);

        // The archer button is a clone of the warrior button group, placed at the x of the "pos"
        // marker and at the warrior's y and z. Each copy then hides the other class's name icon.
        GameObject objArcher = CopyObj(m_BtnWarrior.transform.parent.gameObject, "Archer");
        objArcher.transform.localPosition = new Vector3(transform.Find("xuanzuyingxiong/pos").localPosition.x, m_BtnWarrior.transform.parent.localPosition.y, m_BtnWarrior.transform.parent.localPosition.z);
        UISprite label = objArcher.transform.Find("zhiyetubiao").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(label, 2);
        m_BtnArcher = objArcher.transform.Find("anniu2").gameObject;
        BoxCollider archerCollider = m_BtnArcher.GetComponent<BoxCollider>();
        archerCollider.center = new Vector3(0, 200f, 0);
        archerCollider.size = new Vector3(300f, 500f, 1f);
        m_BtnWarrior.transform.parent.Find("gongjianshou_icon").gameObject.SetActive(false);
        objArcher.transform.Find("zhanshi_icon").gameObject.SetActive(false);
        UIEventListener.Get(m_BtnWarrior).onClick = BtnClick;
        UIEventListener.Get(m_BtnArcher).onClick = BtnClick;

        m_BtnBack = transform.Find("fanhui/liaolifanhui").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnRefer = transform.Find("yixuanze/kaishimaoxiang_button/anniu1i").gameObject;
        UIEventListener.Get(m_BtnRefer).onClick = BtnClick;
        m_BtnChange = transform.Find("yixuanze/genghuanyingxiong/anniu2").gameObject;
        UIEventListener.Get(m_BtnChange).onClick = BtnClick;
        m_BtnSkip = transform.Find("tiaoguo/icon_skip").gameObject;
        UIEventListener.Get(m_BtnSkip).onClick = BtnClick;

        // The name panel and class description stay hidden until a class is picked in InitData;
        // the selection buttons and back button wait for SetUIShow.
        transform.Find("yixuanze").gameObject.SetActive(false);
        transform.Find("zhiyeshuoming1").gameObject.SetActive(false);
        UIInput uiInput = transform.Find("yixuanze/wanjiamingzi/name").GetComponent<UIInput>();
        SetUIInput(uiInput, 14, 40);
        // Selecting the name field the first time clears the hint text put there by InitData and
        // marks that the player typed a name.
        UIEventListener.Get(transform.Find("yixuanze/wanjiamingzi/name").gameObject).onSelect = delegate(GameObject _obj, bool _isSelected)
        {
            if (_obj == transform.Find("yixuanze/wanjiamingzi/name").gameObject && _isSelected)
            {
                UIInput uiInput1 = transform.Find("yixuanze/wanjiamingzi/name").GetComponent<UIInput>();
                uiInput1.activeTextColor = Color.white;
                this.m_IsNoName = false;
                uiInput1.value = string.Empty;
                Debug.Log("m_uiInputSearchId.value: " + uiInput1.value);
            }
        };

        if (!PlayerData.GetFlagValueEx(44))
            PlayerData.SetFlagValueEx(44, true);

        transform.Find("yixuanze/wanjiamingzi/inputID").gameObject.SetActive(false);
        transform.Find("yixuanze/wanjiamingzi").gameObject.SetActive(false);

        transform.Find("fanhui").gameObject.SetActive(false);
        transform.Find("xuanzuyingxiong").gameObject.SetActive(false);

        // Hidden for the whole screen and shown again only when returnBack leaves it.
        m_StoryRoot = GameObject.Find("StoryRoot");
        if (m_StoryRoot != null)
            m_StoryRoot.SetActive(false);

        // Full-screen cover whose press and drag events drive the model rotation in BtnPress and
        // BtnDrag.
        m_ClickCover = UIManager.GrayShadeBg(0, this.gameObject);
        UIEventListener.Get(m_ClickCover).onDrag = BtnDrag;
        UIEventListener.Get(m_ClickCover).onPress = BtnPress;

        QualitySettings.shadowDistance = 200f;
		// Saves the current ambient light so that OnDestroy can restore it after the scene is lit
		// plain white.
		m_RenderSettingColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = Color.white;

        // The UI camera gets depth 2 and the universe cutscene camera depth 0, so the UI draws
        // over the cutscene.
        Camera uiCamera = UIManager.GetUICamera();
        uiCamera.depth = 2;

		m_StorySence = ResourceMgr.CreateGameObject("Prefabs/Scenes/Opening/guochang5");
		m_StorySence.name = "StorySence";
		m_StorySence.SetActive(false);
		m_Story = ResourceMgr.CreateGameObject(m_path[3]);
        m_Story.name = "Story";
		m_Story.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_Story.transform.localScale = new Vector3(1f, 1f, 1f);
		m_Story.SetActive(false);

        // Parented to the intro cutscene, so it is destroyed together with m_Story in SetUIShow.
        m_Effect = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/CeatePlayer/effect_characterselect");
        m_Effect.transform.parent = m_Story.transform;
        m_Effect.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_Effect.transform.localScale = new Vector3(1f, 1f, 1f);
        m_Effect.SetActive(false);

        m_Effect.SetActive(false);

		m_Story2 = ResourceMgr.CreateGameObject(m_path[4]);
        m_Story2.name = "Story2";
        m_Story2.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_Story2.transform.localScale = new Vector3(1f, 1f, 1f);
		m_Story2.SetActive(false);
		// The "xian" object sits directly under m_Story2, not under the pivot, which is why
		// BtnDrag and Update rotate it separately.
		m_ArcherWeapon2 = m_Story2.transform.Find("xian").gameObject;
		m_Story2.transform.Find("effect_nan").gameObject.SetActive(false);
		m_Story2.transform.Find("effect_nv").gameObject.SetActive(false);
		m_Story2.transform.Find(m_path[0] + "/position001/Bip001 2/effect").gameObject.SetActive(false);
		m_Story2.transform.Find(m_path[1] + "/Bip001 1/Bip001 Pelvis 1/Bip001 Spine 1/Bip001 Spine1 1/Bip001 Neck 1/Bip001 R Clavicle 1/Bip001 R UpperArm 1/Bip001 R Forearm 1/Bip001 R Hand 1/Bone070/effect").gameObject.SetActive(false);

        // An empty pivot under m_Story2. SetHeroModShow moves the chosen model under it, and
        // rotating it turns the model together with its base stone.
        m_Weapon = new GameObject();
        m_Weapon.transform.parent = m_Story2.transform;
        m_Weapon.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_Weapon.transform.localScale = new Vector3(1f, 1f, 1f);
        m_Weapon.name = "Weapon";

        // Both bases are children of the pivot so they turn with the model. Update also uses their
        // positions as centres for the camera spin.
        m_Stone = ResourceMgr.CreateGameObject("Prefabs/Scenes/Opening/dizuo_yanjiang");
        m_Stone.name = "Stone";
        m_Stone.transform.parent = m_Weapon.transform;
        m_Stone.transform.localPosition = new Vector3(0.574f, 0.72f, 6.33f);
        m_Stone.transform.localRotation = Quaternion.Euler(new Vector3(-80.9f, -99.97f, -109.01f));
        m_Stone.transform.localScale = new Vector3(0.5576f, 0.5576f, 0.5576f);
        m_Stone.SetActive(false);

        m_Stone2 = ResourceMgr.CreateGameObject("Prefabs/Scenes/Opening/dizuo_shuijing");
        m_Stone2.name = "Stone2";
        m_Stone2.transform.parent = m_Weapon.transform;
        m_Stone2.transform.localPosition = new Vector3(-1.66f, 0.42f, 6.26f);
        m_Stone2.transform.localRotation = Quaternion.Euler(new Vector3(-1.8f, 160.2f, 3.6f));
        m_Stone2.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        m_Stone2.SetActive(false);

		m_StorySence2 = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/CeatePlayer/effect_characterselect_universe");
		m_StorySence2.name = "StorySence2";
		Camera cutscenecamera = m_StorySence2.transform.Find("CutSceneCam").GetComponent<Camera>();
		cutscenecamera.depth = 0;
		m_StorySence2.SetActive(false);

		Tools.StopBgm();
    }

    /// <summary>
    /// Instantiate creates the copy at the scene root. It is moved under the source's parent, and
    /// its local scale is reset to one because assigning a parent keeps world scale, not local
    /// scale.
    /// </summary>
    private GameObject CopyObj(GameObject obj,string name)
    {
        GameObject copyObj = Instantiate(obj) as GameObject;
        copyObj.transform.parent = obj.transform.parent;
        copyObj.transform.localScale = Vector3.one;
        copyObj.name = name;
        return copyObj;
    }

    /// <summary>
    /// Loads the selection-scene lightmaps and clears the choice state before the intro starts.
    /// </summary>
    void Start()
    {
        List<string> list =  new List<string>();
        list.Add("LightMap/LV_CharacterSelect/LightmapFar-0");
        list.Add("LightMap/LV_CharacterSelect/LightmapNear-0");
        LightMapMgr.SetLightMaps(list);

        m_HeroClass = -1;
        m_ReturnFlag = false;

        StartCoroutine(PlayStartAnim());
    }

    /// <summary>
    /// Destroys the four cutscene roots and nulls the fields, so the checks in OnDestroy and
    /// SetUIShow skip them.
    /// </summary>
    public void DestroyAll()
    {
        if (m_Story != null)
        {
            Destroy(m_Story);
            m_Story = null;
        }

        if (m_Story2 != null)
        {
            Destroy(m_Story2);
            m_Story2 = null;
        }

        if (m_StorySence != null)
        {
            Destroy(m_StorySence);
            m_StorySence = null;
        }

        if (m_StorySence2 != null)
        {
            Destroy(m_StorySence2);
            m_StorySence2 = null;
        }
    }

    /// <summary>
    /// Sets a 14-character limit, name validation, and a left-pivoted 180-wide label shifted right
    /// by offSet. The grey 196/255 is the same colour InitData sets back on the label.
    /// </summary>
    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.characterLimit = charLimit;
        uiInput.gameObject.transform.localPosition += new Vector3(offSet, 0f, 0f);
        uiInput.activeTextColor = new Color(196f / 255f, 196f / 255f, 196f / 255f);
        uiInput.caretColor = Color.white;
        uiInput.validation = UIInput.Validation.Name;
        UILabel uiLabel = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        uiLabel.color = new Color(196f / 255f, 196f / 255f, 196f / 255f);
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.alignment = NGUIText.Alignment.Left;
        uiLabel.width = 180;
        uiLabel.fontSize = 32;
    }

    /// <summary>
    /// Switches from class selection to the name panel for _class (0 or 2). Setting m_ReturnFlag
    /// makes returnBack go back to selection instead of leaving the screen.
    /// </summary>
    private void InitData(int _class)
    {
        m_ReturnFlag = true;
        m_HeroClass = _class;
        transform.Find("yixuanze").gameObject.SetActive(true);
        transform.Find("zhiyeshuoming1").gameObject.SetActive(true);
        transform.Find("xuanzuyingxiong").gameObject.SetActive(false);
        transform.Find("yixuanze/wanjiamingzi").gameObject.SetActive(true);
        // Puts the hint text into the field and marks it as not a real name; the onSelect handler
        // clears both when the field is selected.
        transform.Find("yixuanze/wanjiamingzi/name").GetComponent<UIInput>().value = GameData.GetLocalText("UI_ChangeNameConfirm", "InputNewNickName");
        transform.Find("yixuanze/wanjiamingzi/name/Label").GetComponent<UILabel>().color = new Color(196f / 255f, 196f / 255f, 196f / 255f);
        m_IsNoName = true;

        // Hidden here and shown again by returnBack.
        m_Story2.transform.Find("Sphere03").gameObject.SetActive(false);
        m_Story2.transform.Find("Bip01").gameObject.SetActive(false);

        // Counts as a press, so the auto-rotation in Update pauses for 3000 SystemTime units.
        m_ClickTime = PlayerData.SystemTime;

        GameObject objChange = transform.Find("yixuanze").gameObject;
        UISprite label = objChange.transform.Find("genghuanyingxiong/zhiyetubiao").GetComponent<UISprite>();
        // The change button shows the other class's icon. Class 0 uses hero info 10001 for the
        // description, and any other class uses 10003.
        if (m_HeroClass == 0)
        {
            objChange.transform.Find("genghuanyingxiong/zhanshi_icon").gameObject.SetActive(false);
            objChange.transform.Find("genghuanyingxiong/gongjianshou_icon").gameObject.SetActive(true);
            NGuiHelper.ChangeIconByClass(label, 2);
            setProperties(transform.Find("zhiyeshuoming1").gameObject, m_HeroClass,HeroWrapper.FindHeroInfo(10001).Description);
        }
        else
        {
            objChange.transform.Find("genghuanyingxiong/zhanshi_icon").gameObject.SetActive(true);
            objChange.transform.Find("genghuanyingxiong/gongjianshou_icon").gameObject.SetActive(false);
            NGuiHelper.ChangeIconByClass(label, 2);
            setProperties(transform.Find("zhiyeshuoming1").gameObject, m_HeroClass, HeroWrapper.FindHeroInfo(10003).Description);
        }
    }

    /// <summary>
    /// Fills the description panel: icon, text, class name, and three rows of up to five bars taken
    /// from the digits of RoleData.
    /// </summary>
    private void setProperties(GameObject obj, int _class, string Description = null)
    {
        UISprite iconName = obj.transform.Find("zhiyetubiao").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(iconName, 2);
        UILabel decLabel = obj.transform.Find("zhiyemiaoshu1").GetComponent<UILabel>();
        decLabel.pivot = UIWidget.Pivot.TopLeft;
        decLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        decLabel.text = Description;

        // Class 0 maps to index 0, and class 2 (or any positive class) to index 1.
        int index = _class > 0 ? 1 : 0;
        UILabel className = obj.transform.Find("zhiyemingcheng_wenzi").GetComponent<UILabel>();
        className.text = m_JobName[index];

        // Hides all five bars of each colour before turning on the counts for this class, so that
        // switching class never leaves extra bars visible.
        for (int i = 1; i < 6; i++)
        {
            obj.transform.Find("seka/huang/huangse" + i.ToString()).gameObject.SetActive(false);
            obj.transform.Find("seka/lv/lv" + i.ToString()).gameObject.SetActive(false);
            obj.transform.Find("seka/lan/zi" + i.ToString()).gameObject.SetActive(false);
        }

        for (int i = 1; i <= RoleData[index] / 100; i++)
        {
            obj.transform.Find("seka/huang/huangse" + i.ToString()).gameObject.SetActive(true);
        }

        for (int i = 1; i <= (RoleData[index] / 10) % 10; i++)
        {
            obj.transform.Find("seka/lv/lv" + i.ToString()).gameObject.SetActive(true);
        }

        for (int i = 1; i <= RoleData[index] % 10; i++)
        {
            obj.transform.Find("seka/lan/zi" + i.ToString()).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// index 0 is the overview and 1 and 2 are the two heroes, matching CameraPos and
    /// CameraRotation. A scale above 1 (used by the class buttons) starts the spin in Update;
    /// otherwise the camera moves to the stored pose.
    /// </summary>
    private IEnumerator SetCameraMove(int index, float scale = 1f)
    {
        m_CurIndex = index;

        StartCoroutine(SetHeroModShow(index));

        iAction.ClearAction(m_Camera, false);
		
        // The camera jumps in 0.1 s to a close pose. After the wait, clearing m_MoveFlag makes
        // Update spin it around the base stone. With scale 2 the start speed is 40 for index 1 and
        // 36.7 for index 2 (degrees per frame).
        if (scale > 1f)
        {
            Vector3 cameraToPos;
            Vector3 cameraToRotate;
            if (index == 1)       //战士
            {
				cameraToPos = new Vector3(0.455f, 0.072f, -1.063f);
				cameraToRotate = new Vector3(2.4f, -83.16f, -0.134f);
                m_CameraSpeed = 20f * scale;
				// DeltaSpeed already starts at 3.3 and is never changed elsewhere, so both heroes
				// slow down by 3.3 per frame.
				DeltaSpeed = 3.3f;
            }
            else        //弓箭手
            {
				cameraToPos = new Vector3(-0.12f, 0.153f, 1.343f);
				cameraToRotate = new Vector3(4.8f, -90.46f, -7.4f);
                m_CameraSpeed = 18.35f * scale;
            }
            iAction.AddAction(m_Camera, new ActionMoveTo(0.1f, cameraToPos));
            iAction.AddAction(m_Camera, new ActionRotateTo(0.1f, cameraToRotate));
            yield return new WaitForSeconds(0.1f);
            m_MoveFlag = false;
        }
        else
        {
            // The move takes 0.3*scale s. The rotation passes through yaw -100 in two 0.15*scale s
            // steps before reaching the stored rotation.
            iAction.AddAction(m_Camera, new ActionMoveTo(0.3f * scale, CameraPos[index]));
            iAction.AddAction(m_Camera, new ActionSequence(
                new ActionRotateTo(0.15f * scale, new Vector3(CameraRotation[index].x, -100f, CameraRotation[index].z)),
                new ActionRotateTo(0.15f * scale, CameraRotation[index])));
        }
    }

    /// <summary>
    /// Runs 0.1 s after SetCameraMove starts. It resets the pivot and parents the chosen model to
    /// it, returning the other model to m_Story2, so m_PlayMod and m_PlayMod2 are never both set.
    /// The second block switches on what the chosen case shows.
    /// </summary>
    private IEnumerator SetHeroModShow(int index)
    {
		yield return new WaitForSeconds(0.1f);
		m_Weapon.transform.localRotation = Quaternion.Euler(Vector3.zero);
		m_Weapon.transform.localPosition = Vector3.zero;
		Light light = m_StorySence2.transform.Find("Directional light").GetComponent<Light>();
		if(index == 1)
		{
			// Must be found under m_Story2 before it is moved; afterwards it is reached through
			// m_Weapon.
			m_Story2.transform.Find(m_path[0]).parent = m_Weapon.transform;
			
			m_PlayMod = m_Weapon.transform.Find(m_path[0]).gameObject;
			
			light.color = new Color(1f, 68f/255f, 0f, 1f);
			if(m_PlayMod2 != null)
			{
				m_PlayMod2.transform.parent = m_Story2.transform;
				m_PlayMod2 = null;
			}
			
			m_ArcherWeapon2.SetActive(false);
			m_Story2.transform.Find("effect_nan").gameObject.SetActive(true);
			m_Story2.transform.Find("effect_nv").gameObject.SetActive(false);
			m_Story2.transform.Find("Object001").gameObject.SetActive(false);
			
			m_StorySence2.transform.Find("UI_StarPanel/effect_universe_1").gameObject.SetActive(false);
			m_StorySence2.transform.Find("UI_StarPanel/effect_universe_2").gameObject.SetActive(false);
			
			m_Story2.transform.Find(m_path[1]).gameObject.SetActive(false);
			m_Story2.transform.Find(m_path[1] + "/Bip001 1/Bip001 Pelvis 1/Bip001 Spine 1/Bip001 Spine1 1/Bip001 Neck 1/Bip001 R Clavicle 1/Bip001 R UpperArm 1/Bip001 R Forearm 1/Bip001 R Hand 1/Bone070/effect").gameObject.SetActive(false);
			
			m_Weapon.transform.Find("Stone2").gameObject.SetActive(false);
		}
		else if(index == 2)
		{
			m_Story2.transform.Find(m_path[1]).parent = m_Weapon.transform;
			m_PlayMod2 = m_Weapon.transform.Find(m_path[1] + "").gameObject;
			
			light.color = new Color(0f, 100f/255f, 135f/255f, 1f);
			if(m_PlayMod != null)
			{
				m_PlayMod.transform.parent = m_Story2.transform;
				m_PlayMod = null;
			}
			m_ArcherWeapon2.SetActive(true);
			m_ArcherWeapon2.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_ArcherWeapon2.transform.localPosition = Vector3.zero;
			
			m_Story2.transform.Find("effect_nan").gameObject.SetActive(false);
			m_Story2.transform.Find("effect_nv").gameObject.SetActive(true);
			m_Story2.transform.Find("warrior_Male_T0").gameObject.SetActive(false);
			
			m_StorySence2.transform.Find("UI_StarPanel/effect_universe_1").gameObject.SetActive(false);
			m_StorySence2.transform.Find("UI_StarPanel/effect_universe_2").gameObject.SetActive(false);
			
			m_Story2.transform.Find(m_path[0]).gameObject.SetActive(false);
			m_Story2.transform.Find(m_path[0] + "/position001/Bip001 2/effect").gameObject.SetActive(false);
			
			m_Weapon.transform.Find("Stone").gameObject.SetActive(false);
		}
		else
		{
			// Overview: whichever model is under the pivot goes back to m_Story2, and both models
			// plus the universe effects are shown.
			light.color = Color.white;
			if(m_PlayMod != null)
			{
				m_PlayMod.transform.parent = m_Story2.transform;
				m_PlayMod = null;
			}
			else if(m_PlayMod2 != null)
			{
				m_PlayMod2.transform.parent = m_Story2.transform;
				m_PlayMod2 = null;
			}
			m_ArcherWeapon2.SetActive(true);
			m_ArcherWeapon2.transform.localRotation = Quaternion.Euler(Vector3.zero);
			m_ArcherWeapon2.transform.localPosition = Vector3.zero;
			
			m_Story2.transform.Find("effect_nan").gameObject.SetActive(false);
			m_Story2.transform.Find("effect_nv").gameObject.SetActive(false);
			
			m_Story2.transform.Find(m_path[0] + "/position001/Bip001 2/effect").gameObject.SetActive(false);
			m_Story2.transform.Find(m_path[1] + "/Bip001 1/Bip001 Pelvis 1/Bip001 Spine 1/Bip001 Spine1 1/Bip001 Neck 1/Bip001 R Clavicle 1/Bip001 R UpperArm 1/Bip001 R Forearm 1/Bip001 R Hand 1/Bone070/effect").gameObject.SetActive(false);
			
			m_Weapon.transform.Find("Stone").gameObject.SetActive(false);
			m_Weapon.transform.Find("Stone2").gameObject.SetActive(false);
		}
		if(index == 1)
        {
            m_Story2.transform.Find("warrior_Male_T0").gameObject.SetActive(true);
            m_Weapon.transform.Find(m_path[0]).gameObject.SetActive(true);
            m_Weapon.transform.Find(m_path[0] + "/position001/Bip001 2/effect").gameObject.SetActive(true);
            
            m_Weapon.transform.Find("Stone").gameObject.SetActive(true);
        }
        else if (index == 2)
        {
            m_Story2.transform.Find("Object001").gameObject.SetActive(true);
            m_Weapon.transform.Find(m_path[1] + "").gameObject.SetActive(true);
            m_Weapon.transform.Find(m_path[1] + "/Bip001 1/Bip001 Pelvis 1/Bip001 Spine 1/Bip001 Spine1 1/Bip001 Neck 1/Bip001 R Clavicle 1/Bip001 R UpperArm 1/Bip001 R Forearm 1/Bip001 R Hand 1/Bone070/effect").gameObject.SetActive(true);

            m_Weapon.transform.Find("Stone2").gameObject.SetActive(true);
        }
        else
        {
            m_Story2.transform.Find("warrior_Male_T0").gameObject.SetActive(true);
            m_Story2.transform.Find("Object001").gameObject.SetActive(true);

            m_StorySence2.transform.Find("UI_StarPanel/effect_universe_1").gameObject.SetActive(true);
            m_StorySence2.transform.Find("UI_StarPanel/effect_universe_2").gameObject.SetActive(true);
            m_Story2.transform.Find(m_path[0]).gameObject.SetActive(true);
            m_Story2.transform.Find(m_path[1] + "").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Single click handler shared by all six buttons; the sender is compared with the stored
    /// button objects.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            Debug.Log("m_BtnBack");
            returnBack();
        }
        else if (obj == m_BtnWarrior)
        {
            Debug.Log("m_BtnWarrior");
            // Warrior is class 0 with camera index 1, and archer is class 2 with camera index 2.
            // The scale 2 selects the spinning camera path.
            InitData(0);
            StartCoroutine(SetCameraMove(1, 2f));
        }
        else if (obj == m_BtnArcher)
        {
            Debug.Log("m_BtnArcher");
            InitData(2);
            StartCoroutine(SetCameraMove(2, 2f));
        }
        else if (obj == m_BtnChange)
        {
            Debug.Log("m_BtnChange");
            ChangeCharacter();
        }
        else if (obj == m_BtnRefer)     //创建角色的主函数入口
        {
            Debug.Log("m_BtnRefer");
            CreatePlayer(m_HeroClass);
        }
        else if (obj == m_BtnSkip)
        {
            Debug.Log("m_BtnSkip");
            // Stops PlayStartAnim so its delayed SetUIShow never runs, then shows the selection UI
            // right away.
            StopAllCoroutines();
            SetUIShow(true);
        }
    }

    /// <summary>
    /// Switches to the other class using the plain camera move (scale 1) instead of the spin.
    /// </summary>
    private void ChangeCharacter()
    {
        if (m_HeroClass == 0)
        {
            InitData(2);
            StartCoroutine(SetCameraMove(2, 1f));
        }
        else
        {
            InitData(0);
            StartCoroutine(SetCameraMove(1, 1f));
        }
    }

    /// <summary>
    /// Runs at most once because of m_Flag, either from skip or at the end of PlayStartAnim. The
    /// music is stopped only on skip.
    /// </summary>
    private void SetUIShow(bool isSkip = false)
    {
        if (m_Flag == true)
            return;
        m_Flag = true;

        
        if(isSkip)
			Tools.StopBgm();
        transform.Find("fanhui").gameObject.SetActive(true);
        transform.Find("xuanzuyingxiong").gameObject.SetActive(true);
        transform.Find("tiaoguo").gameObject.SetActive(false);

        m_StorySence.SetActive(false);
        m_StorySence2.SetActive(true);

        // The intro cutscene is no longer needed. From here on m_Camera is the camera inside the
        // selection scene that SetCameraMove and Update drive.
        if (m_Story != null)
        {
            Destroy(m_Story);
            m_Story = null;
        }
        m_Story2.SetActive(true);
        m_Camera = m_Story2.transform.Find(m_path[2] + "/Camera001/Main Camera").gameObject;
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// About 0.9 + 12 + 1.15 s in total: it plays the intro, switches to the universe scene, and
    /// then shows the selection UI.
    /// </summary>
    private IEnumerator PlayStartAnim()
    {
        yield return new WaitForSeconds(0.9f);
        // The skip button may already have shown the UI during the first wait.
        if (m_Flag)
            yield break;

        Tools.PlayBgm("ui_anima", false);
        m_StorySence.SetActive(true);
        m_Story.SetActive(true);
        m_Effect.SetActive(true);
        m_Camera = m_Story.transform.Find(m_path[2] + "/Camera001/Main Camera").gameObject;
        yield return new WaitForSeconds(12f);

		m_StorySence.SetActive(false);
		m_StorySence2.SetActive(true);
		yield return new WaitForSeconds(1.1515f);
        SetUIShow();
    }

    /// <summary>
    /// Checks the typed name, stores name and class in the statics, and sends the request without
    /// delay (which leads to the opening level on success).
    /// </summary>
    private void CreatePlayer(int type)
    {
        string nickName = transform.Find("yixuanze/wanjiamingzi/name").GetComponent<UIInput>().value;
        // Rejects the hint text and an empty field. The first rejection passes this screen's
        // object to MessageHint, the second passes null.
        if (m_IsNoName || nickName == string.Empty)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_ChangeNameConfirm", "InputNewNickName"));
            return;
        }
        if (nickName.Contains("*") || nickName.Contains("\n") || nickName.Contains("\r"))
        {
            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeNameConfirm", "Forbid2"));
            return;
        }

        string nickNameInBytes = transform.Find("yixuanze/wanjiamingzi/name").GetComponent<UIInput>().value;
        s_NickName = nickNameInBytes;
        s_PlayerType = type;
        CreatePlayer(false);
    }

    /// <summary>
    /// Reads the statics instead of parameters, so the request can be sent again later from outside
    /// this screen. The coroutine runs on the UIManager host because this method is static.
    /// </summary>
    public static void CreatePlayer(bool delayCreate)
    {
        string nickName = s_NickName;
        int playerType = s_PlayerType;
        HttpCmd cmd = HttpCmd.CmdCreatePlayer(nickName, playerType, SystemInfo.operatingSystem, SystemInfo.deviceModel);

        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("CreatePlayer: " + strJson);

            // On a failed transport the callback returns with no message to the player.
            if (ret != HttpResult.Success)
            {
                return;
            }
            PELVATIA_InitPlayer creatPlayerInfo = GameJson.ToObject<PELVATIA_InitPlayer>(strJson);
            GameInfo.RoleID = creatPlayerInfo.pid.ToString();
            // rt 0 is success. 10005 shows the "name already used" hint. Any other code is
            // ignored.
            switch (creatPlayerInfo.rt)
            {
                case 0:
                    TalkingGameHelper.OnEvent("300004-创建角色成功","type");
                    PlayerData.InitPlayer(creatPlayerInfo, true, strJson);
                    // Turns all five hook settings off, then turns on 0, 2 and 3, leaving 1 and 4
                    // off.
                    for (int i = 0; i < 5; i++)
                    {
                        UI_GameSetting.SetHookState(i, false);
                    }
                    UI_GameSetting.SetHookState(3, true);
                    UI_GameSetting.SetHookState(0, true);
                    UI_GameSetting.SetHookState(2, true);

                    // true goes to the town level and false to the opening level.
                    if (delayCreate)
                    {
                        TalkingGameHelper.OnEvent("400005-进入主城载入页","type");
                        UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Town01", true));
                    }
                    else
                    {
                        TalkingGameHelper.OnEvent("400001-进入首战剧情动画载入页","type");
                        UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Opening", true));
                    }
                    break;
                case 10005:
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeNameConfirm", "HasUsed"));
                    break;

                default:
                    break;

            }
        }));
    }

    private GameObject m_BtnBack;
    private GameObject m_BtnWarrior;
    private GameObject m_BtnArcher;
    private GameObject m_BtnRefer;
    private GameObject m_BtnChange;
    private GameObject m_BtnSkip;

    /// <summary>
    /// -1 means no class chosen; otherwise 0 or 2, as set by InitData.
    /// </summary>
    private int m_HeroClass;
    /// <summary>
    /// True while the name panel is shown, so returnBack goes back to selection.
    /// </summary>
    private bool m_ReturnFlag = false;
    private GameObject m_ClickCover;
    /// <summary>
    /// True when the camera is idle and the model may auto-rotate; false while Update spins the
    /// camera.
    /// </summary>
    private bool m_MoveFlag = true;

    private GameObject m_Weapon;
    private GameObject m_Story;
    private GameObject m_Story2;
    private GameObject m_StorySence;
    private GameObject m_StorySence2;
    private GameObject m_StoryRoot;
    private GameObject m_Camera;
    private GameObject m_Effect;
    
    /// <summary>
    /// Time of the last press on the cover. Starting at -1 lets auto-rotation begin at once.
    /// </summary>
    private long m_ClickTime = -1;
    private int m_CurIndex = 0;
    /// <summary>
    /// Degrees per frame of the camera spin in Update.
    /// </summary>
    private float m_CameraSpeed = 0;
	private float DeltaSpeed = 3.3f;
    /// <summary>
    /// Index 0 is the overview pose, 1 and 2 the hero poses; CameraRotation uses the same indices.
    /// </summary>
    private Vector3[] CameraPos = new Vector3[]
    {
        Vector3.zero,
        new Vector3(-3.6f, -0.43f, 2.59f),
        new Vector3(-6.45f, -0.4f, 3.3f)
    };
    private Vector3[] CameraRotation = new Vector3[]
    {
        new Vector3(0f, -90f, 0f),
        new Vector3(-5.5f, 178.4f, -0.9f),
        new Vector3(-4.3f, 128.3f, -3.5f)
    };

    private GameObject m_Stone;
    private GameObject m_Stone2;

    private bool m_Flag;

    /// <summary>
    /// The model currently parented to the pivot for index 1 and index 2; at most one is set.
    /// </summary>
    private GameObject m_PlayMod;
    private GameObject m_PlayMod2;
    private GameObject m_ArcherWeapon2;
    private Color m_RenderSettingColor;

	private static string[] m_path;

    /// <summary>
    /// Dragging the cover turns the pivot around the model's root bone by -delta.x degrees. The
    /// archer's "xian" object is rotated separately because it is not under the pivot.
    /// </summary>
    private void BtnDrag(GameObject go, Vector2 delta)
    {
        if (go == m_ClickCover && m_Weapon != null)
        {
			if(m_PlayMod != null)
				m_Weapon.transform.RotateAround(m_Weapon.transform.Find(m_path[0] + "/position001/Bip001 2").position, Vector3.up, -delta.x);
			else if(m_PlayMod2 != null)
			{
				m_Weapon.transform.RotateAround(m_Weapon.transform.Find(m_path[1] + "/Bip001 1").position, Vector3.up, -delta.x);
				m_ArcherWeapon2.transform.RotateAround(m_Weapon.transform.Find(m_path[1] + "/Bip001 1").position, Vector3.up, -delta.x);
			}
        }
    }

    /// <summary>
    /// Records the press time, pausing the auto-rotation in Update for 3000 SystemTime units.
    /// </summary>
    private void BtnPress(GameObject obj, bool state)
    {
        if (state == true && obj == m_ClickCover)
            m_ClickTime = PlayerData.SystemTime;
    }

    /// <summary>
    /// Ignored until SetUIShow has run. From the name panel it returns to class selection;
    /// otherwise it leaves the screen.
    /// </summary>
    private void returnBack()
    {
        if (m_Flag == false)
            return;

        if (m_ReturnFlag)
        {
            m_HeroClass = -1;
            m_ReturnFlag = false;
            transform.Find("yixuanze").gameObject.SetActive(false);
            transform.Find("zhiyeshuoming1").gameObject.SetActive(false);
            transform.Find("xuanzuyingxiong").gameObject.SetActive(true);
            StartCoroutine(SetCameraMove(0));
            m_Story2.transform.Find("Sphere03").gameObject.SetActive(true);
            m_Story2.transform.Find("Bip01").gameObject.SetActive(true);
        }
        else
        {
            // If the player list is not empty it opens the other create-character screen,
            // otherwise the login screen. This screen is destroyed only after that screen's assets
            // are loaded.
            UIManager.GetLoading().StartLoadModule(0.7f);
            if (m_StoryRoot != null)
                m_StoryRoot.SetActive(true);
            if (PlayerData.GetPlayerInfoList().Count > 0)
            {
                StartCoroutine(ResourceMgr.LoadResBundle(UI_CreateCharacter.GetResName(), delegate()
                    {
                        UIManager.GetCreateCharacter();
                        UIManager.DestroyCreateCharacter2();
                    }));
            }
            else
            {
                StartCoroutine(ResourceMgr.LoadResBundle(UI_QQLogin.GetResName(), delegate()
                    {
                        UIManager.GetQQLogin().ShowEnterServer(UI_GameServer.s_ServerID);
                        UIManager.DestroyCreateCharacter2();
                    }));
            }
        }
    }

    /// <summary>
    /// The escape callback is registered again every frame. The first block auto-rotates the model;
    /// the second runs the camera spin started by SetCameraMove.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_CreateCharacter2>(delegate() 
        {
            returnBack();
        });

        // Turns the model by 0.1 degrees per frame once more than 3000 SystemTime units have
        // passed since the last press.
        if (m_MoveFlag == true && PlayerData.SystemTime - 3000 > m_ClickTime)
        {
			if(m_PlayMod != null)
                m_Weapon.transform.RotateAround(m_Weapon.transform.Find( m_path[0] + "/position001/Bip001 2").position, Vector3.up, 0.1f);
			else if(m_PlayMod2 != null)
			{
				m_Weapon.transform.RotateAround(m_Weapon.transform.Find(m_path[1] + "/Bip001 1").position, Vector3.up, 0.1f);
				m_ArcherWeapon2.transform.RotateAround(m_Weapon.transform.Find(m_path[1] + "/Bip001 1").position, Vector3.up, 0.1f);
			}
        }

        if (m_MoveFlag == false)
        {
            if (m_CurIndex == 1)
            {
                m_Camera.transform.RotateAround(m_Stone.transform.position, Vector3.up, m_CameraSpeed);
            }
            else
            {
                m_Camera.transform.RotateAround(m_Stone2.transform.position, Vector3.up, m_CameraSpeed);
            }
            
            // The speed falls by 3.3 per frame. Starting at 40 it reaches 0.4 after 12 frames,
            // then would go to -2.9 and is set to 0.5, so the camera keeps creeping until it lines
            // up.
            m_CameraSpeed -= DeltaSpeed;
            if (m_CameraSpeed < 0)
            {
                m_CameraSpeed = 0.5f;
            }
            // Stops once the local yaw is within m_CameraSpeed of the target yaw (178.4 for index
            // 1), then snaps to the stored pose and sets m_MoveFlag so auto-rotation can resume.
            if (m_Camera.transform.localRotation.eulerAngles.y - CameraRotation[m_CurIndex].y < m_CameraSpeed)
            {
                if (m_Camera.transform.localRotation.eulerAngles.y - CameraRotation[m_CurIndex].y > 0-m_CameraSpeed)
                {
                    m_MoveFlag = true;
                    m_Camera.transform.localPosition = CameraPos[m_CurIndex];
                    m_Camera.transform.localRotation = Quaternion.Euler(CameraRotation[m_CurIndex]);
                }
            }
        }
    }
}
