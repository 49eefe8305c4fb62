/*
 * Instantiates a prefab, optionally over the network, at a position and rotation taken from a
 * spawn point or from vector variables, then reparents it, sets its local scale and stores it.
 * Reset marks position, rotation and scale as unset so each falls back to its default. An empty
 * prefab skips everything and only finishes the state.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using HutongGames.PlayMaker.Actions;

public class CreateAndSetParent : FsmStateAction {
    [RequiredField]
    [Tooltip("GameObject to create. Usually a Prefab.")]
    public FsmGameObject gameObject;

    [Tooltip("Optional Spawn Point.")]
    public FsmGameObject spawnPoint;

    public FsmGameObject parent;

    [Tooltip("Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
    public FsmVector3 position;

    [Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
    public FsmVector3 rotation;

    public FsmVector3 scale;

    [Tooltip("Optionally store the created object.")]
    [UIHint(UIHint.Variable)]
    public FsmGameObject storeObject;

    [Tooltip("Use Network.Instantiate to create a Game Object on all clients in a networked game.")]
    public FsmBool networkInstantiate;

    [Tooltip("Usually 0. The group number allows you to group together network messages which allows you to filter them if so desired.")]
    public FsmInt networkGroup;

    public override void Reset() {
        gameObject = null;
        spawnPoint = null;
        parent = null;
        position = new FsmVector3 { UseVariable = true };
        rotation = new FsmVector3 { UseVariable = true };
        scale = new FsmVector3 { UseVariable = true };
        storeObject = null;
        networkInstantiate = false;
        networkGroup = 0;
    }

    public override void OnEnter() {
        var go = gameObject.Value;

        if (go != null) {
            var pos = Vector3.zero;
            var rot = Vector3.zero;

            // With a spawn point, the position is its world position plus the optional offset, so
            // a spawn point at (2,0,0) with offset (0,1,0) gives (2,1,0).
            if (spawnPoint.Value != null) {
                // use spawn point position and optionally add local offset
                pos = spawnPoint.Value.transform.position;
                if (!position.IsNone)
                    pos += position.Value;

                // use spawn point position but override with rotation variable if defined    
                rot = rotation.IsNone ? spawnPoint.Value.transform.eulerAngles : rotation.Value;
            } else {
                // just use position and rotation variables ( will default to zero if not defined )
                if (!position.IsNone)
                    pos = position.Value;

                if (!rotation.IsNone)
                    rot = rotation.Value;
            }
            // Network.Instantiate creates the object on other clients too, under networkGroup; the
            // plain path creates only a local copy.
            var newObject = networkInstantiate.Value ? (GameObject)Network.Instantiate(go, pos, Quaternion.Euler(rot), networkGroup.Value) : Object.Instantiate(go, pos, Quaternion.Euler(rot));
            // Setting the parent after creation keeps the world position, so the spawn position
            // stays in world space. The scale set below is then relative to the parent.
            if (parent != null && parent.Value != null) {
                newObject.transform.parent = parent.Value.transform;
            }
            // An unset scale is replaced with (1,1,1) and written back into the field itself.
            if (scale == null || scale.IsNone)
                scale = Vector3.one;

            newObject.transform.localScale = scale.Value;
            storeObject.Value = newObject;
        }

        Finish();
    }
}
