// Name part kind of tbl_RandomNickName.NameType; numbered in order of first use.
public enum RandomNickNameType
{
	firstName = 1,
	middleName,
}
