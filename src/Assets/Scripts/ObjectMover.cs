/*
 * Moves this object in a straight line between two transforms at a fixed speed; endpoints 10 units
 * apart at speed 2 are crossed in 5 seconds.
 */
using UnityEngine;

public class ObjectMover: MonoBehaviour
{
    public Transform BeginPosition;
    public Transform DestinationPosition;
    public float speed = 1.0f;
    protected float runStartTime;
    protected float journeyLength;

    void Start()
    {
        runStartTime = Time.time;
        journeyLength = Vector3.Distance(BeginPosition.position, DestinationPosition.position);
    }

    // Update is called once per frame
    void Update()
    {
        float distCovered = (Time.time - runStartTime) * speed;
        float fractionOfJourney = distCovered / journeyLength;
        // Lerp clamps the fraction at 1, so the object then stays on DestinationPosition.
        // Endpoints are reread each frame, but journeyLength stays fixed from Start.
        transform.position = Vector3.Lerp(BeginPosition.position, DestinationPosition.position, fractionOfJourney);
    }
}
