/*
 * Runs a press-and-hold unsealing panel. Show resets the flags and pushes the panel through
 * UIController. OnTouchStart restarts the UnsealingProcess coroutine, which counts held time frame
 * by frame, fires each effect step as its threshold passes, and stops once OnTouchEnd clears
 * Touching. Releasing early restores the idle look through StopAllEffect, and the next press
 * counts from zero. Holding for UnsealTime plays the blast sequence and shows the quit button.
 * Close then calls the end callback, and calls OnUnsealFinished too if the seal was broken.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_UnsealEventPanel : MonoBehaviour
{
	private UI_CanvasCameraPair pair;
	public UnityEngine.ParticleSystem[] EffectSteps;
	public GameObject SealBlastParticle;
	private int progressIndex;
	public GameObject LockerImageRoot;
	public Image UnsealPatternImage;
	public Transform LockerRoot;
	public TextMeshProUGUI UnsealInfoText;
	public TextMeshProUGUI UnsealedText;
	public float UnsealTime = 3.0f;
	/// <summary>
	/// These are held-time thresholds in seconds, one per effect step. EffectSteps needs at least
	/// as many entries.
	/// </summary>
	public float[] UnsealingProgressStepTimes = new float[3];
	public GameObject UnsealedPanel;
	public Action OnUnsealFinished;
	public UnityEngine.UI.Button QuitButton;
	private bool Touching;
	private bool Unsealing;
	private bool Unsealed;
	private float UnsealingDeltaTime;
	private Action OnEndCallback;
	private Graphic[] LockerImages;

	private void Awake()
	{
		pair = GetComponent<UI_CanvasCameraPair>();

		LockerImages = LockerImageRoot.GetComponentsInChildren<Graphic>();
	}

	public void Show(Action OnEnd)
	{
		Touching = false;
		Unsealing = false;
		Unsealed = false;
		UnsealingDeltaTime = 0f;

		UnsealPatternImage.DOFade(0, 0);
		UnsealedPanel.SetActive(false);

		UnsealedText.DOComplete();
		QuitButton.gameObject.SetActive(false);

		Singleton<UIController>.Instance.AddUI(pair);

		OnEndCallback = OnEnd;
	}

	public void OnTouchStart()
	{
		// Presses are ignored after unsealing. Stopping all coroutines first makes each new press
		// count from zero.
		if (Unsealed) return;

		Touching = true;

		StopAllEffect();
		StopAllCoroutines();
		StartCoroutine(UnsealingProcess());
	}

	public void OnTouchEnd()
	{
		if (!Touching) return;

		Touching = false;
	}

	IEnumerator UnsealingProcess()
	{
		if (!Unsealed)
		{
			// Each pass starts from zero time and the first step, with the lockers snapped back to
			// white and opaque.
			UnsealingDeltaTime = 0f;
			progressIndex = 0;

			UnsealPatternImage.DOComplete();
			UnsealPatternImage.DOFade(0, 0);
			UnsealInfoText.DOComplete();
			UnsealInfoText.DOFade(0, 1.0f);

			foreach (var item in LockerImages)
			{
				item.DOColor(Color.white, 0);
				item.DOFade(1, 0);
			}
			yield return null;

			// UnsealingDeltaTime is still 0 here, so the pattern jumps straight to 0.8 alpha.
			UnsealPatternImage.DOFade(0.8f, UnsealingDeltaTime);

			while (UnsealingDeltaTime <= UnsealTime && Touching)
			{
				// Each step fires once. The index advances after its effect starts and is clamped
				// to the last step; the isPlaying check then stops that step replaying while it
				// runs. The shake grows by 50 per step: 25, 75 and 125 for steps 0 to 2.
				if (UnsealingProgressStepTimes[progressIndex] <= UnsealingDeltaTime)
				{
					if (EffectSteps[progressIndex].isPlaying == false)
					{
						EffectSteps[progressIndex].gameObject.SetActive(true);
						EffectSteps[progressIndex].Play();

						LockerRoot.DOComplete();
						LockerRoot.DOShakePosition(2.0f, new Vector3(25f + (50 * progressIndex), 25 + (50 * progressIndex), 0), 10);

						progressIndex++;
						if (progressIndex >= UnsealingProgressStepTimes.Length)
						{
							progressIndex = UnsealingProgressStepTimes.Length - 1;
						}

						// After the first step, the lockers darken to black over the time from the
						// second threshold to UnsealTime.
						if (progressIndex == 1)
						{
							foreach (var item in LockerImages)
							{
								item.DOColor(Color.black, UnsealTime - UnsealingProgressStepTimes[1]);
							}
						}
					}
				}

				yield return new WaitForEndOfFrame();

				// Time is added after the frame wait, so a release is noticed at the top of the
				// next pass.
				UnsealingDeltaTime += Time.deltaTime;
			}

			// An early release leaves less than UnsealTime and takes the else branch, which
			// restores the idle look.
			if (UnsealingDeltaTime >= UnsealTime)
			{
				// Unsealed is set before StopAllEffect, so the lockers are not reset to opaque and
				// the info text stays hidden.
				Unsealed = true;
				StopAllEffect();

				foreach (var item in LockerImages)
				{
					item.DOFade(0, 1f);
				}

				yield return new WaitForSeconds(1f);

				LockerRoot.DOComplete();
				LockerRoot.DOShakePosition(0.5f, new Vector3(200, 200, 0), 10);

				StopAllEffect(true);

				SealBlastParticle.gameObject.SetActive(true);

				yield return new WaitForSeconds(1f);

				UnsealedPanel.SetActive(true);

				// The panel's own text is cleared, typed back in over one second, then nudged
				// upward.
				var s = UnsealedText.text;
				UnsealedText.text = string.Empty;
				UnsealedText.DOText(s, 1f, true, ScrambleMode.None).OnComplete(() => {
					UnsealedText.transform.DOPunchPosition(Vector3.up * 30f, 0.5f, 10, 1).SetDelay(0.5f);
				});

				yield return new WaitForSeconds(1f);

				QuitButton.gameObject.SetActive(true);
			}
			else
			{
				StopAllEffect();

			}
		}

		yield return null;
	}

	/// <summary>
	/// Always fades the pattern out and stops every active step effect; with deactive true it also
	/// turns those effects off. Before unsealing, it also brings back the info text and resets the
	/// lockers.
	/// </summary>
	void StopAllEffect(bool deactive = false)
	{
		if (!Unsealed)
		{
			UnsealInfoText.DOFade(1, 0.3f);
		}

		UnsealPatternImage.DOComplete();
		UnsealPatternImage.DOFade(0, 0.1f);

		if (!Unsealed)
		{
			foreach (var item in LockerImages)
			{
				item.DOComplete();
				item.DOColor(Color.white, 0);
				item.DOFade(1, 0);
			}
		}

		for (int i = 0; i < EffectSteps.Length; i++)
		{
			if (EffectSteps[i].gameObject.activeSelf)
			{
				EffectSteps[i].Stop();
				if (deactive)
					EffectSteps[i].gameObject.SetActive(false);
			}
		}
	}

	public void Close()
	{
		OnEndCallback?.Invoke();
		SealBlastParticle.gameObject.SetActive(false);
		Singleton<UIController>.Instance.CloseUI();

		if(Unsealed)
		{
			OnUnsealFinished?.Invoke();
		}
	}
}
