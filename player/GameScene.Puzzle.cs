// The GameScene's puzzle: the current and next block slots, the touch ring, the guide blocks' image, the particle
// effects in the pool, and the parts of a board block (cover particle, clear effect, the touch target).
using System.Linq;
using UnityEngine;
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
            var prefab = HexagonBlockPrefab();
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

            // the attack blocks' level dots and break particle (AttackBlockCountChance is left empty: no targets, the attack stays open)
            var abm = Object.FindObjectOfType<AttackBlockManager>();
            foreach (var a in abm.AttackBlocks)
            {
                a.dotNumbers = Enumerable.Range(0, 8).Select(i => new Sprite { name = "dot" + i }).ToArray();
                a.OnBreakParticle = Build.Add<ParticleSystem>("BreakParticle", a, ui: false);
                Build.Obj("Sub", a.OnBreakParticle.transform).AddComponent<ParticleSystem>();
            }

            // particle effects, pooled
            var fx = Object.FindObjectOfType<Effects>();
            fx.EffectList = new[] { EffectType.BLOCK_CLEAR, EffectType.PUZZLE_SUMMONING_PROJECTILE, EffectType.PUZZLE_SUMMONING_IMPACT }
                .Select(t => new Effects.EffectItem { type = t, Prefab = Particle(t.ToString(), t == EffectType.PUZZLE_SUMMONING_PROJECTILE) }).ToArray();
            pool.Prefabs = pool.Prefabs.Concat(fx.EffectList.Select(e => PoolItem(e.Prefab.gameObject)))
                .Append(PoolItem(bim.guideBlockManager.guideBlockPrefab)).ToArray();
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
