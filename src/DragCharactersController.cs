/*
 * Places a Spine character at its CharacterModel's position and keeps the transform and model
 * matched. setPosition writes both, and a model change moves the transform. On initialize it plays
 * the idle animation once, without looping, if the skeleton has one.
 */
using CodeControl;
using UnityEngine;

public class DragCharactersController : Controller<CharacterModel>
{

    public Spine.Unity.SkeletonAnimation skeletonAnimation;

    protected override void OnInitialize()
    {
        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        if (hasAnimation("idle"))
        {
            skeletonAnimation.state.SetAnimation(0, "idle", false);
        }
        transform.position = model.Position;
    }

    public void setPosition(Vector3 position)
    {
        // The chained assignment stores the position in the model first and then moves the
        // transform to it.
        transform.position = model.Position = position;
    }

    protected override void OnModelChanged()
    {
        transform.position = model.Position;
    }

    void Update()
    {

    }
    /// <summary>
    /// Searches the skeleton data's animations for an exact, case-sensitive name match.
    /// </summary>
    private bool hasAnimation(string animationName)
    {
        foreach (Spine.Animation a in skeletonAnimation.skeleton.data.animations)
        {
            if (animationName == a.name)
            {
                return true;
            }
        }
        return false;
    }
}
