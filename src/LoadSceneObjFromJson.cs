/*
 * Rebuilds a hierarchy of GameObjects from a JSON text file named after a scene. Load walks the
 * GameObjects, scenes and gameObject arrays and passes each top-level entry to createObj with no
 * parent. createObj builds one object, either from a prefab or as an empty object, and then
 * recurses over its "child" array with its own transform as the parent. Coordinates are stored as
 * JSON strings and turned into numbers with float.Parse.
 */
using UnityEngine;
using System.IO;
using LitJson;
public class LoadSceneObjFromJson{

	public LoadSceneObjFromJson() {
		 
	}
	void Load(string secneName){
		string Json = "";
		// For a scene named "Level1", this reads Application.dataPath + "/Raw/Level1.txt".
		string filePath = Application.dataPath + "/Raw/" + secneName + ".txt";
		StreamReader strreader = File.OpenText(filePath);
		Json = strreader.ReadToEnd();
		JsonData ret = LitJson.JsonMapper.ToObject(Json);
		JsonData gameObjects = ret["GameObjects"];
		for (int i = 0; i < gameObjects.Count; i++) {
			JsonData scenes = gameObjects[i]["scenes"];
			for(int j = 0; j < scenes.Count; j++){
				string sceneName = (string)scenes[j]["name"];
				JsonData gameStructures = scenes[j]["gameObject"];
				for(int x = 0; x < gameStructures.Count; x++){
					createObj(gameStructures[x],null);
				}
			}
		}
		
	}
	
	/// <summary>
	/// A prefabName of "none" creates an empty GameObject; any other name is loaded from
	/// "Assets/Prefabs/&lt;name&gt;". Rotation values are Euler degrees.
	/// </summary>
	void createObj(JsonData gameObject,Transform parent){
		string mapEditorName = (string)gameObject["name"];
		string prefName = (string)gameObject["prefabName"];
		string path = string.Empty;
		if (!prefName.Equals("none")) {
			path = "Prefabs/" + prefName;
		}
		Vector3 m_position = Vector3.zero; 
		Vector3 m_rotation = Vector3.zero;
		Vector3 m_scale = Vector3.zero;
		JsonData pos = gameObject["position"];
		JsonData rot = gameObject["rotation"];
		JsonData scal = gameObject["scale"];
		m_position.x = float.Parse((string)pos["x"]);
		m_position.y = float.Parse((string)pos["y"]);
		m_position.z = float.Parse((string)pos["z"]);
		m_rotation.x = float.Parse((string)rot["x"]);
		m_rotation.y = float.Parse((string)rot["y"]);
		m_rotation.z = float.Parse((string)rot["z"]);
		m_scale.x = float.Parse((string)scal["x"]);
		m_scale.y = float.Parse((string)scal["y"]);
		m_scale.z = float.Parse((string)scal["z"]);
		GameObject newObj = null;
		if (!prefName.Equals("none")) {
			Object o = Resources.LoadAssetAtPath("Assets/"+path,typeof(GameObject));
			// Assigning transform.parent keeps the world pose, so in both branches the stored
			// position and rotation act as world values.
			newObj = Object.Instantiate(o,m_position,Quaternion.Euler(m_rotation)) as GameObject;
			newObj.transform.localScale = m_scale;
			newObj.name = mapEditorName;
			newObj.transform.parent = parent;
		}else{
			newObj = new GameObject();
			newObj.transform.localPosition = m_position;
			newObj.transform.localRotation = Quaternion.Euler(m_rotation);
			newObj.transform.localScale = m_scale;
			newObj.name = mapEditorName;
			newObj.transform.parent = parent;
		}
		// Every entry must carry a "child" array, even if it is empty. Recursion depth follows the
		// nesting in the file.
		JsonData childDatas = gameObject["child"];
		for (int i=0; i<childDatas.Count; i++) {
			createObj(childDatas[i],newObj.transform);
		}

	}
}
