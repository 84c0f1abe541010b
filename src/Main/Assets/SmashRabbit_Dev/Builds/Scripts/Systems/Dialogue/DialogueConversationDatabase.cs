/*
 * Turns JSON rows into ConversationData records and collects every line of one dialogue on
 * request. Each row is keyed by its NO number as a string. A row carries the character, image
 * side, background, commands and the line in Korean, English and Japanese. Its BGM and SFX names
 * are resolved to enum values.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;

public class ConversationData : DatabaseObject{
	public int DialogueID;					        // 대화 ({D})
	public int DialogueOrder;				        // 대화 순서	({O})
	public int ConversationOrder;			        // 글 순서	(CONVERSATION_ORDER)
	public string CharacterID;				        // 캐릭터 ({C})
	public string CharacterNameTextID;				// 캐릭터 이름 텍스트ID ({C_NAME)
	/// <summary>
	/// Compared with the exact string "LEFT" when dialogues are built; any other value places the
	/// portrait on the right.
	/// </summary>
	public string imageDirection;					// 캐릭터 이미지 위치 ({L | R})
	public string ImageFilePath;		            // 캐릭터 이미지 리소스 이름
	public string BackgroundResName;	            // 배경 이미지 리소스 이름
	public string Commands;			                // {cut_appear} 등..
    public string KoreanText;                       // 한국어 텍스트
    public string EnglishText;		                // 영어 텍스트
	public string JapaneseText;                     // 일본어 텍스트
    public BGM BGM_ID;		                        // BGM명
	public SFX SFX_ID;		                        // SFX명


    public enum ImageDirection
    {
        NONE,
        LEFT,
        RIGHT
    }

    public ConversationData(string data_id)
    {
        DataID = data_id;
    }
}

public class DialogueConversationDatabase : GameDatabase<ConversationData, DialogueConversationDatabase>
{
    protected override ConversationData MakeDataObject(JSONObject jsonObj)
    {
        // The NO number becomes the DataID as text, so NO 12 gives "12".
        ConversationData conversationData = new ConversationData(jsonObj.GetNumber("NO").ToString());
        {
            // Numeric columns are cast to int, dropping any fractional part.
            conversationData.DialogueID = (int)jsonObj.GetNumber("DIALOGUE_ID");
            {
                conversationData.DialogueOrder = (int)jsonObj.GetNumber("DIALOGUE_ORDER");
                {
                    conversationData.ConversationOrder = (int)jsonObj.GetNumber("CONVERSATION_ORDER");
                    {
                        conversationData.CharacterID = jsonObj.GetString("CHARACTER_ID");
                        {
                            conversationData.imageDirection = jsonObj.GetString("IMAGE_DIRECTION");

                            conversationData.ImageFilePath = jsonObj.GetString("IMAGE_FILE_PATH");

                            conversationData.BackgroundResName = jsonObj.GetString("BACKGROUND");
                            {
                                conversationData.Commands = jsonObj.GetString("COMMANDS");
                                {
                                    conversationData.CharacterNameTextID = jsonObj.GetString("CHARACTER_NAME_TEXT_ID");
                                    {
                                        // Turns the two-character sequence backslash-n stored in
                                        // the data into a real line break.
                                        conversationData.KoreanText = jsonObj.GetString("TEXT_KOREAN").Replace("\\n", "\n");
                                        conversationData.EnglishText = jsonObj.GetString("TEXT_ENGLISH").Replace("\\n", "\n");
                                        conversationData.JapaneseText = jsonObj.GetString("TEXT_JAPANESE").Replace("\\n", "\n");

                                        // An empty BGM_ID maps to BGM.NONE; any other text must
                                        // match a BGM member name exactly, because Enum.Parse is
                                        // case-sensitive here and throws on an unknown name.
                                        if (!jsonObj.GetString("BGM_ID").Equals(string.Empty))
                                            conversationData.BGM_ID = (BGM)System.Enum.Parse(typeof(BGM), jsonObj.GetString("BGM_ID"));
                                        else
                                            conversationData.BGM_ID = BGM.NONE;

                                        // The same rule applies to SFX, with SFX.NONE for an empty
                                        // value.
                                        if (jsonObj.GetString("SFX_ID").Equals(string.Empty))
                                            conversationData.SFX_ID = SFX.NONE;
                                        else
                                            conversationData.SFX_ID = (SFX)System.Enum.Parse(typeof(SFX), jsonObj.GetString("SFX_ID"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return conversationData;
    }

    /// <summary>
    /// 해당 Dialogue의 Converation Data
    /// </summary>
    public ConversationData[] GetConversationsDataByDialogueID(int dialogue_id)
    {
        // Scans every record, and the result follows the database's enumeration order; no sort on
        // DialogueOrder or ConversationOrder happens here.
        List<ConversationData> conversation_list = new List<ConversationData>();

        foreach (KeyValuePair<string, ConversationData> kv in database)
        {
            if (kv.Value.DialogueID == dialogue_id)
            {
                conversation_list.Add(kv.Value);
            }
        }

        return conversation_list.ToArray();
    }
}
