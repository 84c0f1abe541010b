using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using TMPro;
using System;
using UI.Extensions;

/// <summary>
/// Drives one dialogue: it queues the sentences, runs each sentence's commands, types its text,
/// handles touch and skip, and closes the UI.
/// </summary>
public class DialogueSystem : Singleton<DialogueSystem> {
    public DialogueCharacterImageManager imageManager;
    public DialogueScriptInterpreter scriptInterpreter;
    public UI_CanvasCameraPair pair;
    public Camera BlurCamera;

    //다이얼로그 텍스트 영역
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogueText;
    public Image nameBox;
    public Image dialogBox;
    public Image background;

    //Skip 버튼
    public Button SkipButton;
    public AudioSource typingSFX;

    [Header("Dialogue Box Tween properties")]
    public float onShowPunchScale = 1.1f;
    public float onShowPunchDuration = 0.3f;
    public int onShowPunchVibrato = 1;
    public float onShowPunchElasticity = 1;

    //현재 보여지고 있는 다이얼로그
    private Dialogue currentDialogue;

    //sentence = Queue<String>  = 순차적으로 돌려막기를 하고있는 스트링 큐
    private Queue<DialogueSentence> sentences = new Queue<DialogueSentence>();

    //현재 Show되고 있는 sentence의 원본 = FInish 할 시 해당 string으로 대입
    private string currentSentence = string.Empty;

    //Position 당김 효과 사용했을 때 돌아갈 원래 위치
    private Vector3 dialogBoxOriginalPosition;

    //현재 인터프리팅 및 글자 타이핑이 진행중인지 여부
    private bool isTyping = false;
    public bool IsTyping { get { return isTyping; } }

    //다음 문장이 Ready가 되었는지 여부
    private bool readyToNextSentence = true;

    //현재 스킵중인지 아닌지 여부(스킵버튼 클릭시 값 변화)
    private bool skipping = false;

    //현재 강화 다이얼로그가 보여지는지 여부
    public bool dialogueShowing = false;
    public bool IsSkipping { get { return skipping; } }

    // 게임화면 보여짐여부 
    private bool isVisible = false;

    //문장 다 읽어서 보여지거나 넘어있는지 아이콘
    public Image DialogueStateIcon;
    public Sprite ContinueIcon;
    public Sprite EndIcon;

    public Action OnTextTypingStart;
    public Action OnTextTypingFinish;
    public Action OnNextSentenceLoad;
    public Action OnDialgueEnd;
    public Action OnSkipStart;
    public Action OnDialogueClosed;

    private float[] beforeFadeValues;

    private void Awake() {
        // Captured once here. CloseDialogue moves the box down 100, and StartDialogue moves it
        // back to this position.
        dialogBoxOriginalPosition = dialogBox.transform.position;
        BlurCamera.gameObject.SetActive(false);
        nameText.text = string.Empty;
        dialogueText.text = string.Empty;
        pair.OnCloseEvent += ()=> { BlurCamera.gameObject.SetActive(false); };
    }

    protected override void Start()
    {
        base.Start();
        imageManager.ClearAll(true);

        //Flow 자체를 DialogBox는 안보이게..!
        Graphic[] g = dialogBox.GetComponentsInChildren<Graphic>();
        foreach(Graphic graphic in g)
        {
            graphic.color = Prefixes.TransparentColor;
        }
    }

    public void ShowDialogue()
    {
        // A pending delayed Closing runs now, so the UI is closed before the already-open check.
        if (IsInvoking("Closing")) { Closing(); }
        // If the dialogue UI is already open this returns early, but StartDialogue still goes on
        // to set up the sentences.
        if (!Singleton<UIController>.Instance.FindUI(pair.PairKey).IsClosed()) {
          Debug.Log("다이얼로그 이미 켜져있는뎅?");
          return;
        }

        Debug.Log("다이얼로그 킨다!");
        Singleton<UIController>.Instance.AddUI("dialogue");
        // One depth below the paired canvas camera, so the blur renders before it.
        BlurCamera.depth = pair.PairCamera.depth - 1;
        BlurCamera.gameObject.SetActive(true);
        dialogueShowing = true;
        isVisible = true;
        dialogBox.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Alphas are stored only on a visible-to-hidden change, so hiding twice does not overwrite
    /// them. Showing restores each graphic's alpha by child index, or 1 when nothing is stored.
    /// This relies on the same child order and count between hide and show.
    /// </summary>
    public void SetVisible(bool _visible)
    {
        bool wasVisible = isVisible;
        isVisible = _visible;

        //Self Children의 Graphic을 찾아서 전부 Fade out 시켜버림.
        Graphic[] g = transform.GetComponentsInChildren<Graphic>();
        if (!_visible && wasVisible) { beforeFadeValues = new float[g.Length]; }

        int index = 0;
        foreach (Graphic graph in g)
        {
            // Finishes any running fade first, so the stored alpha is the end value and not a
            // mid-fade value.
            graph.DOComplete();
            if (!_visible && wasVisible) { beforeFadeValues[index] = graph.color.a; }
            float restoreAlpha = (beforeFadeValues != null && index < beforeFadeValues.Length) ? beforeFadeValues[index] : 1f;
            graph.DOFade(_visible ? restoreAlpha : 0.01f, 0.1f);
            index++;
        }
    }

    //게임 내 코드의 흐름을 강화 다이얼로그를 사용해 튜토리얼을 진행하고 싶다면 
    //이 함수부터 Milestone Check 여부를 판단해라
    public void InitializeCharacterImage(string left, string right)
    {
        imageManager.characterImages[0].SetImage(left);
        imageManager.characterImages[1].SetImage(right);
    }

    /// <summary>
    /// "NONE" and "BLACK" are reserved names, matched case-sensitively. Any other name is loaded
    /// from Resources/DialogueBG. A null name throws.
    /// </summary>
    public void SetInitializeBackgroundImage(Dialogue dialogue)
    {
        //만약 배경 이미지 명이 NONE이라면 배경을 비우고 (기본 화면 배경이 보이게) 보여준다.
        if (dialogue.BackgroundResName.Equals("NONE"))
        {
            //배경이 없으니 Fadeout 처리도 없이 배경을 disable 한다.
            background.gameObject.SetActive(false);
            background.sprite = null;
        }
        else if (dialogue.BackgroundResName.Equals("BLACK"))
        {
            //배경을 에셋 생성하지 않고 black을 곱한 검은색 화면으로..! fadeout 처리 하지 않는다.
            background.gameObject.SetActive(true);
            background.sprite = null;
            background.color = Color.black;
        }
        else
        {
            //배경이 지정된다면, 첫 명령에 따른 배경 이미지를 로딩한다.
            background.gameObject.SetActive(true);

            Sprite t = Resources.Load<Sprite>("DialogueBG/" + dialogue.BackgroundResName);

            //이미지 탐색에 실패한다면 에러 메세지를 띄우고 배경 이미지를 Disable 한다.
            if (t != null)
            {
                background.sprite = t;
                background.color = Color.white;
            }
            else
            {
                Debug.LogError("배경이미지를 찾을 수 없음 : " + dialogue.BackgroundResName);
                background.gameObject.SetActive(false);
            }
        }
    }

    public void StartDialogue(Dialogue dialogue) {
        // Show Dialogue
        ShowDialogue();

        //Show UI Components
        //Dialgoue Box Tween animation
        dialogBox.gameObject.SetActive(true);
        // Undoes the 100-unit drop applied by CloseDialogue.
        dialogBox.transform.position = dialogBoxOriginalPosition;
        dialogBox.color = Prefixes.TransparentColor;
        dialogBox.DOFade(1, .3f);
        dialogBox.transform.DOPunchScale(Vector3.one * onShowPunchScale, onShowPunchDuration, onShowPunchVibrato, onShowPunchElasticity);

        Graphic[] gs = dialogBox.GetComponentsInChildren<Graphic>();
        foreach (Graphic graph in gs)
        {
            graph.DOFade(1, .3f);
        }

        Graphic[] gs3 = nameBox.GetComponentsInChildren<Graphic>();
        foreach (Graphic graph in gs3)
        {
            graph.DOFade(1, .3f);
        }

        Debug.Log("Current BGM = " + dialogue.DialogueBGM);
        // NONE and MAX both leave the current BGM playing.
        if (dialogue.DialogueBGM != BGM.NONE && dialogue.DialogueBGM != BGM.MAX)
        {
            Singleton<AudioManager>.Instance.ChangeBGM(dialogue.DialogueBGM, 0.5f, 0.2f, false);
        }

        //Background Image 교체

        //만약 배경 이미지 명이 NONE이라면 배경을 비우고 (기본 화면 배경이 보이게) 보여준다.
        if (dialogue.BackgroundResName.Equals("NONE"))
        {
            //배경이 없으니 Fadeout 처리도 없이 배경을 disable 한다.
            background.gameObject.SetActive(false);
            background.sprite = null;
        }
        else if (dialogue.BackgroundResName.Equals("BLACK"))
        {
            //배경을 에셋 생성하지 않고 black을 곱한 검은색 화면으로..! fadeout 처리 하지 않는다.
            background.gameObject.SetActive(true);
            background.sprite = null;
            background.color = Color.black;
        }
        else
        {
            //배경이 지정된다면, 첫 명령에 따른 배경 이미지를 로딩한다.
            background.gameObject.SetActive(true);

            Sprite t = Resources.Load<Sprite>("DialogueBG/" + dialogue.BackgroundResName);

            //이미지 탐색에 실패한다면 에러 메세지를 띄우고 배경 이미지를 Disable 한다.
            if (t != null)
            {
                background.sprite = t;
                background.color = Color.white;
            }
            else
            {
                Debug.LogError("배경이미지를 찾을 수 없음 : " + dialogue.BackgroundResName);
                background.gameObject.SetActive(false);
            }
        }

        //원본 저장, 타이핑을 모두 보여준 뒤 이미지가 바뀌므로 
        currentDialogue = dialogue;

        // Load Dialogue ImageData 및 커맨드 
        nameText.text = dialogue.imageData.name;

        //NameBox를 Enable  할지 여부.. null 이거나 공백인지..로 판단
        nameBox.gameObject.SetActive(dialogue.imageData.name.Trim() != string.Empty);

        //문장 분리된 DialogueSentence 객체 배열을 Queue에 집어넣고
        sentences.Clear();
        // dialogue.sentences must not be null.
        foreach (DialogueSentence sentence in dialogue.sentences)
        {
            sentences.Enqueue(sentence);
        }            

        //첫 문장 Scripts 파싱한 텍스트 넣어주기
        DisplayNextSentence();

        // Initialize ImageData
        //이전 문장 이미지를 유지하는지 여부에 따라서 이미지 바꿀지 결정하기
        if (dialogue.imageData.imagePath != "KEEP")
        {
            imageManager.SetCharacterImage(dialogue.imageData);
        }

        //Fade In animation (Character Image)
        imageManager.SetTalker(dialogue.imageData.id);
        imageManager.ShowAll();
    }

    public void OnTouchScreen()
    {
        // Touches are ignored while skipping, because ieTypeSentence advances by itself.
        if (skipping) { return; }

        if (isVisible)
        {
            DisplayNextSentence();
        }
    }

    private void DisplayNextSentence() {
        if (!dialogueShowing) { return; }
        if(OnNextSentenceLoad != null)
        {
            OnNextSentenceLoad();
        }

        // The first tap completes the typing. A later tap advances once ReadyToNextSentence has
        // run.
        if (isTyping)   //Check if now interpret or typing
        {
            FinishCurrentSentence();
        }
        else
        {
            // This is false from typing start until ReadyToNextSentence, which blocks a double
            // advance.
            if(!readyToNextSentence) { return;  }

            StopAllCoroutines();

            if (sentences.Count == 0) {
                EndDialogue();

                return;
            }

            DialogueSentence sentence = sentences.Dequeue();

            //Analyze 하여 커맨드 큐에 집어넣은 뒤 도출된 문장 Return
            scriptInterpreter.Analyze(sentence.Commands);

            //현재 문장 도출해서 원본 저장해두기
            currentSentence = sentence.Sentence;

            StartCoroutine(ieTypeSentence(currentSentence));
        }
    }

    //다이얼로그가 타이핑 중일 때 Clicked 했을 시에
    private void FinishCurrentSentence() {
        // This also stops ieTypeSentence, so its own ReadyToNextSentence never runs. The Invoke
        // below runs it after 0.3 s instead.
        StopAllCoroutines();
        dialogueText.DOComplete();

        //현재 실질 보여지는 텍스트 =  원본 대사 텍스트로 완료
        dialogueText.text = currentSentence;
        isTyping = false;

        Invoke("ReadyToNextSentence", .3f);
    }

    IEnumerator ieTypeSentence(string sentence) {
        if(OnTextTypingStart != null)
        {
            OnTextTypingStart();
        }

        //문장 출력 중일 땐 안보여줌
        DialogueStateIcon.gameObject.SetActive(false);

        //Commands Run (SFX, Effect 등 실행)
        bool isWait = true;
        isTyping = true;

        // All of the sentence's commands finish before any text is typed.
        scriptInterpreter.RunInterpretedCommand(() => isWait = false);

        //인터프리팅 완료될 때 까지..
        while(isWait)
        {
            yield return null;
        }

        readyToNextSentence = false;
        dialogueText.text = string.Empty;    //ClearText

        yield return new WaitForSeconds(skipping ? .1f : .3f);

        bool skipApplied = false;

        //기존 Tween이 완료되지 않았을 수 있으니
        dialogueText.DOKill();
        // Typing takes 0.05 s per character; for example, 40 characters take 2 s.
        var textTween = dialogueText.DOText(sentence,0.05f*sentence.Length)
                                .SetEase(Ease.Linear)
                                .OnComplete(() => isTyping = false);

        while (isTyping)
        {
            if (skipping && !skipApplied)
            {
                // While skipping, the tween jumps to the full text.
                textTween.Complete();
                yield return new WaitForSeconds(.2f);
            }
            yield return new WaitForEndOfFrame();
        }

        isTyping = false;

        if (!skipping) yield return new WaitForSeconds(.1f);
        else yield return new WaitForSeconds(.05f);

        ReadyToNextSentence();

        // While skipping, each sentence chains straight into the next.
        if (skipping) DisplayNextSentence();
    }

    void ReadyToNextSentence()
    {
        readyToNextSentence = true;

        //문장 다 읽었다고 표시해주기(flickering)
        DialogueStateIcon.gameObject.SetActive(true);

        // The end icon stays solid. The continue icon blinks, fading to 0 over 0.33 s and looping
        // back and forth forever.
        if(sentences.Count == 0)
        {
            DialogueStateIcon.sprite = EndIcon;
            // Completes and kills the previous blink loop before starting a new one.
            DialogueStateIcon.DOComplete();
            DialogueStateIcon.DOKill();
            DialogueStateIcon.DOFade(1,0f);
        }
        else
        {
            DialogueStateIcon.sprite = ContinueIcon;
            DialogueStateIcon.DOComplete();
            DialogueStateIcon.DOKill();
            DialogueStateIcon.DOFade(1f, 0f).OnComplete(()=> 
                DialogueStateIcon.DOFade(0f, 0.33f).SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo)
            );
        }



        if(OnTextTypingFinish != null)
        {
            OnTextTypingFinish();
        }
    }
    
    //대화를 끝까지(없을 때 까지) 본 경우에 실행되는 함수
    public void EndDialogue() {
        if(OnDialgueEnd != null)
        {
            OnDialgueEnd();
        }

        dialogueText.text = string.Empty;
        nameText.text = string.Empty;
    }

    public void CloseDialogue(bool Immediatly = false)
    {
        float duration = 0.3f;

        if (Immediatly)
        {
            duration = 0;
        }
        dialogueShowing = false;
        skipping = false;
        SkipButton.image.color = Color.white;

        readyToNextSentence = true;
        sentences.Clear();

        dialogBox.DOFade(0, duration);

        // Drops the box 100 units during the fade.
        dialogBox.transform.DOLocalMoveY(dialogBox.transform.localPosition.y - 100, duration);

        Graphic[] g = dialogBox.GetComponentsInChildren<Graphic>();
        foreach (Graphic graph in g)
        {
            graph.DOFade(0, duration);
        }

        Graphic[] g3 = nameBox.GetComponentsInChildren<Graphic>();
        foreach (Graphic graph in g3)
        {
            graph.DOFade(0, duration);
        }

        imageManager.ClearAll(false);

        if (Immediatly)
        {
            Closing();
        }
        else{ 
            // Closing waits for the fade. ShowDialogue runs it early if it is still pending.
            Invoke("Closing", duration);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();

        sentences.Clear();

        dialogueShowing = false;
        skipping = false;
        SkipButton.image.color = Color.white;

        readyToNextSentence = true;
        isTyping = false;

        imageManager.ClearAll(true);

        dialogueText.text = string.Empty;
    }

    void Closing()
    {
        Debug.Log("다이얼로그 닫는다!");
        // Cancels every pending Invoke on this object, including a delayed ReadyToNextSentence.
        CancelInvoke();
        Singleton<UIController>.Instance.CloseUI();

        if(OnDialogueClosed != null)
        {
            OnDialogueClosed();
        }
    }

    public void SkipDialogue()
    {
        if(OnSkipStart != null)
        {
            OnSkipStart();
        }

        // Each press toggles skipping on or off.
        skipping = !skipping;

        if (skipping) {
            SkipButton.image.color = Color.gray;
        }
        else {
            SkipButton.image.color = Color.white;
        }

        // Fast-forward current sentence if skipping and not currently reading a sentence
        if (!isTyping && skipping) {
            ReadyToNextSentence();
            DisplayNextSentence();
        }
    }
}
