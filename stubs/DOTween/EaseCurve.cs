// Stand-in for DOTween's SetEase(AnimationCurve) (DG.Tweening): the curve gives
// the eased progress.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensionsPending
    {
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.m_CustomEase = animCurve.Evaluate; return t; }
    }
}
