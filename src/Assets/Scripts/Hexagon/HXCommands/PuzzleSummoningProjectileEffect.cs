using System;
using UnityEngine;

/// <summary>
/// 출발점에서 도착점까지 곡선을 그리며 정해진 시간 동안 날아간 뒤 완료 콜백을 부르는 투사체 이펙트
/// </summary>
public class PuzzleSummoningProjectileEffect : MonoBehaviour
{
    private Vector3 origin;
    private Vector3 destination;
    // 곡선의 중간점 : x = 진행 비율, y = 진행 방향의 옆으로 벗어나는 비율
    private Vector2 firstPoint = new Vector2(0.5f, 0f);
    private float duration;
    private float elapsed;
    private Action<GameObject> onComplete;

    public bool IsPlaying { get; private set; }

    public PuzzleSummoningProjectileEffect SetOrigin(Vector3 position)
    {
        origin = position;
        return this;
    }

    public PuzzleSummoningProjectileEffect SetDestination(Vector3 position)
    {
        destination = position;
        return this;
    }

    public PuzzleSummoningProjectileEffect SetFirstPoint(Vector2 point)
    {
        firstPoint = point;
        return this;
    }

    /// <summary>
    /// 곡선이 휘는 방향을 무작위로
    /// </summary>
    public PuzzleSummoningProjectileEffect SetRandomDirection()
    {
        if (UnityEngine.Random.value < 0.5f)
        {
            firstPoint.y = -firstPoint.y;
        }
        return this;
    }

    public void OnComlete(Action<GameObject> callback)
    {
        onComplete = callback;
    }

    /// <summary>
    /// time초 동안 날아간다.
    /// </summary>
    public void Play(float time)
    {
        duration = time;
        elapsed = 0f;
        IsPlaying = true;
        transform.position = origin;

        var particle = GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
    }

    private void Update()
    {
        if (!IsPlaying)
            return;

        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        transform.position = GetPoint(t);

        if (t >= 1f)
        {
            IsPlaying = false;
            if (onComplete != null)
                onComplete(gameObject);
        }
    }

    // 출발점 - 중간점 - 도착점의 2차 베지어 곡선
    private Vector3 GetPoint(float t)
    {
        Vector3 dir = destination - origin;
        Vector3 control = origin + dir * firstPoint.x + new Vector3(-dir.y, dir.x, 0f) * firstPoint.y;
        return Vector3.Lerp(Vector3.Lerp(origin, control, t), Vector3.Lerp(control, destination, t), t);
    }
}
