// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): nothing is drawn. The camera follows the weighted
// centre of its targets; zooms, shakes, cinematics and transitions run for their durations on the frame loop
// (coroutines by game time) and then fire their callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public abstract class BasePC2D : MonoBehaviour
    {
        /// <summary>Runs step(0..1) over the duration by game time, then done.</summary>
        protected static IEnumerator Timed(float duration, Action<float> step, Action done)
        {
            for (float start = Time.time; Time.time - start < duration - 0.0001f; )
            {
                step?.Invoke((Time.time - start) / duration);
                yield return null;
            }
            step?.Invoke(1f);
            done?.Invoke();
        }
    }

    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f, TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
        public float TargetInfluence { get => (TargetInfluenceH + TargetInfluenceV) / 2f; set => TargetInfluenceH = TargetInfluenceV = value; }
    }

    public class ProCamera2D : BasePC2D
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public Action<float> OnUpdateScreenSizeFinished;
        public Camera GameCamera => GetComponent<Camera>();

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetOffset = targetOffset, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV };
            CameraTargets.Add(target);
            if (duration > 0 && isActiveAndEnabled)
            {
                target.TargetInfluence = 0;
                StartCoroutine(Timed(duration, p => { target.TargetInfluenceH = targetInfluenceH * p; target.TargetInfluenceV = targetInfluenceV * p; }, null));
            }
            return target;
        }
        public void AddCameraTargets(IList<Transform> targetsTransforms, float targetsInfluenceH = 1f, float targetsInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            foreach (var t in targetsTransforms) AddCameraTarget(t, targetsInfluenceH, targetsInfluenceV, duration, targetOffset);
        }
        /// <summary>
        /// duration is ignored and every target is dropped at once, whereas ProCamera2D fades the
        /// targets' influence out over a positive duration before removing them.
        /// </summary>
        public void RemoveAllCameraTargets(float duration = 0f) => CameraTargets.Clear();

        /// <summary>Changes the camera's orthographic size to newSize over duration, then calls OnUpdateScreenSizeFinished.</summary>
        public void UpdateScreenSize(float newSize, float duration = 0f, EaseType easeType = EaseType.EaseInOut)
        {
            var cam = GameCamera;
            float from = cam != null ? cam.orthographicSize : newSize;
            Action<float> step = p => { if (cam != null) cam.orthographicSize = Mathf.Lerp(from, newSize, p); };
            Action done = () => OnUpdateScreenSizeFinished?.Invoke(newSize);
            if (duration > 0 && isActiveAndEnabled) StartCoroutine(Timed(duration, step, done));
            else { step(1f); done(); }
        }

        /// <summary>
        /// The camera jumps to the influence-weighted centre every frame with no follow smoothing,
        /// unlike ProCamera2D, which eases toward it using its follow smoothness settings.
        /// </summary>
        void LateUpdate()
        {
            float sx = 0, sy = 0, wx = 0, wy = 0;
            foreach (var t in CameraTargets)
            {
                if (t.TargetTransform == null) continue;
                var p = t.TargetTransform.position;
                sx += (p.x + t.TargetOffset.x) * t.TargetInfluenceH; wx += t.TargetInfluenceH;
                sy += (p.y + t.TargetOffset.y) * t.TargetInfluenceV; wy += t.TargetInfluenceV;
            }
            var pos = transform.position;
            if (wx > 0) pos.x = sx / wx;
            if (wy > 0) pos.y = sy / wy;
            transform.position = pos;
        }
    }

    [Serializable]
    public class ShakePreset
    {
        public string Name;
        public float Duration = 0.5f;
        public Vector2 Strength = new Vector2(10, 10);
    }

    public class ProCamera2DShake : BasePC2D
    {
        static ProCamera2DShake s_Instance;
        public static ProCamera2DShake Instance => s_Instance ? s_Instance : (s_Instance = FindObjectOfType<ProCamera2DShake>());
        public List<ShakePreset> ShakePresets = new List<ShakePreset>();
        public bool IsShaking { get; private set; }
        Coroutine m_Shake;

        void Awake() => s_Instance = this;

        public void Shake(string presetName)
        {
            var preset = ShakePresets.Find(p => p.Name == presetName);
            if (preset == null) { Debug.LogWarning("Could not find a shake preset with the name: " + presetName); return; }
            Shake(preset.Duration, preset.Strength);
        }
        /// <summary>
        /// Only IsShaking is timed here. The camera never moves, and strength, vibrato, randomness,
        /// angle, rotation, smoothness and ignoreTimeScale are all ignored, unlike ProCamera2D,
        /// which really shakes the view.
        /// </summary>
        public void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default, float smoothness = 0.1f, bool ignoreTimeScale = false)
        {
            if (!isActiveAndEnabled) return;
            if (m_Shake != null) StopCoroutine(m_Shake);
            IsShaking = true;
            m_Shake = StartCoroutine(Timed(duration, null, () => { IsShaking = false; m_Shake = null; }));
        }
    }

    [Serializable]
    public class CinematicTarget
    {
        public Transform TargetTransform;
        public float EaseInDuration = 1f, HoldDuration = 1f, Zoom = 1f;
    }

    /// <summary>Moves the camera through its targets (ease-in then hold each), then back, firing its events.</summary>
    public class ProCamera2DCinematics : BasePC2D
    {
        public List<CinematicTarget> CinematicTargets = new List<CinematicTarget>();
        public float EndDuration = 1f;
        public UnityEvent OnCinematicStarted = new UnityEvent();
        public UnityEvent OnCinematicFinished = new UnityEvent();
        public bool IsPlaying { get; private set; }

        public void Play()
        {
            if (IsPlaying || !isActiveAndEnabled) return;
            IsPlaying = true;
            OnCinematicStarted.Invoke();
            StartCoroutine(Run());
        }
        IEnumerator Run()
        {
            var start = transform.position;
            foreach (var target in CinematicTargets)
            {
                var from = transform.position;
                var to = target.TargetTransform != null ? target.TargetTransform.position : from;
                to.z = from.z;
                // Each target's Zoom is ignored and the move is linear, while ProCamera2D also
                // zooms to each target and eases the move.
                for (var e = Timed(target.EaseInDuration, p => transform.position = Vector3.Lerp(from, to, p), null); e.MoveNext(); ) yield return null;
                for (var e = Timed(target.HoldDuration, null, null); e.MoveNext(); ) yield return null;
            }
            var end = transform.position;
            for (var e = Timed(EndDuration, p => transform.position = Vector3.Lerp(end, start, p), null); e.MoveNext(); ) yield return null;
            IsPlaying = false;
            OnCinematicFinished.Invoke();
        }
    }

    public enum EaseType { EaseInOut, EaseOut, EaseIn, Linear }
    public enum TransitionsFXShaders { Fade, Wipe, Blinds, Shutters, Circle, Shapes, Pixelate }

    /// <summary>A screen transition: Step goes 1 to 0 on enter and 0 to 1 on exit over the durations.</summary>
    public class ProCamera2DTransitionsFX : BasePC2D
    {
        public TransitionsFXShaders TransitionShaderEnter = TransitionsFXShaders.Fade, TransitionShaderExit = TransitionsFXShaders.Fade;
        public float DurationEnter = 0.5f, DelayEnter, DurationExit = 0.5f, DelayExit;
        public Color BackgroundColorEnter = Color.black, BackgroundColorExit = Color.black;
        public Action OnTransitionEnterStarted, OnTransitionEnterEnded, OnTransitionExitStarted, OnTransitionExitEnded;
        /// <summary>How much of the screen the transition covers (0 clear, 1 covered).</summary>
        public float Step { get; private set; }
        Coroutine m_Transition;

        /// <summary>
        /// Both update methods have empty bodies, while ProCamera2D pushes the new colours and
        /// shaders to the transition material.
        /// </summary>
        public void UpdateTransitionsColor() { }
        public void UpdateTransitionsShaders() { }
        public void TransitionEnter() => Transition(DelayEnter, DurationEnter, 1f, 0f, OnTransitionEnterStarted, () => OnTransitionEnterEnded);
        public void TransitionExit() => Transition(DelayExit, DurationExit, 0f, 1f, OnTransitionExitStarted, () => OnTransitionExitEnded);
        void Transition(float delay, float duration, float from, float to, Action started, Func<Action> ended)
        {
            if (m_Transition != null) StopCoroutine(m_Transition);
            started?.Invoke();
            m_Transition = StartCoroutine(Run(delay, duration, from, to, ended));
        }
        IEnumerator Run(float delay, float duration, float from, float to, Func<Action> ended)
        {
            Step = from;
            for (var e = Timed(delay, null, null); e.MoveNext(); ) yield return null;
            for (var e = Timed(duration, p => Step = Mathf.Lerp(from, to, p), null); e.MoveNext(); ) yield return null;
            m_Transition = null;
            ended()?.Invoke();
        }
    }

    public class ProCamera2DPixelPerfect : BasePC2D
    {
        public float Zoom { get; set; } = 1f;
    }
    public class ProCamera2DTriggerZoom : BasePC2D { }
    public class ProCamera2DPanAndZoom : BasePC2D { }
}
