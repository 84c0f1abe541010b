using System;
using UnityEngine;

[System.Serializable]
public class DialogueSentence
{
    public string Commands;
    [TextArea(3, 10)]
    public string Sentence;

    /// <summary>
    /// Commands holds the command markup that DialogueScriptInterpreter.Analyze parses. Sentence is
    /// the text that gets typed on screen.
    /// </summary>
    public DialogueSentence(string commands, string sentence)
    {
        Commands = commands;
        Sentence = sentence;
    }
}

[System.Serializable]
public class Dialogue
{
    //캐릭터 이미지에 관한 정보를 담고있는 객체
    public DialogCharacterImageData imageData;

    //background 이미지 이름에 관한 정보 = Resources/DialogueBG Folder 를 참조한다.
    public string BackgroundResName;

    //배경음악 정보
    public BGM DialogueBGM;

    //문장 분리된 DialogueSentence 객체 배열이다.
    public DialogueSentence[] sentences;
}

[System.Serializable]
public class DialogCharacterImageData
{
    //Character 고유한 ID (Speaker 와 일치시킬때 사용함)
    public string id;

    //Character 이름
    public string name;

    //캐릭터 이미지를 File Read 하기위한 Resources 폴더 on-ward로 시작하는 Path
    public string imagePath;

    //왼쪽의 캐릭터인지
    public bool positionLeft;

    /// <summary>
    /// Fields start as empty strings, not null, because StartDialogue calls name.Trim() and
    /// compares imagePath against "KEEP".
    /// </summary>
    public DialogCharacterImageData()
    {
        id = string.Empty;
        name = string.Empty;
        imagePath = string.Empty;
        positionLeft = false;
    }
    public DialogCharacterImageData(string _id, string _name, bool _positionLeft)
    {
        id = _id;
        name = _name;
        positionLeft = _positionLeft;
    }
}
