/*
 * Applies anchor and offset values to a RectTransform from a PlayMaker state. On entry it finds
 * the RectTransform on the target object and writes anchorMax, anchorMin, offsetMax and offsetMin
 * in that order. A field set to none keeps the current value. The constructor and Reset give the
 * same defaults.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

public class SetAnchorAction : FsmStateActionAdvanced
{
    [RequiredField]
    [CheckForComponent(typeof(RectTransform))]
    [Tooltip("The GameObject target.")]
    public FsmOwnerDefault gameObject;

    [Tooltip("The Vector2 anchor max. Set to none for no effect, and/or set individual axis below.")]
    public FsmVector2 anchorMax;

    [Tooltip("The Vector2 anchor min. Set to none for no effect, and/or set individual axis below.")]
    public FsmVector2 anchorMin;

    [Tooltip("The Vector2 offsetMax. Set to none for no effect, and/or set individual axis below.")]
    public FsmVector2 offsetMax;

    [Tooltip("The Vector2 offsetMin. Set to none for no effect, and/or set individual axis below.")]
    public FsmVector2 offsetMin;

    private RectTransform _rt;

    public SetAnchorAction()
    {
        anchorMax = new FsmVector2 {UseVariable = true, Value = Vector2.one};
        anchorMin = new FsmVector2 {UseVariable = true, Value = Vector2.zero};
        offsetMax = new FsmVector2 {UseVariable = true, Value = Vector2.zero};
        offsetMin = new FsmVector2 {UseVariable = true, Value = Vector2.zero};
    }

    public override void Reset()
    {
        base.Reset();
        gameObject = null;
        anchorMax = new FsmVector2 {UseVariable = true, Value = Vector2.one};
        anchorMin = new FsmVector2 {UseVariable = true, Value = Vector2.zero};
        offsetMax = new FsmVector2 {UseVariable = true, Value = Vector2.zero};
        offsetMin = new FsmVector2 {UseVariable = true, Value = Vector2.zero};
    }

    public override void OnEnter()
    {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go != null)
        {
            // _rt is only replaced when a target object is found.
            _rt = go.GetComponent<RectTransform>();
        }

        // Anchors are written before offsets because a RectTransform's offsets are measured from
        // its anchors; writing offsets last leaves them at the requested values.
        DoSetAnchorMax();
        DoSetAnchorMin();
        DoSetOffsetMax();
        DoSetOffsetMin();

        // With everyFrame set the action stays running, but OnActionUpdate is empty, so the values
        // are still written only on entry.
        if (!everyFrame)
        {
            Finish();
        }
    }

    public override void OnActionUpdate()
    {
    }

    private void DoSetAnchorMax()
    {
        // When anchorMax is set, this also writes anchorMin, unless anchorMin is none.
        // DoSetAnchorMin runs next and applies the same check again.
        var finalAnchorMax = _rt.anchorMax;
        var finalAnchorMin = _rt.anchorMin;
        if (!anchorMax.IsNone)
        {
            finalAnchorMax = anchorMax.Value;
            // Example: anchorMax (1,1) with anchorMin none writes (1,1) and keeps the current
            // anchorMin; with anchorMin (0,0) both are written here.
            finalAnchorMin = anchorMin.IsNone ? finalAnchorMin : anchorMin.Value;
        }

        _rt.anchorMax = finalAnchorMax;
        _rt.anchorMin = finalAnchorMin;
    }

    private void DoSetOffsetMax()
    {
        // A none offsetMax writes back the current value, so nothing changes.
        var finalOffsetMax = _rt.offsetMax;

        if (!offsetMax.IsNone)
        {
            finalOffsetMax = offsetMax.Value;
        }

        _rt.offsetMax = finalOffsetMax;
    }

    private void DoSetOffsetMin()
    {
        var finalOffsetMin = _rt.offsetMin;

        if (!offsetMin.IsNone)
        {
            finalOffsetMin = offsetMin.Value;
        }

        _rt.offsetMin = finalOffsetMin;
    }

    private void DoSetAnchorMin()
    {
        var finalAnchorMin = _rt.anchorMin;

        if (!anchorMin.IsNone)
        {
            finalAnchorMin = anchorMin.Value;
        }

        _rt.anchorMin = finalAnchorMin;
    }
}
