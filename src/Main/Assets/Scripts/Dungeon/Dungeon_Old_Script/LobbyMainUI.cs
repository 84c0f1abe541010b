/*
 * Moves the lobby camera up and down between a top anchor and a bottom anchor, and keeps the menus
 * and music matched to its position. The move methods tween only the camera's y with DOTween. They
 * switch pan-and-zoom off for the tween and back on in its completion callback. LateUpdate reads
 * the camera height every frame and calls ChangeMenuUI only when the height crosses 4.8, so
 * dragging by hand switches menus just as the buttons do. ChangeMenuUI slides one menu in, slides
 * the other out, and schedules the matching background music one second later.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;

public class LobbyMainUI : Singleton<LobbyMainUI>
{
	public Camera mainUICamera;
	public Transform TopPosition;
	public Transform BottomPosition;
	public ProCamera2DPanAndZoom panAndZoom;
	public ProCamera2DShake shaker;
	public Canvas WorldCanvas;

	public GameObject TopMenu;
	public GameObject BottomMenu;

	Vector3 TopMenuOriginalLocalPosition;
	Vector3 BottomMenuOriginalLocalPosition;
	float menuHeight;

	bool SubMenuShowing = false;

	public Button[] SubMenuButtons;
	Vector3[] ButtonsOriginalPositions;

	public Button SlideUpButton;
	public Button SlideDownButton;

	bool Inintialized = false;

	public Ease cameraMovingEaseType = Ease.Linear;
	public float mainScreenMoveSpeed = 0.1f;
	public float menuSlideUpSpeed = 0.1f;

	protected override void Start()
	{
		// The rest positions must be captured before ChangeMenuUI runs, because it tweens relative
		// to them. menuHeight is the slide distance for both menus. Inintialized is still false
		// here, so this first ChangeMenuUI schedules no music.
		TopMenuOriginalLocalPosition = TopMenu.transform.localPosition;
		BottomMenuOriginalLocalPosition = BottomMenu.transform.localPosition;

		menuHeight = TopMenu.GetComponent<RectTransform>().rect.height;

		ChangeMenuUI(true);

		ButtonsOriginalPositions = new Vector3[SubMenuButtons.Length];

		for (int i = 0; i < SubMenuButtons.Length; i++)
		{
			ButtonsOriginalPositions[i] = SubMenuButtons[i].transform.localPosition;
		}

		// SubMenuShowing starts false, so every sub-menu button begins hidden.
		SubMenuActivate();

		Inintialized = true;
	}

	void SubMenuActivate()
	{
		foreach (var item in SubMenuButtons)
		{
			item.gameObject.SetActive(SubMenuShowing);
		}
	}

	public void DiablePan()
	{
		panAndZoom.enabled = false;
	}

	public void MoveToTop()
	{
		panAndZoom.enabled = false;
		// DOKill drops any tween still running on the camera without firing its OnComplete. A new
		// move therefore replaces the old one, and only the last move's callback turns panning
		// back on.
		mainUICamera.transform.DOKill();
		mainUICamera.transform.DOMoveY(TopPosition.position.y, mainScreenMoveSpeed).SetEase(cameraMovingEaseType).OnComplete(() =>
		{
			EnablePan();
		});
	}

	/// <summary>
	/// Does the same move as MoveToTop, then runs the caller's callback after panning is back on.
	/// The callback never runs if another move kills this tween first.
	/// </summary>
	public void MoveToTop(Action OnCompleteCallback)
	{
		panAndZoom.enabled = false;
		mainUICamera.transform.DOKill();
		mainUICamera.transform.DOMoveY(TopPosition.position.y, mainScreenMoveSpeed).SetEase(cameraMovingEaseType).OnComplete(() =>
		{
			EnablePan();

			OnCompleteCallback();
		});
	}

	public void EnablePan()
	{
		panAndZoom.enabled = true;
	}

	public void MoveToBottom()
	{
		panAndZoom.enabled = false;
		mainUICamera.transform.DOKill();
		mainUICamera.transform.DOMoveY(BottomPosition.position.y, mainScreenMoveSpeed).SetEase(cameraMovingEaseType).OnComplete(() =>
		{
			EnablePan();
		});
	}

	public void MoveToBottom(Action OnCompleteCallback)
	{
		panAndZoom.enabled = false;
		mainUICamera.transform.DOKill();
		mainUICamera.transform.DOMoveY(BottomPosition.position.y, mainScreenMoveSpeed).SetEase(cameraMovingEaseType).OnComplete(() =>
		{
			EnablePan();

			OnCompleteCallback();
		});
	}

	public void MoveToOpposite()
	{
		// A height above 4.8 counts as the top, the same split LateUpdate uses, so the camera
		// heads for the other anchor.
		if (mainUICamera.transform.position.y > 4.8f)
		{
			MoveToBottom();
		}
		else
		{
			MoveToTop();
		}
	}

	private void LateUpdate()
	{
		if (mainUICamera.transform.position.y > 4.8f)
		{
			// isTop keeps ChangeMenuUI from rerunning every frame, so it fires once per crossing
			// of 4.8.
			if (isTop)
				return;

			ChangeMenuUI(true);
		}
		else
		{
			if (!isTop)
				return;

			ChangeMenuUI(false);
		}
	}

	public void OnMoveTop()
    {
		// Runs through Invoke from ChangeMenuUI. The Inintialized check leaves the music alone
		// until Start has finished.
		if(Inintialized)
			Singleton<AudioManager>.Instance.ChangeBGM(BGM.DUNGEON_VILLAGE, 0.5f, 0.5f, true);
	}

	public void OnMoveBottom()
	{
		if (Inintialized)
			Singleton<AudioManager>.Instance.ChangeBGM(BGM.DUNGEON_UNDERGROUND, 2f, 2f, true);
	}

	bool isTop = true;

	public void ChangeMenuUI(bool _isTop)
	{
		isTop = _isTop;

		// For the top, TopMenu is reset to rest and tweened From a point menuHeight lower, so it
		// rises into place, while BottomMenu sinks menuHeight below its rest. The other branch
		// mirrors this. SetAsLastSibling draws that slide button above its siblings.
		if (isTop)
		{
			TopMenu.transform.localPosition = TopMenuOriginalLocalPosition;

			TopMenu.transform.DOKill();
			TopMenu.transform.DOLocalMoveY(TopMenuOriginalLocalPosition.y - menuHeight, 0.2f).From();

			SlideDownButton.transform.SetAsLastSibling();

			BottomMenu.transform.DOKill();
			BottomMenu.transform.DOLocalMoveY(BottomMenuOriginalLocalPosition.y - menuHeight, 0.2f);

			// CancelInvoke clears every pending Invoke on this component. If the camera crosses
			// twice within a second, only the music for the side it ended on plays.
			CancelInvoke();

			if (Inintialized)
				Invoke("OnMoveTop", 1.0f);
		}
		else
		{
			BottomMenu.transform.localPosition = BottomMenuOriginalLocalPosition;

			BottomMenu.transform.DOKill();
			BottomMenu.transform.DOLocalMoveY(BottomMenuOriginalLocalPosition.y - menuHeight, 0.2f).From();

			SlideUpButton.transform.SetAsLastSibling();

			TopMenu.transform.DOKill();
			TopMenu.transform.DOLocalMoveY(TopMenuOriginalLocalPosition.y - menuHeight, 0.2f);

			CancelInvoke();

			if (Inintialized)
				Invoke("OnMoveBottom", 1.0f);
		}
	}
}
