// The Dungeon scene's town as the game runs it: structures awake before their manager reads them, the villager
// prefab (a Spine monster that walks), the miners' sound, the unseal cut-scene's event, the portal's particles.
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildTown(GameObject town)
        {
            // the manager initialises the structures in its Awake, so they stand before it (their Awake lists their levels)
            town.GetComponentInChildren<DungeonStructureManager>().transform.SetAsLastSibling();
            GameObject.Find("Main Camera").With<ProCamera2DPixelPerfect>();
            var info = Object.FindObjectOfType<UI_DungeonStructureInfoDialog>(true);
            info.BuildButton.onClick.AddPersistent((UnityAction)info.OnButtonClick);
            info.StructureImage = Build.Add<Image>("StructureImage", info.BuildButton.transform.parent);
            foreach (var s in town.GetComponentsInChildren<BaseDungeonStructure>(true))
                s.unsealEvent.EventTimes = new[] { 1.5f };
            foreach (var w in town.GetComponentsInChildren<SpineGoldMineWorker>(true))
            {
                w.spineAni = w.GetComponent<SkeletonAnimation>();
                w.spineAni.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
                w.spineAni.skeletonDataAsset.animations = new[]
                {
                    new SkeletonDataAsset.AnimationInfo { name = "atk", duration = 0.6f, events = new[] { new SkeletonDataAsset.EventInfo { name = "hit", time = 0.4f } } },
                    new SkeletonDataAsset.AnimationInfo { name = "idle" }, new SkeletonDataAsset.AnimationInfo { name = "win" },
                };
                var hit = new SpineEventHandler { EventName = "hit", OnHandleEvent = new UnityEvent() };
                hit.OnHandleEvent.AddPersistent((UnityAction)w.Mining);
                w.EventHandles = new[] { hit };
                w.MiningSFX = w.gameObject.With<AudioSource>(a => a.clip = new AudioClip { name = "SFX_Mining" });
                w.spineAnimationNames[(int)CharacterState.ATTACK] = "atk";
                w.spineAnimationNames[(int)CharacterState.IDLE] = "idle";
                w.spineAnimationNames[(int)CharacterState.VICTORY] = "win";
            }
            town.GetComponentInChildren<DungeonNPCManager>().VillagerPrefab = Engine.BuildAsset(() =>
            {
                var v = Build.Obj("Villager");
                v.With<MeshRenderer>(r => r.materials = new[] { new Material(Shader.Find("Spine/Skeleton")) });
                v.With<SkeletonAnimation>(s => s.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>());
                v.AddComponent<CharacterAbility>();
                v.With<HXCharacterController>(c =>
                {
                    c.shadow = Build.Obj("Shadow", v.transform).With<SpriteRenderer>();
                    for (int i = 0; i < c.spineAnimationNames.Length; i++) c.spineAnimationNames[i] = i == 1 || i == 8 ? "walk" : "idle";
                });
                Build.Obj("States", v.transform).AddComponent<MoveStateNode>();
                Build.Obj("Muzzle", v.transform);
                v.AddComponent<VilliageCharacterController>();
                return v;
            });
        }
    }
}
