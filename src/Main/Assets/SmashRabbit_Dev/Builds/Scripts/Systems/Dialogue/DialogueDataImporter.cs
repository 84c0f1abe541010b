using UnityEngine;
using Boomlagoon.JSON;

public class DialogueObject : DatabaseObject {

    public string InitImageLeft;
    public string InitImageRight;

    public string DialogueExplain;
    public int RequireProgressIndex;
    public int LinkDialogueID;

    public string TriggerType;              // 다이얼로그 트리거 타입, Scene(스테이지 스테이지 시작 시 시작되는 경우 지정된 씬에서 자동시작됨), UI(UI에서 버튼으로 실행되는 경우 주어진 값의 직접 함수 실행)
    public string TrigerTargetObjectName;   // 트리거로 실행할 타겟 라벨값

    public bool IsAutoStart;   // 대화 씬 로딩 후 바로 대화 실행

    public string TriggerSceneName;         // UIDialogueTrigger 를 사용하는 경우 대화 진행 이벤트가 발생시키기 위한 대화 실행 트리거 버튼이 위치한 씬 라벨값

    public DialogueObject(string data_id)
    {
        this.DataID = data_id;
    }
}

/// <summary>
/// Dialogue header table keyed by DIALOGUE_ID; only the initial images and explain text are read
/// from each row. Count is the number of loaded rows.
/// </summary>
public class DialogueDataImporter : GameDatabase<DialogueObject, DialogueDataImporter> {
    protected override DialogueObject MakeDataObject(JSONObject jsonObj)
    {
        DialogueObject data = new DialogueObject(jsonObj.GetNumber("DIALOGUE_ID").ToString());

        data.InitImageLeft = jsonObj.GetString("INIT_IMAGE_LEFT");
        data.InitImageRight = jsonObj.GetString("INIT_IMAGE_RIGHT");
        data.DialogueExplain = jsonObj.GetString("DIALOGUE_EXPLAIN_TEXT");

        return data;
    }

    /// <summary>
    /// 줄 수
    /// </summary>
    public int Count 
    { get 
        { 
            return database.Count; 
        } 
    }
}
