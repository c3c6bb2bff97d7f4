// Item rarity steps, lowest first (UI_SuccessDialog groups them into five description tiers).
public enum ItemRareEnum
{
	Common = 0,
	ChuMing,
	LiangHao,
	XiShi,
	JingXin,
	ZhenCai,
	HuiHuang,
	ShiShi,
	FuHe,
	HaoHua,
	ChuanOu,
	XianOu,
	ChanOu,
	ShenOu,
	ShenShen,
}
