/*
 * Builds NGUI rich-text layouts: a row of labels and sprites wrapped to a fixed width under a new
 * root object. Input arrives as LitJson text, as an RTData object, or as a string marked up with
 * "$$" separators; each form is turned into RTDataRaw nodes that hold loaded fonts, atlases and
 * colors. The private CreateRichText lays those nodes out left to right, starting a new row
 * through TransformArray whenever the remaining width runs out. It then positions the root from
 * the pivot and anchor in the data's info. RichTextUtil supplies resource loading, hex color
 * parsing, the word-splitting rules and the pivot arithmetic.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RichTextHelper
{
  	public static RTData ToData(string json)
  	{
    		return LitJson.JsonMapper.ToObject<RTData>(json);
  	}

  	public static string ToJson(RTData data)
  	{
    		return LitJson.JsonMapper.ToJson(data);
  	}

  	public static GameObject CreateRichText(Transform parent, string json)
  	{
    		return CreateRichText(parent, ToData(json));
  	}

	/// <summary>
	/// Turns "$$"-separated markup into nodes that take their font, color, depth and effects from
	/// the given label. "[L]" or "[R]" sets the block's pivot, "[[atlas$sprite]]" or
	/// "[[atlas$sprite$scale]]" adds a sprite, and any other piece becomes a text node. The anchor
	/// starts at the label's local position.
	/// </summary>
	public static GameObject CreateRichText(Transform parent, string text, UILabel uiLabel)
	{
		RTDataRaw data = new RTDataRaw();
		data.info.x = uiLabel.transform.localPosition.x;
		data.info.y = uiLabel.transform.localPosition.y;
		
		string[] strLabs = text.Split(new string[]{ "$$" }, System.StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < strLabs.Length; i++)
		{
			string content = strLabs[i];
			
			if (content == "[L]" || content == "[R]")
			{
				// The anchor x moves by half the label's drawn width, so the block's left or right
				// edge is placed that far from the label's position.
				float tmpWidth = uiLabel.drawingDimensions.z - uiLabel.drawingDimensions.x;
				
				if (content == "[L]")
				{
					data.info.pivot = UIWidget.Pivot.Left;
					data.info.x -= (tmpWidth / 2);
				}
				else
				{
					data.info.pivot = UIWidget.Pivot.Right;
					data.info.x += (tmpWidth / 2);
				}
			}
			else if (content.Length > 4 && content[0] == '[' && content[1] == '[' && content[content.Length - 2] == ']' && content[content.Length - 1] == ']')
			{
				// Strips the outer brackets, so "[[ui$icon$0.5]]" becomes "ui$icon$0.5" and splits
				// into atlas path, sprite name and scale. Pieces with fewer than two parts are
				// dropped.
				content = content.Substring(2, content.Length - 4);
				
				string[] tmpArr = content.Split(new char[]{'$'});
				
				if (tmpArr.Length >= 2)
				{
					RTNodeRaw rNode = new RTNodeRaw();
					
					rNode.type = "sprite";
					rNode.atlas = RichTextUtil.GetAtlas(tmpArr[0]);
					rNode.spriteName = tmpArr[1];
					rNode.color = Color.white;
					rNode.depth = uiLabel.depth;
					
					if (tmpArr.Length >= 3)
					{
						// float.Parse throws on a malformed scale. The scale is read with the invariant
						// culture's decimal point, so "0.4" is 0.4 whatever the system's culture.
						rNode.scale = float.Parse(tmpArr[2], System.Globalization.CultureInfo.InvariantCulture);
					}
					
					data.nodes.Add(rNode);
				}
			}
			else
			{
				RTNodeRaw node = new RTNodeRaw();
				
				node.text = content;
				
				if (uiLabel != null)
				{
					node.trueTypeFont = uiLabel.trueTypeFont;
					node.fontSize = uiLabel.fontSize;
					node.color = uiLabel.color;
					node.depth = uiLabel.depth;
					node.effectDistance = uiLabel.effectDistance;
					node.effectStyle = uiLabel.effectStyle;
				}

				data.nodes.Add(node);
			}
		}

		// The given label is reused as the object for the first text node, so it is moved under the
		// new root.
		return CreateRichText(parent, data, new List<UILabel>() { uiLabel });
	}

  	/// <summary>
  	/// Maps serialized nodes to runtime ones. An empty font name falls back to the default font,
  	/// the color string is read as RRGGBB hex, and the atlas is loaded only when a path is given.
  	/// </summary>
  	private static RTDataRaw ConvDataRaw(RTData data)
  	{
    		RTDataRaw dataRaw = new RTDataRaw();
    		dataRaw.info = data.info;

    		for (int i = 0; i < data.nodes.Count; i++)
    		{
      			RTNode node = data.nodes[i];
      			RTNodeRaw rNode = new RTNodeRaw();

      			rNode.type = node.type;
      			rNode.scale = node.scale;
      			rNode.text = node.text;
      			rNode.trueTypeFont = RichTextUtil.GetFont(node.fontName);
      			rNode.fontSize = node.fontSize;
      			rNode.color = RichTextUtil.String2Color(node.color);
      			rNode.atlas = string.IsNullOrEmpty(node.atlas) ? null : RichTextUtil.GetAtlas(node.atlas);
      			rNode.spriteName = node.sprName;

      			dataRaw.nodes.Add(rNode);
    		}

    		return dataRaw;
  	}

  	public static GameObject CreateRichText(Transform parent, RTData data)
  	{
    		RTDataRaw dataRaw = ConvDataRaw(data);
    		return CreateRichText(parent, dataRaw);
  	}

  	/// <summary>
  	/// Lays nodes out in rows no wider than data.info.w. offSetX is where the next item starts in
  	/// the current row, and width is the space left in that row. A text node that does not fit is
  	/// cut at a word boundary and its remainder is processed again on the next row.
  	/// </summary>
  	private static GameObject CreateRichText(Transform parent, RTDataRaw data, List<UILabel> uiLabels = null)
  	{
    		GameObject rootObj = new GameObject();
    		rootObj.name = "rtRoot";
    		rootObj.transform.parent = parent;
		rootObj.transform.localEulerAngles = Vector3.zero;
		rootObj.transform.localScale = Vector3.one;
		
		float offSetX = 0;
		TransformArray trfs = new TransformArray();

		if (data.nodes != null)
		{
			int nCount = 0;
			
			for (int i = 0; i < data.nodes.Count; i++)
			{
				RTNodeRaw node = data.nodes[i];
				
				GameObject sItemObj = null;
				
				// The count also includes the re-processing that follows each text split, so at
				// most 101 passes are made in total, whatever the node count.
				if (nCount++ > 100)
				{
					break;
				}
	
				// A supplied label is reused only for text nodes, in order, and is moved under the
				// root. Sprite nodes always get new objects.
				if (uiLabels != null && uiLabels.Count > 0 && node.type != "sprite")
				{
					sItemObj = uiLabels[0].gameObject;
					uiLabels.RemoveAt(0);
				}
				else
				{
					sItemObj = new GameObject();
				}
				
				sItemObj.transform.parent = rootObj.transform;
				sItemObj.transform.localEulerAngles = Vector3.zero;
				sItemObj.transform.localScale = Vector3.one * node.scale;

				UIWidget uiWidget = null;
				
				float width = data.info.w - offSetX;
				
				bool bTextSplit = false;
				
				if (data.nodes[i].type == "sprite")
				{
					sItemObj.name = "spr";

					UISprite uiSprite = sItemObj.AddComponent<UISprite>();
					uiWidget = uiSprite;

					uiSprite.atlas = node.atlas;
					uiSprite.spriteName = node.spriteName;
					uiSprite.depth = node.depth;

					// A sprite wider than the space left starts a new row. It is never scaled down
					// or split.
					if (width < uiSprite.drawingDimensions.z - uiSprite.drawingDimensions.x)
					{
						offSetX = 0;
						trfs.AddRow();
					}
				}
				else
				{
					
					sItemObj.name = "lab";
					
					UILabel uiLabel = sItemObj.GetComponent<UILabel>();
					if (uiLabel == null)
						uiLabel = sItemObj.AddComponent<UILabel>();
					
					uiWidget = uiLabel;

					uiLabel.text = node.text;
					uiLabel.fontSize = node.fontSize;
					uiLabel.trueTypeFont = node.trueTypeFont;
					uiLabel.depth = node.depth;
					uiLabel.effectStyle = node.effectStyle;
					uiLabel.effectDistance = node.effectDistance;
					uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
					
					// The whole text is too wide, so the first word is tried. If even that does
					// not fit, the text moves to a fresh row with the full width.
					if (width < uiLabel.drawingDimensions.z - uiLabel.drawingDimensions.x)
					{
						string firstWord = RichTextUtil.GetFirstWord(node.text);
						uiLabel.text = firstWord;
						
						if (width < uiLabel.drawingDimensions.z - uiLabel.drawingDimensions.x)
						{
							offSetX = 0;
							trfs.AddRow();
							
							width = data.info.w;
							
							// A single-word text is kept whole on the new row even if it is wider
							// than the row.
							if (firstWord != node.text)
							{
								uiLabel.text = node.text;
								if (width < uiLabel.drawingDimensions.z - uiLabel.drawingDimensions.x)
								{
									uiLabel.text = RichTextUtil.TrimLastWord(node.text);
									
									while (width < uiLabel.drawingDimensions.z - uiLabel.drawingDimensions.x)
									{
										uiLabel.text = RichTextUtil.TrimLastWord(uiLabel.text);
									}
									
									// Keeps only the part that did not fit, and i-- makes the loop
									// process that remainder next. For example, with "ab cd" cut
									// back to "ab ", the node continues with "cd".
									node.text = node.text.Substring(uiLabel.text.Length);
									i--;
									bTextSplit = true;
								}
							}
						}
						else
						{
							uiLabel.text = RichTextUtil.TrimLastWord(node.text);

							while (width < uiLabel.drawingDimensions.z - uiLabel.drawingDimensions.x)
							{
								uiLabel.text = RichTextUtil.TrimLastWord(uiLabel.text);
							}

							node.text = node.text.Substring(uiLabel.text.Length);
							i--;
							bTextSplit = true;
						}
					}
				}
				
				if (uiWidget != null)
				{
					uiWidget.color = node.color;
					uiWidget.pivot = UIWidget.Pivot.BottomLeft;
					
					float height = uiWidget.drawingDimensions.w - uiWidget.drawingDimensions.y;
					
					sItemObj.transform.localPosition = new Vector3(offSetX, 0, 0);
					
					// The advance is multiplied by the node's scale because the drawn dimensions
					// are in the unscaled local space of the widget.
					offSetX += (uiWidget.drawingDimensions.z - uiWidget.drawingDimensions.x) * node.scale;
					
					sItemObj.name += "_" + trfs.CurRow + "_" + trfs.CurCol;
					
					trfs.AddTransform(sItemObj.transform);
				}
				
				// After a split, the rest of the text always starts on a new row, even if some
				// width remains.
				if (bTextSplit == true)
				{
					offSetX = 0;
					trfs.AddRow();
				}
			}
		}
		
		trfs.ReOrder();
		// The root's position is derived from the block's total width and height as measured after
		// ReOrder.
		rootObj.transform.localPosition = RichTextUtil.CalcCenter(data.info.pivot, data.info.x, data.info.y, trfs.Width, trfs.Height);

    		return rootObj;
  	}
}

class RichTextUtil
{
  	public static string s_FontNameDefault = "FZHTJW";
  
	public static bool IsChinese(char ch)
  	{
    		// Accepts only the CJK Unified Ideographs range U+4E00 to U+9FA5. Such characters
    		// count as a word each, so text may break between any two of them.
    		return ch >= 0x4e00 && ch <= 0x9fa5;
  	}

  	/// <summary>
  	/// Reads hex digits, shifting by 16 for every character. A character that is not a hex digit
  	/// still shifts but adds nothing, so "ff" gives 255 and "f?" gives 240. For example, 'a' is 97,
  	/// and 97 - 87 gives 10.
  	/// </summary>
  	public static int Hex2Int(string str)
  	{
    		int value = 0;

    		for (int i = 0; i < str.Length; i++)
    		{
      			char ch = str[i];

      			value = value * 0x10;
      			
      			if (ch >= '0' && ch <= '9')
      			{
        				value += ch - 48;
      			}
      			else if (ch >= 'a' && ch <= 'f')
      			{
        				value += ch - 87;
      			}
      			else if (ch >= 'A' && ch <= 'F')
      			{
        				value += ch - 55;
      			}
    		}

    		return value;
  	}
  
  	public static Font GetFont(string fontName)
  	{
    		fontName = string.IsNullOrEmpty(fontName) ? s_FontNameDefault : fontName;
    		return ResourceMgr.GetRes<Font>("Fonts/" + fontName, true);
  	}
  
  	public static UIAtlas GetAtlas(string path)
  	{
    		return ResourceMgr.GetRes<GameObject>(path, true).GetComponent<UIAtlas>();
  	}
  
	/// <summary>
	/// Returns the text up to, but not including, the first space or CJK character, so "ab cd"
	/// gives "ab". If the text starts with one of those characters, only that one character is
	/// returned.
	/// </summary>
	public static string GetFirstWord(string text)
  	{
    		if (string.IsNullOrEmpty(text))
    		{
      			return text;
    		}
    		
    		char c = text[0];
    		if (c == ' ' || IsChinese(c))
    		{
      			return text.Substring(0, 1);
    		}

    		string tmpText = text;
    		for (int i = 1; i < text.Length; i++)
    		{
      			c = text[i];
      			
      			if (c == ' ' || IsChinese(c))
      			{
        				tmpText = text.Substring(0, i);
        				break;
      			}
		}

    		return tmpText;
  	}
  
  	/// <summary>
  	/// Drops the last word but keeps the separator before it: "ab cd" gives "ab ". A trailing space
  	/// or CJK character is removed alone. Text with no separator gives an empty string.
  	/// </summary>
  	public static string TrimLastWord(string text)
  	{
    		if (string.IsNullOrEmpty(text))
    		{
      			return text;
    		}
    		
    		char c = text[text.Length - 1];
    		if (c == ' ' || IsChinese(c))
    		{
      			return text.Substring(0, text.Length - 1);
    		}
    
    		string tmpText = string.Empty;
    		for (int i = 1; i < text.Length; i++)
    		{
      			c = text[text.Length - 1 - i];
      			if (c == ' ' || IsChinese(c))
      			{
        				tmpText = text.Substring(0, text.Length - i);
        				break;
      			}
    		}
    
    		return tmpText;
  	}
  
  	/// <summary>
  	/// Any string that is not exactly six characters gives white. "FF8000", for example, gives r 1,
  	/// g 128/255 and b 0.
  	/// </summary>
  	public static Color String2Color(string strColor)
  	{
    		Color tmp = new Color(1, 1, 1);
    		
    		if (strColor != null && strColor.Length == 6)
    		{
      			tmp.r = Hex2Int(strColor.Substring(0, 2)) / 255f;
      			tmp.g = Hex2Int(strColor.Substring(2, 2)) / 255f;
      			tmp.b = Hex2Int(strColor.Substring(4, 2)) / 255f;
    		}
    
    		return tmp;
  	}

	/// <summary>
	/// Pivots not listed here, such as Center, offset x and y by half of w and h. For example,
	/// pivot Left with x 100 gives cx 100 and cy equal to y - h/2.
	/// </summary>
	public static Vector3 CalcCenter(UIWidget.Pivot pivot, float x, float y, float w, float h)
	{
		float cx = x - (w / 2);
		float cy = y - (h / 2);
		
		if (pivot == UIWidget.Pivot.Left)
		{
			cx = x;
		}
		else if (pivot == UIWidget.Pivot.Right)
		{
			cx = x - w;
		}
		else if (pivot == UIWidget.Pivot.Top)
		{
			cy = y - h;
		}
		else if (pivot == UIWidget.Pivot.Bottom)
		{
			cy = y;
		}
		else if (pivot == UIWidget.Pivot.TopLeft)
		{
			cx = x;
			cy = y - h;
		}
		else if (pivot == UIWidget.Pivot.TopRight)
		{
			cx = x - w;
			cy = y - h;
		}
		else if (pivot == UIWidget.Pivot.BottomLeft)
		{
			cx = x;
			cy = y;
		}
		else if (pivot == UIWidget.Pivot.BottomRight)
		{
			cx = x - w;
			cy = y;
		}
		
		return new Vector3(cx, cy, 0);
	}
}
