/*
 * Shows a reward panel listing items with their counts, closed by its button or by Escape.
 * CreateUI loads the resource in a coroutine, then fetches the panel and passes it the item lists.
 * OnDestroy unregisters the panel and releases the same resource list that GetResName gives the
 * loader.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ClearExpedition : MonoBehaviour
{
	public static List<string> GetResName()
	{
		List<string> name = new List<string>{"Expedition/UI_ClearExpedition"};
		
		return name;
	}
	
	/// <summary>
	/// init reads both lists by the same index, so itemNum needs at least as many entries as
	/// itemID.
	/// </summary>
	public static void CreateUI(List<int> itemID,List<int> itemNum)
	{
		UIManager.GetCoroutineHost().StartCoroutine(
			UICommon.LoadUIRes(GetResName(),
			delegate{
				UI_ClearExpedition obj = UIManager.GetClearExpedition();
				obj.init(itemID,itemNum);
			}
			,null)
			);
	}
	
	private void Awake()
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>{transform.Find("jixumaoxian").GetComponent<UIAnchor>()},gameObject,null,false);
		// Stretches the backdrop height by half, truncated: 100 becomes 150.
		transform.Find("heidi").GetComponent<UISprite>().height = (int)(transform.Find("heidi").GetComponent<UISprite>().height * 1.5f);
		UI_PubsBackground.GetLight(transform.Find("huodeyaoshi/guangxiao_icon").gameObject,0.3f);
		
		UIEventListener.Get(transform.Find("jixumaoxian/siliao").gameObject).onClick = delegate(GameObject _obj){
			UIManager.DestroyClearExpedition();
		};
	}
	
	void init(List<int> itemID,List<int> itemNum)
	{
		GameObject icon = transform.Find("huodeyaoshi/item/icon").gameObject;

		// The x gap from the icon template to the pos marker sets the spacing between copies.
		float distance = transform.Find("huodeyaoshi/item/pos").localPosition.x - transform.Find("huodeyaoshi/item/icon").localPosition.x;
		// Only clones are shown; the template stays hidden.
		icon.SetActive(false);
		for(int i = 0;i < itemID.Count;i++)
		{
			GameObject obj = Instantiate(icon) as GameObject;
			obj.transform.parent = icon.transform.parent;
			obj.transform.localScale = new Vector3(1,1,1);
			// Clone i sits i gaps to the right of the template: with a gap of 120, clone 2 is 240
			// along x.
			obj.transform.localPosition = transform.Find("huodeyaoshi/item/icon").localPosition + i * new Vector3(distance,0,0);
			obj.SetActive(true);
			NGuiHelper.ChangeIconByID(obj.transform.Find("icon").GetComponent<UISprite>(),itemID[i],string.Empty,false,false);
			NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("kuang").GetComponent<UISprite>(),itemID[i],-1);
			NGuiHelper.ChangeIconBackground(obj.transform.Find("di").GetComponent<UISprite>(),itemID[i]);
			obj.transform.Find("num").GetComponent<UILabel>().text = "x" + itemNum[i];
		}
	}
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Registered again every frame, so Escape closes the panel the same way the button does.
		UIManager.SetEscapeCallback<UI_ClearExpedition>(delegate{
			UIManager.DestroyClearExpedition();
		});
	}
	
	void OnDestroy()
	{
		UIManager.RemoveDict<UI_ClearExpedition>();
		UICommon.ReleaseAssetFromDict (GetResName ());

	}
}
