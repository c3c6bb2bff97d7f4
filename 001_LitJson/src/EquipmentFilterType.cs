// Sprite filter of a PetInfo (its IsInSprite argument); NullFilter applies none.
public static class EquipmentFilterType
{
	public const int NullFilter = 0;
}
