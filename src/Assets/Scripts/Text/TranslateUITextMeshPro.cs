/*
 * Writes the database text for textData into this object's TextMeshProUGUI at Start, and again on
 * each Refresh call, e.g. after textData changes.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TranslateUITextMeshPro : MonoBehaviour
{

    public TranslateTextData textData;
    public TextMeshProUGUI TargetUIText;

    private void Awake()
    {
        // Replaces any inspector-assigned TargetUIText; RequireComponent ensures a TextMeshProUGUI
        // exists here.
        this.TargetUIText = this.GetComponent<TextMeshProUGUI>();
    }

    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (TargetUIText != null)
        {
            TargetUIText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(this.textData);

        }
        else
        {
            Debug.LogWarning(gameObject.name + " : UI Text 컴포넌트가 연결되지 않았습니다.");
        }
    }
}
