// Condition of an exchange event row; numbered in order of first use.
public enum EExchangeCondition
{
	AlwaysTime = 0,
}
