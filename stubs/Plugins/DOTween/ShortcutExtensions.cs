/*
 * Stand-in for DOTween's shortcut extensions on Transform, Graphic and ScrollRect; each tween's
 * target is the component it was made for.
 */
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        /// <summary>
        /// DOTween's DOMoveX, DOLocalMoveX and DOHorizontalNormalizedPos also take an optional
        /// snapping flag. These take none and never snap.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Vector(target, () => target.position,
                x => target.position = new Vector3(x.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localPosition,
                x => target.localPosition = new Vector3(x.x, target.localPosition.y, target.localPosition.z), new Vector3(endValue, 0, 0), duration);
        }
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Play<Color, ColorOptions>(target, () => target.color, x => target.color = x, endValue, duration,
                Color.Lerp, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration);
        }
    }
}
