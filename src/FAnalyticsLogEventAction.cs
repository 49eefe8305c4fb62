/*
 * Hands an analytics event, its optional custom name and its parameters to FAnalyticsBehavior as a
 * coroutine, then finishes without waiting for the coroutine to end.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;

public class FAnalyticsLogEventAction : FsmStateAction
{
	[RequiredField, ObjectTypeAttribute(typeof(AnalyticsEventType))]
	public FsmEnum eventName;

	public FsmString customEventName;

	[SerializeField]
	public EventParameter[] eventParameters;

	public override void Reset()
	{
		customEventName = new FsmString(){
			UseVariable = true
		};
		eventParameters = null;
	}

	public override void OnEnter()
	{
		try{
			// Any exception from the enum cast or the coroutine start is logged, so the state
			// still finishes.
			FAnalyticsBehavior.Instance.StartCoroutine(FAnalyticsBehavior.Instance.LogEvent((AnalyticsEventType)eventName.Value, customEventName.Value,eventParameters));
		}catch(Exception x) {
			Debug.LogError(x.Message);
		}
		this.Finish();
	}
}
