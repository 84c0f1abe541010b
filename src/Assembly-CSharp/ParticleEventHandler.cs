/*
 * Plays a set of particle systems for Duration seconds. It calls onEvent with each index of
 * EventTimes once that time has passed, and calls onEnd once at the end. Play resets the state and
 * starts the particles. Update and Skip both advance through Progress; Skip first raises elapsed
 * to Duration, so every remaining event and the end fire at once.
 */
using System;
using UnityEngine;

/// <summary>
/// 파티클 연출을 재생하고, 정해진 시간마다 이벤트 번호를 알리며, 끝나면 콜백을 부른다.
/// </summary>
public class ParticleEventHandler : MonoBehaviour
{
    public ParticleSystem[] Particles = new ParticleSystem[0];
    public float[] EventTimes = new float[0];   // 이벤트 번호(인덱스)를 알릴 시간(초)
    public float Duration = 3f;                  // 연출 전체 길이(초)

    public bool IsPlaying { get; private set; }

    private Action onEnd;
    private Action<int> onEvent;
    private int nextEvent;
    private float elapsed;

    public void Play(Action OnEnd, Action<int> OnEvent = null)
    {
        onEnd = OnEnd;
        onEvent = OnEvent;
        nextEvent = 0;
        elapsed = 0f;
        IsPlaying = true;

        gameObject.SetActive(true);
        foreach (var particle in Particles)
        {
            particle.gameObject.SetActive(true);
            particle.Play();
        }
    }

    /// <summary>
    /// 남은 이벤트를 모두 알리고 바로 끝낸다.
    /// </summary>
    public void Skip()
    {
        if (!IsPlaying)
            return;

        elapsed = Mathf.Max(elapsed, Duration);
        Progress();
    }

    private void Update()
    {
        if (!IsPlaying)
            return;

        elapsed += Time.deltaTime;
        Progress();
    }

    private void Progress()
    {
        // Events fire in array order and stop at the first time not yet reached, so EventTimes
        // must be ascending. Several events due in one frame all fire: with times {0.5, 1} and
        // elapsed 1.2, index 0 fires, then index 1.
        while (nextEvent < EventTimes.Length && EventTimes[nextEvent] <= elapsed)
        {
            onEvent?.Invoke(nextEvent++);
        }

        if (elapsed >= Duration)
        {
            IsPlaying = false;
            foreach (var particle in Particles)
            {
                particle.Stop();
            }
            onEnd?.Invoke();
        }
    }
}
