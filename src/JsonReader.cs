/*
 * Plain data classes describe a skill script: SkillData holds a list of ActionData, and each
 * action carries its number, type, remark, links to related actions and one payload object per
 * kind of action. Only ActionData_Create has behaviour, turning its BindType and IsBind fields
 * into an ObjectBindType. Several payloads name their target the same way, by object number,
 * target type and target index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A skill script: a path plus its ordered list of actions.
/// </summary>
public class SkillData
{
    public string Path;
    public List<ActionData> ActionList;
}

/// <summary>
/// Only the payload field that matches ActionType is expected to be set; the others stay null.
/// </summary>
public class ActionData
{
    /// <summary>
    /// RelatedData refers to actions through a field of the same name, ActionNumber.
    /// </summary>
    public int ActionNumber;
    public string Remark;
    public ActionTypeEnum ActionType;
    /// <summary>
    /// Other actions tied to this one, each with its own delay.
    /// </summary>
    public List<RelatedData> RelatedActionList;

    public ActionData_AnimFadeIn FadeInData;
    public ActionData_AnimFadeOut FadeOutData;
    public ActionData_Move MoveData;
    public ActionData_Turn TurnData;
    public ActionData_Create CreateData;
    public ActionData_Delete DeleteData;
    public ActionData_FloatNumber FloatNumberData;
    public ActionData_DamageBranch DamageBranchData;
    public ActionData_DeathBranch DeathBranchData;
    public ActionData_ShowHP ShowHPData;
    public ActionData_HeroIdle HeroIdleData;
    public ActionData_Empty EmptyData;
    
    public ActionData_Other OtherData;
    public ActionData_UserAction UserActionData;

    public ActionData_Camera CameraData;
    public ActionData_CameraHide CameraHideData;
    public ActionData_SceneShow SceneShowData;

    public ActionData_CallHero CallHeroData;

    public ActionData_SkillBreak SkillBreakData;
}

public class ActionData_AnimFadeIn
{
    public int ObjectNumber;
    public string AnimName;
    public int AnimLayer;
    public double AnimSpeed;
    public double AnimFadeInLength;
    public bool AnimLoop;
    public bool AnimInQueue;
    
    public int TartgetType;
}

public class ActionData_AnimFadeOut
{
    public int ObjectNumber;
    public string AnimName;
    public double AnimFadeOutLength;
}

public class ActionData_Move
{
    public int ObjectNumber;
    public double MoveSpeed;
    public double MoveTime;
    public double Distance;

    /// <summary>
    /// These three target fields are the same triple used by ActionData_Turn and ActionData_Create;
    /// ActionData_FloatNumber keeps only the number and the index.
    /// </summary>
    public int TargetObjectNumber;
    public int TargetType;
    public int TargetIndex;
}

public class ActionData_Turn
{
    public int ObjectNumber;
    public int TurnSpeed;

    public int TargetObjectNumber;
    public int TargetType;
    public int TargetIndex;
}

public class ActionData_Create
{
    /// <summary>
    /// Defaults to true, so a create action whose BindType stays at 0 binds unless IsBind is
    /// explicitly set false.
    /// </summary>
    public bool IsBind = true;

    public int ObjectNumber;
    public int ObjectType;
    public string ObjectName;
    public double ObjectLife;

    public int TargetObjectNumber;
    public int TargetType;
    public int TargetIndex;

    /// <summary>
    /// Rotation and position are six separate doubles, not vectors, so a consumer has to combine
    /// them itself.
    /// </summary>
    public double Rotate_x;
    public double Rotate_y;
    public double Rotate_z;
    public double Position_x;
    public double Position_y;
    public double Position_z;
    
    public bool IsShowSkillName;

    /// <summary>
    /// Because an int defaults to 0, leaving BindType unset hands the choice to IsBind in
    /// GetBindType.
    /// </summary>
    public int BindType;

    /// <summary>
    /// BindType 0 falls back to the IsBind flag, 1 means mirrored without binding, and any other
    /// value binds.
    /// </summary>
    public ObjectBindType GetBindType()
    {
        if (BindType == 0)
        {
            return IsBind ? ObjectBindType.Bind : ObjectBindType.NotBind;
        }
        else if (BindType == 1)
        {
            return ObjectBindType.NotBindButMirror;
        }
        else
        {
            // Every value besides 0 and 1 reaches this branch, including negatives; for example
            // BindType 5 or -1 both give Bind whatever IsBind holds.
            return ObjectBindType.Bind;
        }
    }
}

public class ActionData_Delete
{
    public int ObjectNumber;
    public double Delay;
}

public class ActionData_FloatNumber
{
    public double FloatTime;
    public int TargetObjectNumber;
    public int TargetIndex;
}

public class ActionData_DamageBranch
{
    public int ObjectNumber;
    public int BranchNumber;
}

public class ActionData_ShowHP
{
    public int ObjectNumber;
    public double ShowTime;
}

public class ActionData_DeathBranch
{
    public int ObjectNumber;
    public bool IsDeath;
}

public class ActionData_HeroIdle
{
    public int ObjectNumber;
}

/// <summary>
/// Has no fields; an action of this kind carries only the common ActionData fields.
/// </summary>
public class ActionData_Empty
{ }

public class ActionData_Other
{
    /// <summary>
    /// These constants are the values OtherType can take.
    /// </summary>
    public const int FollowUpAttack = 0;
    public const int HulkSmash = 1;
    public const int CameraShake = 2;
    public const int Pause = 3;
    public const int White = 4;
    public const int LT = 5;
    public const int StartFightBack = 6;
    public const int FightBackOver = 7;
    public const int ShowEffect = 8;
    public const int ChangeModel = 9;    
    public const int SwitchPos = 10;

    /// <summary>
    /// Holds one of the constants above; a value outside 0 to 10 matches none of them.
    /// </summary>
    public int OtherType;
    public float SkillPara;
    public float SkillPara2;
    public int SkillType;

}
public class ActionData_UserAction
{
    public int UserType;
}

public class ActionData_Camera
{
    /// <summary>
    /// The camera names two targets, each as a number, type and index, in the same pattern as the
    /// Move, Turn and Create payloads.
    /// </summary>
    public int Target1;
    public int TargetType1;
    public int TargetIndex1;

    public int Target2;
    public int TargetType2;
    public int TargetIndex2;

    public float ViewMoM;
    public float ViewTime;
    public float LookSpeed;

    public float OffsetX;
    public float OffsetY;
    public float OffsetZ;
}
public class ActionData_CameraHide
{
    public float HideTime;
}
public class ActionData_SceneShow
{
    public bool IsShow;
}

public class ActionData_CallHero
{
    public int ObjectNumber;
    public int BornPointIndex;
}

public class ActionData_SkillBreak
{
    /// <summary>
    /// The target is given by a single number, without the type and index that other payloads
    /// carry.
    /// </summary>
    public int TargetNumber;
}

public class RelatedData
{
    public int ActionNumber;
    public bool IsBindToStart;
    /// <summary>
    /// The delay counts from the related action's start when IsBindToStart is set.
    /// </summary>
    public double Delay;
    public string Remark;
}
