// Show flag of tbl_Recharge rows; normal is the default list.
public enum RechargeFlag
{
	normal = 0,
}
