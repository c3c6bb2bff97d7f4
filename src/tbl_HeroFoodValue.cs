/*
 * FoodProperty starts as a five-entry zero array, kept apart from the five Str to Spd fields.
 */
using UnityEngine;
#region Table
public class tbl_HeroFoodValue
{
	//英雄职业(0)
	public int Class;
	
	//英雄稀有度(1)
	public int Rare;
	
	//料理和英雄相符进化的料理属性值(4 - 8)
	public int[] FoodProperty = new int[5];	
	
	public int Str;
	public int Agi;
	public int Int;
	public int Vit;
	public int Spd;
}
#endregion
