// Stand-in for PlayMaker's PlayMakerFSM component (an FSM with its variables; events are recorded).
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	Fsm fsm;

	// Every event this FSM received, in order.
	public List<string> SentEvents = new List<string>();

	public Fsm Fsm
	{
		get
		{
			if (fsm == null)
				fsm = new Fsm(this, "FSM", new FsmVariables());
			else if (fsm.FsmComponent != this)
			{
				// A copied component (Instantiate) gets its own FSM and variables.
				fsm = fsm.CopyFor(this);
				SentEvents = new List<string>();
			}
			return fsm;
		}
	}

	public string FsmName
	{
		get { return Fsm.Name; }
		set { Fsm.Name = value; }
	}

	public FsmVariables FsmVariables
	{
		get { return Fsm.Variables; }
	}

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	void Update()
	{
		Fsm.UpdateState();
	}
}
