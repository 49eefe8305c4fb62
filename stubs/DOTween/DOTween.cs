// Stand-in for DOTween's DG.Tweening.DOTween (tweens jump to their end value on the next engine frame).

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(() => setter(endValue), duration);
        }
    }
}
