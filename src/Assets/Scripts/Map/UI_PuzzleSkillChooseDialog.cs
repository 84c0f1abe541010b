/*
 * Shows a skill-choice dialog for one slot and reports the chosen skill id together with that
 * slot. Awake subscribes to every child UI_SkillItem. Show stores the slot and callback and pushes
 * the canvas pair onto UIController. A pick invokes the callback, then closes the top UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PuzzleSkillChooseDialog : MonoBehaviour
{
    public System.Action<int, int> OnSkillChoose;
    public UI_CanvasCameraPair pair;

    int slotNumber;

    UI_SkillItem[] items;

    private void Awake()
    {
        items = GetComponentsInChildren<UI_SkillItem>();
        foreach(UI_SkillItem item in items)
        {
            item.OnChoose += OnItemChoose;
        }
    }

    public void Show(int slot_number, System.Action<int, int> callback)
    {
        slotNumber = slot_number;
        Singleton<UIController>.Instance.AddUI(pair);

        OnSkillChoose = callback;
    }

    private void OnItemChoose(int id) 
    {
        if(OnSkillChoose != null)
        {
            OnSkillChoose(slotNumber, id);
        }
        
        Singleton<UIController>.Instance.CloseUI();
    }
}
