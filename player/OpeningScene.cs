// The opening cutscene (opened with the player's `load Opening`): two Spine characters and the timeline of their
// animations that OpeningSceneManager plays.
using Spine.Unity;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildOpening()
        {
            var cam = Build.MainCamera();
            var kerberos = Build.Add<SkeletonAnimation>("Kerberos", cam.transform, null, ui: false);
            var novice = Build.Add<SkeletonAnimation>("Novice", cam.transform, null, ui: false);
            SpineTimelineAniData At(float time, SkeletonAnimation target, string name, bool loop)
                => new SpineTimelineAniData { time = time, target = target, aniname = name, loop = loop };
            Build.Obj("OpeningSceneManager").With<OpeningSceneManager>(m =>
            {
                m.kerberos = kerberos;
                m.novice = novice;
                // The MainModule is copied into a local because C# cannot assign to a member of a
                // struct returned by a property; its setters still write to the particle system.
                // With playOnAwake off, the particle does not start by itself when the scene
                // loads.
                m.clearPtc = Build.Add<ParticleSystem>("ClearParticle", m.transform, p => { var main = p.main; main.playOnAwake = false; }, ui: false);
                // Entries run in time order: both characters idle from 0, Kerberos attacks once at
                // 1.5, the novice takes damage once at 2, then runs on a loop from 3.
                m.animDatas = new[]
                {
                    At(0f, kerberos, "idle", true),
                    At(0f, novice, "idle", true),
                    At(1.5f, kerberos, "attack", false),
                    At(2f, novice, "damage", false),
                    At(3f, novice, "run", true),
                };
            });
        }
    }
}
