// Stand-in for Spine's Unity runtime (Spine.Unity, Spine.Unity.Modules): nothing is drawn. A SkeletonDataAsset is
// a blank placeholder unless its Resources .json lists animations (name, duration, events); the skeleton
// components build a Skeleton and an AnimationState from it and advance it in Update by game time.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAssetBase : ScriptableObject
    {
        public Material[] materials;
    }
    public class SpineAtlasAsset : AtlasAssetBase
    {
        public TextAsset atlasFile;
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class EventInfo
        {
            public string name; public float time; public int Int; public float Float; public string String;
        }
        [Serializable]
        public class AnimationInfo
        {
            public string name; public float duration = SkeletonData.DefaultDuration; public EventInfo[] events;
        }
        public AtlasAssetBase[] atlasAssets = { new SpineAtlasAsset() };
        public AnimationInfo[] animations;
        [NonSerialized] SkeletonData m_Data;

        /// <summary>
        /// The quiet argument is ignored and data is always given, built from the animations array,
        /// while Spine's asset reads its skeleton JSON and atlas and returns null, logging an error
        /// unless quiet, when they are missing.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (m_Data != null) return m_Data;
            m_Data = new SkeletonData { Name = name };
            foreach (var info in animations ?? new AnimationInfo[0])
            {
                var a = new Animation(info.name, info.duration);
                foreach (var ev in info.events ?? new EventInfo[0])
                {
                    var data = m_Data.FindEvent(ev.name);
                    if (data == null) m_Data.Events.Add(data = new EventData(ev.name) { Int = ev.Int, Float = ev.Float, String = ev.String });
                    a.m_Events.Add(new Event(ev.time, data));
                }
                a.m_Events.Sort((x, y) => x.Time.CompareTo(y.Time));
                m_Data.Animations.Add(a);
            }
            return m_Data;
        }
        public void Clear() => m_Data = null;
    }


    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] public bool valid;
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            // A missing data asset still gives a valid, empty skeleton here, whereas Spine's
            // renderer leaves valid false and builds nothing.
            skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
            valid = true;
        }
        protected virtual void Awake() => Initialize(false);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;
        [NonSerialized] AnimationState state;
        public AnimationState AnimationState { get { Initialize(false); return state; } }
        /// <summary>The animation playing on track 0; setting it plays that animation with loop.</summary>
        public string AnimationName
        {
            get => state != null ? state.GetCurrent(0)?.Animation.Name : _animationName;
            set
            {
                _animationName = value;
                if (state == null || AnimationName == value) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0); else state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }
        protected virtual void Update()
        {
            if (valid) state.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        [NonSerialized] Skeleton skeleton;
        [NonSerialized] AnimationState state;
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return state; } }
        /// <summary>The animation playing on track 0.</summary>
        public string AnimationName => state != null ? state.GetCurrent(0)?.Animation.Name : startingAnimation;

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
            state = new AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }
        protected override void Awake() => Initialize(false);
        protected virtual void Update()
        {
            if (state != null) state.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>Keeps its object on the followed skeleton (bones are not modelled: at the skeleton's position).</summary>
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        public bool followZPosition = true, followBoneRotation = true, followSkeletonFlip = true, followLocalScale;
        public SkeletonRenderer SkeletonRenderer { get => skeletonRenderer; set => skeletonRenderer = value; }
        public bool SetBone(string name)
        {
            boneName = name;
            // Spine's SetBone returns false when the skeleton has no bone of that name; with no
            // bones here, any name is accepted once a renderer is set.
            return skeletonRenderer != null;
        }
        /// <summary>
        /// followBoneRotation, followSkeletonFlip and followLocalScale have no effect here; only
        /// the position is copied.
        /// </summary>
        void LateUpdate()
        {
            if (skeletonRenderer == null) return;
            var p = skeletonRenderer.transform.position;
            if (!followZPosition) p.z = transform.position.z;
            transform.position = p;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
    }
}

namespace Spine.Unity.Modules
{
    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled = true;
    }
}
