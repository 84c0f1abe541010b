/*
 * Passes a character ID to the weapon list view and shows this dialog by adding its canvas-camera
 * pair to the UI controller.
 */
using Stores;
using UnityEngine;

public class UI_EquipmentDialog : Singleton<UI_EquipmentDialog>
{
    public CurrentWeaponListView WeaponList;

    public void SetData(string character_id)
    {
        WeaponList.currentCharacterId = character_id;
    }
    public void Show()
    {
        Singleton<UIController>.Instance.AddUI(GetComponent<UI_CanvasCameraPair>());
    }
}
