/*
 * Static entry points for account, currency, mission and event analytics calls. Every method body
 * is empty, so each call returns without effect. GetDeviceID returns s_DeviceID, which nothing in
 * the class assigns after its string.Empty initializer.
 */
using System.Collections.Generic;
using UnityEngine;

// ApplicationController类型实例化的时候 请调用 OnStart();
// ApplicationController类型结束的时候 请调用 OnEnd();

// 游戏登录时 请调用 SetAccount(accountId);
// 游戏登录时 请调用 SetAccountName(accountName);
// 游戏角色升级时 请调用 SetLevel(level);
// 游戏角色选定服务器/分区时 请调用 SetGameServer(gameServer);

// 游戏充值请求时 请调用 OnChargeRequest(orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
// 游戏充值成功时 请调用 OnChargeSuccess(orderId);
// 游戏奖励时 请调用 OnReward(virtualCurrencyAmount, reason);
// 游戏内道具购买时 请调用 OnPurchase(item, itemNumber, priceInVirtualCurrency);
// 游戏内道具使用时 请调用 OnUse(item, itemNumber);

// 游戏内事件统计时 请调用 OnEvent(eventId, type);


public class TalkingGameHelper
{
    private static string s_DeviceID = string.Empty;
    public static string GetDeviceID()
    {
        return s_DeviceID;
    }

    #region Account
    // 游戏启动
    public static void OnStart()
    {
    }

    // 游戏关闭
    public static void OnEnd()
    {
    }

    public static void SetAccount(string accountId)
    {
    }

    public static void SetAccountName(string accountName)
    {
    }

    public static void SetLevel(int level)
    {
    }

    public static void SetGameServer(string gameServer)
    {
    }
    #endregion

    #region Currency

    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
    }

    public static void OnChargeSuccess(string orderId)
    {
    }

    public static void OnReward(double virtualCurrencyAmount, string reason)
    {
    }

    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
    }

    public static void OnUse(string item, int itemNumber)
    {
    }
    #endregion

    #region Mission
    /// <summary>
    /// The mission methods are private, so only code inside this class can call them.
    /// </summary>
    private static void OnBegin(string missionId)
    {
    }

    private static void OnCompleted(string missionId)
    {
    }

    private static void OnFailed(string missionId, string cause)
    {
    }
    #endregion

    #region Event
    private static void _OnEvent(string eventId, Dictionary<string, object> eventData)
    {
    }

    /// <summary>
    /// With a single string argument a call resolves to this overload, since the Dictionary
    /// overload needs two arguments; type and value then take their defaults.
    /// </summary>
    private static void _OnEvent(string eventId, string type = "type", string value = "value")
    {
    }

    /// <summary>
    /// type defaults to "type", so OnEvent(eventId) passes that literal.
    /// </summary>
    public static void OnEvent(string eventId, string type = "type")
    {
    }
    #endregion
}
