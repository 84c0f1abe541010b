// Stand-in for DOTween's shortcuts (DG.Tweening): extension methods that tween a Transform, a UI graphic, a sprite
// or TextMeshPro text (DOTween Pro) on the frame loop, changing the real value on the object.
using System;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        /// <summary>
        /// In this stub the snapping argument is ignored here and in every shortcut below; DOTween
        /// rounds values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.Vector(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweener.Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweener.Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweener.Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweener.Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => mode == RotateMode.Fast
                ? Tweener.Make(t, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp, (a, b) => a * b)
                : Tweener.Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => mode == RotateMode.Fast
                ? Tweener.Make(t, () => t.localRotation, q => t.localRotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp, (a, b) => a * b)
                : Tweener.Vector(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Tweener.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Tweener.Float(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Tweener.Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
            => Tweener.Offsets(t, () => t.localPosition, v => t.localPosition = v, duration, () => Punch(punch, duration, vibrato, elasticity));
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Tweener.Offsets(t, () => t.localScale, v => t.localScale = v, duration, () => Punch(punch, duration, vibrato, elasticity));
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Tweener.Offsets(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, () => Punch(punch, duration, vibrato, elasticity));
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => t.DOShakePosition(duration, Vector3.one * strength, vibrato, randomness, snapping, fadeOut);
        /// <summary>
        /// The randomness argument is ignored in this stub's shakes, which draw each axis
        /// independently; DOTween uses it to limit how far the shake direction varies.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Tweener.Offsets(t, () => t.localPosition, v => t.localPosition = v, duration, () => Shake(strength, duration, vibrato, fadeOut));
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => t.DOShakeScale(duration, Vector3.one * strength, vibrato, randomness, fadeOut);
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => Tweener.Offsets(t, () => t.localScale, v => t.localScale = v, duration, () => Shake(strength, duration, vibrato, fadeOut));
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => Tweener.Offsets(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, () => Shake(strength, duration, vibrato, fadeOut));

        // A punch: back and forth about the start, each swing smaller, the backward ones scaled by elasticity.
        static Vector3[] Punch(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            for (int i = 1; i < n; i++) p[i] = punch * ((i % 2 == 1 ? 1f : -elasticity) * (n - i) / (n - 1f));
            return p;
        }
        // A shake: random offsets within strength, fading out towards the end if asked.
        static Vector3[] Shake(Vector3 strength, float duration, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var p = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
                p[i] = Vector3.Scale(strength, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) * (fadeOut ? (n - i) / (n - 1f) : 1f);
            return p;
        }

        /// <summary>
        /// Gives a single tween in this stub, whereas DOTween's jump shortcuts build a Sequence.
        /// </summary>
        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration,
                (a, b, x) => Vector3.LerpUnclamped(a, b, x) + Vector3.up * (jumpPower * Mathf.Abs(Mathf.Sin(Mathf.PI * numJumps * x))), (a, b) => a + b);

        /// <summary>Moves through the waypoints from the current position (straight or on a Catmull-Rom curve).</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // In this stub, resolution, pathMode and gizmoColor are ignored. Each waypoint segment
            // also gets an equal share of the duration whatever its length, whereas DOTween moves
            // along the path at constant speed.
            Vector3[] p = null;
            return new Tweener
            {
                m_Target = t, m_Duration = duration,
                m_Init = tw =>
                {
                    p = new Vector3[path.Length + (tw.m_ClosePath ? 2 : 1)];
                    p[0] = t.position; path.CopyTo(p, 1);
                    if (tw.m_ClosePath) p[p.Length - 1] = p[0];
                },
                m_Apply = x =>
                {
                    if (p.Length < 2) return;
                    float s = Mathf.Clamp01(x) * (p.Length - 1), f;
                    int i = Math.Min((int)s, p.Length - 2);
                    f = s - i;
                    if (pathType == PathType.Linear) { t.position = Vector3.LerpUnclamped(p[i], p[i + 1], f); return; }
                    Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Math.Min(i + 2, p.Length - 1)];
                    t.position = 0.5f * (2f * b + (c - a) * f + (2f * a - 5f * b + 4f * c - d) * (f * f) + (3f * b - a - 3f * c + d) * (f * f * f));
                },
            };
        }

        /// <summary>Reveals end character by character over the start text (rich text tags count as no characters).</summary>
        internal static Tweener Text(object target, Func<string> get, Action<string> set, string end, float duration, bool richText)
        {
            string from = "";
            end = end ?? "";
            int total = richText ? Regex.Replace(end, "<[^>]*>", "").Length : end.Length;
            return new Tweener
            {
                m_Target = target, m_Duration = duration,
                m_Init = tw => from = get() ?? "",
                m_Apply = x =>
                {
                    int n = (int)Math.Round(total * Mathf.Clamp01(x)), shown = 0;
                    var sb = new StringBuilder();
                    for (int i = 0; i < end.Length; i++)
                    {
                        int close = richText && end[i] == '<' ? end.IndexOf('>', i) : -1;
                        if (close > i) { sb.Append(end, i, close - i + 1); i = close; }
                        else if (shown < n) { sb.Append(end[i]); shown++; }
                    }
                    if (from.Length > shown) sb.Append(from, shown, from.Length - shown);
                    set(n >= total ? end : sb.ToString());
                },
            };
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Tweener.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => Tweener.Colour(target, () => target.color, c => target.color = c, endValue, duration);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => Tweener.Float(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration);
        /// <summary>
        /// In this stub scrambleMode and scrambleChars are ignored here and in the TextMeshPro
        /// version, so unrevealed characters keep the start text. DOTween can fill them with random
        /// scramble characters instead.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
            => ShortcutExtensions.Text(target, () => target.text, s => target.text = s, endValue, duration, richTextEnabled);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Tweener.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => Tweener.Colour(target, () => target.color, c => target.color = c, endValue, duration);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
            => ShortcutExtensions.Text(target, () => target.text, s => target.text = s, endValue, duration, richTextEnabled);
    }
}
