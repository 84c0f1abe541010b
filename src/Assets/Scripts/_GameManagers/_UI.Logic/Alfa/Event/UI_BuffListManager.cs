/*
 * Shows skill buffs as slots in two kinds of slot. A fixed array of main-skill slots is addressed
 * by index. A list of extra slots is built from SlotPrefab, one slot per skill id. AddSlot removes
 * any slot with the same id before creating a new one, and Remove destroys the first slot whose
 * item has that id.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_BuffListManager : Singleton<UI_BuffListManager>
{
    public GameObject SlotPrefab;
    public Transform SlotParent;

    public Slot[] MainSkillSlots;

    public List<Slot> slotList = new List<Slot>();

    

    public void AddMainSkill(string skill_id, int slot_index, HXBaseBuff buff)
    {
        var raw = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(skill_id);
        // slot_index must be a valid index into MainSkillSlots; the slot item is activated before
        // its data is set.
        MainSkillSlots[slot_index].slotItem.gameObject.SetActive(true);
        (MainSkillSlots[slot_index].slotItem as SlotItem_Skill).SetSkillData(raw, false, buff);
    }

    public void AddSlot(string skill_id, HXBaseBuff buff)
    {
        for (int i = 0; i < slotList.Count;i++)
        {
            if((slotList[i].slotItem as SlotItem_Skill).SkillId == skill_id)
            {
                Remove(skill_id);
            }
        }

        var raw = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(skill_id);
        GameObject obj = Instantiate(SlotPrefab);
        obj.transform.SetParent(SlotParent, false);
        Slot s = obj.GetComponent<Slot>();
        (s.slotItem as SlotItem_Skill).SetSkillData(raw, false, buff);
        slotList.Add(s);
    }

    public void Remove(string skill_id)
    {
        for(int i = 0; i < slotList.Count;i++)
        {
            Slot s = slotList[i];
            if((s.slotItem as SlotItem_Skill).SkillId == skill_id.ToString())
            {
                slotList.Remove(s);
                Destroy(s.gameObject);
                break;                
            }
        }
        
    }
}
