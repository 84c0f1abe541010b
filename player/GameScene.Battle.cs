// The GameScene's battle parts: the characters' Spine animation names, shadow, muzzle and click, the summoning impact's
// rings, the aim marker, gold and soul crystals by level, and the projectiles.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>Spine animation names in AnimationStates order (the state nodes index them by number).</summary>
        static readonly string[] SpineAnimationNames = { "idle", "walk", "attack", "damage", "death", "victory", "magic", "skill", "run", "jump", "idle_battle", "idle_wait" };

        static void CharacterBattle(GameObject go)
        {
            var c = go.GetComponent<HXCharacterController>();
            c.spineAnimationNames = SpineAnimationNames.Concat(new string[2]).ToArray();
            c.shadow = Build.Add<SpriteRenderer>("Shadow", go.transform, ui: false);
            var r = go.GetComponent<MeshRenderer>();
            r.sharedMaterial = r.materials[0];                                         // the effects swap its shader
            var skills = go.GetComponent<HXPlayerCharacterSkill>();
            if (skills != null) skills.ActiveSkill.IsActive = true;                  // the special move is there from the start (its SP unlocks at level 6)
            var click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            click.callback.AddPersistent((UnityAction)go.GetComponent<HXCharacterBehaviour>().CharacterClick);
            go.With<EventTrigger>().triggers.Add(click);
        }

        /// <summary>A projectile: its sprite (shown in flight, hidden on impact) and its hit particle.</summary>
        static GameObject Projectile(string id)
        {
            var go = Build.Obj(id);
            go.AddComponent<SpriteRenderer>();
            go.With<BaseProjectile>(p => p.OnDamageParticle = Build.Add<ParticleSystem>("Hit", go.transform, ui: false));
            return go;
        }

        static void BuildBattle()
        {
            var impact = Object.FindObjectOfType<Effects>().EffectList.First(e => e.type == EffectType.PUZZLE_SUMMONING_IMPACT).Prefab.transform;
            while (impact.childCount < 2) Build.Add<ParticleSystem>("Ring", impact, ui: false);     // the summoning and returning nodes colour two rings
            var aim = Build.Add<AimMarker>("AimMarker", Object.FindObjectOfType<WorldUIManager>(), ui: false, active: false);
            aim.LightingMarker = Build.Obj("LightingMarker", aim).transform;
            aim.TouchParticle = Build.Add<ParticleSystem>("TouchParticle", aim, ui: false);
            aim.GetComponentInParent<WorldUIManager>().aimMarker = aim;
            var play = Object.FindObjectOfType<PlayDataController>();
            for (int i = 0; i < play.GoldCreateMinMaxByLevel.Length; i++)
            {
                play.GoldCreateMinMaxByLevel[i] = new Vector2Int(10 * i, 20 * i);
                play.SoulCrystalCreateMinMaxByLevel[i] = new Vector2Int(i, 2 * i);
            }
        }
    }
}
