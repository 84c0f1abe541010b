/*
 * Makes a village character wander. After an idle wait between MinIdleTime and MaxIdleTime, it
 * walks to a random point within WanderRadius of where it stood at Start, then idles again. The
 * loop runs as a coroutine started from OnEnable. It moves the character only through
 * HXCharacterController.MoveTo.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 던전 마을을 돌아다니는 몬스터 주민. 잠깐 쉬었다가 처음 자리 근처의 아무 곳으로 걸어간다.
/// </summary>
public class VilliageCharacterController : MonoBehaviour
{
    public float WanderRadius = 0.5f;   // 처음 자리에서 돌아다니는 거리
    public float MinIdleTime = 2f;
    public float MaxIdleTime = 5f;
    public float MoveSpeed = 0.5f;

    private HXCharacterController controller;
    private Vector3 homePosition;

    private void Awake()
    {
        controller = GetComponent<HXCharacterController>();
    }

    private void Start()
    {
        // Start runs after OnEnable has started the coroutine, but the coroutine first waits the
        // idle time, so homePosition is set before it is read.
        homePosition = transform.position;
    }

    private void OnEnable()
    {
        StartCoroutine(Wander());
    }

    IEnumerator Wander()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(MinIdleTime, MaxIdleTime));
            Vector2 offset = Random.insideUnitCircle * WanderRadius;
            bool moving = true;
            controller.MoveTo(homePosition + new Vector3(offset.x, offset.y, 0f), () => { moving = false; }, MoveSpeed);
            // Waits frame by frame until MoveTo's callback clears moving, so a new target is
            // picked only after the walk ends.
            while (moving)
            {
                yield return null;
            }
        }
    }
}
