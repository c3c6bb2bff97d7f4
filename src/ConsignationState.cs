// State of an entrust (consignation) from the server; numbered in order of first use, 0 for none.
public enum ConsignationState
{
	STATE_DOING = 1,
}
