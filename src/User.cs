/// <summary>
/// Field-only guild records covering stage states, guild lists, members, applications, send logs
/// and rank awards. NTM_GuildMember is the only class with logic. Its two read-only properties
/// build a fresh object from the member's fields on every read: EntrustMember copies into a
/// PELVATIA_FriendInfo, and OtherPlayer copies into an NTM_OtherPlayer whose major is a new
/// NTM_Hero. Because each read allocates anew, changes made to a returned object never reach the
/// member.
/// </summary>
public class PELVATIA_GuildAttackInfo
{
    public string name;
    public int icon;
    public long time;
}

public class PELVATIA_OpenGuildStage
{
    public int rt;
    public string err;
    public int attack_count;
    public int active_value;
    /// <summary>
    /// Each NTM_GuildStageState pairs an enemy_id with its enemy_hp. NTM_GetGuildStage carries the
    /// same array per stage.
    /// </summary>
    public NTM_GuildStageState [] hp_list;
    public PELVATIA_GuildAttackInfo attackdata;
}

public class PELVATIA_GetGuildStage
{
    public int rt;
    public string err;
    public NTM_GetGuildStage[] StageList;
    public int old_rank;
    public int new_rank;
    public int AddGuildExp;
}

public class NTM_GetGuildStage
{
    public int stage_id;
    public int stage_state;
    public long start_time;
    public int attack_count;
    public int sub_stage_id;
    public NTM_GuildStageState[] hp_list;
    public PELVATIA_GuildAttackInfo attackdata;
}

public class NTM_GuildStageState
{
    public int enemy_id;
    public int enemy_hp;
}


public class PELVATIA_FindGuild
{
    public int rt;
    public string err;
    /// <summary>
    /// A single NTM_GuildList, not an array as in the list replies.
    /// </summary>
    public NTM_GuildList FindResult;
}


public class PELVATIA_GetGuildList
{
    public int rt;
    public string err;
    public NTM_GuildList[] GuildList;
    /// <summary>
    /// Plain int IDs here, while PELVATIA_GetApplyList returns full NTM_GuildMember records under
    /// the same name.
    /// </summary>
    public int[] ApplyList;
}

/// <summary>
/// Shared by the search, list, guild UI and battle UI replies.
/// </summary>
public class NTM_GuildList
{
    public int GuildId;
    public string GuildName;
    public string GuildIcon;
    public int JoinType;
    public int MinLev;
    public int MemberNum;
    public string Notice;
    public int GuildPos;
    public int ActiveValue;
    public int GuildApplyNum;
    public int GuildLev;
    public int GuildExp;
    public int GuildMaxExp;
}

public class NTM_CreateGuild
{
    public int rt;
    public string err;
    public NTM_ItemChange ItemChange;
    public int guildid;
    public int GuildMaxExp;
    public NTM_GuildMember[] GuildMember;
}

public class PELVATIA_OpenGuildBattleUI
{
    public int rt;
    public string err;
    public int battle_phase;
    public int rest_sec;
    public int battle_result;
    public NTM_GuildList guild_info;
    public int battle_count;
    public int blood_bag_count;
}

public class PELVATIA_OpenGuildUI
{
    public int rt;
    public string err;
    /// <summary>
    /// One reply carries both the guild list with ApplyList and the current guild's own details and
    /// members.
    /// </summary>
    public NTM_GuildList [] GuildList;
    public int[] ApplyList;
    public int GuildId;
    public string GuildName;
    public string GuildIcon;
    public int JoinType;
    public int MinLev;
    public int MemberNum;
    public string Notice;
    public int GoldDragon;
    public int AllActive;
    public int GuildLev;
    public int GuildExp;
    public int GuildMaxExp;
    public NTM_GuildMember[] GuildMember;
}

public class PELVATIA_GuildDonate
{
    public int rt;
    public string err;
    public int GuildLev;
    public int GuildExp;
    public int GuildMaxExp;
    public NTM_ItemChange ItemChange;
}

public class PELVATIA_ApplyGuild
{
    public int rt;
    public string err;
    //剩余冷却时间
    public long remain;
}

public class NTM_GuildMember
{
    public int id;
    public string Name;
    public int Leader;
    public int Lv;
    public int Viplv;
    public int GuildPos;
    public int ActiveValue;
    public int FightPoint;
    public long LoginTime;
    public int WeaponStar;
    public long EntrustTime;
    public int LeaderLv;
    public int Star;
    public int Rare;
    public int PetID;
    public int Exploit;
    /// <summary>
    /// Copies nine fields into a new PELVATIA_FriendInfo. GuildPos, ActiveValue, FightPoint,
    /// LoginTime, WeaponStar, PetID and Exploit are not carried over.
    /// </summary>
    public PELVATIA_FriendInfo EntrustMember
    {
        get
        {
            PELVATIA_FriendInfo ret = new PELVATIA_FriendInfo();
            ret.EntrustTime = this.EntrustTime;
            ret.id = this.id;
            ret.Leader = this.Leader;
            ret.LeaderLv = this.LeaderLv;
            ret.Lv = this.Lv;
            ret.Name = this.Name;
            ret.Star = this.Star;
            ret.Rare = this.Rare;
            ret.Viplv = this.Viplv;
            return ret;
        }
    }
    /// <summary>
    /// Maps id to pid and Name to name, and builds major with Leader as its id plus Rare, LeaderLv
    /// and Star. Because these go through NTM_Hero's setters, their check strings are filled and
    /// major.checkData passes. The fields type, guildname and guildicon keep their defaults.
    /// </summary>
    public NTM_OtherPlayer OtherPlayer
    {
        get
        {
            NTM_OtherPlayer ret = new NTM_OtherPlayer();
            ret.pid = id;
            ret.name = Name;
            // A new hero on each read, so Equipids and Badge start at their initial sizes.
            ret.major = new NTM_Hero();
            ret.major.id = Leader;
            ret.major.Rare = Rare;
            ret.major.level = LeaderLv;
            ret.major.Star = Star;
            ret.fightpoint = FightPoint;
            ret.viplv = Viplv;
            ret.petid = PetID;
            ret.exploit = Exploit;
            ret.weaponstar = WeaponStar;
            return ret;
        }
    }
}

public class PELVATIA_GetApplyList
{
    public int rt;
    public string err;
    public NTM_GuildMember[] ApplyList;
}

public class PELVATIA_GetSendLog
{
    public int rt;
    public string err;
    public NTM_GetSendLog[] log;
}

public class NTM_GetSendLog
{
    public int item_id;
    public string player_name;
    public long send_time;
    public string send_name;
}

public class PELVATIA_RankAward
{
    public int rt;
    public string err;
    public NTM_RankAward[] RankReward;
}

public class NTM_RankAward
{
    public long date;
    public int rank;
}
