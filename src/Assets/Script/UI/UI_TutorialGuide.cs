using UnityEngine;

/// <summary>
/// 튜토리얼 UI Manager is Attached to TutorialPanel
/// </summary>
public class UI_TutorialGuide : MonoBehaviour
{
    public UI_CanvasCameraPair pair;

    //튜토리얼 모음 게임 오브젝트
    public GameObject[] Tutorials;

    public enum TutorialType
    {
        TouchAndAction,
    }

    /// <summary>
    /// Only the object whose array index equals the enum value is active, so the order of Tutorials
    /// must match TutorialType.
    /// </summary>
    public void ShowTutorial(TutorialType type)
    {
        //닫혀있다면 엶.
        if(pair.IsClosed())
        {
            pair.Show();
        }

        for(int i=0; i<Tutorials.Length; i++)
        {
            Tutorials[i].SetActive(i == (int)type);
        }
    }

    //현재는 강제로 넘겨버림.
    public void ShowTutorial()
    {
        for (int i = 0; i < Tutorials.Length; i++)
        {
            Tutorials[i].SetActive(i == (int)TutorialType.TouchAndAction);
        }
    }
}
