using UnityEngine;
using System;
using DG.Tweening;

public class DialogueTrigger : MonoBehaviour
{
    public int PlayDialogueID;
    private bool IsPlaying; //현재 스틸 컷이 플레이되고 있는 지 여부 체크
    public bool IsAfterPlayStage;   //다이얼로그 실행 후 Play 할 스테이지가 있는지
    public StageItemData afterPlayStage;    //다이얼로그 실행 후 Play 할 스테이지

    public UnityEngine.UI.InputField inputField;
    
    public string playCharacterName = string.Empty;
    public void PlayDialogue()
    {
        // The input field must hold an integer; other text throws on parse.
        Singleton<DialoguePlayer>.Instance.PlayStory(Int32.Parse(inputField.text), true, () => Singleton<UIController>.Instance.TransitionEnter(), true);
    }
}
