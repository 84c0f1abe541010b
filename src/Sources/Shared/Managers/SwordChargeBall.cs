/*
 * Orbits this object around its parent, on axis angle at orbitDegreesPerSec, starting from a given
 * angle. A grey yoyo colour tween loops on its sprite. When ReorderByTarget is set, the sorting
 * order flips above or below TargetSortingOrder depending on the y rotation.
 */
using UnityEngine;
using DG.Tweening;

public class SwordChargeBall : MonoBehaviour
{
    private Transform target;
    public float startDegree;
    public Vector3 originalLocalPosition;
    public bool lookat;
    private SpriteRenderer spriteRenerer;

    public int TargetSortingOrder;
    public bool ReorderByTarget = false; 

    public float orbitDistance = 1.0f;
    public float orbitDegreesPerSec = 180.0f;

    public Vector3 initLocalPosition = Vector3.zero;
    public Vector3 angle = Vector3.back;

    private void Awake() {
        // The parent at Awake is kept as the orbit center.
        target = transform.parent;
        originalLocalPosition = transform.localPosition;
        spriteRenerer = GetComponent<SpriteRenderer>();
    }

    public void Initialize(float _startDegree) {
        transform.localPosition = originalLocalPosition;
        startDegree = _startDegree;

        transform.localPosition = initLocalPosition;
        // Turns the ball around the parent by startDegree, on the angle axis, which defaults to
        // Vector3.back.
        transform.RotateAround(target.position,angle, startDegree);

        // DOKill stops earlier tweens so repeated Initialize calls don't stack. SetLoops(-1)
        // repeats the grey yoyo forever.
        spriteRenerer.DOKill();
        var c = spriteRenerer.DOColor(Color.grey, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    void LateUpdate(){
        if (target != null){
            // At 180 degrees per second and 60 frames per second, this turns the ball 3 degrees
            // per frame.
            transform.RotateAround(target.position, angle, orbitDegreesPerSec * Time.deltaTime);
            if (lookat) {
                transform.LookAt(this.target, Vector3.up);
            }
        }
    }

    private void OnWillRenderObject() {
        if (ReorderByTarget) {
            // A y angle from 90 to 270 inclusive puts the sprite one order above the target.
            // Otherwise it goes one below, and a higher order draws on top within a layer.
            if (transform.rotation.eulerAngles.y >= 90f && transform.rotation.eulerAngles.y <= 270f) {
                spriteRenerer.sortingOrder = TargetSortingOrder + 1;
            }
            else {
                spriteRenerer.sortingOrder = TargetSortingOrder - 1;
            }
        }
    }
}
