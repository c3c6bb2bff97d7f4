/*
 * Represents one battle step: its spells, trigger spells, triggers, buffs to remove and action
 * nodes, plus a state that moves from assemble to cast to done, or to interrupt or cancel. The
 * constructor creates the lists and calls Reset, which empties them and restores defaults, so a
 * node can be reused. Cast is a coroutine that runs the display manager's skill playback and
 * finishes the node only if nothing changed its state meanwhile. The StopCast overloads change
 * that state from outside and then tell the display manager to break or fast-forward the round.
 */
using System.Collections;
using System.Collections.Generic;

public class BattleNode
{
	public int BattleNodeIndex = -1;

	public List<BattleSpell> Spells;

	public List<BattleSpell> TriggerSpells;

	public List<TriggerNode> TriggerLists;

	public bool canbInterrupt;

	public BattleNodeState NodeState;

	public List<BattleBuff> RemoveBuffs;

	public int SuperIndex;

	public int SuperState;

	public int TriggerCount;

	public List<ActionNode> ActionNodes;

	public bool TriggerHandled;

	public BattleNode()
		: this(-1, -1)
	{
	}

	public BattleNode(int superindex, int superstate)
	{
		TriggerLists = new List<TriggerNode>();
		RemoveBuffs = new List<BattleBuff>();
		Spells = new List<BattleSpell>();
		TriggerSpells = new List<BattleSpell>();
		ActionNodes = new List<ActionNode>();
		SuperIndex = superindex;
		SuperState = superstate;
		// Reset must follow list creation because it clears every list; it also sets TriggerCount
		// to 10 and BattleNodeIndex back to -1.
		Reset();
	}

	public bool IsFirstTriggerSpell(BattleSpell spell)
	{
		if (TriggerSpells == null || TriggerSpells.Count == 0)
		{
			return false;
		}
		// Compares references, so a distinct but equal spell instance is not treated as first.
		return (object)TriggerSpells[0] == (object)spell;
	}

	public void Reset()
	{
		NodeState = BattleNodeState.BATTLE_STATE_ASSEMBLE;
		canbInterrupt = true;
		TriggerLists.Clear();
		RemoveBuffs.Clear();
		TriggerSpells.Clear();
		ActionNodes.Clear();
		Spells.Clear();
		TriggerCount = 10;
		BattleNodeIndex = -1;
		TriggerHandled = false;
	}

	public IEnumerator Cast()
	{
		// For example, a caster with Index 3 makes the node uninterruptible whatever
		// CanInterrupted holds.
		if (Spells.Count != 0 && Spells[0] != null && (Spells[0].SkillInfo.CanInterrupted == 2 || Spells[0].SpellCaster.Index < 6))
		{
			canbInterrupt = false;
		}
		NodeState = BattleNodeState.BATTLE_STATE_CAST;
		yield return Battle_Manager.DispManager.StartCoroutine(Battle_Manager.DispManager.StartPlaySkill(this));
		// If StopCast changed NodeState during playback, that state is kept and SubActionTimes is
		// not counted.
		if (NodeState == BattleNodeState.BATTLE_STATE_CAST)
		{
			NodeState = BattleNodeState.BATTLE_STATE_DONE;
			BattleMain.SubActionTimes++;
		}
	}

	public void StopCast(int state)
	{
		NodeState = (BattleNodeState)state;
		if (NodeState == BattleNodeState.BATTLE_STATE_INTERRUPT || NodeState == BattleNodeState.BATTLE_STATE_CANCEL)
		{
			Battle_Manager.DispManager.SetRoundBreak();
		}
		else
		{
			BattleMain.NextActionEnemy = -1;
			Battle_Manager.DispManager.SetRoundFastForward(flag: true);
		}
	}

	public bool StopCast(int caster, tbl_SkillInfo skillData)
	{
		// Interruptible nodes check the cloned members, while uninterruptible nodes check the live
		// BattleMembers.
		if (canbInterrupt)
		{
			if (!CheckState.CheckActionState(BattleMain.BattleMembersClone[caster], ActionState.CAN_USESKILL))
			{
				return false;
			}
			// The caster needs full soul, and failing returns false with NodeState unchanged.
			if (BattleMain.BattleMembersClone[caster].CurSP < GameConfig.MaxSoulValue)
			{
				return false;
			}
			if (skillData != null && skillData.Interrupt == 1)
			{
				SpellInterfaceClone.seed = SpellInterface.seedClone;
				if (Spells.Count != 0)
				{
					// Cancel is chosen when CanInterrupted is 0, when the first spell's caster is
					// not targeted, or when that caster has state 2048; an empty Spells list
					// interrupts.
					if (Spells[0].SkillInfo.CanInterrupted == 0)
					{
						NodeState = BattleNodeState.BATTLE_STATE_CANCEL;
					}
					else if (SpellInterfaceClone.FindSkillTarget(caster, skillData, BattleMain.NextActionEnemy).Contains(Spells[0].SpellCaster.Index))
					{
						if (Spells[0].SpellCaster.HasState(2048u))
						{
							NodeState = BattleNodeState.BATTLE_STATE_CANCEL;
						}
						else
						{
							NodeState = BattleNodeState.BATTLE_STATE_INTERRUPT;
						}
					}
					else
					{
						NodeState = BattleNodeState.BATTLE_STATE_CANCEL;
					}
				}
				else
				{
					NodeState = BattleNodeState.BATTLE_STATE_INTERRUPT;
				}
			}
			else
			{
				NodeState = BattleNodeState.BATTLE_STATE_CANCEL;
			}
			Battle_Manager.DispManager.SetRoundBreak();
		}
		else
		{
			if (!CheckState.CheckActionState(BattleMain.BattleMembers[caster], ActionState.CAN_USESKILL))
			{
				return false;
			}
			if (BattleMain.BattleMembers[caster].CurSP < GameConfig.MaxSoulValue)
			{
				return false;
			}
			BattleMain.NextActionEnemy = -1;
			Battle_Manager.DispManager.SetRoundFastForward(flag: true);
		}
		return true;
	}
}
