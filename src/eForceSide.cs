// Side of a battle (index into the per-side arrays, such as the pets handed to CampaignMain): the left side is the player's.
public enum eForceSide
{
	FORCE_LEFT = 0,
	FORCE_RIGHT = 1,
}
