// The Dungeon scene's puzzle-skill windows: the research screen (UI_SkillManager) that the library opens, its upgrade
// event dialog, and the sortie's chooser (UI_PuzzleSkillChooseDialog) that its two skill slots open.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The research screen: a skill item per skill of the shown magic type, the prev/next arrows and a tab per
        /// type. It stands before the controller, so its skill items start before the controller's Start closes it.</summary>
        static void BuildResearch(Transform ui)
        {
            var research = Pair<UI_SkillManager>(ui, "skill_manager");
            var sm = research.script;
            sm.DestroyTypeSkillIdArr = new[] { 301, 302, 305 };
            sm.DestinyTypeSkillIdArr = new[] { 306, 307, 309 };
            sm.AlterationTypeSkillIdArr = new[] { 303, 304, 308 };
            sm.SkillItems = Enumerable.Range(0, 3).Select(i => SkillItem("Skill" + i, research.window, UI_SkillItem.UseType.UPGRADE, 0)).ToArray();
            sm.MagicCircleBG = Enumerable.Range(0, 3).Select(i => Build.Add<Image>("MagicCircle" + i, research.window)).ToArray();
            sm.MagicCircleParticles = sm.MagicCircleBG.Select(bg => Build.Add<ParticleSystem>("Particle", bg)).ToArray();
            sm.PreButton = Button(research.window, "PrevButton", sm.OnPrevClick);
            sm.NextButton = Button(research.window, "NextButton", sm.OnNextClick);
            for (int i = 0; i < 3; i++)
            {
                int type = i;
                Button(research.window, "Tab" + (PuzzleMagicType)i, () => sm.SetupSkillByMagicType(type));
            }
        }

        static void BuildSkills(Transform ui, BaseDungeonStructure library)
        {
            // the library opens the research screen on the first magic type
            var sm = ui.Find("skill_manager").GetComponent<UI_SkillManager>();
            library.OnClickRunPair = sm.GetComponent<UI_CanvasCameraPair>();
            library.OnClickWhenStructureActivated.AddPersistent((UnityAction)(() => sm.SetupSkillByMagicType(0)));

            Pair<UI_SkillUpgradeEventDialog>(ui, "skill_upgrade_event").pair.IsModalDialog = true;

            // the sortie's chooser: an item per puzzle skill; the sortie's two slot icons open it
            var choose = Pair<UI_PuzzleSkillChooseDialog>(ui, "puzzle_skill_choose");
            foreach (var id in sm.DestroyTypeSkillIdArr.Concat(sm.DestinyTypeSkillIdArr).Concat(sm.AlterationTypeSkillIdArr))
                SkillItem("Skill" + id, choose.window, UI_SkillItem.UseType.CHOOSE, id);
            var prep = ui.Find("battle_prepare").GetComponent<UI_BattlePrepare>();
            prep.puzzleSkillChooseDialog = choose.script;
            var slots = prep.GetComponent<UI_CanvasCameraPair>().PairCanvas.transform.GetChild(0);
            prep.PuzzleSkillIcon1 = Button(slots, "PuzzleSkillSlot1", () => prep.ChangePuzzleSkill(1)).GetComponent<Image>();
            prep.PuzzleSkillIcon2 = Button(slots, "PuzzleSkillSlot2", () => prep.ChangePuzzleSkill(2)).GetComponent<Image>();
        }

        /// <summary>A skill item as the windows hold it: locked below library level 1, its button upgrading or choosing.</summary>
        static UI_SkillItem SkillItem(string name, Transform window, UI_SkillItem.UseType use, int id)
        {
            var item = Build.Add<UI_SkillItem>(name, window, x => x.gameObject.With<Image>());
            item.InfoButtonUseFor = use;
            item.RequireStructureLevel = 1;
            item.DisplayParent = window;
            typeof(UI_SkillItem).GetField("SkillId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(item, id);
            item.CostButton = Button(item.transform, "CostButton", item.OnInfoButtonClick);
            item.LockPanel = Build.Obj("LockPanel", item, ui: true);
            item.RequirementStructureText = Build.Add<TextMeshProUGUI>("RequirementText", item.LockPanel.transform);
            item.RequirementStructureText.gameObject.With<TranslateUITextMeshPro>(t => t.textData = new TranslateTextData("UI_TEXT_REQUIRE_LIBRARY_LEVEL", null));
            s_ToFill.Add((item, null, 1));
            return item;
        }
    }
}
