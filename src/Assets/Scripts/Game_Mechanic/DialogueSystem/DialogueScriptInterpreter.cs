/*
 * Turns command markers embedded in a sentence's command text into a queue of dialogue commands,
 * then plays those commands one after another while the dialogue system types the sentence.
 * Analyze strips each marker and its ';'-terminated parameters from the text and enqueues a
 * command for it. RunInterpretedCommand then works through that queue in a coroutine. For animated
 * steps it waits on isTaskWorking until TaskEnd runs, and it reports back through the stored
 * finish callback. Loading the next sentence or ending the dialogue stops this component's
 * coroutines, so an unfinished run never calls its callback. Commands that must act after the
 * dialogue closes go to a second queue, which OnDialogueClosed drains.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UI.Extensions;
using DG.Tweening;

public class DialogueScriptInterpreter : MonoBehaviour
{
    /// <summary>
    /// Each marker brackets the command name, and ';' ends the parameter list, as in
    /// "([shake_character])1;".
    /// </summary>
    public const string CommandStartingMark = "([";
    public const string CommandStringEndingMark = "])";
    public const char CommandEndingMark = ';';
    public const char ParameterSeperateMark = ',';

    public UIController uiController;
    public List<DialogCommand> commandList;

    public Action<string> OnScriptAnlyzeComplete;

    /// <summary>
    /// Analyze clears this queue before filling it, so commands left over from a stopped run are
    /// dropped when the next sentence is analyzed.
    /// </summary>
    private Queue<DialogCommand> scriptCommandQueue = new Queue<DialogCommand>();

    /// <summary>
    /// Unlike the main queue, this queue survives across sentences and Analyze calls; only
    /// OnDialogueClosed empties it.
    /// </summary>
    private Queue<DialogCommand> scriptCommandOnClosingQueue = new Queue<DialogCommand>();

    private Action OnScriptCommandFinished;
    /// <summary>
    /// True while the current command's animation is still running. The run loop polls it every
    /// frame, and TaskEnd clears it.
    /// </summary>
    private bool isTaskWorking = false;
	void Awake()
    {
        uiController = FindObjectOfType<UIController>();

        // Both events stop the command run in progress, which happens when the player advances or
        // when the dialogue ends.
        Singleton<DialogueSystem>.Instance.OnNextSentenceLoad += OnDialogueSentenceLoad;
        Singleton<DialogueSystem>.Instance.OnDialgueEnd += OnDialogueSentenceLoad;  //다음 센텐스로 넘어가거나 일단 종료될 때


        Singleton<DialogueSystem>.Instance.OnDialogueClosed += OnDialogueClosed;

        InitializeCommandList();
    }

    //커맨드 리스트 초기화
    void InitializeCommandList()
    {
        //커맨드 리스트 초기화
        if (commandList == null)
        {
            commandList = new List<DialogCommand>();
        }
        else
        {
            commandList.Clear();
        }

        //enum type을 이용해서 커맨드 리스트를 초기화..
        for (int i = 0; i < 10; i++)
        {
            // Adds one entry per enum value from 0 to 9, with the marker built from the value's
            // name; for example, shake_character gives "([shake_character])". These template
            // entries keep a null parameter list.
            string commandString = CommandStartingMark +
                                    ((DialogueCommandType)i).ToString() +
                                    CommandStringEndingMark;
            commandList.Add(new DialogCommand(commandString, (DialogueCommandType)i, null));
        }
    }

    //초기화된 커맨드 리스트에 따라서 넘어온 스크립트를 파싱
    //스크립트를 분석하고, public CommandQueue에 삽입
    //해당 커맨드를 제외한 대사만 다시 리턴
    public string Analyze(string script)
    {
        // A pass sets repeat whenever it removes a command, so later occurrences are picked up on
        // the next pass. Passes continue while repeat holds or while fewer than 1000 passes have
        // run.
        bool repeat = true;
        int repeatMaximum = 1000;
        int repeatCount = 0;
        scriptCommandQueue.Clear();
        while (repeat || repeatCount < repeatMaximum)
        {
            //다시 루프를 돌건지 체크함.
            repeat = false;
            //각 커맨드를 돌면서, 커맨드를 찾는다
            foreach (DialogCommand cmd in commandList)
            {
                //스크립트에 해당 커맨드가 있으면
                if (script.Contains(cmd.command))
                {
                    //파라메터 부분까지 포함해서 커맨드가 통째로 담김.
                    //이 커맨드는 스크립트에서 제외되어야함
                    string cmdStringName = cmd.command;
                    //커맨드 마크가 있는 인덱스에서 그 길이만큼 지남.
                    int commandParameterStart = script.IndexOf(cmd.command) + cmd.command.Length;

                    string parameterString = string.Empty;
                    List<string> parameterList = new List<string>();

                    // Scans from just after the marker. Trace for "([shake_character])0;": the '0'
                    // builds parameterString "0", and the ';' then adds "0" to the list and
                    // extends cmdStringName to "([shake_character])0;", which the Replace below
                    // removes. If neither ',' nor ';' follows the marker, only the marker text is
                    // removed and the list stays empty.
                    for (int i = commandParameterStart; i < script.Length; i++)
                    {
                        if ( script[i] == CommandEndingMark )
                        {
                            if (parameterString != string.Empty)
                            {
                                parameterList.Add(parameterString);
                            }
                            cmdStringName += parameterString + CommandEndingMark;
                            break;
                        }
                        else if (script[i] == ParameterSeperateMark)
                        {
                            if(parameterString != string.Empty)
                            {
                                parameterList.Add(parameterString);
                                cmdStringName += parameterString;
                            }
                            parameterString = string.Empty;
                        }

                        parameterString += script[i];
                    }

                    //커맨드 문자열(ex:[WaitFor;]) 샛노란 문구는 Remove (ex. 샛노란문구)
                    script = script.Replace(cmdStringName, string.Empty);
                    //루프를 돌면서 뒤에 남아있을 지 모를 커맨드를 처리한다.
                    repeat = true;
                    //커맨드 큐에 넣는다. 파라미터는 ,로 구분해 List에 넣어둔다.
                    scriptCommandQueue.Enqueue(new DialogCommand(cmd.command, cmd.commandType, parameterList));
                }                
            }
            repeatCount++;
        }
        return script;
    }
    
    //커맨드 큐에 있는 Command들을 실행
    public void RunInterpretedCommand(Action onFinish)
    {
        // The callback is stored rather than passed along, because the coroutine calls it only
        // after the whole queue is drained.
        OnScriptCommandFinished = onFinish;
        StartCoroutine(ieRunInterpretedCommand());
    }
    
    //문장이 로딩될 때
    void OnDialogueSentenceLoad()
    {
        StopAllCoroutines();
    }

    IEnumerator ieRunInterpretedCommand()
    {
        // Commands run strictly in queue order. The wait loop below holds back the next command
        // until isTaskWorking is false.
        while(scriptCommandQueue.Count > 0)
        {
            DialogCommand cmd = scriptCommandQueue.Dequeue();
            bool error = false;
            switch (cmd.commandType)
            {
                case DialogueCommandType.shake_character:
                    //Shake Command!
                    //파라메터가 0 이면 좌측 캐릭터를 Shake
                    //파라메터가 1 이면 우측 캐릭터를 Shake

                    Boolean isLeft = true;
                    // Needs at least one parameter. "0" shakes the left character and "1" shakes
                    // the right one; any other value logs a warning and skips the shake.
                    if (cmd.parameter[0] == "0")
                    {
                        isLeft = true;
                    }
                    else if (cmd.parameter[0] == "1")
                    {
                        isLeft = false;                        
                    }
                    else
                    {
                        error = true;
                        Debug.LogWarning("Dialogue Command : [Shake] 잘못 된 파라메터 값이 입력되었습니다.");
                    }

                    // Only a valid shake waits. TaskEnd, used as the tween's completion callback,
                    // releases the wait.
                    isTaskWorking = !error;
                    if (!error)
                    {
                        ShakeCharacter(isLeft, TaskEnd);
                    }

                    break;
                case DialogueCommandType.set_character_count:
                    //Character 개수를 바꾼다
                    int count = -1;
                    // A failed parse and a literal "-1" both end up as -1 and are rejected. For
                    // example, "abc" logs the warning, while "2" sets the count to two.
                    if (!Int32.TryParse(cmd.parameter[0], out count))
                    {
                        count = -1;
                    }

                    if (count == -1)
                    {
                        error = true;
                        Debug.LogWarning("Dialogue Command : [SetCharacterCount] 잘못 된 파라미터 값");
                    }
                    isTaskWorking = !error;

                    if (!error)
                    {
                        // SetCharacterCount calls TaskEnd before it returns, so the wait loop
                        // falls through on the same frame.
                        SetCharacterCount(count, TaskEnd);
                    }

                    
                    break;
                case DialogueCommandType.hide_ui:
                    // Hides every active UI except the dialogue itself; show_ui brings those same
                    // UIs back through RestoreHidedUI.
                    uiController.HideAllActiveUI(uiController.FindUI("dialogue"));  //현재 다이얼로그 이외 ActiveUI를 Hide한다
                    isTaskWorking = false;
                    break;
                case DialogueCommandType.show_ui:
                    uiController.RestoreHidedUI();  //HideAllActive UI로 Hide 했던 UI들을 다시 보여준다.
                    isTaskWorking = false;
                    break;
                case DialogueCommandType.hide_dialogue:
                    Singleton<DialogueSystem>.Instance.SetVisible(false);
                    isTaskWorking = false;
                    // After fading the dialogue out, the next command is held back for three
                    // seconds.
                    yield return new WaitForSeconds(3f);
                    break;
                case DialogueCommandType.waitfor:
                    yield return new WaitForSeconds(3f);   //3초 대기
                    isTaskWorking = false;
                    break;
                case DialogueCommandType.show_dialogue:
                    Singleton<DialogueSystem>.Instance.SetVisible(true);
                    isTaskWorking = false;
                    break;
                case DialogueCommandType.show_ui_dialog:
                    // This command acts only when a LobbyManager instance exists; otherwise it
                    // does nothing.
                    if(Singleton<LobbyManager>.Instance != null)    //게임내가 아니고 로비의 경우에
                    {
                        Singleton<LobbyManager>.Instance.uiController.AddUI(cmd.parameter[0]);
                    }
                    isTaskWorking = false;
                    break;
                // Tutorial and story-mode start do not run here. They are queued, with their
                // parameters, for OnDialogueClosed.
                case DialogueCommandType.show_tutorial:
                    //종료될 때 해당 로딩을 띄워준다면
                    scriptCommandOnClosingQueue.Enqueue(cmd);

                    isTaskWorking = false;
                    break;
                case DialogueCommandType.gamestart_storymode:
                    scriptCommandOnClosingQueue.Enqueue(cmd);
                    isTaskWorking = false;
                    break;
            }            

            // Polls once per frame until TaskEnd or a case clears the flag.
            while (isTaskWorking)
            {
                yield return null;
            }
        }

        scriptCommandQueue.Clear();

        // This point is reached only if no sentence load or dialogue end stopped the coroutine
        // first.
        if(OnScriptCommandFinished != null)
        {
            OnScriptCommandFinished();
        }
    }

    void OnDialogueClosed()
    {
        // Drains the deferred commands in the order they were queued; each one reads its first
        // parameter.
        while (scriptCommandOnClosingQueue.Count > 0)
        {
            DialogCommand cmd = scriptCommandOnClosingQueue.Dequeue();
            print("On Closing 다이얼로그 명령 실행 : " + cmd.commandType);
            switch (cmd.commandType)
            {
                case DialogueCommandType.show_tutorial:
                    FindObjectOfType<UIController>().AddUI("tutorial_guide");
                    // The parameter is parsed as an integer and cast to the tutorial type, so "2"
                    // selects the value numbered 2.
                    FindObjectOfType<UI_TutorialGuide>().ShowTutorial((UI_TutorialGuide.TutorialType)int.Parse(cmd.parameter[0]));

                    break;
                case DialogueCommandType.gamestart_storymode:
                    // All three game parameters are written before LoadGameScene is called. The
                    // wave index comes from the command's first parameter.
                    Singleton<GameParameter>.Instance.storyProgressIndex = Singleton<TempDialogueController>.Instance.StoryModeProgressIndex;
                    Singleton<GameParameter>.Instance.waveInfoIndex = Int32.Parse(cmd.parameter[0]);
                    Singleton<GameParameter>.Instance.selectedMode = GameMode.STORY_MODE;
                    Singleton<LobbyManager>.Instance.LoadGameScene(false);
                    break;
            }
        }
    }
    /// <summary>
    /// Completion callback handed to the animated commands; it releases the wait loop in
    /// ieRunInterpretedCommand.
    /// </summary>
    void TaskEnd()
    {
        isTaskWorking = false;
    }

    #region Dialogue Script Command Functions
    public void ShakeCharacter(bool positionLeft, TweenCallback onEndCallback)
    {
        // Shakes for 0.3 s with strength 100, vibrato 10 and randomness 90, without snapping and
        // with fade-out, then calls onEndCallback when the tween completes.
        Singleton<DialogueSystem>.Instance.imageManager.GetCharacter(positionLeft)
                                                         .transform.DOShakePosition(0.3f, 100f, 10, 90, false, true)
                                                         .OnComplete(onEndCallback);
    }

    public void SetCharacterCount(int i, TweenCallback onEndCallback)
    {
        Singleton<DialogueSystem>.Instance.imageManager.SetCharacterCount(i);

        onEndCallback();
    }
    #endregion
}
