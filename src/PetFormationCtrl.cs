/*
 * Renders up to three pet models standing on formation points into an off-screen texture that a UI
 * can show, and maps between UI coordinates and those points. CreateFormationCtrl builds the
 * prefab and adds the component. The caller then supplies the pet ids and the UI control before
 * Start runs. Start gathers the model resources and loads their bundles, and initFormation then
 * spawns a halo and a model at each point, one point per frame. Public methods take 1-based point
 * indices and find models by the child path "GroundPoints/Points_0N/model", while m_PetModelArr
 * holds the same wrappers at 0-based slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetFomationCtrl: MonoBehaviour {

	/// <summary>
	/// Camera under GroundPoints whose output goes into m_Tex rather than the screen.
	/// </summary>
	GameObject   m_Cam = null;
    /// <summary>
    /// Owned by this component: created in Awake, released and destroyed in OnDestroy.
    /// </summary>
    RenderTexture m_Tex = null;

    /// <summary>
    /// One slot per formation point, 0-based. Each slot holds the wrapper object that createModel
    /// names "model", not the raw model, and stays null where no model was created.
    /// </summary>
    GameObject[]        m_PetModelArr = new GameObject[3];
    GameObject          m_LeaderHalo = null;
    GameObject          m_uiLeader = null;
    UI_PetTeam          m_uiFormation = null;

    /// <summary>
    /// UI frame size with the height fixed at 640 and the width scaled by aspect. For example, a
    /// 1920x1080 screen gives 640*1.7778=1137.8, rounded up to 1138.
    /// </summary>
    Vector2             m_FrameDimensions;
    /// <summary>
    /// Pet ids by position, shared with the caller's list. Start reads it, and SetModelPos,
    /// SetModelDrop and ExchangeModel read it at index-1.
    /// </summary>
    List<int>           m_PetList = null;

    public static List<string> GetResName()
    {
        List<string> resname = new List<string>() { "Prefabs/Cutscenes/Formation/PetFormation", "Prefabs/Cutscenes/Formation/effect_3Dbuzhen", "Prefabs/Cutscenes/Formation/effect_3Dbuzhen_duizhang" };
        return resname;
    }

    public static PetFomationCtrl CreateFormationCtrl(GameObject parent = null)
    {
        // The prefab is also the first entry of GetResName.
        GameObject formationGameObj = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Formation/PetFormation");
        formationGameObj.name = "PetFormation";
		if (parent != null)
		{
			formationGameObj.transform.parent = parent.transform;
		}
		// Puts the whole hierarchy on layer 11, which the camera's culling mask includes.
		UICommon.SetLayerWithChild(formationGameObj, 11);        
		// AddComponent runs Awake at once, so m_Tex and the camera are ready on return. Start runs
		// later, which leaves time to call SetPetList and SetUIControl.
		return formationGameObj.AddComponent<PetFomationCtrl>();		
    }

    void OnDestroy()
    {
        if (m_Tex != null)
        {
            // Frees the GPU memory before destroying the texture object.
            m_Tex.Release();
            Destroy(m_Tex);
            m_Tex = null;
        }
    }

    void Awake()
    {
        m_FrameDimensions = new Vector2((int)Mathf.Ceil(640 * ((float)Screen.width / Screen.height)), 640);

        // Full-screen size with a 32-bit depth buffer and RGB565 colour, which has no alpha
        // channel.
        m_Tex = new RenderTexture(Screen.width, Screen.height, 32, RenderTextureFormat.RGB565);        

        m_Cam = transform.Find("GroundPoints/Camera").gameObject;
        m_Cam.GetComponent<Camera>().targetTexture = m_Tex;
		// The camera draws layers 11 and 0, but the light affects only layer 0. Models are lit
		// only once a point's subtree is moved to layer 0 (initFormation, PutNewModel).
		m_Cam.GetComponent<Camera> ().cullingMask = 1 << 11 | 1<<0;
		transform.Find ("Directional light").GetComponent<Light> ().cullingMask = 1 << 0;
        
        GameObject collider = transform.Find("3Dbuzhen_ground").gameObject;
        if (collider.GetComponent<BoxCollider>() == null)
        {
            collider.AddComponent<BoxCollider>();
        }
        // The ground keeps layer 11, so this flat 120x120 collider is what SetModelPos's layer-11
        // raycast hits.
        collider.GetComponent<BoxCollider>().size = new Vector3(120.0f, 120.0f, 0.0f);               
    }
	// Use this for initialization
	void Start () {

        GameObject self = gameObject;
        List<int> petList = new List<int>();
        // Pads to exactly three entries. A null or short m_PetList yields 0 for the missing
        // positions, and 0 means an empty point.
        for (int i = 0; i < 3; ++i)
        {
            if (m_PetList != null && m_PetList.Count > i)
            {
                petList.Add(m_PetList[i]);
            }
            else
            {
                petList.Add(0);
            }
        }

        List<string> resnameList = new List<string>();
        for (int i = 0; i < petList.Count; ++i)
        {
            // Ids with no positive look id, or with no resource row, are skipped. Only the first
            // Model3D entry is loaded.
            int lookid = ResWrapper.GetLookID(petList[i]);
            if (lookid > 0)
            {
                tbl_ResInfo resinfo = GameData.FindResInfo(ResWrapper.GetLookID(petList[i]));
                if (resinfo == null)
                {
                    continue;
                }

                string resname = resinfo.Model3D[0];
                resnameList.Add(resname);
            }
        }
        StartCoroutine(ResourceMgr.LoadResBundle(resnameList, (LoadAssetBundle_Callback)(() =>
        {
            // Models are spawned only after every bundle in the list has loaded.
            StartCoroutine(initFormation(petList));
        })));
    }

    void Update()
    {
    }

   
    IEnumerator initFormation(List<int> petList)
    {
        for (int i = 0; i < petList.Count; ++i )
        {
            // Copied per iteration because the callback runs later and would otherwise capture the
            // shared loop variable i and see its final value.
            int pointIndex = i;
            UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle("Prefabs/Cutscenes/Formation/effect_3Dbuzhen", (LoadAssetBundle_Callback)(() =>
            {
                // Unity's overloaded == reports a destroyed component as null, so the halo is
                // skipped if this object died while the bundle loaded.
                if (this == null)
                {
                    return;
                }
				GameObject guangTXModel = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/Formation/effect_3Dbuzhen");
				guangTXModel.name = "halo";
                guangTXModel.transform.parent = transform.Find("GroundPoints/Points_0" + (pointIndex + 1).ToString());
                guangTXModel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                guangTXModel.transform.localPosition = new Vector3(0f, 0.01f, 0f);				
            })));

            if (petList[i] > 0)
            {
                createModel(petList[i], i);
            }
            // Moves the point's subtree onto layer 0, the layer the light affects.
            UICommon.SetLayerWithChild(transform.Find("GroundPoints/Points_0" + (i + 1).ToString()).gameObject, 0);
            // Spreads the points over consecutive frames.
            yield return null;
        }
    }

    /// <summary>
    /// index is 0-based here and the point path uses index+1. The model is wrapped in an empty
    /// parent, so table position, rotation and scale go on the wrapper. The wrapper is then stored
    /// and named "model" for the path lookups.
    /// </summary>
    void createModel(int petId, int index)
    {
        int lookid = ResWrapper.GetLookID(petId);
        if (lookid > 0)
        {
            tbl_ResInfo resinfo = GameData.FindResInfo(ResWrapper.GetLookID(petId));
            if (resinfo == null)
            {
                return;
            }

            string resname = resinfo.Model3D[0];
            m_PetModelArr[index] = ResourceMgr.CreateGameObject(resname);
            // Starts the "stand" clip and loops it.
            m_PetModelArr[index].animation.Play("stand");
            m_PetModelArr[index].animation.wrapMode = WrapMode.Loop;
            GameObject Positionmodel = new GameObject();
            m_PetModelArr[index].transform.parent = Positionmodel.transform;
            m_PetModelArr[index] = Positionmodel;
            m_PetModelArr[index].transform.parent = transform.Find("GroundPoints/Points_0" + (index + 1).ToString());
            tbl_PetAttr petAttr = GameData.GetPetAttrInfo(petId);
            m_PetModelArr[index].transform.localPosition    = new Vector3(petAttr.Position3[0], petAttr.Position3[1], petAttr.Position3[2]);
            m_PetModelArr[index].transform.localEulerAngles = new Vector3(petAttr.Rotation3[0], petAttr.Rotation3[1], petAttr.Rotation3[2]);
            m_PetModelArr[index].transform.localScale       = new Vector3(petAttr.Scale3, petAttr.Scale3, petAttr.Scale3);
            m_PetModelArr[index].name = "model";
        }
    }

    public void SetPetList(List<int> petList)
    {
        m_PetList = petList;
    }

    public void SetUIControl(UI_PetTeam uiFormation)
    {
        m_uiFormation = uiFormation;
    }
    
    public Texture GetCamRenderTexture()
    {
        return m_Tex;
    }	
	
    public Vector3 GetModelPos(int index)
    {
        // index is 1-based. Returns the screen position relative to the screen centre. For
        // example, a point at screen (800,300) on a 1280x720 screen gives (160,-60), with z left
        // as depth.
        Vector3 pos = m_Cam.GetComponent<Camera>().WorldToScreenPoint(transform.Find("GroundPoints/Points_0" + index.ToString()).transform.position) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return pos;
    }

    public Vector3 GetModelHeadPos(int index)
    {
        // Same as GetModelPos but for a spot 3 units above the point.
        Vector3 pos = m_Cam.GetComponent<Camera>().WorldToScreenPoint(transform.Find("GroundPoints/Points_0" + index.ToString()).transform.position + new Vector3(0.0f,3.0f,0.0f)) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return pos;
    }

    public void SetModelPos(int index, Vector3 vec)
    {
        float f = Vector3.Distance(m_Cam.transform.position, transform.Find("GroundPoints/Points_0" + index.ToString()).transform.position);

        Vector2 uiSize = UICommon.GetScreenSize();

        // vec is a centre-based frame coordinate. For example, with a 1138x640 frame on a
        // 1920x1080 screen, vec (0,0) becomes pos (569,320), which the next line scales to screen
        // (960,540).
        Vector3 pos = vec + new Vector3(m_FrameDimensions.x / 2, m_FrameDimensions.y / 2, 0);

        Ray ray = m_Cam.GetComponent<Camera>().ScreenPointToRay(new Vector3(pos.x / m_FrameDimensions.x * Screen.width, pos.y / m_FrameDimensions.y * Screen.height, 0.0f));
        Debug.DrawRay(ray.origin, ray.direction * (100000), Color.yellow);
        RaycastHit ch;
        
        // m_PetList must hold at least index entries, since this is read before the raycast.
        tbl_PetAttr petAttr = GameData.GetPetAttrInfo(m_PetList[index-1]);
        // Only layer 11 is hit, and on a miss the model stays where it was.
        if (Physics.Raycast(ray, out ch, 100000, (1 << 11)))
        {
            Vector3 v = ray.GetPoint(ch.distance);
            // The wrapper is set 0.1 above the hit point, then the table offset is added in local
            // space.
            transform.Find("GroundPoints/Points_0" + index.ToString()).Find("model").transform.position = new Vector3(v.x, v.y + 0.1f, v.z);
            transform.Find("GroundPoints/Points_0" + index.ToString()).Find("model").transform.localPosition += new Vector3(petAttr.Position3[0], petAttr.Position3[1], petAttr.Position3[2]);
        }
    }

    public void DeleteModel(int posIndex)
    {
        // Looks the model up by name under the 1-based point.
        if (transform.Find("GroundPoints/Points_0" + posIndex.ToString()).Find("model") != null)
        {
			Destroy(transform.Find("GroundPoints/Points_0" + posIndex.ToString()).Find("model").gameObject);
        }       
    }

    /// <summary>
    /// Loads the pet's bundle, then replaces the model at 1-based posIndex, moves it onto layer 0
    /// and passes the 0-based index to callback. m_PetList is not changed here.
    /// </summary>
    public void PutNewModel(int petId, int posIndex, LoadAssetBundle_Callback<int> callback = null)
    {
        List<int> petList = new List<int>();
        petList.Add(petId);

        GameObject self = gameObject;
        List<string> resnameList = new List<string>();
        for (int i = 0; i < petList.Count; ++i)
        {
            int lookid = ResWrapper.GetLookID(petList[i]);
            if (lookid > 0)
            {
                tbl_ResInfo resinfo = GameData.FindResInfo(ResWrapper.GetLookID(petList[i]));
                if (resinfo == null)
                {
                    continue;
                }

                string resname = resinfo.Model3D[0];
                resnameList.Add(resname);
            }
        }
        StartCoroutine(ResourceMgr.LoadResBundle(resnameList, (LoadAssetBundle_Callback)(() =>
        {
            if (transform.Find("GroundPoints/Points_0" + posIndex.ToString()).Find("model") != null)
            {
                Destroy(transform.Find("GroundPoints/Points_0" + posIndex.ToString()).Find("model").gameObject);
            }
            createModel(petList[0], posIndex - 1);
            UICommon.SetLayerWithChild(m_PetModelArr[posIndex-1], 0);
            if(callback!=null){ callback(posIndex - 1); }
        })));
    }

    public void SetModelDrag(int index)
    {        
       
    }

    /// <summary>
    /// Puts the wrapper back at its table position, rotation and scale relative to its point.
    /// </summary>
    public void SetModelDrop(int index)
    {
        tbl_PetAttr petAttr = GameData.GetPetAttrInfo(m_PetList[index - 1]);
        m_PetModelArr[index - 1].transform.localPosition    = new Vector3(petAttr.Position3[0], petAttr.Position3[1], petAttr.Position3[2]);
        m_PetModelArr[index - 1].transform.localEulerAngles = new Vector3(petAttr.Rotation3[0], petAttr.Rotation3[1], petAttr.Rotation3[2]);
        m_PetModelArr[index - 1].transform.localScale       = new Vector3(petAttr.Scale3, petAttr.Scale3, petAttr.Scale3);
    }

    /// <summary>
    /// Takes 1-based indices and returns false when they match or when index2 exceeds
    /// HeroWrapper.GetPetProtectNum(). Each present wrapper is reparented to the other point and
    /// gets the table transform for the id at its old slot. The slots are then swapped. For
    /// example, with a pet only at 1, exchanging 1 and 3 moves it to point 3, so slot 2 holds it
    /// and slot 0 becomes null.
    /// </summary>
    public bool ExchangeModel(int index1, int index2)
    {
        if (index1 == index2 || index2 > HeroWrapper.GetPetProtectNum())
        {
            return false;
        }
        GameObject model1 = null;
        if (m_PetModelArr[index1 - 1] != null)
        {
            model1 = m_PetModelArr[index1 - 1];
        }        
        GameObject model2 = null;
        if (m_PetModelArr[index2 - 1] != null)
        {
            model2 = m_PetModelArr[index2 - 1];
        }

        if (model1 != null)
        {     
            model1 = transform.Find("GroundPoints/Points_0" + index1.ToString()).Find("model").gameObject;
            model1.transform.parent = transform.Find("GroundPoints/Points_0" + index2.ToString());
            tbl_PetAttr petAttr = GameData.GetPetAttrInfo(m_PetList[index1 - 1]);
            model1.transform.localPosition      = new Vector3(petAttr.Position3[0], petAttr.Position3[1], petAttr.Position3[2]);
            model1.transform.localEulerAngles   = new Vector3(petAttr.Rotation3[0], petAttr.Rotation3[1], petAttr.Rotation3[2]);
            model1.transform.localScale         = new Vector3(petAttr.Scale3, petAttr.Scale3, petAttr.Scale3);
            m_PetModelArr[index2 - 1] = model1;   
        }
        m_PetModelArr[index2 - 1] = model1;

        if (model2 != null)
        {
            model2 = transform.Find("GroundPoints/Points_0" + index2.ToString()).Find("model").gameObject;
            model2.transform.parent = transform.Find("GroundPoints/Points_0" + index1.ToString());
            tbl_PetAttr petAttr = GameData.GetPetAttrInfo(m_PetList[index2 - 1]);
            model2.transform.localPosition      = new Vector3(petAttr.Position3[0], petAttr.Position3[1], petAttr.Position3[2]);
            model2.transform.localEulerAngles   = new Vector3(petAttr.Rotation3[0], petAttr.Rotation3[1], petAttr.Rotation3[2]);
            model2.transform.localScale         = new Vector3(petAttr.Scale3, petAttr.Scale3, petAttr.Scale3);
        }        
        m_PetModelArr[index1 - 1] = model2;        

        // Requires SetUIControl to have been called, otherwise m_uiFormation is null here.
        m_uiFormation.ExchangeHero(index1, index2);

        return true;
    }
}

/// <summary>
/// Plain holder that bundles a pet's table row, its NTM_Pet data and lineup/sprite values, with no
/// logic.
/// </summary>
public class PetInfo
{
    public tbl_PetAttr m_Tbl_Pet;
    public int m_IsLineUp;
    public NTM_Pet m_NTM_Pet;
    public int m_IsInSprite;
    public float m_SpriteRatio;

    public PetInfo(tbl_PetAttr Tbl_Pet, int IsLineUp, NTM_Pet NTM_Pet, int IsInSprite, float SpriteRatio)
    {
        m_Tbl_Pet = Tbl_Pet;
        m_IsLineUp = IsLineUp;
        m_NTM_Pet = NTM_Pet;
        m_IsInSprite = IsInSprite;
        m_SpriteRatio = SpriteRatio;
    }
}
