/*
 * Runs the lobby scene. It moves the ProCamera2D camera between sanctum, dungeon and world map
 * through cinematics, and picks background music whenever the UI stack changes. It also handles
 * the back key, zooms relative to the starting camera size and fades the screen around UI changes.
 * Start caches the camera size, hides the main UI and asks GameProgressManager to run any pending
 * event. That event's callback marks the game as started, fades in and sends the camera to the
 * dungeon. OnTransition ties the fade coroutine to Update, blocking the back key while a fade
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine;

public class LobbyManager : Singleton<LobbyManager>
{

    /// <summary>
    /// NONE is the starting value, so the first ChangeUI call to any known place always plays its
    /// cinematic.
    /// </summary>
    public enum LobbyPlace
    {
        NONE = -1,
        SANCTUM,
        DUNGEON,
        WORLD_MAP
    }

    public UIController uiController;

    public ProCamera2D MainCamera;

    public ProCamera2DShake WorldShaker;

    public Transform CameraMainTarget;

    public ProCamera2DTransitionsFX GameStartTransitionsFX;

    public ProCamera2DCinematics cnFromSky;
    public ProCamera2DCinematics cnToSky;
    public ProCamera2DCinematics cnToDungeon;
    public ProCamera2DCinematics cnFromDungeon;

    public LobbyPlace CurrentLobbyPlace = LobbyPlace.NONE;




    public UI_MainMenuController MainUI;

    public UI_StructureNameTag[] StructureNameTags;

    /// <summary>
    /// True from the start of ieTransitionUI until its fade-in ends; Update ignores Escape in the
    /// meantime.
    /// </summary>
    private bool OnTransition;

    /// <summary>
    /// Set only inside the StartingProgress callback; until then OnUIChanged leaves the music
    /// alone.
    /// </summary>
    public bool InitGameProgress;
	public bool StructureClickable = true;

	/// <summary>
	/// Read in Start. Every zoom is an offset from this size, so a zoom issued before Start
	/// measures from zero.
	/// </summary>
	private float InitCameraSize;

    /// <summary>
    /// The current offset from InitCameraSize, not the absolute camera size.
    /// </summary>
    [SerializeField] private float currentZoomValue;


    void Awake()
    {
        // Subscribed in Awake, so UI changes made during Start are already heard.
        Singleton<UIController>.Instance.OnPairStackChanged += OnUIChanged;
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Must be read before StartingProgress, whose callback restores this size and zooms from
        // it.
        InitCameraSize = MainCamera.GetComponent<Camera>().orthographicSize;
        Debug.Log("카메라 초기화 사이즈 : " + InitCameraSize);

        AudioManager.Instance.StopBGM(false);
        Singleton<UIController>.Instance.HideMainUI();
		Singleton<UIController>.Instance.HideMenuBar();

        StartingProgress();

        yield return null;
    }

    public void SwitchMainCamera(Camera _current, Camera Target)
    {
        _current.gameObject.SetActive(false);
        _current.GetComponent<AudioListener>().enabled = false;

        Target.gameObject.SetActive(true);
        Target.GetComponent<AudioListener>().enabled = true;
    }

    /// <summary>
    /// Maps the cinematic to the place it ends at, and plays it only when that place differs from
    /// the current one, so repeated calls made while already there do nothing.
    /// </summary>
    public void ChangeUI(ProCamera2DCinematics cn)
    {
        LobbyPlace lp = LobbyPlace.NONE;

        if (cn == cnFromDungeon)
        {
            // 던전에서 성소로 직진
            lp = LobbyPlace.SANCTUM; 
        }
        else if (cn == cnToDungeon)
        {
            lp = LobbyPlace.DUNGEON;
        }
        else if (cn == cnFromSky)
        {
            lp = LobbyPlace.SANCTUM;
        }
        else if (cn == cnToSky)
        {
            lp = LobbyPlace.WORLD_MAP;
        }
        else
        {
            Debug.LogError("??");
            lp = LobbyPlace.NONE;
        }

        if (CurrentLobbyPlace != lp)
        {
            Debug.Log("메인카메라 위치 이동 : " + lp.ToString());
            CurrentLobbyPlace = lp;
            cn.Play();
        }
    }

    
	/// <summary>
	/// Chooses the BGM from the UI stack once the game has started. Story mode gives the world
	/// theme, the game modes screen gives the village theme, and any other UI or an empty stack
	/// gives the underground theme. A stack holding a dialogue keeps the current track.
	/// </summary>
	void OnUIChanged()
	{
        if (InitGameProgress)
        {
            if (Singleton<UIController>.Instance.Peek() != null && !Singleton<UIController>.Instance.Contains("dialogue"))
            {
                if (Singleton<UIController>.Instance.Contains("story_mode"))
                {
                    Singleton<AudioManager>.Instance.ChangeBGM(BGM.WORLD_THEME, 0.25f, 0.25f, true);
                }
                else if (Singleton<UIController>.Instance.Contains("ui_game_modes"))
                {
                    Singleton<AudioManager>.Instance.ChangeBGM(BGM.DUNGEON_VILLAGE, 0.25f, 0.25f, true);
                }
                else
                {
                    Singleton<AudioManager>.Instance.ChangeBGM(BGM.DUNGEON_UNDERGROUND, 0.25f, 0.25f, true);
                }
            }
            else if (Singleton<UIController>.Instance.Peek() == null)
            {
                Singleton<AudioManager>.Instance.ChangeBGM(BGM.DUNGEON_UNDERGROUND, 0.25f, 0.25f, true);
            }
        }

		
    }
	

    /// <summary>
    /// Uses cnFromDungeon whatever the current place, since that is the cinematic ending at the
    /// sanctum.
    /// </summary>
    public void ToSanctum()
    {
        if (CurrentLobbyPlace != LobbyPlace.SANCTUM)
        {
            ChangeUI(cnFromDungeon);
        }
    }

    public void ToDungeon()
    {
        Debug.Log("To Dungeon");

        // Restores the unzoomed size before the camera starts moving.
        MainCamera.GetComponent<Camera>().orthographicSize = InitCameraSize;

        ChangeUI(cnToDungeon);
    }

    public void OnCinematicFinished(ProCamera2DCinematics cn)
    {

    }

    void StartingProgress()
    {
        // Lobby play starts only inside this callback, after GameProgressManager has handled any
        // pending event.
        GameProgressManager.Instance.CheckAndStartEventProgress(() =>
        {

            InitGameProgress = true;


            Debug.Log("게임 시작");

            MainCamera.GetComponent<Camera>().orthographicSize = InitCameraSize;
            GameStartTransitionsFX.BackgroundColorEnter = Color.black;
            GameStartTransitionsFX.UpdateTransitionsColor();
            GameStartTransitionsFX.TransitionEnter();

            Singleton<AudioManager>.Instance.ChangeBGM(BGM.DUNGEON_UNDERGROUND, false, true);

            ToDungeon();

            ResetZoom(null);

        });
    }

    /// <summary>
    /// Any name other than "white", in any letter case, gives black.
    /// </summary>
    public void SetTransitionEnterColor(string colorName)
    {
        if (colorName.ToUpper().Equals("WHITE"))
        {
            GameStartTransitionsFX.BackgroundColorEnter = Color.white;
        }
        else
        {
            GameStartTransitionsFX.BackgroundColorEnter = Color.black;
        }

        GameStartTransitionsFX.UpdateTransitionsColor();
    }

    public void SetTransitionExitColor(string colorName)
    {
        if (colorName.ToUpper().Equals("WHITE"))
        {
            GameStartTransitionsFX.BackgroundColorExit = Color.white;
        }
        else
        {
            GameStartTransitionsFX.BackgroundColorExit = Color.black;
        }

        GameStartTransitionsFX.UpdateTransitionsColor();
    }


    void Update()
    {
        // Escape with no UI open asks whether to quit; otherwise it is passed to UIController as a
        // back action.
        if (!OnTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            print("backkey pressed");

            if (Singleton<UIController>.Instance.GetActiveUICount() == 0)
            {
                UI_ModalDialog.Instance.SetupDialog("게임종료", "게임을 종료하시겠습니까?", UI_ModalDialog.ModalDialogType.YES_NO, string.Empty, string.Empty, TextAlignmentOptions.Center)
    .OnPositiveClick(() =>
    {
        QuitGame();
    })

    .ShowDialog();
            }
            else
            {
                Singleton<UIController>.Instance.BackButtonPressed();
            }
        }
    }

    /// <summary>
    /// Replaces every camera target with CameraMainTarget. MoveCameraTarget moves that transform,
    /// so the camera follows it.
    /// </summary>
    public void ResetCameraTarget()
    {
        MainCamera.RemoveAllCameraTargets();
        MainCamera.AddCameraTarget(this.CameraMainTarget);
    }

    public void SetMainCameraPosition(Transform Target)
    {
        MainCamera.RemoveAllCameraTargets();
        MainCamera.AddCameraTarget(Target);
    }


    public float ZoomLevel
    {
        get { return currentZoomValue; }
    }

    /// <summary>
    /// Absolute mode sets the offset to zoomAmount; relative mode adds to it. With InitCameraSize
    /// 5, Zoom(null, -0.5f) aims at size 4.5 with offset -0.5. A following relative zoom of 0.2f
    /// gives offset -0.3 and size 4.7.
    /// </summary>
    public void Zoom(System.Action OnZoomEndCallback, float zoomAmount = -0.05f, float duration = 0.5f, bool IsRelative = false)
    {

        float zoomValue = zoomAmount;

        if (!IsRelative)
        {
            zoomValue = InitCameraSize + zoomAmount;
            currentZoomValue = zoomAmount;
        }
        else
        {
            currentZoomValue += zoomAmount;
            zoomValue = InitCameraSize + currentZoomValue;
        }


        MainCamera.UpdateScreenSize(zoomValue, duration, EaseType.EaseInOut);

        // Assigning replaces any earlier handler, so an earlier zoom's callback is dropped if a
        // new zoom starts first. The offset is recomputed from the final size actually reached.
        MainCamera.OnUpdateScreenSizeFinished = (float size) =>
        {
            currentZoomValue = size - InitCameraSize;
            if (OnZoomEndCallback != null)
            {
                OnZoomEndCallback();
            }
        };
    }

    public void ResetZoom(System.Action callback = null)
    {
        Zoom(callback, 0f, 0.5f, false);
    }

    public void MoveCameraTarget(Transform moveTarget)
    {
        CameraMainTarget.position = moveTarget.position;
    }

    public void LoadGameScene(bool transition = true)
    {
        LoadingSceneManager.LoadScene("GameScene");
    }

    void QuitGame()
    {
        Application.Quit();
    }

    public void GameModeSelect()
    {
        uiController.AddUI("mode_select");
    }

    public void TransitionUI(UI_CanvasCameraPair pair)
    {
        StartCoroutine(ieTransitionUI(pair));
    }

    public void TransitionUI(UI_CanvasCameraPair pair, System.Action OnTransitionExit)
    {
        StartCoroutine(ieTransitionUI(pair, OnTransitionExit));
    }

    /// <summary>
    /// Fades to black, waits DurationExit, then runs OnTransitionExit while the screen is covered
    /// and pushes the pair if there is one. It then fades back in and clears OnTransition after
    /// DurationEnter. A null pair gives just the fade plus the callback.
    /// </summary>
    IEnumerator ieTransitionUI(UI_CanvasCameraPair pair, System.Action OnTransitionExit = null)
    {
        Debug.Log("화면 전환 효과 시작");
        OnTransition = true;
        SetTransitionExitColor("BLACK");
        GameStartTransitionsFX.TransitionExit();

        yield return new WaitForSeconds(GameStartTransitionsFX.DurationExit);

        if (OnTransitionExit != null)
        {
            OnTransitionExit();
        }

        if (pair != null)
        {
            Singleton<UIController>.Instance.AddUI(pair);
        }

        SetTransitionEnterColor("BLACK");
        GameStartTransitionsFX.TransitionEnter();
        yield return new WaitForSeconds(GameStartTransitionsFX.DurationEnter);
        OnTransition = false;
    }

    public void SetVisibleAllStructureNameTags(bool _visible)
    {
        foreach(var item in StructureNameTags)
        {
            item.gameObject.SetActive(_visible);
        }
    }
}
