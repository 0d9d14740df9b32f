// Stand-in for the DOTween plugin (DG.Tweening): Image.DOFade fades the image's alpha over game
// time and runs OnComplete after it.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            var tween = new Tweener();
            float from = target.color.a, elapsed = 0;
            Player.tickers.Add(() =>
            {
                if (!target) return false;
                elapsed += Time.deltaTime;
                Color c = target.color;
                // The alpha moves linearly with elapsed time in this stub, unlike DOTween, whose
                // default ease is OutQuad.
                c.a = Mathf.Lerp(from, endValue, duration <= 0 ? 1 : elapsed / duration);
                target.color = c;
                if (elapsed < duration - 1e-4f) return true;
                if (tween.onComplete != null) tween.onComplete();
                return false;
            });
            return tween;
        }
    }
}
