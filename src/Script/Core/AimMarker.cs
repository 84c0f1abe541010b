/*
 * Keeps this marker on a target transform's position each frame while leaving its own rotation
 * alone, and makes a child marker bob up and down forever. SetPosition can also play a touch
 * particle.
 */
using UnityEngine;
using DG.Tweening;

public class AimMarker : MonoBehaviour
{
	public Transform LightingMarker;
	public ParticleSystem TouchParticle;
	public Ease MarkerEaseType = Ease.InOutCirc;

	Transform target = null;

	// Start is called before the first frame update
	void Start()
	{

		// Moves the marker 0.25 units up over 0.5 s and back again; -1 with Yoyo makes it loop
		// forever about its starting height.
		LightingMarker.DOLocalMoveY(LightingMarker.transform.localPosition.y + 0.25f, 0.5f).SetLoops(-1, LoopType.Yoyo);
	}

	public void SetPosition(Transform _target, bool IsTouch)
	{
		target = _target;
		if (IsTouch)
		{
			TouchParticle.Play();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (target != null)
		{
			// Only the target's position is copied; passing the marker's own rotation leaves its
			// orientation unchanged.
			this.transform.SetPositionAndRotation(target.position, this.transform.rotation);
		}
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
