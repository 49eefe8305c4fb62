// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (Material.DOColor).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Sets the end color on the next frame, where DOTween fades it.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return new Tweener(() => target.SetColor(property, endValue), duration);
        }
    }
}
