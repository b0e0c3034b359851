// Stand-in for spine-unity (outside code, a renderer): the skeleton components and assets, which hold and advance the skeleton data but draw nothing; only the members the project calls.
using Spine;
using UnityEngine;

// The project names these components without a namespace (most files) and once as Spine.Unity.SkeletonAnimation
// (BossShotAction.cs), so the animation logic sits in Spine.Unity.SkeletonAnimation and the global SkeletonAnimation
// derives from it: the component that the objects carry answers to both names.

/// <summary>Skeleton data as imported; without the art it holds an empty skeleton (a default skin, no bones, slots or animations).</summary>
public class SkeletonDataAsset : ScriptableObject
{
    public SkeletonData skeletonData;

    public SkeletonData GetSkeletonData(bool quiet)
    {
        if (skeletonData == null) skeletonData = new SkeletonData { name = name };
        return skeletonData;
    }
}

/// <summary>An atlas with its materials (one empty slot without the art); without the art the atlas holds one page and no regions.</summary>
public class AtlasAsset : ScriptableObject
{
    public Material[] materials = new Material[1];
    private Atlas atlas;

    public Atlas GetAtlas()
    {
        if (atlas == null)
        {
            AtlasPage page = new AtlasPage { name = name, rendererObject = materials.Length > 0 ? materials[0] : null };
            atlas = new Atlas(new System.Collections.Generic.List<AtlasPage> { page }, new System.Collections.Generic.List<AtlasRegion>());
        }
        return atlas;
    }
}

/// <summary>Builds the skeleton from its data asset (an empty one when none is set); draws nothing.</summary>
public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public Skeleton skeleton;
    protected bool valid;

    public Skeleton Skeleton
    {
        get
        {
            Initialize(false);
            return skeleton;
        }
    }

    public virtual void Awake() => Initialize(false);

    /// <summary>Makes the skeleton (and, for an animation, its state) unless already made and not overwritten.</summary>
    public virtual void Initialize(bool overwrite)
    {
        if (valid && !overwrite) return;
        if (skeletonDataAsset == null) skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
        valid = true;
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton whose track 0 plays AnimationName; Update advances the state with the game time times timeScale.</summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state;
        public bool loop;
        public float timeScale = 1f;

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(skeleton.data);
        }

        /// <summary>The name on track 0; setting another name starts it there (with loop), setting null or empty clears the track.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid) return null;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                Initialize(false);
                TrackEntry entry = state.GetCurrent(0);
                if (entry != null && entry.animation.name == value) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        public virtual void Update() => Update(Time.deltaTime);

        public virtual void Update(float deltaTime)
        {
            Initialize(false);
            deltaTime *= timeScale;
            state.Update(deltaTime);
            skeleton.UpdateWorldTransform();
        }
    }
}

/// <summary>The component the objects carry (see the note at the top).</summary>
public class SkeletonAnimation : Spine.Unity.SkeletonAnimation
{
}

/// <summary>Keeps its object at a bone of the skeleton (in the renderer's space), after the skeleton has moved.</summary>
public class BoneFollower : MonoBehaviour
{
    public SkeletonRenderer skeletonRenderer;
    public string boneName;
    public bool followZPosition = true;
    public bool followBoneRotation = true;
    private Bone bone;

    /// <summary>Forgets the bone so that the one now named is looked up again.</summary>
    public void Reset() { bone = null; }

    public void LateUpdate()
    {
        if (skeletonRenderer == null || string.IsNullOrEmpty(boneName)) return;
        Skeleton skeleton = skeletonRenderer.Skeleton;
        if (bone == null || bone.data.name != boneName) bone = skeleton.FindBone(boneName);
        Vector3 world = skeletonRenderer.transform.TransformPoint(new Vector3(bone.worldX, bone.worldY, 0f));
        if (!followZPosition) world.z = transform.position.z;
        transform.position = world;
    }
}

namespace Spine.Unity.Modules
{
    // PlayerSkeletonAtlasChanger.cs imports this namespace but calls nothing in it; the namespace needs one type to exist.
    internal static class NamespaceAnchor { }
}
