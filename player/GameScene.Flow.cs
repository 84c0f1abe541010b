// The GameScene's stage flow: the title card's content, the result dialog's reward item and dark star texts, and
// the battle's pooled effects that the turn loop's hits and kills use.
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void GameFlow(PlayManager pm)
        {
            // the title card: the texts stand under the content that fades in and out
            var title = Object.FindObjectOfType<UI_GameTitlePanel>();
            title.TitleText.transform.SetParent(title.contentParent, false);
            title.SubTitleText.transform.SetParent(title.contentParent, false);

            // the reward item: a prefab with its icon and count
            var result = Object.FindObjectOfType<UI_GameResultDialog>();
            Object.DestroyImmediate(result.RewardItemPrefab.gameObject);
            result.RewardItemPrefab = Engine.BuildAsset(() => Build.Obj("RewardItem", ui: true).With<UI_ItemInfoItem>().Kids("ItemImage", "ItemCountText", "ItemNameText"));

            // the result dialog's dark star requirements: self-translating texts
            foreach (var req in result.starRequirements)
            {
                req.TargetUIText = req.GetComponent<TMPro.TextMeshProUGUI>();
                req.textData = new TranslateTextData("UI_TXT_DARK_STAR_TURNS", new[] { "" });
            }

            // the hit effect in the pool
            var pool = Object.FindObjectOfType<ObjectPool>();
            pool.Prefabs = pool.Prefabs.Append(PoolItem(Engine.BuildAsset(() => Build.Obj("damageEffect").With<ParticleSystem>().gameObject))).ToArray();

            // the battle's particle effects, pooled (the puzzle's come with the board)
            var fx = Object.FindObjectOfType<Effects>();
            var battleFx = new[] { EffectType.COIN_POP, EffectType.SOUL_CRYSTAL_POP, EffectType.GENERATE_MANA, EffectType.HEALING, EffectType.SKILL_CHARGE_ATTACK }
                .Select(t => new Effects.EffectItem { type = t, Prefab = Engine.BuildAsset(() => Build.Obj(t.ToString()).With<ParticleSystem>()) }).ToArray();
            fx.EffectList = fx.EffectList.Concat(battleFx).ToArray();
            pool.Prefabs = pool.Prefabs.Concat(battleFx.Select(e => PoolItem(e.Prefab.gameObject))).ToArray();
        }
    }
}
