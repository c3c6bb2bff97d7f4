/*
 * Spawns objCount box prefabs at originPos and runs two actions on each. Each box bounces for 0.9
 * s, then drops its remaining actions and flies to targetPos in 0.5 s. On arrival the box is
 * destroyed and adds one box to the battle item counter.
 */
using UnityEngine;

public class UIBoxMoveAnim : MonoBehaviour
{
    public static void PlayAnim(Vector3 originPos, Vector3 targetPos, int objCount)
    {
        // ActionBounce receives the negation of this; for originPos.y of 0 that is 100.1.
        float deltaHeight = originPos.y - 100f + 0.5f - 0.6f;

        for (int i = 0; i < objCount; ++i)
        {
            string fileName = "Prefabs/Scenes/Battle/BOX";
            GameObject newObj = ResourceMgr.CreateGameObject(fileName,null,false,false,true);
            newObj.transform.localScale = new Vector3(5, 5, 5);
            newObj.transform.position = originPos;
            newObj.transform.rotation = Quaternion.Euler(0, Random.Range(-20, 20), 0) * newObj.transform.rotation;
            // Both bounds of the first component are -20, so every box gets -20 there; the integer
            // overload makes all three components whole numbers.
            ActionBounce parabolaMove = new ActionBounce(new Vector3(Random.Range(-20, -20), Random.Range(10, 25), Random.Range(-5, 5)),
                                                         -98f,
                                                         -deltaHeight,
                                                         3);
            parabolaMove.SetAttenuation(0.6f);
            Action_Callback destroyAction =
                new Action_Callback(() =>
                {
                    GameObject.Destroy(newObj);
                    // Each box adds exactly one, so the counter rises by objCount once all boxes
                    // land.
                    UIManager.GetBattleItem().addBox(1);
                });
            Action_Callback halfwayAction =
            new Action_Callback(() =>
            {
                iAction.ClearAction(newObj);
                iAction.AddActionWithCallback(newObj, new ActionMoveTo(0.5f, targetPos), destroyAction);
            });
            iAction.AddAction(newObj, parabolaMove);
            // The halfway callback fires after 0.9 s, so each box is destroyed about 1.4 s after
            // it spawns.
            iAction.AddActionWithCallback(newObj, new ActionInterval(0.9f), halfwayAction);
        }
    }
}
