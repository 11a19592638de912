// Stand-in for Spine's Unity runtime (spine-unity): the skeleton data asset, SkeletonAnimation (a
// skeleton whose animation state advances every Update) and the inspector attribute for animation
// names. Nothing is drawn.
using UnityEngine;

namespace Spine.Unity {
  public class SkeletonDataAsset : ScriptableObject {
    SkeletonData skeletonData;

    /// <summary>The exported skeleton files are not here: the data is blank, with no animations.</summary>
    public SkeletonData GetSkeletonData(bool quiet) => skeletonData ??= new SkeletonData { Name = name };
  }

  public class SkeletonRenderer : MonoBehaviour {
    public SkeletonDataAsset skeletonDataAsset;
    public string initialSkinName = "";
    [System.NonSerialized] public Skeleton skeleton;
    [System.NonSerialized] public bool valid;

    public Skeleton Skeleton {
      get {
        Initialize(false);
        return skeleton;
      }
    }

    public virtual void Awake() => Initialize(false);

    /// <summary>Makes the skeleton from the data asset, once (or again when asked to overwrite).</summary>
    public virtual void Initialize(bool overwrite) {
      if (valid && !overwrite) return;
      var data = skeletonDataAsset ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
      skeleton = new Skeleton(data);
      valid = true;
    }

    /// <summary>Builds the mesh that draws the posed skeleton; nothing is drawn here.</summary>
    public virtual void LateUpdate() {}
  }

  public class SkeletonAnimation : SkeletonRenderer {
    [SerializeField] string _animationName = "";
    public bool loop;
    public float timeScale = 1;
    Spine.AnimationState _state;

    /// <summary>Made with the skeleton, when first needed.</summary>
    public Spine.AnimationState state {
      get {
        Initialize(false);
        return _state;
      }
    }

    public Spine.AnimationState AnimationState => state;

    /// <summary>The animation on track 0; setting it plays that animation there (looping as <c>loop</c> says), or clears the track.</summary>
    public string AnimationName {
      get => state.GetCurrent(0)?.Animation.Name;
      set {
        _animationName = value;
        if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
        else if (state.GetCurrent(0)?.Animation.Name != value) state.SetAnimation(0, value, loop);
      }
    }

    public override void Initialize(bool overwrite) {
      if (valid && !overwrite) return;
      base.Initialize(overwrite);
      _state = new Spine.AnimationState(new AnimationStateData(skeleton.Data));
      if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
    }

    public void Update() => Update(Time.deltaTime);

    public void Update(float deltaTime) {
      state.Update(deltaTime * timeScale);
      state.Apply(skeleton);
    }
  }

  public abstract class SpineAttributeBase : PropertyAttribute {
    public string dataField = "";
    public string startsWith = "";
    public bool includeNone = true;
    public bool fallbackToTextField;
  }

  /// <summary>Marks a string field as a Spine animation name, for the inspector.</summary>
  public class SpineAnimation : SpineAttributeBase {
    public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) {
      this.startsWith = startsWith;
      this.dataField = dataField;
      this.includeNone = includeNone;
      this.fallbackToTextField = fallbackToTextField;
    }
  }
}
