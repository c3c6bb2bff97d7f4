// Side of a battle dialog speaker (tbl_DialogInfo); numbered in order of first use.
public enum DialogInfoDirection
{
	LEFT = 0,
}
