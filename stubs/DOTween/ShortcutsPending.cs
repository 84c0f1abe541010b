// Stand-in for DOTween's SetEase(AnimationCurve) (DG.Tweening): the curve gives the eased progress. Left out of the
// build until UnityEngine.AnimationCurve exists in the stubs.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensionsPending
    {
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.m_CustomEase = animCurve.Evaluate; return t; }
    }
}
