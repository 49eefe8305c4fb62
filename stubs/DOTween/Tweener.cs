// Stand-in for DOTween's DG.Tweening.Tween/Tweener: applies the end value and runs OnComplete on the next engine frame.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal TweenCallback onComplete;

        protected Tween(Action applyEnd, float duration)
        {
            EngineLoop.Post(() =>
            {
                applyEnd();
                if (onComplete != null) onComplete();
            });
        }
    }

    public class Tweener : Tween
    {
        public Tweener(Action applyEnd, float duration) : base(applyEnd, duration) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
