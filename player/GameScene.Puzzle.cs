// The GameScene's puzzle: the current and next block slots, the touch ring, the guide blocks' image, the particle
// effects in the pool, the parts of a board block (cover particle, clear effect, the touch target), the SP buttons,
// the puzzle-skill slots, guide panel and PuzzleSkills/ prefabs, the orb's effects, the enemy skill
// that makes stone blocks, and the board's blur pulse.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildPuzzle(Canvas hud, PlayManager pm, ObjectPool pool)
        {
            if (hud.GetComponent<UI_CanvasCameraPair>() == null)
                hud.gameObject.With<UI_CanvasCameraPair>(p => { p.PairKey = "main"; p.Default = true; p.PairCamera = Build.Add<Camera>("UICamera", hud, ui: false); p.PairCanvas = hud; });

            // the group to place and the following group
            var nbm = pm.nextBlockManager;
            nbm.BlockCreateCountRate = new float[] { 0, 3, 4, 3 };
            var prefab = Object.FindObjectOfType<BlockBuilder>().hexagonBlockPrefab;
            for (int i = 0; i < 3; i++)
            {
                var slot = Build.Add<Animator>("CurrentBlock" + i, nbm).transform;
                slot.localPosition = new Vector3(-150 + 150 * i, -500, 0);
                nbm.currentBlocks.Add(SlotBlock(prefab, slot));
                var next = Build.Add<NextBlock>("NextBlock" + i, nbm);
                next.transform.localPosition = new Vector3(250 + 80 * i, -500, 0);
                next.hexagonBlock = SlotBlock(prefab, next.transform);
            }
            nbm.nextBlocks.AddRange(nbm.GetComponentsInChildren<NextBlock>());

            var bim = BlockInterfaceManager.Instance ?? Object.FindObjectOfType<BlockInterfaceManager>();
            bim.touchParticle = Build.Add<TouchParticleController>("TouchParticle", bim, t =>
            {
                t.StartColor = Color.white; t.ConfirmColor = Color.green; t.CancelColor = Color.red;
                t.ringSprite = t.gameObject.AddComponent<SpriteRenderer>();
            });
            bim.guideBlockManager.guideBlockPrefab.AddComponent<Image>();

            // the attack blocks' level dots and break particle; the chances of 0 to 3 target levels (one slot each)
            var abm = Object.FindObjectOfType<AttackBlockManager>();
            abm.AttackBlockCountChance.AddRange(new float[] { 0, 5, 3, 2 });
            foreach (var a in abm.AttackBlocks)
            {
                a.dotNumbers = Enumerable.Range(0, 8).Select(i => new Sprite { name = "dot" + i }).ToArray();
                a.OnBreakParticle = Build.Add<ParticleSystem>("BreakParticle", a, ui: false);
                Build.Obj("Sub", a.OnBreakParticle.transform).AddComponent<ParticleSystem>();
            }

            // the SP buttons: clear or raise one chosen block (the ready panel's button cancels)
            var breaker = SpButton<TempBlockBreaker>(hud, "TempBlockBreaker", -400);
            breaker.requiredSP = 5;
            breaker.GetComponent<Button>().onClick.AddPersistent((UnityAction)breaker.OnSkillButtonClick);
            breaker.SkillReadyUI = SpReady(hud, "BreakerReady", breaker.OnCancel);
            var upgrader = SpButton<TempBlockUpgrader>(hud, "TempBlockUpgrader", -300);
            upgrader.requiredSP = 5;
            upgrader.GetComponent<Button>().onClick.AddPersistent((UnityAction)upgrader.OnSkillButtonClick);
            upgrader.SkillReadyUI = SpReady(hud, "UpgraderReady", upgrader.OnCancel);

            // the two puzzle-skill slots (the skills chosen for the sortie) and the skill's guide panel with its cancel button
            var sm = pm.skillManager;
            sm.puzzleSkillSlot1 = PuzzleSkillSlot(hud, "PuzzleSkillSlot1", 300);
            sm.puzzleSkillSlot2 = PuzzleSkillSlot(hud, "PuzzleSkillSlot2", 420);
            var gui = Object.FindObjectOfType<GameUIManager>();
            var guide = gui.puzzleSkillPreparePanel;
            guide.ExplainText = Build.Add<TMPro.TextMeshProUGUI>("ExplainText", guide);
            Button(guide.transform, "CancelButton", guide.OnCancelButtonClick);

            // the orb of destruction and its three effects, shown when its gauge is full
            var orb = pm.orbManager;
            orb.Orb.SetActive(false);
            orb.AppearFX = Build.Add<ParticleSystem>("AppearFX", orb.Orb.transform, ui: false);
            orb.AuraFX = Build.Add<ParticleSystem>("AuraFX", orb.Orb.transform, ui: false);
            orb.DestructionMagicFX = Build.Add<ParticleSystem>("DestructionMagicFX", orb.Orb.transform, ui: false);

            // the enemy skill 415 that turns 2 to 3 random blocks to stone (pooled stone overlays, 7 turns each)
            var stone = ScriptableObject.CreateInstance<SkillMakeStoneBlock>();
            stone.StoneBlockPrefab = Engine.BuildAsset(() => Build.Obj("StoneBlock", ui: true).With<StoneBlock>(b =>
            {
                b.blockImage = b.gameObject.With<Image>();
                b.BreakEffect = EffectType.BLOCK_CLEAR;
                b.TurnRemainText = Build.Add<Text>("TurnRemainText", b);
            })).gameObject;
            stone.TargetMinMaxCountByLevel = new[] { new Vector2Int(2, 4) };
            AssetSkill(sm, 415, stone);

            // the board's backdrop, blurred now and then (a visual pulse that no job reads)
            var backdrop = Build.Add<Image>("BoardBackdrop", gui.BlockStageRoot);
            backdrop.transform.SetAsFirstSibling();
            backdrop.gameObject.With<_2dxFX_Blur>().gameObject.AddComponent<BlurRepeatController>();

            // particle effects, pooled
            var fx = Object.FindObjectOfType<Effects>();
            fx.EffectList = new[] { EffectType.BLOCK_CLEAR, EffectType.PUZZLE_SUMMONING_PROJECTILE, EffectType.PUZZLE_SUMMONING_IMPACT }
                .Select(t => new Effects.EffectItem { type = t, Prefab = Particle(t.ToString(), t == EffectType.PUZZLE_SUMMONING_PROJECTILE) }).ToArray();
            pool.Prefabs = pool.Prefabs.Concat(fx.EffectList.Select(e => PoolItem(e.Prefab.gameObject)))
                .Concat(new[] { bim.guideBlockManager.guideBlockPrefab, stone.StoneBlockPrefab, Resources.Load<PuzzleSkill_Extract>("PuzzleSkills/310").atkIncreaseBuffPrefab.gameObject }.Select(PoolItem)).ToArray();
        }

        /// <summary>The puzzle skills the SkillManager loads from PuzzleSkills/: 301 breaks a chosen block, 302 dispels a chosen block's buffer,
        /// 303/304 raise/lower a chosen block one level, 305 clears three random blocks,
        /// 306 rerolls the current group, 307 makes the next group a copy of it, 308 cuts one block off it, 309 fills a third of the mana,
        /// 310 clears a chosen block and its neighbours for an attack buff (the pooled Extract buff) that grows with each block.</summary>
        static void RegisterPuzzleSkills()
        {
            PuzzleSkill<PuzzleSkill_BlockBreaker>(301, s =>
            {
                s.SkillGuideTextData = new TranslateTextData("SKILL_DESC_301", new[] { "1" });
                s.BreakEffect = Build.Obj("BreakEffect", s.transform).AddComponent<ParticleSystem>();
                s.BreakSFX = Build.Obj("BreakSFX", s.transform).AddComponent<AudioSource>();
            });
            PuzzleSkill<PuzzleSkill_Dispel>(302, s => s.SkillGuideTextData = new TranslateTextData("SKILL_DESC_302", new[] { "1" }));
            PuzzleSkill<PuzzleSkill_Upgrader>(303, s => s.SkillGuideTextData = new TranslateTextData("SKILL_DESC_303", new[] { "1" }));
            PuzzleSkill<PuzzleSkill_Downgrader>(304, s => s.SkillGuideTextData = new TranslateTextData("SKILL_DESC_304", new[] { "1" }));
            PuzzleSkill<PuzzleSkill_Fury>(305, s => { });
            PuzzleSkill<PuzzleSkill_BlockChanger>(306, s => { });
            PuzzleSkill<PuzzleSkill_BlockCopy>(307, s => { });
            PuzzleSkill<PuzzleSkill_BlockCutter>(308, s => { });
            PuzzleSkill<PuzzleSkill_ManaPotion>(309, s => { });
            PuzzleSkill<PuzzleSkill_Extract>(310, s =>
            {
                s.SkillGuideTextData = new TranslateTextData("SKILL_DESC_310", new[] { "1" });
                s.addDamageByLevel = new[] { 0.1f, 0.2f, 0.3f };
                s.atkIncreaseBuffPrefab = Buff<Buff_Extract>("ExtractBuff", 409, BuffType.BUFF);
            });
        }

        static void PuzzleSkill<T>(int id, System.Action<T> init) where T : BasePuzzleSkill
            => Resources.RegisterPrefab("PuzzleSkills/" + id, () => Build.Obj(typeof(T).Name).With<T>(s =>
            {
                s.SkillID = id; s.costType = CostType.SP; s.consumptionAmountByLevel = new float[] { 5, 4, 3 };
                s.skillIcon = new Sprite { name = "SI_" + id };
                init(s);
            }).gameObject);

        static PuzzleSkillItem PuzzleSkillSlot(Canvas hud, string name, float x)
        {
            var image = Build.Add<Image>(name, hud);
            image.transform.localPosition = new Vector3(x, -650, 0);
            var item = image.gameObject.With<PuzzleSkillItem>(i =>
            {
                i.SlotItemImage = image;
                i.costTypeImage = Build.Add<Image>("CostTypeImage", image);
                i.consumptionAmountText = Build.Add<Text>("ConsumptionAmountText", image);
                i.LockImage = Build.Add<Image>("LockImage", image);
            });
            image.gameObject.AddComponent<Button>().onClick.AddPersistent((UnityAction)item.OnClick);
            return item;
        }

        static T SpButton<T>(Canvas hud, string name, float x) where T : MonoBehaviour
        {
            var b = Build.Add<Button>(name, hud);
            b.transform.localPosition = new Vector3(x, -650, 0);
            b.gameObject.AddComponent<Image>();
            return b.gameObject.AddComponent<T>();
        }

        static RectTransform SpReady(Canvas hud, string name, UnityAction onCancel)
        {
            var panel = Build.Obj(name, hud.transform, true, false);
            Button(panel.transform, "CancelButton", onCancel);
            return (RectTransform)panel.transform;
        }

        static HexagonBlock SlotBlock(GameObject prefab, Transform slot)
        {
            var b = Object.Instantiate(prefab, slot).GetComponent<HexagonBlock>();
            b.IsClickable = false;
            return b;
        }

        static ParticleSystem Particle(string name, bool projectile) => Engine.BuildAsset(() =>
        {
            var go = Build.Obj(name);
            var ps = go.AddComponent<ParticleSystem>();
            foreach (var sub in new[] { "Sub", "Sub2" }) Build.Obj(sub, go.transform).AddComponent<ParticleSystem>();
            go.AddComponent<PoolObjectBehaviour>();
            if (projectile) go.AddComponent<PuzzleSummoningProjectileEffect>();
            return ps;
        });

        /// <summary>A board block's cover particle, clear effect and touch target (the handler sits on a child of the block).</summary>
        static void PuzzleBlockParts(HexagonBlock b)
        {
            Build.Obj("Particle", b.CoverImage.transform).AddComponent<ParticleSystem>();
            b.monsterBlock.ClearEffect = Build.Obj("ClearEffect", b.monsterBlock.transform).AddComponent<ParticleSystem>();
            var touch = Build.Obj("Touch", b.transform, true);
            touch.AddComponent<Image>();
            b.button = touch.AddComponent<BlockInterfaceHandler>();
        }
    }
}
