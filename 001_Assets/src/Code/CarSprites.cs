using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Weapons;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A car's look: the mounts that its parts are put on, the parts it wears by default, where each
  /// weapon sits on it and how it is placed when shown as an icon.
  /// </summary>
  public class CarSprites : MonoBehaviour {
    [Serializable]
    public struct WeaponPosition {
      [SerializeField, NotNull] Weapon _weapon;
      [SerializeField, NotNull] Transform _position;

      public Weapon weapon => _weapon;
      public Transform position => _position;
    }

    [Serializable]
    public class UnityOptionWheelPartBinding : UnityOption<WheelPartBinding> {}

    /// <summary>The parts to put on the car, the layer to draw the car on and the parts' colours' source.</summary>
    public struct LoaderArgs {
      public readonly PartsForSingleCar parts;
      public readonly Option<UnityLayer> layer;
      public readonly CarMaterialFactory carMaterialFactory;

      public LoaderArgs(PartsForSingleCar parts, Option<UnityLayer> layer, CarMaterialFactory carMaterialFactory) {
        this.parts = parts;
        this.layer = layer;
        this.carMaterialFactory = carMaterialFactory;
      }

      public override string ToString() => $"{nameof(LoaderArgs)}({parts}, {layer})";
    }

    [SerializeField, NotNull] BodyPartBinding _defaultBody;
    [SerializeField] UnityOptionWheelPartBinding _defaultRightWheels, _defaultLeftWheels;
    [SerializeField, NotNull] AccessoryPartBinding[] _defaultAccessories = new AccessoryPartBinding[0];
    [SerializeField, NotNull] Transform _bodyMount, _rightWheelsMount, _leftWheelsMount, _accessoriesMount;
    [SerializeField, NotNull] WeaponPosition[] _weaponPositions = new WeaponPosition[0];
    [SerializeField] Vector3 _iconOffset;
    [SerializeField] float _iconScale = 1;

    readonly List<GameObject> spawnedParts = new List<GameObject>();

    /// <summary>The parts the car comes with, each in its first colour.</summary>
    public PartsForSingleCar defaultCarParts() {
      BindingWithColor<A> withFirstColor<A>(A part) where A : CarPartBinding =>
        new BindingWithColor<A>(part, part.colors.get(0));

      return new PartsForSingleCar(
        withFirstColor(_defaultBody),
        ((Option<WheelPartBinding>) _defaultRightWheels).map(withFirstColor),
        ((Option<WheelPartBinding>) _defaultLeftWheels).map(withFirstColor),
        _defaultAccessories.Select(withFirstColor).ToImmutableHashSet()
      );
    }

    /// <summary>
    /// Puts the parts on their mounts in place of the parts put on before, and moves the whole car
    /// to the layer when one is given.
    /// </summary>
    public void spawnCarParts(LoaderArgs args) {
      foreach (var part in spawnedParts) if (part) Destroy(part);
      spawnedParts.Clear();

      void spawn<A>(BindingWithColor<A> part, Transform mount) where A : CarPartBinding {
        var instance = part.binding.clone(parent: mount);
        foreach (var color in part.color) {
          var material = args.carMaterialFactory.forColor(color);
          foreach (var renderer in instance.GetComponentsInChildren<Renderer>(true)) renderer.sharedMaterial = material;
        }
        spawnedParts.Add(instance.gameObject);
      }

      var parts = args.parts;
      spawn(parts.body, _bodyMount);
      foreach (var wheels in parts.rightWheels) spawn(wheels, _rightWheelsMount);
      foreach (var wheels in parts.leftWheels) spawn(wheels, _leftWheelsMount);
      foreach (var accessory in parts.accessories) spawn(accessory, _accessoriesMount);
      foreach (var layer in args.layer) gameObject.setLayerRecursively(layer.index);
    }

    /// <summary>Where the weapon is mounted on this car; None when the car has no place for it.</summary>
    public Option<Transform> getWeaponPosition(Weapon weapon) =>
      _weaponPositions.find(p => p.weapon == weapon).map(p => p.position);

    public void applyIconScale() => transform.localScale = Vector3.one * _iconScale;

    public void applyIconOffsetAndScale() {
      transform.localPosition = _iconOffset;
      applyIconScale();
    }
  }
}
