using System.Collections.Generic;
using UnityEngine;

public class ActionHandler : MonoBehaviour
{
	private List<ActionBase> m_Actions = new List<ActionBase>();

	public void AddAction(ActionBase action)
	{
		action.transform = transform;
		action.Start();
		m_Actions.Add(action);
	}

	public void RemoveAction(ActionBase action)
	{
		m_Actions.Remove(action);
	}

	public ActionBase Find(string name)
	{
		return m_Actions.Find(a => a.name == name);
	}

	public void Clear()
	{
		m_Actions.Clear();
	}

	public void Restart()
	{
		for (int i = 0; i < m_Actions.Count; i++)
			m_Actions[i].Start();
	}

	void Update()
	{
		Run(false);
	}

	void FixedUpdate()
	{
		Run(true);
	}

	// Steps a copy of the list, so that a callback may add, remove or clear actions meanwhile;
	// an action is dropped once done.
	void Run(bool isFixed)
	{
		ActionBase[] actions = m_Actions.ToArray();
		for (int i = 0; i < actions.Length; i++)
		{
			ActionBase action = actions[i];
			if (action.isFixedUpdate != isFixed || !m_Actions.Contains(action))
				continue;
			action.Step(Time.deltaTime);
			if (action.IsDone())
				m_Actions.Remove(action);
		}
	}
}
