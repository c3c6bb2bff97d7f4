/*
 * Static helpers for an NGUI-based Unity UI: they load and release UI asset bundles through
 * ResourceMgr, fit layouts to the screen, and stage 3D models and effects so they appear over the
 * 2D UI. Screen fitting centres on CaluAutoFitScale, whose ratio feeds GetScreenSize, both
 * GetScreenPos overloads, ScreenAutoFit, SetAnchorPosByScreen and the depth of every placed 3D
 * model. The 3D creators share one pattern: collect resource paths, start
 * ResourceMgr.LoadResBundle on a coroutine host, then instantiate an "UI3DCamera" rig. Each
 * UI3DData position is mapped from the UI camera into the rig's "CameraMain" camera, layers are
 * set and the rig goes to a callback. The card builders render a model rig through a camera into
 * the shared m_3DCardTex, which a UITexture then crops with a computed UV rectangle.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

/// <summary>
/// Every member is static; the only state kept between calls is the two render textures, m_SceneTex
/// and m_3DCardTex.
/// </summary>
public class UICommon
{
	/// <summary>
	/// Unity layer indices. Members after GUI count up from 8, so Cutscenes is 9, Curtain 10, NPC
	/// 14 and None 16, and the casts below use these numbers directly as GameObject layers and as
	/// culling-mask bit positions.
	/// </summary>
	public enum UILayerName
	{
		Default,
		GUI = 8,
		Cutscenes,
		Curtain,
		Reflection,
		GroundType,
		CamTexture,
		NPC,
		UnityGUI,
		None
	};
	
	/// <summary>
	/// Sized to the screen when the class is first used, with no depth buffer and 16-bit RGB565
	/// colour; LoadUIResA renders the main camera into it and GetCamRenderTexture hands it out, and
	/// later resolution changes don't resize it.
	/// </summary>
	static RenderTexture m_SceneTex = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.RGB565);
	public static Texture GetCamRenderTexture(){  	return m_SceneTex; }
	
	/// <summary>
	/// Shared by every 3D card built here. Its name is set to "WidthxHeight" when it is created,
	/// and Create3DCard and loadHeroRes compare that name with the size they need to decide whether
	/// to make a new texture or reuse this one.
	/// </summary>
	private static RenderTexture m_3DCardTex; //3d图贴图
	
	#region public methods
	/// <summary>
	/// Every name gets the "Prefabs/UI/" prefix unconditionally, unlike LoadUIResA, and the bundle
	/// goes through LoadStaticResBundle; the callback runs only after that load coroutine, started
	/// on the UIManager host, has finished.
	/// </summary>
	public static IEnumerator LoadUIStaticRes(List<string> resName, LoadAssetBundle_Callback callback = null)
	{
		List<string> res = new List<string>();
		for( int i = 0; i < resName.Count; i ++ )
		{
			res.Add( "Prefabs/UI/" + resName[ i ] );
		}
		
		yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadStaticResBundle(res, null));
		
		if(callback != null)
		{
			callback();
		}
	}
	
	//加载并缓存UI资源文件
	public static IEnumerator LoadUIRes( List<string> resName, LoadAssetBundle_Callback callback1 = null,LoadAssetBundle_Callback callback2 = null )
	{
		// Runs the real work as a coroutine on the UIManager host, so the waiting indicator, scene
		// capture and callbacks carry on even if the coroutine that called this one is stopped or
		// its object destroyed.
		yield return UIManager.GetCoroutineHost().StartCoroutine(LoadUIResA(resName, callback1, callback2));
	}
	
	/// <summary>
	/// Order matters here: bundles load first, then one fixed-update wait passes before the scene
	/// is captured, callback1 runs right after HideWaiting, and callback2 runs one frame after
	/// callback1.
	/// </summary>
	private static IEnumerator LoadUIResA( List<string> resName, LoadAssetBundle_Callback callback1 = null,LoadAssetBundle_Callback callback2 = null )
	{
		//加载资源期间显示等待
		UIManager.ShowWaiting(1.0f);
		
		List<string> res = new List<string>();
		for( int i = 0; i < resName.Count; i ++ )
		{
			// Names that already contain "Prefabs/" or "LightMap/" anywhere pass through as full
			// paths; every other name is treated as relative to "Prefabs/UI/". Example:
			// "Main/Panel" becomes "Prefabs/UI/Main/Panel", while "Prefabs/Effects/Hit" stays as
			// it is. ReleaseAssetFromDict applies the same rule, so the same list releases the
			// same keys.
			if(resName[ i ].Contains("Prefabs/") || resName[i].Contains("LightMap/"))
			{
				res.Add(resName[ i ]);
			}
			else
			{
				res.Add("Prefabs/UI/" + resName[ i ]);
			}
		}
		
		yield return UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(res, null));
		
		//创建一张UI的RenderTexture，用作模糊背景
		yield return new WaitForFixedUpdate();
		
		// The capture only happens when an active object named "Main Camera" exists; otherwise the
		// coroutine goes straight to hiding the waiting indicator and running the callbacks, and
		// m_SceneTex keeps whatever it last held.
		GameObject mainCamera = GameObject.Find("Main Camera");
		Camera uiCamera = UIManager.GetUICamera();
		if( mainCamera != null && mainCamera.gameObject.activeInHierarchy ) {
			// A BlurEffect is added only when the camera has none, but the Destroy after the
			// render removes whichever BlurEffect is present, including one that was there before
			// this call.
			if ( mainCamera.GetComponent<BlurEffect>() == null ) {
				BlurEffect be = mainCamera.AddComponent<BlurEffect>();
				be.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
			}
			
			Camera cam = mainCamera.GetComponent<Camera>();
			
			// Render() draws one frame into m_SceneTex while the blur component is attached;
			// clearing targetTexture afterwards returns the camera to normal screen output.
			cam.targetTexture = m_SceneTex;
			cam.Render();
			cam.targetTexture = null;
			
			UnityEngine.Object.Destroy( mainCamera.GetComponent<BlurEffect>() );
			
			// When an object named "Battle_Local_326" exists, its "GroundPoints/CameraMain" camera
			// is rendered once with its depth raised by one and then lowered again, so its depth
			// is unchanged after this block.
			if(GameObject.Find("Battle_Local_326"))
			{
				Transform root = GameObject.Find("Battle_Local_326").transform;
				if( root != null && root.Find( "GroundPoints/CameraMain" ) != null ) {
					Camera battleCamera = root.Find( "GroundPoints/CameraMain" ).GetComponent<Camera>();
					if( battleCamera ) {
						battleCamera.depth ++;
						battleCamera.Render();
						battleCamera.depth --;
					}
				}
			}
		}
		
		// Reached even when no main camera was found, so the waiting indicator shown at the start
		// is hidden on every run that reaches the end of this coroutine.
		UIManager.HideWaiting();
		//加载静态资源且等待UI加载完毕，回调渲染UI
		if(callback1 != null)
		{
			callback1();
		}
		
		yield return null;
		//等待UI加载完毕，回调
		if(callback2 != null)
		{
			callback2();
		}
	}
	
	//从Dict中取得资源，使用完之后记得销毁
	public static GameObject GetAssetFromDict(string name)
	{
		// Only prefixes "Prefabs/UI/", with no pass-through rule, so the name must be relative to
		// that folder and its bundle must already be loaded, for example by LoadUIRes.
		return ResourceMgr.GetRes<GameObject>("Prefabs/UI/" + name, true);
	}
	
	//从Dict中取得资源，使用完之后记得销毁
	public static T GetAssetFromDict<T>(string name) where T:UnityEngine.Object
	{
		// Generic form of the lookup above, with the same prefixing and preconditions, for assets
		// that are not GameObjects.
		return ResourceMgr.GetRes<T>("Prefabs/UI/" + name, true);
	}
	
	//释放资源并删除铁定不会再使用的引用
	public static void ReleaseAssetFromDict(List<string> resName)
	{
		List<string> res = new List<string>();
		
		for( int i = 0; i < resName.Count; i ++ )
		{
			if(resName[ i ].Contains("Prefabs/") || resName[i].Contains("LightMap/"))
			{
				res.Add(resName[ i ]);
			}
			else
			{
				res.Add("Prefabs/UI/" + resName[ i ]);
			}
		}
		
		ResourceMgr.ReleaseRes(res);
	}
	
	/***********************
		 * 计算当前UI的绝对坐标
		 * *********************/
	public static Vector3 GetScreenPos(GameObject obj)
	{
		// Adds up localPosition from obj upward through its parents and stops at the first object
		// named "UI Root", "Camera" or "UI Curtain", whose own offset is left out; parent scale
		// and rotation are not applied. Example: a label at (10,5,0) inside a panel at (100,-20,0)
		// under "UI Root" yields (110,-15,0). The object must sit under one of those names, or the
		// walk reaches a null parent.
		Vector3 screenPos = new Vector3(0, 0, 0);
		GameObject tempObj = obj;
		while (tempObj.name != "UI Root" && tempObj.name != "Camera" && tempObj.name != "UI Curtain")
		{
			screenPos += tempObj.transform.localPosition;
			tempObj = tempObj.transform.parent.gameObject;
		}
		return screenPos;
	}
	

	/*************************
		 * 搜索图片
		 * ***********************/
	public static string SearchFile(string path, string filname)
	{
		// Depth-first search: the pattern is matched in this directory first, and only when
		// nothing matches are subdirectories searched one by one in GetDirectories order. The
		// first match's full path is returned, or string.Empty when the whole tree has none.
		// filname is a GetFiles search pattern, so wildcards such as "*.png" are accepted.
		DirectoryInfo di = new DirectoryInfo(path);
		FileInfo[] matches = di.GetFiles(filname);
		//判断文件是否已经存在
		if (matches.Length == 0)
		{
			DirectoryInfo[] subDirs = di.GetDirectories();
			for (int i = 0; i < subDirs.Length; i++)
			{
				string path2 = SearchFile(subDirs[i].FullName, filname);
				if (!path2.Equals(string.Empty))
				{
					return path2;
				}
			}
			return string.Empty;
		}
		else
		{
			return matches[0].FullName;
		}
	}
	
	//设置自节点全部设置为Value
	public static void SetActiveInChild( GameObject go, bool isActive )
	{
		// Only direct children are switched; grandchildren keep their own active flags and go
		// itself is left as it is.
		for( int i = 0; i < go.transform.childCount; i ++ )
		{
			GameObject child = go.transform.GetChild( i ).gameObject;
			if( go != child )
			{
				child.SetActive( isActive );
			}
		}
	}
	/******
		 * 获取粗略屏幕分辨率
		 * ***/
	public static Vector2 GetScreenSize()
	{
		// Returns the UI's virtual size in fit units: width 640/Screen.height*Screen.width and
		// height 640, both divided by the fit ratio. At 1136x640 the ratio is 1 and the result is
		// (1136,640); at 1024x768 the ratio is about 0.751, giving roughly (1136,852).
		Vector2 ratio = UICommon.CaluAutoFitScale();
		
		return new Vector2( 640f / (float)Screen.height * Screen.width / ratio.x, 640f / ratio.y );
	}
	
	/****
		 * 根据世界坐标计算屏幕坐标
		 * ***/
	public static Vector3 GetScreenPos( Vector3 worldPos, bool isChangeRate = true )
	{ 
		// The UI camera's screen point is shifted so the screen centre is the origin, converted to
		// a 640-pixel-high virtual space, then divided by the fit ratio. At 1024x768 the top-right
		// corner (1024,768) becomes (512,384), then about (426.7,320), then about (568,426), which
		// is half of what GetScreenSize returns.
		Vector2 ratio = UICommon.CaluAutoFitScale(isChangeRate);
		
		Vector3 screenPos = UIManager.GetUICamera().WorldToScreenPoint( worldPos );

		screenPos = new Vector3( screenPos.x - Screen.width / 2, screenPos.y - Screen.height / 2, 0);

		screenPos = new Vector3(screenPos.x * 640f / (float)Screen.height, screenPos.y * 640f / (float)Screen.height , 0);

		screenPos = new Vector3( screenPos.x / ratio.x, screenPos.y / ratio.y, 0 );

		return screenPos;
	}


	//递归设置child的layer
	public static void SetLayerWithChild( GameObject go, int layer )
	{
		// A breadth-first walk with a queue reaches go and every descendant at any depth, and the
		// hierarchy's depth doesn't grow the call stack.
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue( go.transform );
		
		while( queue.Count > 0 )
		{
			Transform tra = queue.Dequeue();
			tra.gameObject.layer = layer;

			for( int i = 0; i < tra.childCount; i ++ )
			{
				queue.Enqueue( tra.GetChild( i ) );
			}
		}
	}
	
	//递归设置child的深度
	public static void SetDepthWithChild(GameObject go, int depth)
	{
		// Same breadth-first walk; only objects carrying a UIWidget are changed, and every such
		// widget in the subtree ends up with the same depth value.
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(go.transform);
		
		while (queue.Count > 0)
		{
			Transform tra = queue.Dequeue();
			if (tra.gameObject.GetComponent<UIWidget>() != null)
			{
				tra.gameObject.GetComponent<UIWidget>().depth = depth;
			}
			
			for (int i = 0; i < tra.childCount; i++)
			{
				queue.Enqueue(tra.GetChild(i));
			}
		}
	}
	
	/// <summary>
	/// Shifts each UIWidget's depth by depht instead of overwriting it, so relative order inside
	/// the subtree is kept; calling it twice shifts twice.
	/// </summary>
	public static void AddDephtWithChild(GameObject go, int depht)
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(go.transform);
		
		while (queue.Count > 0)
		{
			Transform tra = queue.Dequeue();
			if (tra.gameObject.GetComponent<UIWidget>() != null)
			{
				tra.gameObject.GetComponent<UIWidget>().depth += depht;
			}
			
			for (int i = 0; i < tra.childCount; i++)
			{
				queue.Enqueue(tra.GetChild(i));
			}
		}
	}
	
	//递归给child删除组件
	public static void RemoveComponentWithChild<T>( GameObject go )  where T : Component
	{
		// Object.Destroy is deferred by Unity until the end of the current frame, so the
		// components are still present for the rest of this frame.
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue( go.transform );
		
		while( queue.Count > 0 )
		{
			Transform tra = queue.Dequeue();
			UnityEngine.Object.Destroy( tra.gameObject.GetComponent<T>() );
			
			for( int i = 0; i < tra.childCount; i ++ )
			{
				queue.Enqueue( tra.GetChild( i ) );
			}
		}
	}
	
	//递归设置渲染
	public static void SetRenderWithChild( GameObject go, bool isRender )
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue( go.transform );
		
		while( queue.Count > 0 )
		{
			Transform tra = queue.Dequeue();
			// Only the Renderer reached through the legacy renderer property is toggled; the
			// GameObjects stay active, so their scripts and colliders keep running.
			if( tra.gameObject.renderer != null )
			{
				tra.gameObject.renderer.enabled = isRender;
			}
			
			for( int i = 0; i < tra.childCount; i ++ )
			{
				queue.Enqueue( tra.GetChild( i ) );
			}
		}
	}
	
	//根据屏幕分辨率设置锚点的偏移
	public static void SetAnchorPosByScreen( List<UIAnchor> anchorList, GameObject parent, GameObject uiRoot = null, bool isChangeRate = true )
	{
		// Falls back to the object named "UI Root" when no root is given; every anchor's container
		// is then set to that object.
		if( uiRoot == null )
		{
			uiRoot = GameObject.Find( "UI Root" );
		}
		// Scales parent by the fit ratio as a side effect and keeps the ratio for scaling the
		// offsets below.
		Vector2 ratio = UICommon.ScreenAutoFit( parent,isChangeRate );
		
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;

		float autoFitScreen = screenWidth / screenHeight;
		// When fitting is on and the aspect is under 1.5, the layout height is taken as width*2/3,
		// and half the difference, mapped into 640-high units, becomes a vertical shift. Example:
		// at 1024x768 the height is about 682.7, so the shift is (768-682.7)/2/768*640 ≈ 35.6. At
		// 1.5 or wider, or with isChangeRate false, the shift is 0.
		if( isChangeRate && autoFitScreen < 1.5 )
		{
			screenHeight = screenWidth / 3.0f * 2.0f;
		}
		
		
		for( int i = 0; i < anchorList.Count; i ++ )
		{
			// Horizontal pixel offsets are multiplied by the fit ratio for every side; all changes
			// build on the current values, so running this twice on the same anchors applies them
			// twice.
			anchorList[ i ].container = uiRoot;
			anchorList[ i ].pixelOffset.x = anchorList[ i ].pixelOffset.x * ratio.x;
			if(anchorList[ i ].side == UIAnchor.Side.Right || 
			   anchorList[ i ].side == UIAnchor.Side.Left )
			{
				// Left and right anchors keep their unscaled pixelOffset.y; instead their
				// localPosition.y is pulled toward the centre by the shift (down when above zero,
				// up otherwise), and z is reset to 0.
				if(anchorList[ i ].transform.localPosition.y > 0)
				{
					anchorList[ i ].transform.localPosition = new Vector3( anchorList[ i ].transform.localPosition.x,
			                                       anchorList[ i ].transform.localPosition.y - ( Screen.height - screenHeight ) / 2 / Screen.height * 640, 0);
				}
				else
				{
					anchorList[ i ].transform.localPosition = new Vector3( anchorList[ i ].transform.localPosition.x,
			                                       anchorList[ i ].transform.localPosition.y + ( Screen.height - screenHeight ) / 2 / Screen.height * 640, 0);
				}
				
			}
			else
			{
				// Other sides scale pixelOffset.y by the ratio and then push it further from zero
				// by the shift in its own direction; an offset of exactly 0 counts as positive and
				// moves up.
				if ( anchorList[ i ].pixelOffset.y < 0 )
				{
					anchorList[ i ].pixelOffset.y = anchorList[ i ].pixelOffset.y * ratio.y - ( Screen.height - screenHeight ) / 2 / Screen.height * 640;
				}
				else
				{
					anchorList[ i ].pixelOffset.y = anchorList[ i ].pixelOffset.y * ratio.y + ( Screen.height - screenHeight ) / 2 / Screen.height * 640;
				}
			}
			// Each anchor is enabled at the end, whatever its state was before this call.
			anchorList[ i ].enabled = true;
		}
	}
	
	//根据屏幕分辨率设置缩放
	public static Vector2 ScreenAutoFit( GameObject obj, bool isChangeRate = true ) 
	{
		
		Vector2 ratio = UICommon.CaluAutoFitScale(isChangeRate);
		
		// The z scale copies the y ratio; the two components are equal in every result
		// CaluAutoFitScale returns.
		obj.transform.localScale = new Vector3( ratio.x, ratio.y, ratio.y );
		
		return ratio;
	}
	
	//计算当前屏幕的自适应比率
	public static Vector2 CaluAutoFitScale( bool isChangeRate = true )
	{
		// Compares the layout against a 1136x640 reference and returns the same value on both
		// axes. When Screen.width/Screen.height is at least 1136/640 the height limits and the
		// result is 1; a narrower screen gives (Screen.width/1136)/(Screen.height/640). Examples:
		// 2400x1080 gives 1, and 1024x768 gives 0.9014/1.2 ≈ 0.751.
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		float autoFitScreen = screenWidth / screenHeight;
		
		if( isChangeRate && autoFitScreen < 1.5 )
		{
			screenHeight = screenWidth / 3.0f * 2.0f;
		}
		
		if( screenHeight / 640 > screenWidth / 1136 )
		{
			float ratio = screenWidth / 1136 / ( Screen.height / 640f );
			return new Vector2( ratio, ratio );
		}
		else
		{
			float ratio = screenHeight / 640 / ( Screen.height / 640f );
			return new Vector2( ratio, ratio );
		}
	}
	
	//分级创建文件夹
	public static void CheckCreateFolder(string fistpath, string path)
	{
		// Grows the prefix one segment at a time and checks or creates fistpath plus the prefix
		// before each segment is appended. Example: fistpath "root/" and path "a/b/c.png" check
		// "root/", then "root/a/", then "root/a/b/", so the final segment is never created as a
		// folder.
		string[] patharr = path.Split(new char[] { '/' });
		
		string curPath = string.Empty;
		for (int i = 0; i < patharr.Length; i++)
		{
			if (!Directory.Exists(fistpath + curPath))
			{
				Directory.CreateDirectory(fistpath + curPath);
			}
			
			curPath += patharr[i];
			curPath += "/";
		}
	}
	
	//通过屏幕适配换算出屏幕坐标
	public static void TransformUI3DModelPos(GameObject obj, Vector3 worldPos, int Z)
	{
		// Places obj where worldPos, seen by the UI camera (the "Camera" child of the UI root),
		// appears through the "CameraMain" sibling under obj's parent. Z is divided by the
		// horizontal fit ratio and added to the UI camera's screen depth; for example, ratio 0.75
		// and Z 10 add about 13.3 units.
		float ratio = CaluAutoFitScale().x;
		
		Vector3 tempVec = UIManager.GetUIRoot().transform.Find( "Camera" ).GetComponent<Camera>().WorldToScreenPoint(new Vector3(worldPos.x, worldPos.y, worldPos.z));
		
		Vector3 vec = obj.transform.parent.Find( "CameraMain" ).GetComponent<Camera>().ScreenToViewportPoint(tempVec);
		
		obj.transform.position = obj.transform.parent.Find( "CameraMain" ).GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + Z / ratio));
	}

	public static Vector3 WorldPos2ScreenPos( Vector3 worldPos, Camera cam )
	{
		return cam.WorldToScreenPoint( worldPos );
	}

	/// <summary>
	/// Keeps the screen point's x and y but pushes it z units further along the view from its
	/// incoming depth; with sPos.z at 0 the result lies z units in front of the camera.
	/// </summary>
	public static Vector3 ScreenPos2world( Vector3 sPos, Camera cam, float z )
	{
		Vector3 point2viewport = cam.ScreenToViewportPoint( sPos );
		Vector3 point2World = cam.ViewportToWorldPoint( new Vector3( point2viewport.x, point2viewport.y, point2viewport.z + z ) );
		return point2World;
	}
	
	//异步创建英雄模型
	public static IEnumerator Create3DModelAsyn(List<UI3DData> dataList, MonoBehaviour behaviour = null, LoadAssetBundle_Callback<GameObject> callBack = null)
	{
		// The waiting indicator stays up for the whole load and build; behaviour hosts the load
		// coroutine and becomes the parent of the created rig.
		UIManager.ShowWaiting(1.0f);
		if(behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<int> resId = new List<int>();
		List<string> resName = new List<string>();
		
		// The camera rig prefab is loaded first. Entries with ModelID 0 are loaded by ModelPath;
		// other entries are loaded by ID only when IsCharacter is set, and entries that are
		// neither still pass through the build loop but produce no object. Any WeaponID above -1
		// adds that resource's first Model3D path.
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		for (int i = 0; i < dataList.Count; i ++ )
		{
			if(dataList[i].ModelID == 0)
			{
				resName.Add(dataList[i].ModelPath);
			}
			else if (dataList[i].IsCharacter)
			{
				resId.Add(dataList[i].ModelID);
			}
			
			if(dataList[i].WeaponID > -1)
			{
				tbl_ResInfo weaponRes = GameData.FindResInfo(dataList[i].WeaponID);
				resName.Add(weaponRes.Model3D[0]);
			}
		}
		
		// Character IDs become prefab paths in one batch after the loop, so all bundles are
		// requested in a single LoadResBundle call.
		resName.AddRange(ModelHelper.GetPrefabPathList(resId));
		
		yield return behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, null));
		
		// Instance of the rig that supplies the "CameraMain" camera used for placement; it is
		// renamed "UI3D" and parented under the host behaviour, so its lifetime follows that
		// object.
		GameObject ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera/UI3DCamera", null, false, false, isAssetMgr:false);
		ui3dParent.name = "UI3D";
		ui3dParent.transform.parent = behaviour.transform;
		
		// Read once per build, so all models in this call share the same depth adjustment.
		float HeroRatio = CaluAutoFitScale().x;

		for (int i = 0; i < dataList.Count; i ++ )
		{
			GameObject obj = null;
			if(dataList[i].ModelID == 0)
			{
				// The loaded asset is instantiated directly and ReleaseRes is called right after;
				// the yield spreads the build across frames, one frame per created model.
				obj = UnityEngine.Object.Instantiate(ResourceMgr.GetRes<GameObject>(dataList[i].ModelPath, true)) as GameObject;
				ResourceMgr.ReleaseRes(dataList[i].ModelPath, false);
				yield return null;
				
				obj.transform.parent = ui3dParent.transform;
				// Path-based models are mirrored on x: with Scale 2 the local scale is (-2,2,2);
				// without a positive Scale the prefab's own x scale is negated.
				if(dataList[i].Scale > 0)
				{
					obj.transform.localScale = new Vector3(-dataList[i].Scale, dataList[i].Scale, dataList[i].Scale);
				}
				else
				{
					obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
				}
				obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				
				// Pos is a world point in the UI camera's space. It is projected to screen pixels,
				// read back as viewport coordinates of the rig camera, and placed at the UI
				// camera's depth plus Z divided by the fit ratio, so the model lands on the spot
				// where that UI point is drawn.
				Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
				
				Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
				obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));
				
				if(dataList[i].WeaponID > -1)
				{
					ModelHelper.ChangeWeaponNPC(obj, dataList[i].WeaponID);
				}
				
				// Effects are attached only when both arrays are present; Bind needs at least as
				// many entries as GuildBoss_Effect, and "Root" means the model itself rather than
				// a named child.
				if(dataList[i].Bind != null && dataList[i].GuildBoss_Effect != null)
				{
					for (int j = 0; j < dataList[i].GuildBoss_Effect.Length; j ++)
					{
						Transform parent = obj.transform;
						if(dataList[i].Bind[j] != "Root")
						{
							parent = GlobalTools.FindChild(obj.transform, dataList[i].Bind[j]);
						}
						//创建特效
						ResourceMgr.CreateGameObject("Prefabs/Effects/Boss/" + dataList[i].GuildBoss_Effect[j], parent,true);
					}
					
				}
				
				// Only this model's hierarchy moves to layer 9, the value of
				// UILayerName.Cutscenes; the rig itself keeps its own layers in this coroutine.
				SetLayerWithChild(obj, 9);
				
			}
			else if (dataList[i].IsCharacter)
			{
				obj = ModelHelper.CreateModel(dataList[i].ModelID);
				yield return null;
				
				//武器
				NTM_LineUp hero = HeroWrapper.GetHeroLineupInfo(dataList[i].ModelID, false);
				// The weapon star comes from the lineup entry when one exists and its first badge
				// value is non-zero; otherwise -1 is passed.
				if (hero != null && hero.Badge[0][0] != 0)
				{
					ModelHelper.ChangeWeapon(obj.transform, dataList[i].ModelID, hero.WeaponStar, true);
				}
				else
				{
					ModelHelper.ChangeWeapon(obj.transform, dataList[i].ModelID, -1, true);
				}
				
				SetLayerWithChild(obj, 9);
				
				obj.transform.parent = ui3dParent.transform;
				if(dataList[i].Scale > 0)
				{
					obj.transform.localScale = new Vector3(dataList[i].Scale, dataList[i].Scale, dataList[i].Scale);
				}
				obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				
				Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
				
				Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
				obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));
			}
			
			// Entries that are neither path-based nor characters leave obj null and skip naming
			// and animation.
			if (obj != null)
			{
				//重命名obj
				if(dataList[i].name != string.Empty)
				{
					obj.name = dataList[i].name;
				}
				else
				{
					obj.name = i.ToString();
				}
				
				// In the default play mode each Play call stops the clip started before it, and
				// the last wrapMode assignment wins, so only the final action name is left playing
				// once. ActionName must not be null here.
				for (int j = 0; j < dataList[i].ActionName.Count; j ++)
				{
					obj.animation.Play(dataList[i].ActionName[j]);
					obj.animation.wrapMode = WrapMode.Once;
				}
				//如果需要循环播放，则循环最后一个动作
				if (dataList[i].IsLoop)
				{
					// With IsLoop the whole ActionName list goes to an endlessly repeating action
					// on the model.
					iAction.AddAction(obj, new ActionForever(new ActionPlayModelAnim(obj, dataList[i].ActionName)));
				}
			}
		}
		UIManager.HideWaiting();
		//加载资源完成之后回调消息
		if(callBack != null)
		{
			// The callback gets the rig, not an individual model; models are reachable as its
			// children by the names set above.
			callBack(ui3dParent);
		}
	}
	
	//异步创建英雄模型
	public static void CreateUI3DModel(List<UI3DData> dataList, MonoBehaviour behaviour = null, LoadAssetBundle_Callback<GameObject> callBack = null)
	{
		// Same resource collection as Create3DModelAsyn, but without the waiting indicator or
		// per-model frame waits; all models are built inside the load callback, and this method
		// returns as soon as the load coroutine is started.
		if(behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<int> resId = new List<int>();
		List<string> resName = new List<string>();
		
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		
		for (int i = 0; i < dataList.Count; i ++ )
		{
			if(dataList[i].ModelID == 0)
			{
				resName.Add(dataList[i].ModelPath);
			}
			else if (dataList[i].IsCharacter)
			{
				resId.Add(dataList[i].ModelID);
			}
			
			if(dataList[i].WeaponID > -1)
			{
				tbl_ResInfo weaponRes = GameData.FindResInfo(dataList[i].WeaponID);
				resName.Add(weaponRes.Model3D[0]);
			}
		}
		resName.AddRange(ModelHelper.GetPrefabPathList(resId));
		
		behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate() {
			
			GameObject ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera/UI3DCamera", null, false, false, isAssetMgr : false);
			ui3dParent.name = "UI3D";
			ui3dParent.transform.parent = behaviour.transform;
			
			float HeroRatio = CaluAutoFitScale().x;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				GameObject obj = null;
				if(dataList[i].ModelID == 0)
				{
					// Path models come from ResourceMgr.CreateGameObject rather than a direct
					// Instantiate, and are mirrored on x the same way as in the coroutine version.
					obj = ResourceMgr.CreateGameObject(dataList[i].ModelPath, null, false, false, isAssetMgr : false);
					obj.transform.parent = ui3dParent.transform;
					
					if (dataList[i].Scale > 0)
					{
						obj.transform.localScale = new Vector3( - dataList[i].Scale, dataList[i].Scale, dataList[i].Scale);
					}
					else
					{
						obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
					}
					
					obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
					
					Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
					
					Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
					obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));
					
					if(dataList[i].WeaponID > -1)
					{
						ModelHelper.ChangeWeaponNPC(obj, dataList[i].WeaponID);
					}
				}
				else if (dataList[i].IsCharacter)
				{
					obj = ModelHelper.CreateModel(dataList[i].ModelID);
					// The weapon star is taken straight from the entry's WeaponStar instead of the
					// lineup data.
					ModelHelper.ChangeWeapon(obj.transform, dataList[i].ModelID, dataList[i].WeaponStar, true);
					
					obj.transform.parent = ui3dParent.transform;
					if(dataList[i].Scale > 0)
					{
						obj.transform.localScale = new Vector3(dataList[i].Scale, dataList[i].Scale, dataList[i].Scale);
					}
					obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
					
					Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
					
					Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
					obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));
				}
				
				if (obj != null)
				{
					// With IsChangeName false the object keeps whatever name its creator gave it.
					if (dataList[i].IsChangeName)
					{
						if(dataList[i].name != string.Empty)
						{
							obj.name = dataList[i].name;
						}
						else
						{
							obj.name = i.ToString();
						}
					}
					 
					
					for (int j = 0; j < dataList[i].ActionName.Count; j++)
					{
						obj.animation.Play(dataList[i].ActionName[j]);
						obj.animation.wrapMode = WrapMode.Once;
					}
					
					if (dataList[i].IsLoop)
					{
						iAction.AddAction(obj, new ActionForever(new ActionPlayModelAnim(obj, dataList[i].ActionName)));
					}
				}
			}
			// Here the whole rig, camera included, goes to layer 9 once after all models are
			// built, rather than each model separately.
			SetLayerWithChild(ui3dParent, 9);
			
			//资源加载完成之后回调消息
			if (callBack != null)
			{
				callBack(ui3dParent);
			}
		}));
	}
	
	//异步创建英雄模型
	public static void CreateUI3DModel2(List<UI3DData> dataList, MonoBehaviour behaviour = null, LoadAssetBundle_Callback<GameObject> callBack = null, bool ChangePos = false)
	{
		// The load list holds only the rig, path models and character prefabs. ChangePos can move
		// the rig camera, and every created model gets the same placement, rotation, scale, naming
		// and animation steps, with no mirroring.
		if(behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<int> resId = new List<int>();
		List<string> resName = new List<string>();
		
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		
		for (int i = 0; i < dataList.Count; i ++ )
		{
			if(dataList[i].ModelID == 0)
			{
				resName.Add(dataList[i].ModelPath);
			}
			else if (dataList[i].IsCharacter)
			{
				resId.Add(dataList[i].ModelID);
			}
		}
		resName.AddRange(ModelHelper.GetPrefabPathList(resId));

		behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate() {

			GameObject ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera/UI3DCamera", null, false, false, isAssetMgr : false);
			ui3dParent.name = "UI3D";
			ui3dParent.transform.parent = behaviour.transform;

			//设置camera位置
			if (ChangePos)
			{
				// With ChangePos the rig camera sits on the rig's local z axis at a fixed distance
				// with no rotation; this happens before placement, so the positions below are
				// computed against the moved camera.
				GameObject ui3dCam = ui3dParent.transform.FindChild("CameraMain").gameObject;
				ui3dCam.transform.localPosition = new Vector3(0f, 0f, -17.23543f);
				ui3dCam.transform.localRotation = Quaternion.Euler(Vector3.zero);
			}
			
			float HeroRatio = CaluAutoFitScale().x;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				GameObject obj = null;
				if (dataList[i].ModelID == 0)
				{
					obj = ResourceMgr.CreateGameObject(dataList[i].ModelPath, null, false, false, isAssetMgr : false);
				}
				else if (dataList[i].IsCharacter)
				{
					obj = ModelHelper.CreateModel(dataList[i].ModelID);
					// Any WeaponID above -2, including the -1 default, changes the character's
					// weapon using WeaponStar; only -2 or lower skips it.
					if (dataList[i].WeaponID > -2)
					{
						ModelHelper.ChangeWeapon(obj.transform, dataList[i].ModelID, dataList[i].WeaponStar, true);
					}
				}
				// Entries that are neither path-based nor characters are skipped entirely.
				if (obj == null)
				{
					continue;
				}

				obj.transform.parent = ui3dParent.transform;

				// The world position is set before rotation and scale; changing localRotation and
				// localScale afterwards does not move the pivot, so the placement holds.
				Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
				
				Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
				obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));

				obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				if (dataList[i].Scale > 0)
				{
					obj.transform.localScale = new Vector3(dataList[i].Scale, dataList[i].Scale, dataList[i].Scale);
				}
				else
				{
					// Without a positive Scale the object keeps the scale it was created with.
					obj.transform.localScale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
				}
				if (dataList[i].name != string.Empty)
				{
					obj.name = dataList[i].name;
				}
				else
				{
					obj.name = i.ToString();
				}

				for (int j = 0; j < dataList[i].ActionName.Count; j++)
				{
					obj.animation.Play(dataList[i].ActionName[j]);
					obj.animation.wrapMode = WrapMode.Once;
				}
				
				if (dataList[i].IsLoop)
				{
					iAction.AddAction(obj, new ActionForever(new ActionPlayModelAnim(obj, dataList[i].ActionName)));
				}
			}
			SetLayerWithChild(ui3dParent, 9);
			
			//资源加载完成之后回调消息
			if (callBack != null)
			{
				callBack(ui3dParent);
			}
		}));

	}
	
	//异步创建UI3D特效
	public static void CreateUI3DEffect(List<UI3DData> dataList, MonoBehaviour behaviour = null, GameObject ui3dParent = null, LoadAssetBundle_Callback<GameObject> callBack = null)
	{
		// Every entry is loaded and created by ModelPath, whatever its ModelID says; resId is
		// never filled here.
		if(behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<int> resId = new List<int>();
		List<string> resName = new List<string>();
		
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		
		for (int i = 0; i < dataList.Count; i ++ )
		{
			resName.Add(dataList[i].ModelPath);
		}
		resName.AddRange(ModelHelper.GetPrefabPathList(resId));

		behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate()
		{
			
			// A caller-supplied rig is reused, so effects can join models built earlier; only
			// without one is a new "UI3D" rig made under behaviour.
			if (ui3dParent == null)
			{
				ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera/UI3DCamera", null, false, false, isAssetMgr : false);
				ui3dParent.name = "UI3D";
				ui3dParent.transform.parent = behaviour.transform;
			}
			
			float HeroRatio = CaluAutoFitScale().x;
			
			GameObject obj = null;
			for (int i = 0; i < dataList.Count; i++)
			{
				obj = ResourceMgr.CreateGameObject(dataList[i].ModelPath, null, false, false, isAssetMgr : false);
				obj.transform.parent = ui3dParent.transform;
				obj.transform.localScale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
				obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				
				Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
				
				Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
				obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));

				if (obj != null)
				{
					//重命名obj
					if(dataList[i].name != string.Empty)
					{
						obj.name = dataList[i].name;
					}
					else
					{
						obj.name = i.ToString();
					}
					
					// IsHide leaves the effect created and placed but inactive, so the caller can
					// switch it on later.
					if (dataList[i].IsHide)
					{
						obj.SetActive(false);
					}
				}
			}
			SetLayerWithChild(ui3dParent, 9);
			//资源加载完成之后回调消息
			if (callBack != null)
			{
				// The callback receives the last effect created, not the rig; with an empty list
				// it receives null.
				callBack(obj);
			}
		}));
	}
	
	//异步创建UI3D经验特效
	public static void CreateUI3DExpEffect(List<UI3DData> dataList, MonoBehaviour behaviour = null, GameObject ui3dParent = null, LoadAssetBundle_Callback<GameObject> callBack = null)
	{
		if(behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<string> resName = new List<string>();
		
		// Uses a different camera rig prefab, and a new rig from it is named "ExpUI3D".
		resName.Add("Prefabs/Cutscenes/UI3DCamera_pingxing/UI3DCamera_pingxing");
		
		for (int i = 0; i < dataList.Count; i ++ )
		{
			resName.Add(dataList[i].ModelPath);
		}
		behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate()
		{
			if (ui3dParent == null)
			{
				ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera_pingxing/UI3DCamera_pingxing", null, false, false, isAssetMgr : false);
				ui3dParent.name = "ExpUI3D";
				ui3dParent.transform.parent = behaviour.transform;
			}
			else
			{
				// When a rig is supplied, the freshly loaded rig prefab is not instantiated, and
				// ReleaseRes is called for it instead.
				ResourceMgr.ReleaseRes( "Prefabs/Cutscenes/UI3DCamera_pingxing/UI3DCamera_pingxing", false );
			}
			
			float ratio = CaluAutoFitScale().x;
			
			GameObject obj = null;
			for (int i = 0; i < dataList.Count; i++)
			{
				obj = ResourceMgr.CreateGameObject(dataList[i].ModelPath, null, false, false, isAssetMgr : false);
				obj.transform.parent = ui3dParent.transform;
				obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				
				Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
				
				Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
				obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / ratio));

				if (obj != null)
				{
					//重命名obj
					if(dataList[i].name != string.Empty)
					{
						obj.name = dataList[i].name;
					}
					else
					{
						obj.name = i.ToString();
					}
				}
				
				// Same hide rule as CreateUI3DEffect; the callback again gets only the last
				// effect.
				if (dataList[i].IsHide)
				{
					obj.SetActive(false);
				}
			}
			SetLayerWithChild(ui3dParent, 9);
			//资源加载完成之后回调消息
			if (callBack != null)
			{
				callBack(obj);
			}
		}));
	}
	
	//不带武器
	public static void CreateUI3DModelWithoutWeapon(List<UI3DData> dataList, MonoBehaviour behaviour = null, LoadAssetBundle_Callback<GameObject> callBack = null)
	{
		// No weapon is loaded or attached, and Scale is never read: path models are mirrored from
		// their prefab scale and characters keep theirs.
		if(behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<int> resId = new List<int>();
		List<string> resName = new List<string>();
		
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		
		for (int i = 0; i < dataList.Count; i ++ )
		{
			if(dataList[i].ModelID == 0)
			{
				resName.Add(dataList[i].ModelPath);
			}
			else if (dataList[i].IsCharacter)
			{
				resId.Add(dataList[i].ModelID);
			}
		}
		
		resName.AddRange(ModelHelper.GetPrefabPathList(resId));
		
		behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate() {
			
			GameObject ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera/UI3DCamera", null, false, false, isAssetMgr : false);
			ui3dParent.name = "UI3D";
			ui3dParent.transform.parent = behaviour.transform;

			
			float HeroRatio = CaluAutoFitScale().x;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				GameObject obj = null;
				if (dataList[i].ModelID == 0)
				{
					obj = ResourceMgr.CreateGameObject(dataList[i].ModelPath, null, false, false, isAssetMgr : false);
					obj.transform.parent = ui3dParent.transform;
					
					Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
					
					Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
					obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));
					
					// Mirroring here comes after positioning, which does not shift the pivot.
					obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
					
					obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				}
				else if (dataList[i].IsCharacter)
				{
					obj = ModelHelper.CreateModel(dataList[i].ModelID);
					
					obj.transform.parent = ui3dParent.transform;
					
					Vector3 tempVec = UIManager.GetUIRoot().transform.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(dataList[i].Pos.x, dataList[i].Pos.y, dataList[i].Pos.z));
					
					Vector3 vec = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ScreenToViewportPoint(tempVec);
					obj.transform.position = ui3dParent.transform.Find("CameraMain").GetComponent<Camera>().ViewportToWorldPoint(new Vector3(vec.x, vec.y, vec.z + dataList[i].Z / HeroRatio));
					
					obj.transform.localRotation = Quaternion.Euler(dataList[i].Rot);
				}
				
				if (obj != null)
				{
					if(dataList[i].name != string.Empty)
					{
						obj.name = dataList[i].name;
					}
					else
					{
						obj.name = i.ToString();
					}
					
					for (int j = 0; j < dataList[i].ActionName.Count; j ++)
					{
						obj.animation.Play(dataList[i].ActionName[j]);
						obj.animation.wrapMode = WrapMode.Once;
					}
					
					if (dataList[i].IsLoop)
					{
						iAction.AddAction(obj, new ActionForever(new ActionPlayModelAnim(obj, dataList[i].ActionName)));
					}
				}
			}
			SetLayerWithChild(ui3dParent, 9);
			//资源加载完成之后回调消息
			if (callBack != null)
			{
				callBack(ui3dParent);
			}
		}));
	}
	
	
	
	/// <summary>
	/// 相机焦点
	/// < cam > </cam> 被设置的相机</summary>
	/// <param name="focus">需要焦点的位置</param>
	/// <returns>返回将要变成的旋转值</returns>
	public static Quaternion SetCameraFocusPoint(Camera cam, Vector3 focus)
	{
		// The angle and axis between world forward and the direction to focus form a rotation
		// whose pitch and yaw are kept while roll is set to 0. Example: a camera at the origin and
		// focus at (10,0,10) give 45 degrees about +y, so euler (0,45,0). The rotation is applied
		// to the camera at once and also returned.
		Vector3 forward = new Vector3(0,0,1);
		Vector3 toFocus = focus - cam.transform.position;
		Vector3 axis = Vector3.Cross(forward, toFocus);
		
		float angle = Vector3.Angle(forward,toFocus);
		
		cam.transform.rotation = Quaternion.Euler(
			new Vector3(Quaternion.AngleAxis(angle, axis).eulerAngles.x, Quaternion.AngleAxis(angle, axis).eulerAngles.y, 0));
		
		return cam.transform.rotation;
		
	}
	
	/// <summary>
	/// Reports, through callbacks rather than by moving anything, how far a widget would need to
	/// shift to stay on screen.
	/// </summary>
	public static void CheckIsFullInScreen( Transform trans, Action<float> xcallback, Action<float> ycallback )
	{
		// Bounds come from every widget under trans in its local space, and the position from
		// GetScreenPos, so both share the units of GetScreenSize.
		Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds( trans, true );
		Vector3 pos = UICommon.GetScreenPos( trans.gameObject );

		Vector2 screenSize = UICommon.GetScreenSize();

		// Horizontal advice is half the width toward the centre: right of centre gives a negative
		// value, left of centre a positive one, and exactly 0 gives no call.
		if( pos.x > 0 )
		{
			if( xcallback != null )
			{
				xcallback( -relativeBounds.size.x / 2 );
			}
		}
		else if( pos.x < 0 )
		{
			if( xcallback != null )
			{
				xcallback( relativeBounds.size.x / 2 );
			}
		}
		
		// Vertical advice keeps a 50-unit margin from the top and bottom. At 1136x640 the limit is
		// 270: a widget at y 250 that is 60 high reaches 280, so ycallback gets -60; the top test
		// wins when both edges overflow.
		if( pos.y + relativeBounds.size.y / 2 > screenSize.y / 2 - 50 )
		{
			if( ycallback != null )
			{
				ycallback( -relativeBounds.size.y );
			}
		}
		else if( pos.y - relativeBounds.size.y / 2 < -screenSize.y / 2 + 50 )
		{
			if( ycallback != null )
			{
				ycallback( relativeBounds.size.y );
			}
		}
	}
	
	//将普通物体材质转化为渲染到贴图上
	static void CreateObjToRenderTex( GameObject texObj, Action_CallbackI clickCallback = null, int callBackParam = 0 )
	{
		// texObj must carry a UISprite: its size sets up the new UITexture, its depth is copied,
		// and the sprite is switched off so only the texture draws.
		UITexture tex;
		if( texObj.GetComponent<UITexture>() == null )
		{
			tex = texObj.AddComponent<UITexture>();
			tex.SetDimensions( texObj.GetComponent<UISprite>().width, texObj.GetComponent<UISprite>().height );
		}
		else
		{
			tex = texObj.GetComponent<UITexture>();
		}
		
		texObj.GetComponent<UISprite>().enabled = false;
		
		//设置深度
		tex.depth = texObj.GetComponent<UISprite>().depth;
		// The object stays inactive until a card build switches the UITexture's object back on
		// after assigning its render texture.
		texObj.SetActive( false );
		
		// A new BoxCollider sized to the texture is added on every call, so repeated calls on the
		// same object pile up colliders; a click invokes clickCallback with callBackParam.
		texObj.AddComponent<BoxCollider>().size = new Vector3( tex.width, tex.height, 1 );
		
		UIEventListener.Get( texObj ).onClick = ( GameObject _obj ) =>
		{
			if( clickCallback != null )
			{
				clickCallback( callBackParam );
			}
		};
	}


	public static string Get3DCardResPath()
	{
		// Path of the full-size card rig; Create3DCard instantiates it under the given parent as
		// "effect_uiherobook_3d".
		return "Prefabs/Cutscenes/HeroBook/effect_uiherobook_3d";
	}

	public static string Get3DSmallCardResPath()
	{
		// Path of the small card rig, whose template card and background children loadHeroRes
		// clones into numbered slots.
		return "Prefabs/Cutscenes/HeroBook/effect_uiherobook_3d_small";
	}

	public static void Create3DCard( PELVATIA_OtherPlayerHeroInfo heroInfo, GameObject parent, GameObject texPanel, int layerName, int cullingMark, bool isDestroy = true, int index = 0, Action_CallbackI clickCallback = null, int callBackParam = 0 )
	{
		// texPanel is prepared first and stays hidden until the load callback assigns its render
		// target.
		CreateObjToRenderTex( texPanel, clickCallback, callBackParam );

		int id = heroInfo.id;
		Action<GameObject> callback = (GameObject obj) =>
		{
			// Resource list: the hero prefab, plus that weapon's first Model3D path for IDs above
			// 20000 whose WeaponLookID is positive.
			List<int> heroList = new List<int>();
			heroList.Add( id );
			List<string> resList = ModelHelper.GetPrefabPathList( heroList );
			
			tbl_HeroInfo heroInfoAttr = HeroWrapper.FindHeroInfo( heroList[ 0 ] );
			
			//如果带有武器显示，则加载武器
			if( id > 20000 && heroInfoAttr.WeaponLookID > 0 )
			{
				tbl_ResInfo weaponRes = GameData.FindResInfo( heroInfoAttr.WeaponLookID );
				resList.Add( weaponRes.Model3D[ 0 ] );
			}
			
			UIManager.GetCoroutineHost().StartCoroutine( ResourceMgr.LoadResBundle( resList, delegate() {
				GameObject model = ModelHelper.CreateModel( heroList[ 0 ] );
				model.name = "hero";
				
				// The 3D-card action plays first and "standZD" twice after it, repeated forever;
				// wrapMode Once stops each clip from looping on its own.
				List<string> actList = new List<string>();
				actList.Add( heroInfoAttr.Action_3DCard );
				actList.Add( "standZD" );
				actList.Add( "standZD" );
				
				iAction.AddAction( model, new ActionForever( new ActionPlayModelAnim( model, actList ) ) );
				model.animation.wrapMode = WrapMode.Once;
				
				//加载武器
				if( id > 20000 )
				{
					ModelHelper.ChangeWeaponNPC( model, heroInfoAttr.WeaponLookID );
				}
				else
				{
					ModelHelper.ChangeWeapon( model.transform, heroList[ 0 ], heroInfo.WeaponStar, true );
				}
				
				// The model, named "hero", sits under the rig's "effect_uiherobook_3d" child,
				// which is the path the reuse branch searches to remove it on the next call.
				model.transform.parent = obj.transform.FindChild( "effect_uiherobook_3d" );
				
				model.transform.localPosition = new Vector3( heroInfoAttr.Position[ 0 ], heroInfoAttr.Position[ 1 ], heroInfoAttr.Position[ 2 ] );
				model.transform.localEulerAngles = new Vector3( heroInfoAttr.Rotation[ 0 ], heroInfoAttr.Rotation[ 1 ], heroInfoAttr.Rotation[ 2 ] );
				model.transform.localScale = new Vector3( heroInfoAttr.Scale, heroInfoAttr.Scale, heroInfoAttr.Scale );
				
				//关闭头顶的视野
				if( model.transform.FindChild( "shadow" ) != null )
				{
					model.transform.FindChild( "shadow" ).gameObject.SetActive( false );
				}
								
				SetLayerWithChild( obj, layerName );
				
				// Screen width in a 640-high virtual space: 1136 at 1136x640, and 854 at 1024x768
				// (the ceiling of 853.3).
				int screenwidth = (int)Mathf.Ceil(640f * ((float)Screen.width / (float)Screen.height));
				int screenheight = 640;
				
				Camera mainCamera = obj.transform.FindChild( "CameraMain" ).GetComponent<Camera>();
				
				// A screen-sized temporary target is set so the WorldToScreenPoint calls below
				// return pixels of a Screen.width by Screen.height image.
				mainCamera.targetTexture = new RenderTexture(Screen.width, Screen.height, 0);
				
				UITexture targetTex = texPanel.GetComponent<UITexture>();
				
				//贴图更改
				Vector3 point1 = mainCamera.WorldToScreenPoint( obj.transform.FindChild( "effect_uiherobook_3d/effect_uiherobook_3d" ).position - new Vector3( 2.5f, 4f, 0 ) );
				// Together with the corner above, this spans the card as ±(2.5,4) world units
				// around the card object, in screen pixels.
				Vector3 point2 = mainCamera.WorldToScreenPoint( obj.transform.FindChild( "effect_uiherobook_3d/effect_uiherobook_3d" ).position + new Vector3( 2.5f, 4f, 0 ) );
				
				// Both axes are scaled by screenwidth/Screen.width, about 640/Screen.height, into
				// the 640-high space, and the divisions below turn them into viewport fractions.
				// Example at 1136x640: corners (400,120) and (736,520) give x1 0.352, x2 0.648, y1
				// 0.1875, y2 0.8125.
				Vector3 _point1 = new Vector3((float)( screenwidth ) / (float)Screen.width * ( point1.x ), (float)(screenwidth) / (float)Screen.width * point1.y, point1.z);
				Vector3 _point2 = new Vector3((float)( screenwidth ) / (float)Screen.width * ( point2.x ), (float)(screenwidth) / (float)Screen.width * point2.y, point2.z);
				
				float x1 = _point1.x / screenwidth;
				float y1 = _point1.y / screenheight;
				
				float x2 = _point2.x / screenwidth;
				float y2 = _point2.y / screenheight;
				
				// The texture is sized so the card's span covers exactly the sprite's pixel size:
				// a 300-wide sprite over a span of 0.296 needs ceil(300/0.296) = 1014 pixels.
				int newWidth = (int)Mathf.Ceil( texPanel.GetComponent<UISprite>().width / ( x2 - x1 ) );
				int newHeight = (int)Mathf.Ceil( texPanel.GetComponent<UISprite>().height / ( y2 - y1 ) );
				
				// A new texture is made only when the cached one is missing or its "WxH" name
				// differs, so cards of equal size share one texture.
				if( m_3DCardTex == null || m_3DCardTex.name != newWidth.ToString() + "x" + newHeight.ToString() )
				{
					m_3DCardTex = new RenderTexture( newWidth, newHeight, 32, RenderTextureFormat.RGB565 );
					m_3DCardTex.name = newWidth.ToString() + "x" + newHeight.ToString();
				}
				
				targetTex.mainTexture = m_3DCardTex;
				// The UV rectangle crops just the card region out of the whole texture; the
				// camera's target switches from the temporary texture to the shared one last.
				targetTex.uvRect = new Rect( x1, y1, x2 - x1, y2 - y1 );
				targetTex.SetDimensions( texPanel.GetComponent<UISprite>().width, texPanel.GetComponent<UISprite>().height );
				
				targetTex.gameObject.SetActive( true );
				
				mainCamera.cullingMask = cullingMark;
				
				mainCamera.targetTexture = (RenderTexture)targetTex.mainTexture;
			} ) );
		};

		// An existing rig under parent is reused. Its old "hero" is renamed before the deferred
		// Destroy, so a lookup later in the same frame no longer finds it, and the new model is
		// built once resources load.
		Transform objTransf = parent.transform.Find( "effect_uiherobook_3d" );
		if( objTransf != null )
		{
			Transform modelTransf = objTransf.Find( "effect_uiherobook_3d/hero" );
			if( modelTransf != null )
			{
				modelTransf.name = "hero_del";
				UnityEngine.Object.Destroy( modelTransf.gameObject );
			}
		
			callback( objTransf.gameObject );
		}
		else
		{
			// Otherwise a new rig is created, given the name the next call searches for, and
			// parented under parent.
			GameObject obj = ResourceMgr.CreateGameObject( Get3DCardResPath(), null, false, false );
			obj.name = "effect_uiherobook_3d";
			obj.transform.parent = parent.transform;
			
			callback( obj );
		}
	}

	public static void Create3DCardActivity( PELVATIA_OtherPlayerHeroInfo heroInfo, GameObject parent, GameObject texPanel, int layerName, int cullingMark, string bgPath, bool isDestroy = true, int index = 0, bool doAnim = true )
	{
		CreateObjToRenderTex( texPanel );

		// There are eight slots: index is wrapped with % 8, so 9 reuses slot 1.
		index %= 8;

		if( parent.transform.Find( "effect_uiherobook_3d_small" ) != null )
		{
			// An existing small rig is reused; picture scale 1 frames a wider area than the 1.1
			// used by Create3DCardSmall.
			loadHeroRes( parent.transform.Find( "effect_uiherobook_3d_small" ).gameObject, heroInfo, index, layerName, texPanel, cullingMark, 1f, bgPath, doAnim );
		}
		else
		{
			GameObject obj = ResourceMgr.CreateGameObject( Get3DSmallCardResPath(), null, false, false );
			obj.name = "effect_uiherobook_3d_small";
			obj.transform.parent = parent.transform;

			// A new rig has its light switched off and both templates hidden; the templates only
			// serve as sources for numbered slots.
			obj.transform.Find( "Directional light" ).light.enabled = false;
			obj.transform.Find( "effect_uiherobook_3d" ).gameObject.SetActive( false );
			obj.transform.Find( "effect_uiherobook_3d_bg" ).gameObject.SetActive( false );
			loadHeroRes( obj, heroInfo, index, layerName, texPanel, cullingMark, 1f, bgPath, doAnim );
		}
	}

	public static void Create3DCardSmall( PELVATIA_OtherPlayerHeroInfo heroInfo, GameObject parent, GameObject texPanel, int layerName, int cullingMark, string bgPath, bool isDestroy = true, int index = 0, bool doAnim = true )
	{

		CreateObjToRenderTex( texPanel );

		index %= 8;

		if( parent.transform.Find( "effect_uiherobook_3d_small" ) != null )
		{
			loadHeroRes( parent.transform.Find( "effect_uiherobook_3d_small" ).gameObject, heroInfo, index, layerName, texPanel, cullingMark, 1.1f, bgPath, doAnim );
		}
		else
		{
			GameObject obj = ResourceMgr.CreateGameObject( Get3DSmallCardResPath(), null, false, false );
			obj.name = "effect_uiherobook_3d_small";
			obj.transform.parent = parent.transform;

			// Unlike Create3DCardActivity, the rig's light stays on here.
			obj.transform.Find( "effect_uiherobook_3d" ).gameObject.SetActive( false );
			obj.transform.Find( "effect_uiherobook_3d_bg" ).gameObject.SetActive( false );
			loadHeroRes( obj, heroInfo, index, layerName, texPanel, cullingMark, 1.1f, bgPath, doAnim );
		}
	}

	/// <summary>
	/// Loads one model into a numbered slot of the small card rig and renders that slot into
	/// texPanel; IDs from 40001 to 49999 are treated as pets, 10001 to 19999 as heroes, and
	/// everything else as NPCs.
	/// </summary>
	static void loadHeroRes( GameObject obj, PELVATIA_OtherPlayerHeroInfo heroInfo, int index, int layerName, GameObject texPanel, int cullingMark, float picScale, string bgPath = "", bool doAnim = true )
	{
		//加载3D模型
		int id = heroInfo.id;
		List<int> heroList = new List<int>(){ heroInfo.id };
		List<string> resList = new List<string>();

		if( id > 40000 && id < 50000 )
		{
			resList = ModelHelper.GetPetPrefabPathList( heroList );
		}
		else
		{
			resList = ModelHelper.GetPrefabPathList( heroList );
		}

		// The optional background prefab is requested in the same batch as the model.
		if( !bgPath.Equals( string.Empty ) )
		{
			resList.Add( bgPath );
		}

		Action callback = ( ) =>
		{
			//加载模型
			Transform trans = obj.transform.Find( "effect_uiherobook_3d_" + index );
			// Slots are named by index, so each index holds one model at a time across calls.
			if( trans == null )
			{
				GameObject go = UnityEngine.Object.Instantiate( obj.transform.Find( "effect_uiherobook_3d" ).gameObject ) as GameObject;
				go.name = "effect_uiherobook_3d_" + index;
				go.transform.parent = obj.transform.Find( "effect_uiherobook_3d" ).parent;
				go.transform.localScale = obj.transform.Find( "effect_uiherobook_3d" ).localScale;
				// Slots lie on a 4-column grid: x = -8.5 + (index % 4) * 6 and y = 1 - (index / 4)
				// * 8 with integer division, so index 5 sits at (-2.5, -7, 0).
				go.transform.localPosition = new Vector3( -8.5f + index % 4 * 6, 1 - index / 4 * 8, 0 );
				go.SetActive( true );

				trans = go.transform;
			}
			else if( trans.childCount > 0 )
			{
				//删除模型
				Transform model = trans.GetChild( 0 );
				// The old child must be named by its numeric ID, as the models created below are;
				// int.Parse throws otherwise.
				int contId = int.Parse( model.name );

				model.name = model.name + "_del";

				string bgName = GameData.FindResInfo( ResWrapper.GetLookID( contId ) ).Model3D[ 0 ];

				// The old model is hidden and detached before the deferred Destroy, so for the
				// rest of this frame it neither renders nor counts as a child of the slot.
				model.gameObject.SetActive( false );
				model.parent = null;
				UnityEngine.Object.Destroy( model.gameObject );
			}

			//创建新模型
			GameObject model2 = ModelHelper.CreateModel( heroInfo.id, null, false );
			// Named by ID, which the replacement branch parses on the next call for this slot.
			model2.name = heroInfo.id.ToString();

			model2.animation.Stop();
			string animName = string.Empty;
			
			if( id > 40000 && id < 50000 )
			{
				animName = "stand";
			}
			else
			{
				animName = "standZD";
			}

			model2.animation.Play( animName, AnimationPlayMode.Mix );
			// Random.Range with integers excludes the upper bound, so the speed is a whole number
			// from 1 to 9.
			model2.animation[ animName ].speed = 1 + UnityEngine.Random.Range( 0, 9 );
			model2.animation.wrapMode = WrapMode.Once;
			
			List<string> animtList = new List<string>();
			animtList.Add( animName );

			if( doAnim )
			{
				iAction.AddAction( model2, new ActionForever( new ActionPlayModelAnim( model2, animtList ) ) );
			}
			else
			{
				// Without doAnim the pose is frozen after 0.1 seconds: IDs 10001 to 19999 stop the
				// model's own animation and pets stop the inner model. The lambda captures the
				// model2 variable, which is later reassigned to the pet wrapper, so for pets it
				// finds the inner model by the shared name.
				iAction.AddAction( model2, new ActionSequence(
					new ActionInterval( 0.1f ),
					new ActionCallback( new Action_Callback(
					() =>
					{
						if( id > 10000 && id < 20000 )
						{
							model2.animation.Stop();
						}
						else if( id > 40000 && id < 50000 )
						{
							model2.transform.Find( model2.name ).animation.Stop();
						}
					} ) ) ) );
			}

			//添加模型
			model2.transform.parent = trans;

			// Heroes get their weapon from heroInfo.WeaponStar and their transform from Position2,
			// Rotation2 and Scale2 of the hero table.
			if( id >= 10001 && id < 20000 )
			{
				//设置Hero
				tbl_HeroInfo protoInfo = HeroWrapper.FindHeroInfo( id );
				ModelHelper.ChangeWeapon( model2.transform, heroInfo.id, heroInfo.WeaponStar, true );

				model2.transform.localPosition = new Vector3( protoInfo.Position2[ 0 ], protoInfo.Position2[ 1 ], protoInfo.Position2[ 2 ] );
				model2.transform.localEulerAngles = new Vector3( protoInfo.Rotation2[ 0 ], protoInfo.Rotation2[ 1 ], protoInfo.Rotation2[ 2 ] );
				Debug.Log( "id: " + id );
				model2.transform.localScale = new Vector3( protoInfo.Scale2[ 0 ], protoInfo.Scale2[ 1 ], protoInfo.Scale2[ 2 ] );
			}
			else if( id > 40000 && id < 50000 )
			{
				//设置Pet
				tbl_PetAttr protoInfo = GameData.GetPetAttrInfo( id );

				//创建父物体
				GameObject petModel = new GameObject();
				// Pets get an empty wrapper carrying the table's transform and the model's name,
				// with the model reset to zero inside it; model2 then refers to the wrapper.
				petModel.transform.parent = model2.transform.parent;
				model2.transform.parent = petModel.transform;

				petModel.transform.localPosition = new Vector3( protoInfo.Position[ 0 ], protoInfo.Position[ 1 ], protoInfo.Position[ 2 ] );
				petModel.transform.localEulerAngles = new Vector3( protoInfo.Rotation[ 0 ], protoInfo.Rotation[ 1 ], protoInfo.Rotation[ 2 ] );
				petModel.transform.localScale = new Vector3( protoInfo.Scale, protoInfo.Scale, protoInfo.Scale );
				petModel.name = model2.name;

				model2.transform.localPosition = new Vector3( 0, 0, 0 );
				model2.transform.localEulerAngles = new Vector3( 0, 0, 0 );

				model2 = petModel;
			}
			else
			{
				//设置NPC
				tbl_HeroInfo protoInfo = HeroWrapper.FindHeroInfo( id );

				// NPCs use the same second set of table fields and take the NPC weapon from
				// WeaponLookID.
				model2.transform.localPosition = new Vector3( protoInfo.Position2[ 0 ], protoInfo.Position2[ 1 ], protoInfo.Position2[ 2 ] );
				model2.transform.localEulerAngles = new Vector3( protoInfo.Rotation2[ 0 ], protoInfo.Rotation2[ 1 ], protoInfo.Rotation2[ 2 ] );
				model2.transform.localScale = new Vector3( protoInfo.Scale2[ 0 ], protoInfo.Scale2[ 1 ], protoInfo.Scale2[ 2 ] );
				ModelHelper.ChangeWeaponNPC(model2, protoInfo.WeaponLookID, true);
			}

			//设置层级
			SetLayerWithChild( obj, layerName );

			//模型贴图
			Camera mainCamera = obj.transform.Find( "CameraMain" ).GetComponent<Camera>();

			// Screen-sized temporary target so the projections below come back in screen pixels.
			mainCamera.targetTexture = new RenderTexture( Screen.width, Screen.height, 0 );

			UITexture targetTex = texPanel.GetComponent<UITexture>();

			int screenwidth = (int)Mathf.Ceil(640 * ( (float)Screen.width / (float)Screen.height ) );
			int screenheight = 640;

			Vector3 point1 = new Vector3( 0, 0, 0 ), point2 = new Vector3( 0, 0, 0 );

			Transform bgModel = obj.transform.Find( "effect_uiherobook_3d_bg_" + index );
			// Background slots are cloned like model slots but sit 3 units higher and at z 10, so
			// index 5 is at (-2.5, -4, 10).
			if( bgModel == null )
			{
				GameObject go = UnityEngine.Object.Instantiate( obj.transform.Find( "effect_uiherobook_3d_bg" ).gameObject ) as GameObject;
				go.name = "effect_uiherobook_3d_bg_" + index;
				go.transform.parent = obj.transform.Find( "effect_uiherobook_3d_bg" ).parent;
				go.transform.localPosition = new Vector3( -8.5f + index % 4 * 6, 4 - index / 4 * 8, 10f );
				go.SetActive( true );

				bgModel = go.transform;
			}
			// The crop box around the background follows targetTex's aspect. Above 2/3 the
			// half-width is 2 and the half-height follows the aspect; otherwise the half-height is
			// 3 and the half-width follows; both are divided by picScale. Example: a 200x250
			// texture with picScale 1.1 gives half extents of about (1.82, 2.27).
			if( ( (float)targetTex.width / (float)targetTex.height ) > 0.6666667 )
			{
				point1 = mainCamera.WorldToScreenPoint( bgModel.position - new Vector3( 2f / picScale, 2f / (float)targetTex.width * (float)targetTex.height / picScale, 0 ) );
				point2 = mainCamera.WorldToScreenPoint( bgModel.position + new Vector3( 2f / picScale, 2f / (float)targetTex.width * (float)targetTex.height / picScale, 0 ) );
			}
			else
			{
				point1 = mainCamera.WorldToScreenPoint( bgModel.position - new Vector3( (float)targetTex.width / (float)targetTex.height * 3f / picScale, 3f / picScale, 0 ) );
				point2 = mainCamera.WorldToScreenPoint( bgModel.position + new Vector3( (float)targetTex.width / (float)targetTex.height * 3f / picScale, 3f / picScale, 0 ) );

			}

			Vector3 _point1 = new Vector3( (float)( screenwidth ) / (float)Screen.width * ( point1.x ), (float)( screenwidth ) / (float)Screen.width * point1.y, point1.z );
			Vector3 _point2 = new Vector3( (float)( screenwidth ) / (float)Screen.width * ( point2.x ), (float)( screenwidth ) / (float)Screen.width * point2.y, point2.z );

			float x1 = _point1.x / screenwidth;
			float y1 = _point1.y / screenheight;
			
			float x2 = _point2.x / screenwidth;
			float y2 = _point2.y / screenheight;

			int newWidth = (int)Mathf.Ceil( texPanel.GetComponent<UISprite>().width / ( x2 - x1 ) );
			int newHeight = (int)Mathf.Ceil( texPanel.GetComponent<UISprite>().height / ( y2 - y1 ) );

			// On screens under 640 pixels high the texture takes the screen size instead.
			if( Screen.height < 640 )
			{
				newWidth = Screen.width;
				newHeight = Screen.height;
			}
			// The cached texture is kept when both sides are within one pixel of its "WxH" name;
			// otherwise, or when none exists yet, a new one replaces it.
			if( m_3DCardTex != null )
			{
				string[] widthAndHeight = m_3DCardTex.name.Split( new char[] { 'x' } );
				if( newWidth < int.Parse( widthAndHeight[ 0 ] ) - 1 || newWidth > int.Parse( widthAndHeight[ 0 ] ) + 1 || newHeight < int.Parse( widthAndHeight[ 1 ] ) - 1 || newHeight > int.Parse( widthAndHeight[ 1 ] ) + 1 )
				{
					m_3DCardTex = new RenderTexture( newWidth, newHeight, 32, RenderTextureFormat.RGB565 );
					m_3DCardTex.name = newWidth.ToString() + "x" + newHeight.ToString();
				}
			}
			else
			{
				m_3DCardTex = new RenderTexture( newWidth, newHeight, 32, RenderTextureFormat.RGB565 );
				m_3DCardTex.name = newWidth.ToString() + "x" + newHeight.ToString();
			}
			
			targetTex.mainTexture = m_3DCardTex;
			targetTex.uvRect = new Rect( x1, y1, x2 - x1, y2 - y1 );
			targetTex.SetDimensions( texPanel.GetComponent<UISprite>().width, texPanel.GetComponent<UISprite>().height );

			targetTex.gameObject.SetActive( true );

			mainCamera.cullingMask = cullingMark;

			mainCamera.targetTexture = (RenderTexture)targetTex.mainTexture;
		};
		
		UIManager.GetCoroutineHost().StartCoroutine( ResourceMgr.LoadResBundle( resList, delegate() {
			// Nothing is built when the texture panel was destroyed during the load, since Unity's
			// null check also covers destroyed objects.
			if( texPanel == null )
			{
				return;
			}
			
			callback();

			//加载背景
			if( !bgPath.Equals( string.Empty ) )
			{
				// The slot placeholder created in the callback is swapped for the loaded
				// background, which takes over its parent, rotation, position and name; the layer
				// pass runs again so the new background is included.
				Transform bgModel = obj.transform.Find( "effect_uiherobook_3d_bg_" + index );

				GameObject model = ResourceMgr.CreateGameObject( bgPath, null, false, false );
				model.transform.parent = bgModel.parent;
				model.transform.localRotation = bgModel.localRotation;
				model.transform.localPosition = bgModel.localPosition;
				model.name = bgModel.name;
				UnityEngine.Object.Destroy( bgModel.gameObject );

				SetLayerWithChild( obj, layerName );
			}
		} ) );
	}

	//设置到幕布层
	public static void SetUILayerCurtain( GameObject obj )
	{
		// Layer 10 for the object and its whole subtree.
		SetLayerWithChild( obj.gameObject, (int)UILayerName.Curtain );
	}

	//设置3DNpc静态模型
	public static void Set3DLayerNpc( GameObject obj )
	{
		// The rig is moved to layer 14 and its camera draws only that layer (mask 1<<14, 16384) at
		// depth 4.
		SetLayerWithChild( obj, (int)UILayerName.NPC );
		
		GameObject cam = obj.transform.FindChild( "CameraMain" ).gameObject;

		cam.camera.depth = 4;
		cam.camera.cullingMask = ( 1 << (int)UILayerName.NPC );
	}
	
	//设置3D过场层
	public static void Set3DLayerCutscenes( GameObject obj )
	{
		// Same setup on layer 9, mask 1<<9, 512.
		SetLayerWithChild( obj, (int)UILayerName.Cutscenes );
		
		GameObject cam = obj.transform.FindChild( "CameraMain" ).gameObject;
		
		cam.camera.depth = 4;
		cam.camera.cullingMask = ( 1 << (int)UILayerName.Cutscenes );
	}

	//创建物体到幕布层
	public static void SetGameObjToCurtain( GameObject obj )
	{
		// When no object named "UI Curtain" exists, one is instantiated from the
		// "Camera/UI_Curtain" UI asset and given that name, so later calls and GetScreenPos find
		// it.
		GameObject parent = GameObject.Find( "UI Curtain" );
		if( parent == null )
		{
			parent = UnityEngine.Object.Instantiate( GetAssetFromDict( "Camera/UI_Curtain" ) ) as GameObject;
			parent.name = "UI Curtain";
		}

		obj.transform.parent = parent.transform;
		SetLayerWithChild( obj, (int)UILayerName.Curtain );
	}

	//创建特殊模型，仅限于Pet,根据屏幕适配控制 宠物模型都是不带武器的
	public static void CreatePet3DModel(List<UI3DData> dataList, MonoBehaviour behaviour = null, LoadAssetBundle_Callback<GameObject> callBack = null)
	{
		if (behaviour == null)
		{
			behaviour = UIManager.GetCoroutineHost();
		}
		
		List<int> resId = new List<int>();
		List<string> resName = new List<string>();
		
		resName.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");
		
		for (int i = 0; i < dataList.Count; i++)
		{
			// Every entry is treated as a pet ID, regardless of IsCharacter or ModelPath.
			resId.Add(dataList[i].ModelID);
		}
		
		resName.AddRange(ModelHelper.GetPetPrefabPathList(resId));

		behaviour.StartCoroutine(ResourceMgr.LoadResBundle(resName, delegate() {
			
			GameObject ui3dParent = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/UI3DCamera/UI3DCamera", null, false, false, isAssetMgr : false);
			ui3dParent.name = "UI3D";
			ui3dParent.transform.parent = behaviour.transform;

			float ResRatio = CaluAutoFitScale().x;
			for (int i = 0; i < dataList.Count; i++)
			{
				GameObject petObj = ModelHelper.CreateModel(dataList[i].ModelID);
				
				petObj.transform.parent = ui3dParent.transform;
				
				// Each entry's name must be a numeric pet ID for the attribute lookup; int.Parse
				// throws on anything else, including an empty name.
				tbl_PetAttr info = GameData.GetPetAttrInfo(int.Parse(dataList[i].name));
				
				// The town AI and navigation components are destroyed at the end of the frame,
				// leaving a model that is only displayed.
				UnityEngine.Object.Destroy(petObj.GetComponent<Town_AIPet>());
				UnityEngine.Object.Destroy(petObj.GetComponent<NavMeshAgent>());
				GameObject petModel = new GameObject();
				petModel.transform.parent = petObj.transform.parent;
				petObj.transform.parent = petModel.transform;
				petModel.transform.localPosition = new Vector3(info.Position2[0], info.Position2[1], info.Position2[2]);
				petModel.transform.localEulerAngles = new Vector3(info.Rotation2[0], info.Rotation2[1], info.Rotation2[2]);
				petModel.transform.localScale = new Vector3(info.Scale2, info.Scale2, info.Scale2);
				
				// Aspect correction: (16/9 ÷ (width/height) − 1) × 0.6 + 1 is 1 at 16:9, 1.2 at
				// 4:3 and about 0.93 at 2:1. The wrapper's position and scale are divided by it,
				// so a 4:3 screen shrinks both by a sixth.
				float ratio = (16f/9f/(float)Screen.width*(float)Screen.height-1)*0.6f+1;
				
				petModel.transform.localPosition = petModel.transform.localPosition/ratio;
				petModel.transform.localScale = petModel.transform.localScale/ratio;
				
				petModel.name = petObj.name;

				petObj.transform.localPosition = new Vector3(0, 0, 0);
				petObj.transform.localEulerAngles = new Vector3(0, 0, 0);

				// The wrapper and the model end up with the same name in every case, which the
				// FindChild lookup below needs to reach the inner model.
				if (petModel != null && dataList[i].IsChangeName)
				{
					if(dataList[i].name != string.Empty)
					{
						petModel.name = dataList[i].name;
					}
					else
					{
						petModel.name = i.ToString();
					}
				}
				if (petObj != null && dataList[i].IsChangeName)
				{
					if(dataList[i].name != string.Empty)
					{
						petObj.name = dataList[i].name;
					}
					else
					{
						petObj.name = i.ToString();
					}
				}
				
				petObj = petModel;

				GameObject model = petObj.transform.FindChild(petObj.name).gameObject;
			
				if (model != null)
				{
					for (int j = 0; j < dataList[i].ActionName.Count; j ++)
					{
						model.animation.Play(dataList[i].ActionName[j]);
						model.animation.wrapMode = WrapMode.Once;
					}
					if (dataList[i].IsLoop)
					{
						
						iAction.AddAction(model, new ActionForever(new ActionPlayModelAnim(petObj, dataList[i].ActionName)));
					}
				}
			}
			// The layer pass runs once over the whole rig after all pets are built.
			SetLayerWithChild(ui3dParent, 9);
			//资源加载完成之后回调消息
			if (callBack != null)
			{
				callBack(ui3dParent);
			}
		}));
	}
	
	#endregion

	#region public vars
	/****
	 * 3D展示UI
	 * ****/
	public class UI3DData
	{
		/// <summary>
		/// Zero selects ModelPath; a non-zero ID is used only when IsCharacter is set, except in
		/// CreatePet3DModel, which loads every entry as a pet.
		/// </summary>
		public int ModelID = 0;							//3D模型ID，如果是非人物请赋值0
		public bool IsCharacter = false;				//是否是英雄
		public bool IsLoop = false;						//是否播放循环动作，当有动作序列时默认播放的是最后一个
		/// <summary>
		/// Read as a world point of the UI camera, not as raw pixels; the creators project it
		/// through that camera.
		/// </summary>
		public Vector3 Pos = Vector3.zero;				//屏幕位置
		/// <summary>
		/// Divided by the horizontal fit ratio before it is added to the depth.
		/// </summary>
		public float Z = 0; 							//Z轴偏移
		public Vector3 Rot = Vector3.zero;				//旋转
		/// <summary>
		/// Read only by CreateUI3DEffect and CreateUI3DExpEffect.
		/// </summary>
		public bool IsHide = false;						//事先隐藏，调用show方法时显示
		public List<string> ActionName;					//动作名称
		public string ModelPath = string.Empty;			//非英雄模型
		/// <summary>
		/// An empty name falls back to the list index; CreatePet3DModel instead needs a numeric pet
		/// ID here.
		/// </summary>
		public string name = string.Empty;				//重命名
		public string[] GuildBoss_Effect = null;		//公会Boss教学关卡特效
		public string[] Bind = null;					//公会Boss教学关卡特效绑定点
		
		/// <summary>
		/// Only CreateUI3DModel and CreatePet3DModel check this; the other creators rename
		/// regardless.
		/// </summary>
		public bool IsChangeName = true;
		
		/// <summary>
		/// Values above -1 add that resource's model to the load list and switch the weapon through
		/// ChangeWeaponNPC for path-based models in Create3DModelAsyn and CreateUI3DModel;
		/// CreateUI3DModel2 instead changes a character's weapon for any value above -2.
		/// </summary>
		public int WeaponID = -1; // 武器id
		public int WeaponStar = -1;						//如果该字段置为-1，使用playerinfomanager里的信息，加载玩家自身武器; 置为-2说明带武器,武器信息来源传入的参数
		/// <summary>
		/// Only positive values are applied; path-based models get it negated on x where they are
		/// mirrored.
		/// </summary>
		public float Scale = -1;						//默认缩放
	}
	#endregion
}
