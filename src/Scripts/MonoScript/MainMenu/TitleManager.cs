/*
 * Runs the title screen. Start begins Backend SDK setup, which completes through a callback, and
 * starts the intro coroutine. The coroutine fades in the logos and illustrations and plays the
 * particle effects. A touch can cut it short, and then all tweens jump to their end. Update turns
 * a touch into a skip or a game start, and the Escape key into either a quit prompt or a UI back
 * step. The game can start only when the intro has set enableToStart and the SDK callback has set
 * BackendSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;
using BackEnd;

public class TitleManager : MonoBehaviour
{
    public Image Image_CompanyLogo;
    public Image Image_TitleLogo;

    public Image TitleIllustBG;
    public Image TitleIllustCharacters;

    public Image TouchToStartBGImage;

    public TextMeshProUGUI StatusText;
    public TextMeshProUGUI CompanyCopyRightsText;

    public ProCamera2DTransitionsFX transitionFx;

    public float fadeTime = 1f;
    public float logoDuration = 1f;

    public float TitleIllustBGTweeningStartingPoint = 50f;
    public float TitleIllustCharactersTweeningStartingPoint = -128f;

    public Transform TitleMoveFromTrans;

    public ParticleSystem MistEffect;
    public ParticleSystem effect;

    bool enableToStart = false;
    bool enableToSkip = false;
    private bool skipped = false;

    public AudioSource GameStartSFX;

    public bool TutorialEnable = true;

    private bool BackendInited;
    private bool BackendSuccess;

    private void Start()
    {
        //뒤끝 초기화
        Debug.Log("Backend Init Start...");
        // The status text stays "Connecting..." until the callback succeeds. If it fails, it never
        // changes and the game cannot be started.
        StatusText.text = "Connecting...";

        Backend.Initialize(delegate (BackendReturnObject BRO) {
            BackendInited = true;


            // 뒤끝 초기화에 대한 응답값
            if (BRO.IsSuccess())
            {
                Debug.Log("뒤끝 SDK 초기화 성공...");
                Debug.Log("Google Hash : " + Backend.Utils.GetGoogleHash());

                // 시간 변환
                Debug.Log("Local Start Time = " + System.DateTime.UtcNow.ToLongTimeString());
                // The server's UTC time string is parsed only to be logged, between the local
                // times taken before and after.
                var serverTimeStr = Backend.Utils.GetServerTime().GetReturnValuetoJSON()["utcTime"].ToString();
                Debug.Log(serverTimeStr);
                System.DateTime parsedDate = DateTime.ParseExact(serverTimeStr, "yyyy-MM-dd'T'HH:mm:ss.fff'Z'", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);

                Debug.Log("Server Time = " + parsedDate);
                Debug.Log("Local End Time = " + System.DateTime.UtcNow.ToLongTimeString());

                // This flag is what lets a touch start the game.
                BackendSuccess = true;
                StatusText.text ="TOUCH TO ENTER";
            }
            else
            {
                Debug.LogError("뒤끝 SDK 초기화 실패...");
                Debug.LogError(BRO.GetStatusCode());
                Debug.LogError(BRO.GetErrorCode());
                Debug.LogError(BRO.GetMessage());
            }
        });

        StartCoroutine(ieStart());
    }

    IEnumerator ieStart()
    {
        // Every image starts fully transparent, so the tweens below can fade them in.
        TitleIllustBG.DOFade(0, 0);
        TitleIllustCharacters.DOFade(0, 0);

        TouchToStartBGImage.gameObject.SetActive(false);
        CompanyCopyRightsText.gameObject.SetActive(false);

        TouchToStartBGImage.GetComponent<Image>().DOFade(0, 0);
        Image_CompanyLogo.DOFade(0, 0);
        Image_TitleLogo.DOFade(0, 0);

        yield return new WaitForSeconds(0.5f);


        transitionFx.TransitionEnter();

        Singleton<AudioManager>.Instance.PlayBGM(BGM.TITLE, false, true);

        // The company logo fades in over 1s, holds for 1s and fades out over 1s. The 3.5s wait
        // that follows covers all of that.
        Image_CompanyLogo.DOFade(1f, 1f).OnComplete(() => Image_CompanyLogo.DOFade(0f, 1f).SetDelay(1f));

        yield return new WaitForSeconds(3.5f);


        float timeDelta = 0;

        enableToStart = false;
        // Touches can skip from here on. Starting is still blocked until the end of the coroutine.
        enableToSkip = true;

        TitleIllustBG.DOFade(1, 3).SetDelay(0.5f);
        TitleIllustBG.GetComponent<RectTransform>().DOLocalMoveY(TitleIllustBGTweeningStartingPoint, 3).From(true);

        // The characters begin after a 4s delay and the title logo after 8s. That matches the 2s +
        // 2s + 6s waits below, which end by showing the touch prompt.
        TitleIllustCharacters.DOFade(1, 3).SetDelay(4);
        TitleIllustCharacters.GetComponent<RectTransform>().DOLocalMoveY(TitleIllustCharactersTweeningStartingPoint, 3).From(true).SetDelay(4);

        Image_TitleLogo.DOFade(1, 1).SetDelay(8);

        timeDelta = 0;

        while (timeDelta < 2f)
        {
            timeDelta += Time.deltaTime;
            yield return null;

            // Each wait loop checks the skip flag after yielding. A touch ends the current wait,
            // and the later stages are then passed over.
            if (skipped)
            {
                break;
            }
        }

        if (!skipped)
        {
            timeDelta = 0;
            MistEffect.Play();

            while (timeDelta < 2f)
            {
                timeDelta += Time.deltaTime;
                yield return null;

                if (skipped)
                {
                    break;
                }
            }

            if (!skipped)
            {
                timeDelta = 0;
                effect.Play();

                while (timeDelta < 6f)
                {
                    timeDelta += Time.deltaTime;
                    yield return null;

                    if (skipped)
                    {
                        break;
                    }
                }

                if (!skipped)
                {
                    TouchToStartBGImage.gameObject.SetActive(true);
                    TouchToStartBGImage.GetComponent<Image>().DOFade(0.25f, 0.5f);
                    //제목 페이드 끝나면 바로 게임 시작가능하도롯 하자.
                }
            }
        }

        yield return null;

        // Skipped or not, every tween is forced to its end state and the final screen is shown.
        Image_TitleLogo.DOComplete();
        TitleIllustBG.DOComplete();
        TitleIllustCharacters.DOComplete();
        TitleIllustCharacters.transform.DOComplete();

        TouchToStartBGImage.gameObject.SetActive(true);
        TouchToStartBGImage.GetComponent<Image>().DOFade(0.25f, 0);

        effect.Play();
        MistEffect.Play();


        CompanyCopyRightsText.gameObject.SetActive(true);

        // There is a half-second pause after the final screen before starting is allowed.
        yield return new WaitForSeconds(0.5f);

        enableToStart = true;
    }

    void Update()
    {
        // GetMouseButton is true for every frame the button is held. The first press during the
        // intro sets skipped, and a press after enableToStart calls StartGame.
        if(Input.GetMouseButton(0))
        {
            if (enableToSkip && !skipped)
            {
                skipped = true;
            }
            if (enableToStart && BackendSuccess)
            {
                StartGame();
            }
        }
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            print("backkey pressed");
            // If no UI is open, the quit dialog is shown. Otherwise Escape is passed to the UI
            // controller.
            if (Singleton<UIController>.Instance.GetActiveUICount() == 0)
            {
                Singleton<UI_ModalDialog>.Instance.SetupDialog("게임종료", "게임을 종료하시겠습니까?", UI_ModalDialog.ModalDialogType.YES_NO)
                    .OnPositiveClick(() =>
                    {
                        Application.Quit();
                    }).ShowDialog();
            }
            else
            {
                Singleton<UIController>.Instance.BackButtonPressed();
            }
        }
    }

    public void StartGame()
    {
        if (enableToStart && BackendSuccess)
        {
            // The flag is cleared at once, so repeated touches start the transition only once.
            enableToStart = false;
            GameStartSFX.Play();
            TouchToStartBGImage.gameObject.SetActive(false);
            transitionFx.TransitionExit();

            transitionFx.OnTransitionExitEnded = () =>
            {
                //화면의 어두워지는 가림막이 다 나오기 전까지 검은 화면 상태 유지
                Singleton<GameParameter>.Instance.BattleTutorial = TutorialEnable;
                // The scene loads only after the exit transition ends, and BattleTutorial is set
                // from TutorialEnable just before that.
                LoadingSceneManager.LoadScene("Dungeon");
            };
        }
    }


}
