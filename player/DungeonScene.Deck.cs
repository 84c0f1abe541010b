// The Dungeon scene's party deck in the sortie window: the seven deck slots with the race- and block-skill icons, and
// the monster setting panel's grouped monster list that adds to the deck.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the deck from pieces the block-monster chooser already holds, so it must run
        /// after BuildCookingAndMonsterWindows has set ShowAllList and its prefabs. Both the deck's
        /// slots and its list reuse the chooser's block item prefab.
        /// </summary>
        static void BuildDeck()
        {
            var prep = Object.FindObjectOfType<UI_BattlePrepare>(true);
            var all = Object.FindObjectOfType<UI_BlockMonsterChooser>(true).ShowAllList;
            var window = prep.GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0);
            var deck = Build.Add<SelectedBlockListManager>("Deck", window, d =>
            {
                // One slot per deck place, each a copy of the chooser's block item parented under
                // the deck and numbered from 1; with a deck size of 7 the slots are Slot1 to
                // Slot7.
                d.PlayerMonsterDeck = Enumerable.Range(1, BlockMonsterListDM.playerMonsterDeckSize).Select(n =>
                {
                    var slot = Object.Instantiate(all.itemPrefab, d.transform);
                    slot.name = "Slot" + n;
                    return slot;
                }).ToArray();
                d.BuffListRoot = Build.Obj("BuffList", d, true).transform;
                d.BlockSkillIconPrefab = Engine.BuildAsset(() =>
                {
                    var icon = Build.Obj("BlockSkillIcon", null, true).With<UI_BlockSkillIconListItem>();
                    icon.SkillIconImage = Build.Add<Image>("SkillIconImage", icon);
                    icon.SkillLevelText = Build.Add<TextMeshProUGUI>("SkillLevelText", icon);
                    return icon.gameObject;
                }).GetComponent<UI_BlockSkillIconListItem>();
            });
            // The list sits in the monster setting panel and reuses the chooser's item and group
            // prefabs. Its deckManager points it at the deck built above, so the deck has to exist
            // first.
            deck.listView = Build.Add<BlockMonsterListView>("List", prep.MonsterSettingPanel.transform, l =>
            {
                l.itemPrefab = all.itemPrefab;
                l.groupContainerPrefab = all.groupContainerPrefab;
                l.ListRoot = l.transform;
                l.deckManager = deck;
            });
            Button(window, "MonsterSettingButton", prep.ShowMonsterSetting);
        }
    }
}
