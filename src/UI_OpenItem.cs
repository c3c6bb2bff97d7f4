using System.Collections.Generic;
using UnityEngine;

// Box-opening screen; its static lists hold the opened rewards that UI_ConfirmDialog pages through.
public class UI_OpenItem : MonoBehaviour
{
	public static List<int> s_ItemIDs = new List<int>();
	public static List<int> s_Nums = new List<int>();
}
