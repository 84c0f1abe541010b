// The Dungeon scene's common UI: the toast ring, the pooled mini-popup, the asset counters on the main UI and the
// quest guide's tab colours and the character window's weapon icon that opens the equipment dialog, as the scene
// holds them.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Runs after the pool's prefabs were set from the fill's list items, so it appends to them
        /// rather than assigning.
        /// </summary>
        static void BuildDungeonUi(UIController ui, ObjectPool pool)
        {
            var toasts = ui.transform.Find("Toasts").GetComponent<ToastPopupManager>();
            toasts.InitPosition = Build.Obj("InitPosition", toasts, ui: true).transform;
            // Three toasts, Toast0 to Toast2, make up the ring.
            toasts.Popups = Enumerable.Range(0, 3).Select(i => Build.Add<UI_ToastPopup>("Toast" + i, toasts, t =>
            {
                t.background = t.gameObject.With<Image>();
                t.content = Build.Add<TextMeshProUGUI>("Text", t);
            })).ToArray();

            var mini = Engine.BuildAsset(() =>
            {
                var go = Build.Obj("MiniPopup", null, true);
                go.With<UI_MiniPopup>(m =>
                {
                    m.Popup = Build.Add<Image>("Popup", go.transform);
                    m.TitleText = Build.Add<TextMeshProUGUI>("Title", m.Popup);
                    m.ContentText = Build.Add<TextMeshProUGUI>("Content", m.Popup);
                });
                return go;
            });
            // Appending keeps the list-item prefabs already in the pool; assigning would drop
            // them.
            pool.Prefabs = pool.Prefabs.Append(new ObjectPoolItem { Prefab = mini, defaultBufferAmount = 1 }).ToArray();

            var assets = Build.Obj("Assets", ui.MainGameUI.transform.GetChild(0), ui: true).transform;
            // Each listener is named after its asset type, such as "GOLD".
            foreach (var type in new[] { AssetType.GOLD, AssetType.GEM })
                Build.Add<AssetListener>(type.ToString(), assets, a =>
                {
                    a.assetType = type;
                    a.AssetTypeImage = a.gameObject.With<Image>();
                    a.amountText = Build.Add<TextMeshProUGUI>("Amount", a);
                });
            // the arcana energy beside them: "n/max" and the gauge of the next refill
            Build.Add<ArcanaEnergyPointListener>("ArcanaEnergy", assets, a =>
            {
                a.AssetTypeImage = a.gameObject.With<Image>();
                a.WaitTimeGage = Build.Add<Image>("WaitTimeGage", a);
                a.amountText = Build.Add<TextMeshProUGUI>("Amount", a);
            });

            // "quest_guide" is the pair's key, a direct child of the UI root.
            foreach (var t in ui.transform.Find("quest_guide").GetComponent<UI_QuestGuidePanel>().tabPanel.GetComponentsInChildren<TabObject>(true))
            {
                t.tabButton.image = t.tabButton.GetComponent<Image>() ?? t.tabButton.gameObject.With<Image>();
                t.SelectedButtonColor = Color.white;
                t.UnselectedButtonColor = Color.gray;
            }

            // the weapon icon (its item set in the scene) is handed the character that the window's list selects
            var weapon = Build.Add<BaseItemViewUI>("WeaponItem", ui.transform.Find("character/Canvas/Window"), v =>
            {
                v.ItemId = "IT_W001";
                v.ItemImage = v.gameObject.With<Image>();
                // A click on the icon shows the equipment window.
                v.ShowingCanCamPairOnClick = ui.transform.Find("equipment").GetComponent<UI_CanvasCameraPair>();
            });
            // Each selection resets the icon with its own item id and the selected character's id,
            // then redraws it.
            weapon.transform.parent.GetComponentInChildren<UI_CharacterSelectManager>(true).OnCharacterSelect += c => { weapon.SetData(weapon.ItemId, c.CharacterId); weapon.UpdateUI(); };
        }
    }
}
