// Sprite filter of a PetInfo or HeroInfo (its IsInSprite argument); NullFilter, none, is what an owned hero or pet is
// listed with: IsInSprite 1, as the lists tell owned ones (1) from those still in soul stones (0).
public static class EquipmentFilterType
{
	public const int NullFilter = 1;
}
