// Stand-in for the host: the first scene (the start object, UI_GameStart, under "UI Root" and its UI camera) and the
// touch screen. It runs frames, about 30 a second, and reads commands on standard input: tree, click PATH,
// input PATH TEXT, wait SECONDS, quit. The game's log goes to standard error, what the screen shows to standard out.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float Frame = 1f / 30f;
	public static TextWriter s_Out;

	public static void Main(string[] args)
	{
		s_Out = Console.Out;
		Console.SetOut(Console.Error);
		if (args.Length > 0) FrameLoop.ResourcesPath = Path.GetFullPath(args[0]);
		FrameLoop.SceneLoaded = LoadScene;
		FrameLoop.PrefabLoaded = LoadPrefab;
		LoadScene(Application.loadedLevelName);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		// the end of the input (its last command taken) ends the Player as quit does
		while (!FrameLoop.QuitRequested && !lines.IsCompleted)
		{
			// while no command comes, frames go on at their pace, so replies and timers come in
			if (!lines.TryTake(out string line, (int)(Frame * 1000))) { FrameLoop.Run(Frame); continue; }
			// what a touch sets off runs in the engine's frame: an exception there is logged, and the frames go on
			try { Command(line.Trim()); }
			catch (Exception e) { Console.Error.WriteLine("Exception: " + e); }
			FrameLoop.Run(3 * Frame);
		}
	}

	// what the scene of that name holds: the login scene, the start object; the loading, opening and battle scenes, their script;
	// a town (or the world boss's lair, a town too), its main camera and its scene script, the interface root with the root of the
	// names over the figures (the player's revive time in the lair is put there before the town's NPCs are made), and the curtain
	public static void LoadScene(string name)
	{
		if (name == "LV_Login")
		{
			GameObject start = new GameObject("UI_GameStart");
			start.transform.parent = UIRoot().transform;
			start.AddComponent<UI_GameStart>();
			return;
		}
		if (name == "LV_Loading") new GameObject(name).AddComponent<LV_Loading>();
		if (name == "LV_Opening") new GameObject(name).AddComponent<LV_Opening>();
		if (name == "LV_Battle" || name == "LV_Battle_tower")
		{
			// the battle scene: the interface root with the heroes' info bars and floating numbers; the battle's root (found
			// by name) with its ground points and heroes, carrying the campaign, which starts the fight (in the tower's, the
			// tower's hall, which starts each floor's campaign)
			GameObject ui = new GameObject("BattleUI");
			ui.transform.parent = UIRoot().transform;
			ui.AddComponent<BattleUI_HeroInfoBarMgr>();
			ui.AddComponent<BattleUI_FloatLabelMgr>();
			GameObject battle = new GameObject("Battle_Local_326");
			new GameObject("GroundPoints").transform.parent = battle.transform;
			new GameObject("Heros").transform.parent = battle.transform;
			if (name == "LV_Battle") battle.AddComponent<CampaignMain>();
			else battle.AddComponent<BattleTower_Manager>();
		}
		if (name.StartsWith("LV_Town") || name == "LV_Battle_boss")
		{
			new GameObject("ScenePlayerNames").transform.parent = UIRoot().transform;
			// the curtain's camera draws the Curtain layer (and the formation's hero list, moved to the ShaderMask layer over
			// the curtain's screens), above the interface's
			Camera curtain = UIRoot("UI Curtain").GetComponentInChildren<Camera>();
			curtain.cullingMask = 1 << (int)UICommon.UILayerName.Curtain | 1 << RenderLayer.ShaderMask;
			curtain.depth = 1f;
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			new GameObject(name).AddComponent<Town_SceneCtrl>();
		}
	}

	// the interface root that a scene holds (or its curtain, the root of what lies over the interface), with its UI camera
	static GameObject UIRoot(string name = "UI Root")
	{
		GameObject root = new GameObject(name);
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		root.AddComponent<RootScale>();
		return root;
	}

	// the scale that NGUI's UIRoot, which a scene holds on its interface root, gives it at its start (its scaling style's
	// default): 2 / the screen's height, so that the widgets' units are pixels and the screen is 2 world units high, from -1
	// at the bottom to 1 at the top, as its UI camera sees it
	class RootScale : MonoBehaviour
	{
		void Start() { transform.localScale = Vector3.one * (2f / Screen.height); }
	}

	// what the prefab of that path holds where the game reads it: the battle ground, its battle camera looking across the
	// line (own side at +z, the left of the screen) and twelve places (own 0-5, opponents 6-11, front rows first) with
	// their points; a fighter's model, its points (top, centre, ...), its collider (a capsule of the engine's plain size, on its
	// feet) and its clips (not shipped); a floating number, its label; the world map's places; the background texture's
	// material; the story's root; the opening animation of a new function; the main screen's button backgrounds; the curtain's
	// camera
	public static void LoadPrefab(string path, GameObject prefab)
	{
		if (path.StartsWith("Prefabs/Scenes/Battle/GroundPoints"))
		{
			Transform camera = prefab.transform.Find("CameraMain");
			camera.gameObject.tag = "MainCamera";
			camera.GetComponent<Camera>().fieldOfView = 30f;
			camera.localPosition = new Vector3(-80f, 30f, 30f);
			camera.localEulerAngles = new Vector3(25.5f, 90f, 0f);
			prefab.transform.Find("CameraTarget").localPosition = new Vector3(0f, 0f, 7f);
			BattleGround_PointsMgr ground = prefab.AddComponent<BattleGround_PointsMgr>();
			ground.CsPositionsInfo = new Battle_PositionsInfo[12];
			for (int i = 0; i < 12; i++)
			{
				Transform place = prefab.transform.Find("Place" + i);
				place.localPosition = new Vector3((i % 3 - 1) * 8f, 0f, (i < 6 ? 40f : 20f) + (i % 6 < 3 ? 0f : 10f) * (i < 6 ? 1 : -1));
				ground.CsPositionsInfo[i] = place.gameObject.AddComponent<Battle_PositionsInfo>();
				ground.CsPositionsInfo[i].Positions = Points(place, 15);
			}
		}
		if (path == "Prefabs/Cutscenes/worldmap/worldmap")
		{
			// the world map, away from the interface: its camera looking at the places of map_01, each a box to touch
			prefab.transform.localPosition = new Vector3(0f, 5000f, 0f);
			prefab.transform.Find("Camera").localPosition = new Vector3(0f, 0f, -60f);
			Transform map = prefab.transform.Find("map_01");
			for (int i = 0; i < map.childCount; i++)
			{
				map.GetChild(i).localPosition = new Vector3((i - (map.childCount - 1) / 2f) * 15f, 0f, 0f);
				map.GetChild(i).GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			}
		}
		if (path.StartsWith("Prefabs/Characters/") || path.StartsWith("Prefabs/Cannons/"))
		{
			prefab.AddComponent<BattleHero_PointsInfo>().PointsArray = Points(prefab.transform, 8, "Point_HP");
			prefab.GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
			prefab.GetComponent<Animation>().clipsNotShipped = true;
			prefab.isPlaceholder = false;
		}
		if (path.StartsWith("Prefabs/UI/Battle/FloatLabel_"))
			prefab.AddComponent<BattleUI_FloatLabel>().CsUiLabels = new[] { prefab.transform.Find("Label1").GetComponent<UILabel>() };
		// the level-up overlay (the gold exchange's too): its root holds no animation (the game adds its own), its children are
		// made as the game looks them up
		if (path == "Prefabs/UI/Equipment/UI_EquipLvUpAim")
		{
			prefab.transform.Find("cuizidonghua");
			prefab.isPlaceholder = false;
		}
		// a hero's info bar, its script
		if (path == "Prefabs/UI/Battle/HeroInfoBar")
			prefab.AddComponent<BattleUI_HeroInfoBar>();
		// the arena's tower, far above the town, at half size: its camera (placed by the arena's screen) looks at it from the
		// front; its top holds the first three places (the second and third where the camera stops for them, the first above),
		// the segment copied down it a place on either side, the three just above a player below the tenth where the camera
		// stands for them; the player's own figure aside in front of the camera
		if (path == "Prefabs/Cutscenes/Arena/ArenaItem")
		{
			prefab.transform.localPosition = new Vector3(0f, 10000f, 0f);
			prefab.transform.Find("Main_Camera/Arena_tower/pos").localPosition = new Vector3(-6f, -3f, 100f);
			Transform tower = prefab.transform.Find("Arena_tower");
			tower.localPosition = new Vector3(0f, 281.2f, 0f);
			tower.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			tower.Find("Arena_tower2/pos0").localPosition = new Vector3(-2.5f, 155.7f, 0f);
			tower.Find("Arena_tower2/pos1").localPosition = new Vector3(-9.48f, 122.7f, 0f);
			tower.Find("Arena_tower2/pos2").localPosition = new Vector3(-1.48f, 122.7f, 0f);
			tower.Find("Arena_tower3/pos1").localPosition = new Vector3(-14.5f, 0f, 0f);
			tower.Find("Arena_tower3/pos2").localPosition = new Vector3(-6.5f, 0f, 0f);
		}
		// a treasure chest of the tower's win: its two clips, the open one's after the one it rests in
		if (path.StartsWith("Prefabs/Cutscenes/TreasureChests/baoxiang"))
		{
			prefab.GetComponent<Animation>().AddClip(new AnimationClip { name = "stand" }, "stand");
			prefab.GetComponent<Animation>().AddClip(new AnimationClip { name = "open" }, "open");
		}
		// the interface's full-screen background texture, its material
		if (path == "Prefabs/Scenes/Common/TextureAlpha")
			prefab.GetComponent<UITexture>().material = new Material((Shader)null);
		// the tab of the hero page and of the equipment power-up (the others are its copies), shown not chosen: the sprite
		// that their clicks compare with
		if (path == "Prefabs/UI/Hero/UI_Hero")
			prefab.transform.Find("info/btn/rareup/item/biaoqian2").GetComponent<UISprite>().spriteName = "biaoqian2@button";
		if (path == "Prefabs/UI/Equipment/UI_EquipPowerUp")
			prefab.transform.Find("info/yingxiongzhuangbei/zhuangbeifenye/qianghuabutton/biaoqian2/biaoqian2").GetComponent<UISprite>().spriteName = "biaoqian2@button";
		// the equipment list's first row and the place of the next: the game tells a row's hero from where it lies
		if (path == "Prefabs/UI/Equipment/UI_Equipment")
		{
			prefab.transform.Find("items/ScrollView/item").localPosition = new Vector3(0f, 182f, 0f);
			prefab.transform.Find("items/ScrollView/pos2").localPosition = new Vector3(0f, 62f, 0f);
		}
		// the story's root, its script: its interface root holds the story's camera, and the story's interface (UI_Story) once
		// the story makes it
		if (path == "Prefabs/UI/Story/StoryRoot")
		{
			prefab.AddComponent<Story_Ctrl>();
			prefab.transform.Find("StoryUIRoot/Camera").parent.gameObject.isPlaceholder = false;
		}
		// a new function's opening animation, its script
		if (path == "Prefabs/UI/Common/UI_NewFuncOpenAnim")
			prefab.AddComponent<UI_UnlockNewFunc>();
		// the tower sweep's floor field: its input shows its value on its own Label (which the screen hides and copies on)
		if (path == "Prefabs/UI/EchoChrome/UI_EchoChromeSweep")
			prefab.transform.Find("search/search_dialog/name").GetComponent<UIInput>().label = prefab.transform.Find("search/search_dialog/name/Label").GetComponent<UILabel>();
		// the missions' row and the place of the next row: the game tells a row's mission from where it lies
		if (path == "Prefabs/UI/Task/UI_Mission")
		{
			prefab.transform.Find("items/ScrollView/item").localPosition = new Vector3(0f, 159f, 0f);
			prefab.transform.Find("items/ScrollView/item_pos").localPosition = new Vector3(0f, 59f, 0f);
		}
		// the guild town, away from the interface: its open ground, where a touch walks the player; the guild war's gate ahead
		// on the right (a trigger, through which a touch goes on to the ground) and the place before it where the war's screen
		// puts the player back (aside, so that the player's figure does not stand between the camera and the gate)
		if (path == "Prefabs/Scenes/LV_TownGuild/Scene")
		{
			prefab.transform.localPosition = new Vector3(0f, -5000f, 0f);
			Transform ground = prefab.transform.Find("SceneStaticRoot/Ground");
			ground.gameObject.tag = "walkable";
			ground.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
			ground.GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
			ground.gameObject.isPlaceholder = false;
			GameObject gate = prefab.transform.Find("Portals/Battle2").gameObject;
			gate.layer = LayerMask.NameToLayer("Ignore Raycast");
			gate.transform.localPosition = new Vector3(10f, 0f, 6f);
			BoxCollider door = gate.GetComponent<BoxCollider>();
			door.isTrigger = true;
			door.center = new Vector3(0f, 2f, 0f);
			door.size = new Vector3(4f, 4f, 4f);
			gate.AddComponent<Town_Exit>();
			prefab.transform.Find("SceneStaticRoot/Battle2Exit").localPosition = new Vector3(4f, 0f, 2f);
			// the guild stages' gate on the left, where the hall's stage button walks the player (npc_info 63); back from them,
			// the player stands where it came in
			GameObject stages = prefab.transform.Find("Portals/Battle1").gameObject;
			stages.layer = gate.layer;
			stages.transform.localPosition = new Vector3(-10f, 0f, 6f);
			BoxCollider stageDoor = stages.GetComponent<BoxCollider>();
			stageDoor.isTrigger = true;
			stageDoor.center = door.center;
			stageDoor.size = door.size;
			stages.AddComponent<Town_Exit>();
			prefab.transform.Find("SceneStaticRoot/BattleExit").localPosition = Vector3.zero;
		}
		// the skill preview's stage: its script, its heroes' root with its twelve places, none taken (the preview puts its heroes
		// in), and the heroes' info bars and floating numbers, as the battle scene's
		if (path == "Prefabs/UI/Battle/SkillPreview/SkillPreview")
		{
			prefab.transform.Find("Battle_Local_326").gameObject.AddComponent<BattleTest_DispManager>();
			prefab.transform.Find("Battle_Local_326/Heros").gameObject.AddComponent<Battle_HerosMgr>().Heros = new System.Collections.Generic.List<Transform>(new Transform[12]);
			prefab.transform.Find("BattleUI").gameObject.AddComponent<BattleUI_HeroInfoBarMgr>();
			prefab.transform.Find("BattleUI").gameObject.AddComponent<BattleUI_FloatLabelMgr>();
		}
		// an activity's difficulty screen: its six buttons' backgrounds and the lock that it copies to a closed one's place,
		// sprites with their colliders, the lock's drawn above the buttons
		if (path == "Prefabs/UI/Active/UI_ChooseDifficulty")
		{
			for (int i = 0; i < 6; i++) Sprite(prefab.transform.Find("nandu_icon/btn" + i + "/" + i + "_bg"), 1);
			Sprite(prefab.transform.Find("nandu_icon/nandu_weikaiqi/shenhua_bg"), 2);
		}
		// the main screen's buttons (the ones it copies for its functions, the chat's): their backgrounds, sprites that hold only
		// what the game puts on them (a red point)
		if (path == "Prefabs/UI/MainUI/UI_MainUI")
			foreach (string button in new[] { "top/obj", "bottom/bottom1/obj", "playerInfo/obj" })
				prefab.transform.Find(button + "/obj_btn/Background").GetComponent<UISprite>().gameObject.isPlaceholder = false;
		if (path == "Prefabs/UI/MainUI/UI_Chat")
			prefab.transform.Find("flex/btn_notice_flex/Background").GetComponent<UISprite>().gameObject.isPlaceholder = false;
		// the curtain that the game makes from its prefab where a scene holds none (a battle's): as the town's, a root with its
		// UI camera and what the game puts on it, no more (a path looked for under it, as the red points' rows, is not there)
		if (path == "Prefabs/UI/Camera/UI_Curtain")
		{
			Camera camera = prefab.transform.Find("Camera").GetComponent<Camera>();
			camera.cullingMask = 1 << (int)UICommon.UILayerName.Curtain | 1 << RenderLayer.ShaderMask;
			camera.depth = 1f;
			camera.GetComponent<UICamera>().gameObject.isPlaceholder = false;
			prefab.AddComponent<RootScale>();
			prefab.isPlaceholder = false;
		}
		// an effect is its particles, which are not shipped: an empty object that has nothing more
		if (path.StartsWith("Prefabs/Effects/"))
			prefab.isPlaceholder = false;
	}

	// a sprite of a prefab at that depth, with a collider of its size (a touch is found by it), no longer blank
	static void Sprite(Transform t, int depth)
	{
		UISprite sprite = t.GetComponent<UISprite>();
		sprite.depth = depth;
		t.GetComponent<BoxCollider>().size = new Vector3(sprite.width, sprite.height, 1f);
		t.gameObject.isPlaceholder = false;
	}

	// points named Point0 (or the name given), Point1, ... under a place or a model, the first above it
	static Transform[] Points(Transform parent, int count, string first = "Point0")
	{
		Transform[] points = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = parent.Find(i == 0 ? first : "Point" + i);
			points[i].localPosition = new Vector3(0f, i == 0 ? 6f : 3f, 0f);
		}
		return points;
	}

	public static void Command(string line)
	{
		string verb = line.Split(' ')[0];
		string rest = line.Substring(verb.Length).Trim();
		switch (verb)
		{
			case "tree":
				foreach (GameObject go in FrameLoop.AllRoots) if (go.activeInHierarchy) s_Out.Write(Print(go.transform, ""));
				s_Out.WriteLine(".");
				break;
			case "click":
				GameObject target = Find(rest);
				if (target != null && !InUI(target.transform) && target.GetComponents<Collider>().Length > 0) TouchScene(target);
				// a touch on the interface is a finger on the screen too, at its place (the root's world units are half the screen's
				// height, from its centre)
				else if (target != null) UICamera.Touch(target, (place, lifted) => EasyTouch.Touch(new Vector2(place.x * Screen.height / 2f + Screen.width / 2f, (place.y + 1f) * Screen.height / 2f), lifted));
				break;
			case "input":
				// the text is the last word (the path may hold spaces: "UI Root/...")
				int cut = rest.LastIndexOf(' ');
				GameObject field = cut < 0 ? null : Find(rest.Substring(0, cut));
				// typing goes to the field once it is selected, as a touch on it does
				if (field != null) UICamera.selectedObject = field;
				if (field != null) foreach (UIInput input in field.GetComponents<UIInput>()) input.value = Typed(input, rest.Substring(cut + 1));
				else if (cut > 0) s_Out.WriteLine("no input field: " + rest.Substring(0, cut));
				break;
			case "wait":
				FrameLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "quit":
				FrameLoop.QuitRequested = true;
				break;
			case "":
				break;
			default:
				s_Out.WriteLine("commands: tree | click PATH | input PATH TEXT | wait SECONDS | quit");
				break;
		}
	}

	// a touch on an object of the 3D scene: at its point on the screen (its collider's centre, or where another object hides that
	// or it is off the screen, the part of it that shows), through the camera that shows it; the widest of the interface's
	// surfaces under the finger (the gray shade, a drag area), or a full-screen one drawn above it (a dialog's shade, a guide's
	// blocker), is pressed and released around it (a guide's copy of a button, sized through the UI camera, which projects no
	// UI point here, is none)
	static void TouchScene(GameObject target)
	{
		Collider body = target.GetComponents<Collider>()[0];
		foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>())
		{
			if (!camera.enabled || camera.GetComponents<UICamera>().Length > 0 || (camera.cullingMask & (1 << target.layer)) == 0) continue;
			Vector3? shown = Shown(camera, target, body);
			if (shown == null) continue;
			Vector3 p = camera.WorldToScreenPoint(shown.Value);
			GameObject cover = null;
			float widest = 0f;
			foreach (BoxCollider box in UnityEngine.Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || !box.gameObject.activeInHierarchy || !InUI(box.transform) || float.IsInfinity(box.size.x)) continue;
				Vector3 a = box.transform.TransformPoint(box.center - box.size * 0.5f), b = box.transform.TransformPoint(box.center + box.size * 0.5f);
				float x = (p.x - Screen.width / 2f) * 2f / Screen.height, y = p.y * 2f / Screen.height - 1f;
				if (x >= Mathf.Min(a.x, b.x) && x <= Mathf.Max(a.x, b.x) && y >= Mathf.Min(a.y, b.y) && y <= Mathf.Max(a.y, b.y) && Mathf.Abs(b.x - a.x) > widest)
				{
					cover = box.gameObject;
					widest = Mathf.Abs(b.x - a.x);
				}
			}
			// what the interface's camera finds under the finger: the cover, or none (then the scene takes the touch)
			if (cover != null) cover = UICamera.Topmost(cover);
			UICamera.lastHit = new RaycastHit { collider = cover != null ? cover.GetComponent<BoxCollider>() : null };
			if (cover != null) cover.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			EasyTouch.Touch(new Vector2(p.x, p.y), () =>
			{
				if (cover != null) { cover.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver); cover.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
			});
			return;
		}
		s_Out.WriteLine("not on screen: " + target.name);
	}

	// of the points across the collider that are on the camera's screen (none: null), its centre, else the nearest to it (the
	// top ones first) that no other collider hides from the camera (a figure that stands before it), first of those with no
	// townsman behind them either (the town's touch takes a townsman first); while every one is hidden, frames go on a while,
	// as a player waits for the figure before it to walk on
	static Vector3? Shown(Camera camera, GameObject target, Collider collider)
	{
		(Vector3 center, Vector3 size) box = Body(collider);
		List<Vector3> offsets = new List<Vector3>();
		for (int i = 0; i < 27; i++) offsets.Add(new Vector3(i % 3 - 1, 1 - i / 9, i / 3 % 3 - 1) * 0.4f);
		for (int wait = 0; wait < 75; wait++, FrameLoop.Run(0.2f))
		{
			bool onScreen = false;
			foreach (bool clear in new[] { true, false })
				foreach (Vector3 offset in offsets.OrderBy(o => o.sqrMagnitude))
				{
					Vector3 point = target.transform.TransformPoint(box.center + Vector3.Scale(box.size, offset)), p = camera.WorldToScreenPoint(point);
					if (p.z <= 0f || p.x < 0f || p.y < 0f || p.x > Screen.width || p.y > Screen.height) continue;
					onScreen = true;
					Ray ray = camera.ScreenPointToRay(p);
					if ((!Physics.Raycast(ray, out RaycastHit hit) || hit.collider.gameObject == target || hit.distance >= Vector3.Distance(ray.origin, point) - 0.01f)
						&& (!clear || !Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NPC")) || hit.collider.gameObject == target))
						return point;
				}
			if (!onScreen) return null;
		}
		return target.transform.TransformPoint(box.center);
	}

	// a box's centre and size, or a capsule's centre and a size whose points that Shown looks at lie within it
	static (Vector3 center, Vector3 size) Body(Collider collider)
	{
		if (collider is CapsuleCollider capsule) return (capsule.center, new Vector3(capsule.radius, capsule.height - capsule.radius, capsule.radius));
		return (((BoxCollider)collider).center, ((BoxCollider)collider).size);
	}

	// the interface's objects: under its root, or its curtain's, over it
	static bool InUI(Transform t)
	{
		while (t.parent != null) t = t.parent;
		return t.name == "UI Root" || t.name == "UI Curtain";
	}

	// an active object by its path from a root, as tree prints it (children are looked at, never made); where siblings
	// share a name, the first whose subtree holds the rest of the path
	// the typed text as the field's validation lets it in: digits for an integer; lower-case letters and digits for a user
	// name (capitals lowered); a name or any other text as typed
	static string Typed(UIInput input, string text)
	{
		string kept = "";
		foreach (char c in text)
			if (input.validation == UIInput.Validation.Integer ? char.IsAsciiDigit(c) : input.validation != UIInput.Validation.Username || char.IsAsciiLetterOrDigit(c))
				kept += input.validation == UIInput.Validation.Username ? char.ToLowerInvariant(c) : c;
		return kept;
	}

	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject root in FrameLoop.AllRoots)
		{
			if (root.name != names[0] || !root.activeInHierarchy) continue;
			Transform t = Find(root.transform, names, 1);
			if (t != null) return t.gameObject;
		}
		s_Out.WriteLine("not found: " + path);
		return null;
	}

	static Transform Find(Transform t, string[] names, int i)
	{
		if (i == names.Length) return t;
		for (int c = 0; c < t.childCount; c++)
		{
			Transform child = t.GetChild(c);
			Transform found = child.name == names[i] && child.gameObject.activeInHierarchy ? Find(child, names, i + 1) : null;
			if (found != null) return found;
		}
		return null;
	}

	// the lines of an object and its active children; a blank object (no component but its place) shows only for its children
	static string Print(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		string line = indent + go.name;
		foreach (UILabel label in go.GetComponents<UILabel>())
			if (label.text != "") line += "  \"" + label.text.Replace("\n", "\\n") + "\"";
		foreach (UISprite sprite in go.GetComponents<UISprite>())
			if (!string.IsNullOrEmpty(sprite.spriteName)) line += "  <" + sprite.spriteName + ">";
		if (go.GetComponents<UIEventListener>().Length > 0 || go.GetComponents<UIButton>().Length > 0 || Array.Exists(go.GetComponents<Collider>(), c => c.enabled))
			line += "  [button]";
		string children = "";
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeInHierarchy) children += Print(t.GetChild(i), indent + "  ");
		return go.GetComponents<Component>().Length == 1 && children == "" ? "" : line + "\n" + children;
	}
}
