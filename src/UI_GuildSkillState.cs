using UnityEngine;

// Guild skill state screen (Union/UI_GuildSkillState); UIManager creates and destroys it only.
public class UI_GuildSkillState : MonoBehaviour
{
}
