/*
 * Tracks story progress as an index stored in ObscuredPrefs and plays child TestWelcomeDialogue
 * objects by their DialogueId. Awake reads the stored index, optionally resetting it first. Start
 * plays dialogue 0 when the index is 0. ProgressingStory plays a given dialogue and advances the
 * stored index by one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TempDialogueController : Singleton<TempDialogueController>
{
    public int StoryModeProgressIndex;
    public TestWelcomeDialogue[] stories;
    public bool InitProgressOnStart = true;


    private void Awake()
    {
        if (FindObjectOfType<TempDialogueController>() != null)
        {
            if (FindObjectOfType<TempDialogueController>().gameObject.GetInstanceID() != gameObject.GetInstanceID())
            {
                Destroy(this.gameObject);
            }
        }
        stories = GetComponentsInChildren<TestWelcomeDialogue>();

        // When InitProgressOnStart is set, the stored progress is reset to 0 every time this
        // component awakes.
        if (InitProgressOnStart)
        {
            ObscuredPrefs.SetInt("StoryModeProgressIndex", 0);
        }

        // GET CURRENT PROGRESS
        StoryModeProgressIndex = ObscuredPrefs.GetInt("StoryModeProgressIndex", 0);
        // Stored values of 4 or less are treated as 0, so a stored 3 plays dialogue 0 again in
        // Start.
        if (StoryModeProgressIndex <= 4)
        {
            StoryModeProgressIndex = 0;
        }
    }

    protected override void Start()
    {
        base.Start();

        if(StoryModeProgressIndex == 0)
        {
            this.PlayStory(0);
            // Progress becomes 1 and is stored right after the opening dialogue starts.
            StoryModeProgressIndex++;
            ObscuredPrefs.SetInt("StoryModeProgressIndex", StoryModeProgressIndex);
        }
    }

    public void PlayStory(int index)
    {
        print("Play Story = "+index);
        // Only the first dialogue whose DialogueId equals index is played; an index with no match
        // plays nothing.
        foreach (TestWelcomeDialogue item in stories)
        {
            if(item.DialogueId == index)
            {
                item.Play();
                break;
            }
        }
    }

    public void ProgressingStory(int index)
    {
        this.PlayStory(index);
        // Progress rises by one whichever index was played.
        StoryModeProgressIndex++;
        ObscuredPrefs.SetInt("StoryModeProgressIndex", StoryModeProgressIndex);
        print("Story Progressed index is = "+StoryModeProgressIndex);
        
    }

}
