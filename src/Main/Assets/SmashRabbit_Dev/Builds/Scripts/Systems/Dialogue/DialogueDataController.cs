/*
 * Builds playable dialogue data once all sources are ready. It waits for the dialogue table, the
 * conversation table and the translated text table. It then turns each dialogue's conversation
 * rows into Dialogue blocks of localized sentences and stores them by dialogue id. MakeDialogue
 * takes each block's speaker image, name, BGM and background from the row that opens it, and
 * GetDialogueData is the lookup used at play time.
 */
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogueData
{
    public int DialogueId = -1;
    public string InitImageLeft;
    public string InitImageRight;
    public List<Dialogue> dialogues;
}

public class DialogueDataController : Singleton<DialogueDataController>
{
    /// <summary>
    /// Filled only at the end of Start, so lookups before that return null.
    /// </summary>
    public Dictionary<int, DialogueData> storyDataList = new Dictionary<int, DialogueData>();

    public DialogueDataImporter importer;

    public DialogueConversationDatabase conversations;

    public bool IsPlaying = false;
    public bool IsSkipping = false;

    private bool DialogueEnd = false;

    private DialogueData currentDialogueData;

    private void Awake()
    {
        // Destroys this object when the controller found belongs to a different game object, so
        // only one instance stays.
        if (FindObjectOfType<DialogueDataController>() != null && FindObjectOfType<DialogueDataController>().gameObject.GetInstanceID() != gameObject.GetInstanceID())
        {
            Destroy(gameObject);
        }
    }

    IEnumerator Start()
    {
        // Polls once per frame; until all three tables report ready, storyDataList stays empty.
        while (!importer.IsDataInitialized || !conversations.IsDataInitialized || !TranslateTextDataManager.Instance.IsDataInitialized)
        {
            yield return new WaitForEndOfFrame();
        }

        foreach (KeyValuePair<string, DialogueObject> data in importer.GetDataBase())
        {
            DialogueData dialogueData = new DialogueData();
            Debug.Log("Dialogue ID " + data.Value.DataID);
            // DataID must parse as an int, and Dictionary.Add throws if two dialogues share an id.
            dialogueData.DialogueId = int.Parse(data.Value.DataID);
            dialogueData.InitImageLeft = data.Value.InitImageLeft;
            dialogueData.InitImageRight = data.Value.InitImageRight;

            dialogueData.dialogues = MakeDialogue(conversations.GetConversationsDataByDialogueID(dialogueData.DialogueId));

            storyDataList.Add(dialogueData.DialogueId, dialogueData);
        }

        print("다이얼로그 데이터 초기화 완료 됨");
    }

    private List<Dialogue> MakeDialogue(ConversationData[] data)
    {
        List<Dialogue> dialogue_list = new List<Dialogue>();

        Dialogue current_dialogue = null;
        List<DialogueSentence> sentences = null;

        // Example: rows with ConversationOrder 1, 2, 3, 1, 2 give two Dialogues of three and two
        // sentences; an empty array gives an empty list.
        for (int i = 0; i < data.Length; i++)
        {
            // read begin of conversation at first element
            if (data[i].ConversationOrder == 1)
            {
                // saving dialogue element
                if (current_dialogue != null)
                {
                    current_dialogue.sentences = sentences.ToArray();
                    dialogue_list.Add(current_dialogue);
                }

                current_dialogue = new Dialogue();
                current_dialogue.imageData = new DialogCharacterImageData();

                sentences = new List<DialogueSentence>();

                current_dialogue.imageData.id = data[i].CharacterID;
                current_dialogue.imageData.imagePath = data[i].ImageFilePath;
                // Only the exact string "LEFT" puts the portrait on the left; any other value puts
                // it on the right.
                current_dialogue.imageData.positionLeft = (data[i].imageDirection == "LEFT");

                // The speaker name is resolved once per block from its opening row.
                current_dialogue.imageData.name = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(data[i].CharacterNameTextID);

                current_dialogue.DialogueBGM = data[i].BGM_ID;
                current_dialogue.BackgroundResName = data[i].BackgroundResName;
            }

            // Language is fixed per row at build time; Korean and Japanese get their own text and
            // every other language gets English.
            switch (TranslateLanguage.GetSystemLanguageSetting())
            {
                case UnityEngine.SystemLanguage.Korean:
                    sentences.Add(new DialogueSentence(data[i].Commands, data[i].KoreanText));
                    break;
                case UnityEngine.SystemLanguage.Japanese:
                    sentences.Add(new DialogueSentence(data[i].Commands, data[i].JapaneseText));
                    break;
                default:
                    sentences.Add(new DialogueSentence(data[i].Commands, data[i].EnglishText));
                    break;
            }

            // The final row closes the last open block, since no later order-1 row will.
            if (i == (data.Length - 1))
            {
                current_dialogue.sentences = sentences.ToArray();
                dialogue_list.Add(current_dialogue);
            }
        }

        return dialogue_list;
    }

    public DialogueData GetDialogueData(int dialogue_id)
    {
        Debug.Log("GetDialogueData : " + System.DateTime.Now.ToLongTimeString());

        // Returns null for an unknown id, which PlayStory treats as nothing to play.
        if (storyDataList.ContainsKey(dialogue_id))
        {
            return storyDataList[dialogue_id];
        }

        return null;
    }
}
