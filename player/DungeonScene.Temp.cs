// The prototype building in the town as the scene places it: its seal tapped to break, its build icon a button, and a
// label pinned above it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the building under the town, then a world-space canvas whose label is pinned to
        /// it.
        /// </summary>
        static void BuildTempBuilding(GameObject town)
        {
            var b = Build.Obj("TempDungeonBuilding", town.transform).With<TempDungeonBuilding>();
            b.transform.position = new Vector3(6f, -2f, 0f);
            // The seal's distortion starts at alpha 0.
            b.BlockSeal = Build.Add<_2dxFX_Distortion_Additive>("BlockSeal", b, s => s._Alpha = 0f, ui: false);
            b.BlockSeal.gameObject.With<SpriteRenderer>();
            b.BlockSeal.gameObject.With<Collider2D>();
            // The entry keeps its default eventID, PointerClick, so a tap on the seal calls
            // StartSealBreak.
            var tap = new EventTrigger.Entry();
            tap.callback.AddPersistent((UnityAction)b.StartSealBreak);
            b.BlockSeal.gameObject.With<EventTrigger>().triggers.Add(tap);
            // These particles do not play on awake or loop, so each runs once for two seconds when
            // played.
            ParticleSystem Particle(string name) => Build.Add<ParticleSystem>(name, b, p => { var m = p.main; m.playOnAwake = false; m.loop = false; m.duration = 2f; }, ui: false);
            b.GetheringParticle = Particle("GetheringParticle");
            b.SealBreakParticle = Particle("SealBreakParticle");
            var icon = Build.Add<Button>("BuildIcon", b);
            icon.gameObject.With<Image>();
            icon.onClick.AddPersistent((UnityAction)b.StartBuild);
            b.BuildIcon = icon.gameObject;
            b.BuildingObject = Build.Obj("BuildingObject", b);
            b.BuildingObject.With<SpriteRenderer>();

            // World-space, so the label sits in the scene with the building rather than on the
            // screen overlay.
            var canvas = Build.Add<Canvas>("TempBuildingCanvas", town.transform, c => c.renderMode = RenderMode.WorldSpace);
            Build.Add<Text>("Label", canvas, t => t.text = "Temp Building").gameObject.With<UI_PinText>(p =>
            {
                p.text = p.GetComponent<Text>();
                p.target = b.gameObject;
                // Keeps the label 1.5 units above the building.
                p.correction = new Vector3(0f, 1.5f, 0f);
            });
        }
    }
}
