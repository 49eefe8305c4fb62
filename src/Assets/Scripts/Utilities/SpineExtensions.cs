using Spine;

namespace Assets.Scripts.Utilities
{
    public static class SpineExtensions
    {
        /// <summary>
        /// Plays the animation and records on the model whether the unit is free (idle, walk, run:
        /// Idle) or busy in place (attack, place, death, shield: Stand).
        /// </summary>
        public static TrackEntry CSetAnimation(this AnimationState state, CharacterModel model, int trackIndex, string animationName, bool loop)
        {
            if (model != null)
            {
                var name = animationName.ToLowerInvariant();
                model.AnimationState = name.EndsWith("idle") || name.Contains("walk") || name.Contains("run")
                    ? AnimState.Idle
                    : AnimState.Stand;
            }
            return state.SetAnimation(trackIndex, animationName, loop);
        }
    }
}
