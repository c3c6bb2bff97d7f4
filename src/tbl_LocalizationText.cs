/*
 * Plain text row: file, key and text, plus a font size and style and alignment strings.
 */
using UnityEngine;
#region Table
public class tbl_LocalizationText
{
	//File(16)
	public string File;
	
	//Key(17)
	public string Key;
	
	//Text(18)
	public string Text;

    public int FontSize;

    public string FontSystle;

    public string FontAlign;
}
#endregion
