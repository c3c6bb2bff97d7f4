/*
 * Static helpers that attach actions to a GameObject through its ActionHandler component. The add
 * methods create the handler on first use. Find, remove and clear never add one: they return null
 * or do nothing when none is attached.
 */
using UnityEngine;

public class iAction
{
	public static void ClearAction(GameObject obj, bool destroyHandler = false)
	{
		ActionHandler handler = obj.GetComponent<ActionHandler>();
		
		if (handler == null)
			return;
		
		handler.Clear();

        // Clears first, then removes the component itself only when asked; Object.Destroy takes
        // effect at the end of the frame.
        if( destroyHandler )
            Object.Destroy( handler );
	}

	public static void AddAction(GameObject obj, ActionBase action)
	{
		ActionHandler handler = obj.GetComponent<ActionHandler>();
		
		if (handler == null)
		{
			handler = obj.AddComponent<ActionHandler>();
		}
		
		handler.AddAction(action);
	}

	public static void AddActionWithCallback(GameObject obj, ActionBase action, Action_Callback callback)
	{
		ActionHandler handler = obj.GetComponent<ActionHandler>();
		
		if (handler == null)
		{
			handler = obj.AddComponent<ActionHandler>();
		}

		// The callback is placed second in a sequence after the action, and the whole sequence is
		// added as one action.
		ActionCallback ac = new ActionCallback(callback);
		handler.AddAction(
			new ActionSequence(
                action,
                ac
			)
		);
	}

	public static void AddActionCallbackDelay(GameObject obj, float delay, Action_Callback callback)
	{
		ActionHandler handler = obj.GetComponent<ActionHandler>();
		
		if (handler == null)
		{
			handler = obj.AddComponent<ActionHandler>();
		}

		ActionCallback ac = new ActionCallback(callback);
        // A delay of zero or less adds the callback alone. Otherwise an ActionInterval of that
        // delay is placed ahead of it in a sequence.
        if (delay <= 0)
            handler.AddAction(ac);
        else
        {
            handler.AddAction(
                new ActionSequence(
                    new ActionInterval(delay),
                    ac
                )
            );
        }
	}

	public static ActionBase FindAction(GameObject obj, string name )
	{
        ActionHandler handler = obj.GetComponent<ActionHandler>();

        if (handler == null)
            return null;

        return handler.Find(name);
	}

	public static void RemoveAction(GameObject obj, ActionBase action )
	{
        ActionHandler handler = obj.GetComponent<ActionHandler>();

        if (handler == null)
            return;

        handler.RemoveAction(action);
	}
	
}
