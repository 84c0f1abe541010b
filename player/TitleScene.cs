// The title scene (the player's first scene): TitleManager with its logo, illustration, texts, transition, effects
// and start sound, the UIController with the back-key dialog, two decorations, and the persistent GameSystem.
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildTitle()
        {
            // BuildSystem runs first so the persistent tables and services exist before any title
            // object is built; when GameSystem is already present it does nothing.
            BuildSystem();
            var cam = Build.MainCamera();
            var fx = cam.With<ProCamera2DTransitionsFX>();
            // Without an EventSystem in the scene, UI buttons such as the dialog's receive no
            // clicks.
            Build.Obj("EventSystem").With<EventSystem>();

            var canvas = Build.Obj("Canvas", ui: true).transform;
            canvas.gameObject.With<Canvas>();
            var bg = Build.Add<Image>("TitleIllustBG", canvas);
            var chars = Build.Add<Image>("TitleIllustCharacters", canvas);
            var logo = Build.Add<Image>("TitleLogo", canvas);
            var company = Build.Add<Image>("CompanyLogo", canvas);
            var touch = Build.Add<Image>("TouchToStartBG", canvas);
            var status = Build.Add<TextMeshProUGUI>("StatusText", canvas);
            var copyright = Build.Add<TextMeshProUGUI>("CopyRights", canvas, t => t.text = "© HEXA. All rights reserved.");
            // Fx builds a particle system under the camera with playOnAwake off, so neither
            // MistEffect nor Effect starts by itself when the scene loads.
            ParticleSystem Fx(string name) => Build.Add<ParticleSystem>(name, cam.transform, p => { var m = p.main; m.playOnAwake = false; }, ui: false);
            var mist = Fx("MistEffect");
            var effect = Fx("Effect");
            // The start sound's clip is created with only a name.
            var sfx = Build.Add<AudioSource>("GameStartSFX", cam.transform, s => s.clip = new AudioClip { name = "GameStart" }, ui: false);
            Build.Obj("TitleManager").With<TitleManager>(m =>
            {
                m.Image_CompanyLogo = company;
                m.Image_TitleLogo = logo;
                m.TitleIllustBG = bg;
                m.TitleIllustCharacters = chars;
                m.TouchToStartBGImage = touch;
                m.StatusText = status;
                m.CompanyCopyRightsText = copyright;
                m.transitionFx = fx;
                m.MistEffect = mist;
                m.effect = effect;
                m.GameStartSFX = sfx;
            });

            Build.Obj("UIController").With<UIController>();
            BuildModalDialog();

            var mover = Build.Obj("RandomMover").With<RandomMover>();
            // Three plain children, Orb0 to Orb2, are placed under the RandomMover.
            for (int i = 0; i < 3; i++) Build.Obj("Orb" + i, mover.transform);
            Build.Obj("RotateTest").With<RotateTest>();
        }

        /// <summary>The yes/no dialog: a window pair (its own camera and canvas) with UI_ModalDialog and its buttons.</summary>
        static void BuildModalDialog()
        {
            var go = Build.Obj("ModalDialog");
            // The pair's key "modal_dialog" and its modal flag are set while the component is
            // added, before its camera and canvas are assigned.
            var pair = go.With<UI_CanvasCameraPair>(p => { p.PairKey = "modal_dialog"; p.IsModalDialog = true; });
            // The camera and canvas are built as children of the dialog root and then assigned
            // back to the pair, so the window lives under the pair's own canvas.
            pair.PairCamera = Build.Add<Camera>("Camera", go.transform, null, ui: false);
            pair.PairCanvas = Build.Add<Canvas>("Canvas", go.transform);
            var window = Build.Add<Image>("Window", pair.PairCanvas);
            var dialog = go.With<UI_ModalDialog>(d => d.canCamPair = pair);
            dialog.TitleText = Build.Add<TextMeshProUGUI>("Title", window);
            dialog.ContentText = Build.Add<TextMeshProUGUI>("Content", window);
            dialog.ContentsImageRoot = Build.Obj("ContentsImageRoot", window.transform, ui: true);
            dialog.ContentsImage = Build.Add<Image>("ContentsImage", dialog.ContentsImageRoot.transform);
            // Btn puts a Button with an Image under the window, adds onClick as a persistent
            // listener, and returns the Button. Its "Text" label child comes back through the out
            // parameter; for example, Btn("OKButton", dialog.OnYesClick, out dialog.OKText) fills
            // OKText.
            Button Btn(string name, UnityAction onClick, out TextMeshProUGUI label)
            {
                var b = Build.Add<Button>(name, window);
                b.gameObject.With<Image>();
                b.onClick.AddPersistent(onClick);
                label = Build.Add<TextMeshProUGUI>("Text", b);
                return b;
            }
            // dialog.OnYesClick and OnNoClick are method groups bound to this dialog instance.
            // Passing the dialog's text fields by out works because fields are variables.
            dialog.OKButton = Btn("OKButton", dialog.OnYesClick, out dialog.OKText);
            dialog.CancelButton = Btn("CancelButton", dialog.OnNoClick, out dialog.NoText);
        }
    }
}
