// The GameScene's stage flow: the title card's content, the result dialog's dark star and clear texts, the game over's lose text, the HUD's looted item, the
// battle's pooled effects that the turn loop's hits and kills use, the camera's zoom per mode
// with its test buttons, and the two-position camera toggle.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void GameFlow(PlayManager pm)
        {
            // the title card: the texts stand under the content that fades in and out
            var title = Object.FindObjectOfType<UI_GameTitlePanel>();
            // Passing false keeps each text's local layout instead of its world position when it
            // moves under contentParent.
            title.TitleText.transform.SetParent(title.contentParent, false);
            title.SubTitleText.transform.SetParent(title.contentParent, false);

            // the result dialog's dark star requirements: self-translating texts (the first star is the clear itself)
            var result = Object.FindObjectOfType<UI_GameResultDialog>();
            foreach (var req in result.starRequirements)
            {
                req.TargetUIText = req.GetComponent<TMPro.TextMeshProUGUI>();
                // The first element is found by reference, so only requirement 0 gets the clear
                // key and the other two share the turns key.
                req.textData = new TranslateTextData(req == result.starRequirements[0] ? "UI_TXT_DARK_STAR_CLEAR" : "UI_TXT_DARK_STAR_TURNS", new[] { "" });
            }
            // the result's clear text and the game over's lose text: self-translating too
            result.StageClearUIText.gameObject.With<TranslateUITextMeshPro>(t => t.textData = new TranslateTextData("UI_TXT_STAGE_CLEAR", null));
            Object.FindObjectOfType<UI_GameOver>().LoseText.gameObject.With<TranslateUITextMeshPro>(t => t.textData = new TranslateTextData("UI_TXT_GAME_OVER", null));

            // the HUD's looted item: its icon and count
            Object.FindObjectOfType<GameUIManager>().lootedItemInfo.Kids("ItemImage", "ItemCountText", "ItemNameText");

            // the hit effect in the pool
            var pool = Object.FindObjectOfType<ObjectPool>();
            // Appending rebuilds the array but keeps the earlier indices, and the scene setup
            // reads the drop item by its index 2.
            pool.Prefabs = pool.Prefabs.Append(PoolItem(Engine.BuildAsset(() => Build.Obj("damageEffect").With<ParticleSystem>().gameObject))).ToArray();

            // the battle's particle effects, pooled (the puzzle's come with the board)
            var fx = Object.FindObjectOfType<Effects>();
            var battleFx = new[] { EffectType.COIN_POP, EffectType.SOUL_CRYSTAL_POP, EffectType.GENERATE_MANA, EffectType.HEALING, EffectType.SKILL_CHARGE_ATTACK }
                .Select(t => new Effects.EffectItem { type = t, Prefab = Engine.BuildAsset(() => Build.Obj(t.ToString()).With<ParticleSystem>()) }).ToArray();
            // The same prefab objects go into both the effect list and the pool, so each effect
            // type and its pooled copies share one asset.
            fx.EffectList = fx.EffectList.Concat(battleFx).ToArray();
            pool.Prefabs = pool.Prefabs.Concat(battleFx.Select(e => PoolItem(e.Prefab.gameObject))).ToArray();

            // the camera: closer in on the characters, the test buttons for three modes, the toggle between two points
            var cc = Object.FindObjectOfType<CameraController>();
            // There is one zoom level per CameraControlMode, indexed by the mode's value, so this
            // must not be longer than the seven zoom items the scene setup creates.
            var zoom = new[] { 0f, 0f, -1f, -1f, -0.5f, -0.5f, 0f };
            for (int i = 0; i < zoom.Length; i++) { cc.zoomItem[i].Mode = (CameraControlMode)i; cc.zoomItem[i].ZoomLevel = zoom[i]; }
            var ct = Build.Add<CameraControlTest>("CameraControlTest", Object.FindObjectOfType<GameUIManager>().transform);
            Button(ct.transform, "WaitMode", ct.CtrlWaitMode);
            Button(ct.transform, "MovingMode", ct.CtrlMovingMode);
            Button(ct.transform, "AttackReady", ct.CtrlAttackReady);
            var mover = Build.Add<CameraMover>("CameraMover", null, m => { m.Upper = Build.Obj("Upper").transform; m.Lower = Build.Obj("Lower").transform; }, ui: false);
            // Lower sits 5 units below the toggle's other point.
            mover.Lower.position = new Vector3(0, -5, 0);
            Button(ct.transform, "CameraMoveButton", mover.OnClick);
        }
    }
}
