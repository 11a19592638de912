/*
 * Per-world settings asset whose fields are grouped for the inspector: optional sounds and their
 * distance falloff, an audio mixer group, optional screen dirt, splash particles and asset-swap
 * tables. Each asset-swap table maps a string key to an array of sprites, scaled prefabs, terrain
 * materials or sounds. Each array is wrapped in a serializable class, and each dictionary is a
 * concrete non-generic subclass of UDictionary, the shape Unity serialization can store. The
 * distance curve and max distance are shown in the inspector only while
 * useSoundEffectPlayerDistance is set.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using Assets.Code.GamePlugins;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Assets.Code
{
  [AdvancedInspector(true)]
  public class WorldBindingLevelPart : ScriptableObject {
    /// <summary>
    /// Shared group names, so every field tagged with the same constant lands in the same inspector
    /// group.
    /// </summary>
    const string
      GROUP_SOUNDS = "Sounds",
      GROUP_PARTICLES = "Particles",
      GROUP_BATCH_ADD = "Batch add to levels",
      GROUP_ASSET_SWAP = "Asset swap";

    [Group(GROUP_SOUNDS, Description = "All sounds are optional")]
    public SoundInfo customCoinSound;
    [Group(GROUP_SOUNDS, Description = "All sounds are optional")]
    public SoundInfo carShakeSound;
    [Group(GROUP_SOUNDS, Description = "All sounds are optional")]
    public SoundInfo finishSound;
    [Group(GROUP_SOUNDS, Description = "All sounds are optional")]
    public SoundInfo startSound;
    [Group(GROUP_SOUNDS)]
    public bool useSoundEffectPlayerDistance;
    /// <summary>
    /// Shown only while the private useSoundEffectDistance property, which mirrors
    /// useSoundEffectPlayerDistance, is true.
    /// </summary>
    [Group(GROUP_SOUNDS), Inspect(nameof(useSoundEffectDistance))]
    public AnimationCurve soundDistanceCurve;
    [Group(GROUP_SOUNDS)]
    public AudioMixerGroup carAudioGroup;
    /// <summary>
    /// FormerlySerializedAs lets data saved under the name screenDirtOpt still load into this
    /// private field; it is read through screenDirtOpt.
    /// </summary>
    [Group(GROUP_PARTICLES), SerializeField, FormerlySerializedAs("screenDirtOpt")]
    ScreenDirtOption _screenDirtOpt;

    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public SpriteArrayDictionary assetSwapSprites = new SpriteArrayDictionary();
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public PrefabAndScaleDictionary assetSwapPrefabsWithScale = new PrefabAndScaleDictionary();
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public Ferr2DMatArrayDictionary assetSwapFerrMat = new Ferr2DMatArrayDictionary();
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public SoundInfoArrayDictionary assetSwapSoundInfo = new SoundInfoArrayDictionary();
    [Group(GROUP_SOUNDS)]
    public List<HitSoundData> hitSoundData = new List<HitSoundData>();
    [Group(GROUP_SOUNDS)]
    public List<DriveSoundData> driveSoundData = new List<DriveSoundData>();
    /// <summary>
    /// Shown under the same condition as the curve; defaults to 50.
    /// </summary>
    [Group(GROUP_SOUNDS), Inspect(nameof(useSoundEffectDistance))]
    public float soundMaxDistance = 50f;
    [Group(GROUP_PARTICLES)]
    public List<SplashParticleData> splashParticles = new List<SplashParticleData>();

    [Serializable]
    public class SpriteArray {
      [Collection(AlwaysExpanded = true), NotNull, NonEmpty]
      public Sprite[] array;
    }
    
    [Serializable]
    public class PrefabAndScaleArray {
      [Collection(AlwaysExpanded = true), NotNull, NonEmpty]
      public PrefabAndScale[] array = F.emptyArray<PrefabAndScale>();

      /// <summary>
      /// Private parameterless constructor keeps the empty-array default; other code builds
      /// instances through the array constructor.
      /// </summary>
      PrefabAndScaleArray() {}

      public PrefabAndScaleArray(PrefabAndScale[] array) {
        this.array = array;
      }
    }
    
    [Serializable]
    public class PrefabAndScale {
      [DontAllowSceneObject, NotNull]
      [SerializeField] GameObject prefab;
      [SerializeField] float scale = 1f;

      PrefabAndScale() {}

      public PrefabAndScale(GameObject prefab, float scale) {
        this.prefab = prefab;
        this.scale = scale;
      }

      /// <summary>
      /// Instantiates the prefab under parent with worldPositionStays false, so it takes local
      /// coordinates, and returns the new GameObject.
      /// </summary>
      public GameObject instantiate(Transform parent) {
        // Transforms within the objects from some world-bg prefabs
        // were not within rectangle bounds in the editor, so we have to
        // instantiate them, and reset their transforms
        var ret = Object.Instantiate(prefab, parent, false).transform;
        ret.resetLocalAll();
        // Scale is assigned after resetLocalAll, so it overrides whatever scale that call leaves;
        // for example, a scale of 2 gives a localScale of (2, 2, 2).
        ret.localScale = Vector3.one * scale;
        return ret.gameObject;
      }
    }

    [Serializable]
    public class PrefabArray {
      [Collection(AlwaysExpanded = true), NotNull, NonEmpty]
      public GameObject[] array;
    }
    
    [Serializable]
    public class Ferr2DMatArray {
      [Collection(AlwaysExpanded = true), NotNull, NonEmpty]
      public Ferr2DT_TerrainMaterial[] array;
    }
    
    [Serializable]
    public class SoundInfoArray {
      [Collection(AlwaysExpanded = true), NotNull, NonEmpty]
      public SoundInfo[] array;
    }

    [Serializable]
    public class SpriteArrayDictionary : UDictionary<string, SpriteArray> {}
    
    [Serializable]
    public class PrefabArrayDictionary : UDictionary<string, PrefabArray> { }
    
    [Serializable]
    public class PrefabAndScaleDictionary : UDictionary<string, PrefabAndScaleArray> { }
    
    [Serializable]
    public class Ferr2DMatArrayDictionary : UDictionary<string, Ferr2DMatArray> {}
    
    [Serializable]
    public class SoundInfoArrayDictionary : UDictionary<string, SoundInfoArray> {}

    /// <summary>
    /// Pairs a sprite with a sound. The list holding these enforces no uniqueness, so the same
    /// sprite may appear more than once.
    /// </summary>
    [Serializable, Expandable]
    public class HitSoundData {
      public Sprite sprite;
      public SoundInfo sound;
    }

    [Serializable, Expandable]
    public class DriveSoundData {
      public Sprite sprite;
      public ContinuousSoundInfo sound;
    }

    [Serializable, Expandable]
    public class SplashParticleData {
      /// <summary>
      /// The tag is entered with a tag picker; emitCountMultiplier defaults to 1.
      /// </summary>
      [TextField(TextFieldType.Tag)]
      public string tag;
      public GameObject particle;
      public float emitCountMultiplier = 1f;
    }

    /// <summary>
    /// Condition named by the Inspect attributes on the distance fields.
    /// </summary>
    private bool useSoundEffectDistance => useSoundEffectPlayerDistance;

    /// <summary>
    /// Concrete subclass, so an optional ScreenDirtData can be serialized.
    /// </summary>
    [Serializable]
    public class ScreenDirtOption : UnityOption<ScreenDirtData> {}

    public ScreenDirtOption screenDirtOpt => _screenDirtOpt;
  }
}
