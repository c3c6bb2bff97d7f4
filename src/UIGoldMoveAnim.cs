/*
 * Spawns gold or gem pieces that spin and bounce, then fly to a target and credit a share of a
 * total to the battle item counters. PlayAnim splits totalCount across objCount pieces and passes
 * each piece's share to its arrival callback. A gold piece credits gold and a gem piece credits
 * boxes. RobPlayAnim spawns one piece, picks gold or gem from goldRatio, and only destroys it on
 * arrival without crediting anything.
 */
using UnityEngine;

public class UIGoldMoveAnim : MonoBehaviour
{
	public const int NormalGoldCount = 5;
    public const int CritGoldCount = 10;

    public static void PlayAnim(Vector3 originPos, Vector3 targetPos, int objCount, int totalCount, bool isGold = true)
    {
        // ActionBounce receives the negation of this; for originPos.y of 0 that is 100.7.
        float deltaHeight = originPos.y - 100f - 0.7f;

        for (int i = 0; i < objCount; ++i)
        {
            string fileName = isGold ? "Prefabs/Scenes/Battle/gold01" : "Prefabs/Scenes/Battle/baoshi";
            GameObject newObj = ResourceMgr.CreateGameObject(fileName,null,false,false,true);
            newObj.transform.position = originPos;
            newObj.transform.localEulerAngles = new Vector3(90, Random.Range(0, 360), Random.Range(0, 360));
            ActionBounce parabolaMove = new ActionBounce(new Vector3(Random.Range(-20, 20), Random.Range(20, 30), Random.Range(-10, 10)),
                                                         -98f,
                                                         -deltaHeight,
                                                         3);
            parabolaMove.SetAttenuation(0.5f);
            // Divides what is left by the pieces left, so the shares add up exactly to totalCount:
            // 10 over 3 pieces gives 3, 3 and 4. Inside the loop objCount - i is at least 1, so
            // the division never hits zero.
            int gold = totalCount / (objCount - i);
            totalCount -= gold;
            // The piece arrives as the callback argument and its share is bound into the nested
            // callback, so each piece credits only its own amount.
            Action_CallbackO halfwayAction =
            new Action_CallbackO(obj =>
            {
                GameObject _newObj = (GameObject)obj;
                iAction.ClearAction(_newObj);
                iAction.AddAction(_newObj, new ActionSequence(new ActionMoveTo(0.5f, targetPos),
                                                                      new ActionCallback(new Action_CallbackI((int _gold) =>
                                                                      {
                                                                          GameObject.Destroy(_newObj);
                                                                          if (isGold)
                                                                              UIManager.GetBattleItem().addGold(_gold);
                                                                          else
                                                                              UIManager.GetBattleItem().addBox(_gold);
                                                                      }), gold)));
            });
            // The 2 s spin, the bounce and the 0.9 s wait start together; the halfway callback
            // calls ClearAction on the piece before the move to targetPos begins.
            iAction.AddAction(newObj, new ActionRotateBySimple(2, new Vector3(0, 0, 720)));
            iAction.AddAction(newObj, parabolaMove);
            iAction.AddAction(newObj, new ActionSequence(new ActionInterval(0.9f),
                                                         new ActionCallback(halfwayAction, newObj)));
        }
    }

    public static void RobPlayAnim(Vector3 originPos, Vector3 targetPos, float goldRatio = 1)
    {
        float deltaHeight = 5f;

        string gold = "Prefabs/Scenes/Battle/gold01";
        // Only a ratio below 1 can give a gem: with 0.7, draws of 71 to 99 exceed 70, so 29 of the
        // 100 integer outcomes pick the gem.
        if (goldRatio < 1 && Random.Range(0, 100) > goldRatio * 100)
            gold = "Prefabs/Scenes/Battle/baoshi";
        GameObject newObj = ResourceMgr.CreateGameObject(gold,null,false,false,true);
        // Starts 6.5 units above originPos: the bounce height of 5 plus 1.5.
        newObj.transform.position = new Vector3(0, deltaHeight + 1.5f, 0) + originPos;
        newObj.transform.localEulerAngles = new Vector3(90, Random.Range(0, 360), Random.Range(0, 360));
        ActionBounce parabolaMove = new ActionBounce(new Vector3(Random.Range(-5, 5), 5, Random.Range(-5, 5)),
                                                     -98f,
                                                     -deltaHeight,
                                                     3);
        parabolaMove.SetAttenuation(0.5f);
        Action_Callback destoryAction =
            new Action_Callback(() =>
            {
                GameObject.Destroy(newObj);
            });
        Action_Callback halfwayAction =
        new Action_Callback(() =>
        {
            iAction.ClearAction(newObj);
            // Aims 5 up and 5.5 back from targetPos, and the piece is destroyed on arrival without
            // changing any counter.
            iAction.AddActionWithCallback(newObj, new ActionMoveTo(0.5f, targetPos + new Vector3(0, 5f, -5.5f)), destoryAction);
        });
        iAction.AddAction(newObj, new ActionRotateBySimple(0.2f, new Vector3(0, 0, 720)));
        iAction.AddAction(newObj, parabolaMove);
        // The halfway step comes after only 0.2 s, the same length as the spin.
        iAction.AddActionWithCallback(newObj, new ActionInterval(0.2f), halfwayAction);
    }
}
