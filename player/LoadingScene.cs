// The loading scene (LoadingSceneManager.LoadScene opens it): progress bar, tip texts and a running monster's Spine
// graphic; then it opens the scene named by LoadingSceneManager.nextScene.
using System.Reflection;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildLoadingScene()
        {
            var cam = Build.MainCamera();
            var canvas = Build.Obj("Canvas", ui: true).transform;
            canvas.gameObject.With<Canvas>();
            var bar = Build.Add<Image>("ProgressBar", canvas, i => i.type = Image.Type.Filled);
            Build.Obj("LoadingSceneManager").With<LoadingSceneManager>(m =>
            {
                typeof(LoadingSceneManager).GetField("progressBar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, bar);
                m.tipNumberText = Build.Add<TextMeshProUGUI>("TipNumber", canvas);
                m.tipText = Build.Add<TextMeshProUGUI>("Tip", canvas);
                m.tipsCount = 5;
                m.uiSpine = Build.Add<SkeletonGraphic>("Spine", canvas, active: false);
            });
        }
    }
}
