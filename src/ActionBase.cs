using UnityEngine;

/// <summary>
/// Base of the chainable timed actions. Start resets an action, Step advances it by dt, and IsDone
/// reports when it has finished. The base does nothing and is done at once.
/// </summary>
public class ActionBase
{
    #region Interface
    /// <summary>
    /// 被调用者
    /// </summary>
    public Transform transform;

    /// <summary>
    /// 动作名称
    /// </summary>
    public string name;

    /// <summary>
    /// 是否使用FixedUpdate  
    /// 否则使用Update
    /// </summary>
    public bool isFixedUpdate = true;

    /// <summary>
    /// 开始该动作
    /// </summary>
    public virtual void Start()
    { }

    /// <summary>
    /// 逻辑更新
    /// </summary>
    public virtual void Step(float dt)
    { }

    /// <summary>
    /// 该动作是否完成
    /// </summary>
    public virtual bool IsDone()
    {
        return true;
    }
    #endregion
}
