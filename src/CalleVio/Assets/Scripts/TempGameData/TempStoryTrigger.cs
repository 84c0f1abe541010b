/*
 * Plays a story step through the TempDialogueController singleton, but only when current progress
 * equals RequiredProgressIndex, and passes TargetProgressIndex as the dialogue id. It also logs
 * each change of active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TempStoryTrigger : MonoBehaviour
{
    public int RequiredProgressIndex;
    public int TargetProgressIndex = -1;
    public GameMode RequiredGameMode = GameMode.NONE;
    public bool AutoStart;
    public string AutoStartSceneName;

    private void Awake()
    {
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    public void PlayStory()
    {
        // ProgressingStory raises progress by one, so a second call on the same trigger no longer
        // matches.
        if ( RequiredProgressIndex == Singleton<TempDialogueController>.Instance.StoryModeProgressIndex)
        {
            Singleton<TempDialogueController>.Instance.ProgressingStory(TargetProgressIndex);
        }
    }

    void OnSceneChanged(Scene a, Scene b)
    {
        print("씬 바뀜 : "+a.name + "->"+b.name);
    }



}
