/*
 * Builds the game's confirmation, purchase and reward popups. Each static helper starts
 * UICommon.LoadUIRes on UIManager's coroutine host, then fills the loaded dialog with localized
 * text and a confirm callback. Purchase prompts compare a per-VIP counter with its limit and the
 * diamond balance, then choose between buying, sending the player to recharge, or showing a hint.
 * Reward helpers show a small dialog for up to four items and a larger one otherwise, and can
 * first play hero or pet animations one at a time. Opened-box rewards are drained from
 * UI_OpenItem's static lists in batches of ten, with s_Heros queueing the hero animations.
 * UI_ConfirmDialogModel1 is the two-button dialog: Awake binds its children, InitUI sets text and
 * callbacks, and a button runs the matching callback and destroys it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


/// <summary>
/// Apart from s_Heros these helpers hold no state; each returns before its dialog appears, because
/// all work runs in coroutines on UIManager's host.
/// </summary>
public class UI_ConfirmDialog
{
    /// <summary>
    /// Hero IDs still waiting for their acquisition animation in an opened-box reward flow;
    /// RewardDialogByOpenBoxs clears and refills it, and PlayGetHeroAct removes each ID once its
    /// animation has started.
    /// </summary>
    public static List<int> s_Heros = new List<int>();
    /// <summary>
    /// Shows the not-enough-diamonds dialog; confirming opens the recharge screen only when that
    /// system is open, and callback runs only after recharge has loaded, so with recharge closed it
    /// never runs.
    /// </summary>
    private static IEnumerator  NoDiamondGoRechargeUI(Confirm_Callback callback)
    {
        // The load is started on the host, not yielded, so the dialog appears independently of
        // this coroutine's trailing wait.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), delegate
            {
                UI_ConfirmDialogModel1 script = UIManager.GetConfirmDialogModel1();
                script.InitUI(GameData.GetLocalText("UI_ConfirmDialog", "insufficientDiamon"),
                              GameData.GetLocalText("UI_ConfirmDialog", "GoToRecharge"),
                              GameData.GetLocalText("UI_ConfirmDialog","goCharge"),new Confirm_Callback(delegate
                {
                    if (GameData.GetSystemIsOpen<UI_Recharge>())
                    {
                        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), delegate
                            {
                                UIManager.GetRecharge().InitData();
                                if (callback != null)
                                {
                                    callback();
                                }
                            }));
                    }
                }));
            }));
        // The wait comes after the load has been started, so it only delays the end of this
        // coroutine, not the dialog.
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Caller's entry point; callback reaches the recharge path only.
    /// </summary>
    public static void CreateNoDiamondGoRechargeUI(Confirm_Callback callback = null)
    {
        UIManager.GetCoroutineHost().StartCoroutine(NoDiamondGoRechargeUI(callback));
    }

    /// <summary>
    /// Waits half a second, then shows the power-limit recharge prompt. callback can run twice:
    /// once as soon as the dialog is set up, and again if the player confirms and the recharge
    /// screen loads.
    /// </summary>
    private static IEnumerator BuyPVEPowerToMaxTimesGoRechargeUI(Confirm_Callback callback)
    {
        yield return new WaitForSeconds(0.5f);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate
        {
            UI_ConfirmDialogModel2 script = UIManager.GetConfirmDialogModel2();
            script.DiffHandle();
            script.InitUI(GameData.GetLocalText("UI_ConfirmDialog", "hpMax"),
                          GameData.GetLocalText("UI_ConfirmDialog", "chargeForHpExpand"),
                          GameData.GetLocalText("UI_ConfirmDialog", "goCharge"), new Confirm_Callback(delegate
            {
                if (GameData.GetSystemIsOpen<UI_Recharge>())
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), delegate
                    {
                        UIManager.GetRecharge().InitData();
                        if (callback != null)
                        {
                            callback();
                        }
                    }));
                }
            }),2);

            // Runs right after InitUI, whatever the player later chooses.
            if (callback != null)
            {
                callback();
            }

        }));
    }

    /// <summary>
    /// Same flow as the power-limit prompt, including the double callback; only the texts differ.
    /// </summary>
    private static IEnumerator BuyRobGoldTimesToMaxTimesGoRechargeUI(Confirm_Callback callback)
    {
        yield return new WaitForSeconds(0.5f);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate
        {
            UI_ConfirmDialogModel2 script = UIManager.GetConfirmDialogModel2();
            script.DiffHandle();
            script.InitUI(GameData.GetLocalText("UI_ConfirmDialog", "robGoldMax"),
                          GameData.GetLocalText("UI_ConfirmDialog", "chargeForRobGoldExpand"),
                          GameData.GetLocalText("UI_ConfirmDialog", "goCharge"), new Confirm_Callback(delegate
            {
                if (GameData.GetSystemIsOpen<UI_Recharge>())
                {
                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_Recharge.GetResName(), delegate
                    {
                        UIManager.GetRecharge().InitData();
                        if (callback != null)
                        {
                            callback();
                        }
                    }));
                }
            }), 2);

            if (callback != null)
            {
                callback();
            }

        }));
    }


    /// <summary>
    /// The daily-limit hint is always shown; the recharge prompt follows only below the maximum VIP
    /// level, so a max-VIP player sees just the hint.
    /// </summary>
    public static void CreateBuyPVEPowerToMaxTimesGoRechargeUI(Confirm_Callback callback = null)
    {
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ConfirmDialog", "todayMax"));
        if (PlayerData.VipLevel < GameData.GetVipLvMax())
        {
            UIManager.GetCoroutineHost().StartCoroutine(BuyPVEPowerToMaxTimesGoRechargeUI(callback));
        }
    }

    /// <summary>
    /// Sends the buy-item request with argument 1. Nothing happens on a transport failure; a
    /// server-side failure (rt not Success) is only logged. On success it applies item changes,
    /// then the new power, counter and hint, then callback.
    /// </summary>
    private static void BuyPVEPower(Confirm_Callback callback)
    {
        HttpCmd cmd = HttpCmd.CmdBuyItem(1);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
        {
            Debug.Log("BuyPVEPower: " + strJson);

            if (ret == HttpResult.Success)
            {
                PELVATIA_PowerInfo powerInfo = GameJson.ToObject<PELVATIA_PowerInfo>(strJson);
                if (powerInfo.rt == (int)HttpResult.Success)
                {
                    // Item changes are applied first and PvEPower is then overwritten with the
                    // server's CurPvEPower, so the final power value is the server's.
                    PlayerData.UpdateItemChange(powerInfo.ItemChange, strJson);
                    PlayerData.PvEPower = powerInfo.CurPvEPower;
                    // Raising this counter makes the next CreateBuyPVEPowerUI price the following
                    // tier and compare a higher count with MaxCount.
                    PlayerData.AddVipCountByKey((int)ChangeType.PvEPower);
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_ConfirmDialog", "successBuy"));
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    Debug.Log(powerInfo.err); 
                }
            }
        }));
    }

    /// <summary>
    /// Opens the buy-power dialog and returns true without waiting. count, MaxCount and cost are
    /// captured when the dialog opens; at confirm time only the diamond balance is read again.
    /// </summary>
    public static bool CreateBuyPVEPowerUI(Confirm_Callback callback = null)
    {
        int count = PlayerData.GetVipCountByKey((int)ChangeType.PvEPower);
        int MaxCount = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyPvePowerTime);
        // Prices the next purchase: with count 2 recorded, the cost is the table entry for times
        // 3, and the same count is shown in the text.
        int cost = GameData.GetCostByTypeAndTimes((int)CostType.Power, count + 1);

        int vipLvMaxTimes = GameData.GetVipTimes(GameDataBase.GetData<tbl_VipConfig>().Count - 1,
            VipConfigType.BuyPvePowerTime);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate
        {

            UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_ConfirmDialog", "buyHp"),
                                                      string.Format(GameData.GetLocalText("UI_ConfirmDialog", "diamondForHp"), cost, count),
                                                      GameData.GetLocalText("UI_ConfirmDialog", "buy"),
                                                      cost, CoinTypeInfo.diamond, delegate
            {
                // Below the limit: not enough diamonds leads to the recharge prompt, otherwise to
                // the server purchase.
                if (count < MaxCount)
                {
                    if (cost > PlayerData.Diamond)
                    {
                        // No callback is passed here, so the caller's callback does not run on the
                        // recharge path.
                        CreateNoDiamondGoRechargeUI();
                    }
                    else
                    {
                        BuyPVEPower(callback);
                    }
                }
                else
                {
                    // At the limit the hint depends on whether a higher VIP level still exists.
                    if (PlayerData.VipLevel < GameData.GetVipLvMax())
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips1"));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_TopControl", "Tips2"));
                    }
                }
            });
        }));
        return true;
    }

    /// <summary>
    /// Prices count sweep tickets as the table cost for count, multiplied by count. For example,
    /// count 5 and a table cost of 10 show and check 50 diamonds. Nothing is bought here: when
    /// diamonds suffice only callback runs, so the caller does the purchase.
    /// </summary>
    public static void CreateBuyMopupTicketUI(int count, Confirm_Callback callback = null, Confirm_Callback callback2 = null)
    {
        int cost = GameData.GetCostByTypeAndTimes((int)CostType.Sweep, count);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate 
        {
            UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_ConfirmDialog", "buyMopup"),
                                                      string.Format(GameData.GetLocalText("UI_ConfirmDialog", "diamondForMopup"), cost * count, count.ToString()),
                                                      GameData.GetLocalText("UI_ConfirmDialog", "buy"),
                                                      cost * count,
                                                      CoinTypeInfo.diamond,
                                                      delegate
                                                      {
                                                          if (cost * count > PlayerData.Diamond)
                                                          {
                                                              // callback2 is handed to the recharge prompt and
                                                              // runs only after the recharge screen loads.
                                                              CreateNoDiamondGoRechargeUI(callback2);
                                                              // Runs at once, before the prompt coroutine has
                                                              // loaded anything.
                                                              UI_Recharge.SetReturnFlag(false);
                                                          }
                                                          else
                                                          {
                                                              if(callback != null)
                                                              {
                                                                callback();
                                                              }
                                                          }
                                                      });
        }));
    }

    /// <summary>
    /// Unlike the power purchase, at the limit callback still runs, so the caller handles the
    /// limit. The purchase itself is also left to callback.
    /// </summary>
    public static void CreateBuyRobTargetRefresh(Confirm_Callback callback = null)
    {
        int count = PlayerData.GetVipCountByKey((int)ChangeType.RobTargetRefresh);
        int cost = GameData.GetCostByTypeAndTimes((int)CostType.RefreshTarget, count + 1);
        int MaxCount = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyRobTargetRefresh);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel3.GetResName(), delegate 
        {
            UIManager.GetConfirmDialogModel3().InitUI(GameData.GetLocalText("UI_ConfirmDialog", "buyRefresh"),
                                                      string.Format(GameData.GetLocalText("UI_ConfirmDialog", "diamondForRefresh"), cost, count),
                                                      GameData.GetLocalText("UI_ConfirmDialog", "buy"),
                                                      cost,
                                                      CoinTypeInfo.diamond,
                  delegate
                  {
                      // The same captured count/MaxCount/cost pattern as CreateBuyPVEPowerUI.
                      if (count < MaxCount)
                      {
                          if (cost > PlayerData.Diamond)
                          {
                              CreateNoDiamondGoRechargeUI();
                          }
                          else if (callback != null)
                          {
                              callback();
                          }
                      }
                      else if (callback != null)
                      {
                          callback();
                      }
                  });
        }));

    }

    /// <summary>
    /// Up to four items go to UI_MissionDialog. Five or more go to UI_BigWheelTenReward, which
    /// takes lists, so the arrays are copied into new List&lt;int&gt; instances.
    /// </summary>
    public static void RewardDialog(int[] itemIDs, int[] itemNums, string TitleDes)
    {
        if (itemIDs.Length <= 4)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate
            {
                UI_MissionDialog script = UIManager.GetMissionDialog();
                script.InitData(itemIDs, itemNums, TitleDes);
            }));
        }
        else
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigWheelTenReward.GetResName(), delegate
            {
                UI_BigWheelTenReward script = UIManager.GetBigWheelTenReward();
                script.InitData(new List<int>(itemIDs), new List<int>(itemNums), TitleDes);
            }));
        }
    }

    /// <summary>
    /// Plays acquisition animations for the rewards in order: IDs 10001–19999 are treated as heroes
    /// and 40001–49999 as pets, and other IDs are skipped. After each animation the coroutine waits
    /// until UI_PubsBg is gone, so only one plays at a time; callback runs after the last.
    /// </summary>
    public static IEnumerator GetHeroOrPet(List<int> id , System.Action callback = null)
    {
            for (int i = 0; i < id.Count; i++ )
            {
                if (id[i] >= 10001 && id[i] < 20000)
                {
                    // Looked up before the animation; whether an entry was found is passed as
                    // PlayAnim2's last argument.
                    NTM_Hero nGetHero = HeroWrapper.GetHeroByID(id[i]);

                    // Heroes also need UI_PubsBackground's resources; GetResName returns a list
                    // that is then extended here.
                    List<string> names = UI_PubsBg.GetResName();
                    names.AddRange(UI_PubsBackground.GetResName());

                    // Yielding the started coroutine suspends this loop until the resources have
                    // loaded.
                    yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(names, null));

                    UI_PubsBg ui = (UI_PubsBg)UIManager.GetPubsBg();
                    // Heroes get an empty close action, because advancing to the next ID is done
                    // by the wait loop below, not by the dialog.
                    ui.initData(() =>
                    {
                        return;
                    });
                    UI_PubsBg.PlayAnim2(id[i], HeroWrapper.FindHeroInfo(id[i]).InitStar, nGetHero != null);
                }
                else if (id[i] > 40000 && id[i] < 50000)
                {
                    NTM_Pet nGetPet = HeroWrapper.GetPetByID(id[i]);

                    yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsBg.GetResName(), null));

                    UI_PubsBg ui = (UI_PubsBg)UIManager.GetPubsBg();
                    ui.initData(null);
                    // Only the pet path moves the dialog onto the curtain layer.
                    UICommon.SetUILayerCurtain(ui.gameObject);

                    // Pets always animate with star value 1 instead of a table InitStar.
                    UI_PubsBg.PlayAnim2(id[i], 1, nGetPet != null);
                }

                // This also runs for skipped IDs; when no UI_PubsBg exists the loop exits at once.
                while (UIManager.UIExist<UI_PubsBg>())
                {
                    yield return null;
                }
            }

            if(callback != null)
            {
                callback();
            }
    }

    /// <summary>
    /// Loads the reward dialog's resources, then plays all hero/pet animations, and only fills the
    /// dialog in GetHeroOrPet's final callback, so the rewards appear after the last animation
    /// closes.
    /// </summary>
    public static void RewardDialogWithHero(List<int> itemIDs, List<int> itemNums, string TitleDes)
    {
        if (itemIDs.Count <= 4)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate
            {
                UIManager.GetCoroutineHost().StartCoroutine(GetHeroOrPet(itemIDs, delegate
                {
                    UI_MissionDialog script = UIManager.GetMissionDialog();
                    script.InitData(itemIDs, itemNums, TitleDes, null);
                }));
            }));
        }
        else
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigWheelTenReward.GetResName(), delegate
            {

                UIManager.GetCoroutineHost().StartCoroutine(GetHeroOrPet(itemIDs, delegate
                {
                    UI_BigWheelTenReward script = UIManager.GetBigWheelTenReward();
                    script.InitData(itemIDs, itemNums, TitleDes, null);
                }));
            }));
        }
    }

    

	/// <summary>
	/// List version of RewardDialog without animations; it uses the same four-item threshold and
	/// passes null as InitData's extra argument.
	/// </summary>
	public static void RewardDialog(List<int> itemIDs, List<int> itemNums, string TitleDes)
    {
        if (itemIDs.Count <= 4)
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate
            {
                UI_MissionDialog script = UIManager.GetMissionDialog();
                script.InitData(itemIDs, itemNums, TitleDes, null);
            }));
        }
        else
        {
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigWheelTenReward.GetResName(), delegate
            {
                UI_BigWheelTenReward script = UIManager.GetBigWheelTenReward();
                script.InitData(itemIDs, itemNums, TitleDes, null);
            }));
        }
    }


     /// <summary>
     /// Plays one hero's animation. Its close action either starts the next hero queued in s_Heros
     /// or, when the queue is empty, shows the whole batch in UI_BigWheelTenReward. Closing that
     /// dialog continues with any remaining opened-box items, so the chain proceeds through UI
     /// callbacks, not nested calls.
     /// </summary>
     public static void PlayGetHeroAct(int id, List<int> itemIDs, List<int> itemNums)
     {
         int heroid = id;
         NTM_Hero nGetHero = HeroWrapper.GetHeroByID(heroid);
        tbl_HeroInfo heroinfo = HeroWrapper.FindHeroInfo(heroid);
        List<string> names = UI_PubsBg.GetResName();
        names.AddRange(UI_PubsBackground.GetResName());

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(names, delegate
        {
            UI_PubsBg ui = (UI_PubsBg)UIManager.GetPubsBg();
            ui.initData(() =>
            {
                // Read when the animation closes; by then the Remove below has already dropped
                // heroid, so s_Heros[0] is the next queued hero.
                if(s_Heros.Count > 0)
                {
                    PlayGetHeroAct(s_Heros[0], itemIDs, itemNums);
                }
                else
                {

                    UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigWheelTenReward.GetResName(), delegate
                    {
                        UI_BigWheelTenReward script = UIManager.GetBigWheelTenReward();
                        script.InitData(itemIDs, itemNums, GameData.GetLocalText("UI_BackpackList", "GetAward"), () =>
                        {
                            if(UI_OpenItem.s_ItemIDs.Count > 0)
                            {
                                RewardDialogByOpenBoxs();
                            }
                        });
                    }));
                }
            });

            // The branches differ only in PlayAnim2's last argument: whether GetHeroByID found an
            // existing entry.
            if (nGetHero == null)
            {
                UI_PubsBg.PlayAnim2(heroid, HeroWrapper.FindHeroInfo(heroid).InitStar,false);
            }
            else
            {
               
                UI_PubsBg.PlayAnim2(heroid, HeroWrapper.FindHeroInfo(heroid).InitStar, true);
            }
			// List.Remove drops only the first match, so a hero that appears twice in a batch is
			// animated twice.
			s_Heros.Remove (heroid);
            
        }));

        
     }

     /// <summary>
     /// Takes the next batch of at most ten entries from the parallel lists UI_OpenItem.s_ItemIDs
     /// and s_Nums and removes them, then queues heroes in s_Heros. With heroes it starts the
     /// animation chain; without them it shows the reward dialog directly. Each dialog's close
     /// action calls this again while items remain: 23 items give batches of 10, 10 and 3.
     /// </summary>
     public static void RewardDialogByOpenBoxs()
     {

         // Cleared first, so heroes from an earlier batch can never leak into this one.
         s_Heros.Clear();
         List<int> itemIDs = new List<int>();
         List<int> itemNums = new List<int>(); 

         // Exactly ten items go to the else branch and are all taken at once, the same result as
         // here.
         if (UI_OpenItem.s_ItemIDs.Count > 10)
         {
             for (int i = 0; i < 10; i++)
             {
                 itemIDs.Add((int)UI_OpenItem.s_ItemIDs[i]);
                 itemNums.Add((int)UI_OpenItem.s_Nums[i]);
             }

             for (int i = 0; i < 10; i++)
             {
                 // Removing the value at index 0 removes that first element, so ten passes drop
                 // exactly the ten entries copied above.
                 UI_OpenItem.s_ItemIDs.Remove(UI_OpenItem.s_ItemIDs[0]);
                 UI_OpenItem.s_Nums.Remove(UI_OpenItem.s_Nums[0]);
             }
         }
         else
         {
             for (int i = 0; i < UI_OpenItem.s_ItemIDs.Count; i++)
             {
                 itemIDs.Add((int)UI_OpenItem.s_ItemIDs[i]);
                 itemNums.Add((int)UI_OpenItem.s_Nums[i]);
             }

             UI_OpenItem.s_ItemIDs.Clear();
             UI_OpenItem.s_Nums.Clear();
         }

            for (int i = 0; i < itemIDs.Count; i++)
            {
                // Same hero range as GetHeroOrPet, 10001–19999.
                if (itemIDs[i] < 20000 && itemIDs[i] > 10000)
                {
                     s_Heros.Add(itemIDs[i]);
                }
            }
            // This loop only checks whether any hero exists; the first hit starts the chain at
            // s_Heros[0] and returns, leaving the reward dialog to the end of the chain.
            for (int i = 0; i < itemIDs.Count; i++)
            {
                if (itemIDs[i] < 20000 && itemIDs[i] > 10000)
                {
                    
                    PlayGetHeroAct(s_Heros[0], itemIDs, itemNums);
                    return;
                }
            }
        // Reached only when the batch has no heroes.
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_BigWheelTenReward.GetResName(), delegate
        {
            UI_BigWheelTenReward script = UIManager.GetBigWheelTenReward();
            script.InitData(itemIDs, itemNums, GameData.GetLocalText("UI_BackpackList", "GetAward"), () =>
                {
                    if (UI_OpenItem.s_ItemIDs.Count > 0)
                    {
                        RewardDialogByOpenBoxs();
                    }
                });
        }));
    }

}



/// <summary>
/// Two-button confirm dialog component. Awake must have bound the labels before InitUI writes them.
/// OK runs m_Callback; back, cancel and Escape run m_Callback2; both paths then destroy the dialog.
/// </summary>
public class UI_ConfirmDialogModel1 : MonoBehaviour
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    GameObject m_BtnBack;
    /// <summary>
    /// 确定按钮
    /// </summary>
    GameObject m_BtnOK;
    /// <summary>
    /// 确定按钮的文本
    /// </summary>
    UILabel m_uiLabelOK;
    /// <summary>
    /// 取消按钮的文本
    /// </summary>
    UILabel m_uiLabelNO;
	/// <summary>
	/// 取消
	/// </summary>
	GameObject m_BtnCancel;
	/// <summary>
	/// 标题
	/// </summary>
	UILabel m_uiLabelTitle;
    /// <summary>
    /// 内容
    /// </summary>
    UILabel m_uiLabelContent;

    /// <summary>
    /// Confirm action, run on OK just before the dialog is destroyed.
    /// </summary>
    Confirm_Callback m_Callback;
    /// <summary>
    /// Cancel action, run by returnBack for back, cancel and Escape.
    /// </summary>
    Cancel_Callback m_Callback2;
    int m_Cost;

    /// <summary>
    /// Builds a new list on each call, so callers may extend it; OnDestroy releases the same names.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> UI_ConfirmDialogModel1_name = new List<string>
        { 
		    "Tips/UI_ConfirmDialogModel1",
        };
        return UI_ConfirmDialogModel1_name;
    }

	void Awake ()
	{
        UICommon.ScreenAutoFit(gameObject);

        // Gives the bg sprite a BoxCollider sized to its width and height, so the backdrop area
        // takes part in NGUI's click raycasts.
        transform.Find("bg").gameObject.AddComponent<BoxCollider>().size = new Vector3(transform.Find("bg").GetComponent<UISprite>().width, transform.Find("bg").GetComponent<UISprite>().height);

        m_BtnBack = transform.Find("back").gameObject;
        m_BtnOK = transform.Find("ok_btn/ok").gameObject;
        m_uiLabelOK = transform.Find("ok_btn/ok_lbl").GetComponent<UILabel>();
        m_BtnCancel = transform.Find("cancel_btn/cancel").gameObject;
        m_uiLabelNO = transform.Find("cancel_btn/cancel_lbl").GetComponent<UILabel>();
        UILabel uiLabelNO = transform.Find("cancel_btn/cancel_lbl").GetComponent<UILabel>();
        m_uiLabelTitle = transform.Find("content/title").GetComponent<UILabel>();
        m_uiLabelContent = transform.Find("content/content").GetComponent<UILabel>();

        // Centered, freely resizing labels; InitUI later changes the content label's layout.
        SetLabel(m_uiLabelOK);
        SetLabel(m_uiLabelTitle);
        SetLabel(m_uiLabelContent);

        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		UIEventListener.Get(m_BtnOK).onClick = BtnClick;
		UIEventListener.Get(m_BtnCancel).onClick = BtnClick;


        // Reuses the scene object named "UI Curtain" or creates it from the asset cache, so every
        // dialog shares one parent.
        GameObject go;
        if (GameObject.Find("UI Curtain") == null)
        {
            go = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain")) as GameObject;
            go.name = "UI Curtain";
        }
        else
        {
                go = GameObject.Find("UI Curtain").gameObject;
        }
        transform.parent = go.transform;

        // Repeated after reparenting, so fitting and the layer apply to the dialog in its final
        // place in the hierarchy.
        UICommon.ScreenAutoFit(this.gameObject);
        UICommon.SetLayerWithChild(this.gameObject, 10);
	}

    void SetLabel(UILabel uiLabel)
    {
        uiLabel.pivot = UIWidget.Pivot.Center;
        uiLabel.alignment = NGUIText.Alignment.Center;
        uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;//自适应
    }

	void Start ()
	{
	}

    /// <summary>
    /// Cancel path: the cancel callback runs first, then the dialog is destroyed through UIManager.
    /// </summary>
    void returnBack()
    {
        if (m_Callback2 != null)
        {
            m_Callback2();
        }
		//删除本UI
        UIManager.DestroyConfirmDialogModel1();
    }

	void Update ()
	{
		// Registered again on every frame while the dialog exists, so Escape keeps mapping to
		// returnBack.
		UIManager.SetEscapeCallback<UI_ConfirmDialogModel1>(() =>
		{
            	returnBack();
		});
	}

    /// <summary>
    /// 替换标题、内容、按钮
    /// </summary>
    public void InitUI(string title, string content,string BtnDes, Confirm_Callback callback = null , Cancel_Callback callback2 =null)
    {
        // Callbacks are replaced, not combined; a second InitUI keeps only the last pair.
        m_Callback = callback;
        m_Callback2 = callback2;

		//标题
        m_uiLabelTitle.text = title;

        // Fixes the content width and lets the height grow with the text, left-aligned, which
        // overrides Awake's centered settings.
        m_uiLabelContent.SetDimensions(434, 28);
        m_uiLabelContent.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelContent.alignment = NGUIText.Alignment.Left;
        m_uiLabelContent.color = Color.white;
		//内容
        m_uiLabelContent.text = "[faf0b6]" + content + "[-]";

        // With no content, the title moves to the center of the dialog.
        if (content.Equals(string.Empty))
        {
            m_uiLabelTitle.transform.localPosition = new Vector3(0, 0, 0);
        }

        // The shade call depends on whether a cancel callback was given; both use 0.7.
        if (callback2 != null)
        {
            UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        }
        else
        {
            UIManager.GrayShade(-1, gameObject, 0.7f);
        }

		m_uiLabelOK.text = BtnDes;
    }

    /// <summary>
    /// Calls whose fourth argument is a delegate bind to the overload above; this one is chosen
    /// when a cancel-button label is passed, and an empty label keeps the prefab's text.
    /// </summary>
    public void InitUI(string title, string content, string BtnDes,string no = "", Confirm_Callback callback = null, Cancel_Callback callback2 = null)
    {
        m_Callback = callback;
        m_Callback2 = callback2;

        if (no != string.Empty )
        {
            m_uiLabelNO.text = no;
        }
        //标题
        m_uiLabelTitle.text = title;

        m_uiLabelContent.SetDimensions(434, 28);
        m_uiLabelContent.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelContent.alignment = NGUIText.Alignment.Left;
        m_uiLabelContent.color = Color.white;
        //内容
        m_uiLabelContent.text = "[faf0b6]" + content + "[-]";

        if (content.Equals(string.Empty))
        {
            m_uiLabelTitle.transform.localPosition = new Vector3(0, 0, 0);
        }
        if (callback2 != null)
        {
            UIManager.GrayShadeBg(-1, gameObject, 0.7f);
        }
        else
        {
            UIManager.GrayShade(-1, gameObject, 0.7f);
        }
        m_uiLabelOK.text = BtnDes;
    }
    
	//点击事件
    void BtnClick(GameObject obj)
    {
		// Back and cancel share one path, so both run the cancel callback.
		if (obj == m_BtnBack || obj == m_BtnCancel)
		{
            returnBack();
        }
        else if (obj == m_BtnOK)
        {
            // The confirm callback runs before destruction, so it can still open other dialogs
            // while this one exists.
            if (m_Callback != null)
            {
                m_Callback();
            }
            UIManager.DestroyConfirmDialogModel1();
        }
    }

    void OnDestroy()
    {
        // Removes this dialog's UIManager entry and releases the assets it was loaded from.
        UIManager.RemoveDict<UI_ConfirmDialogModel1>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
