/*
 * Spawns copies of one prefab at this object or an assigned transform when the code event fires.
 * Each copy can get a random offset, this object as parent, a uniform scale, and this object's
 * rotation. OnValidate keeps the upper count at least the lower, and the gizmo draws the offset
 * area around the same target point.
 */
using System;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Events {
[AddComponentMenu(""),
 Help(
   HelpType.Error, "Use 'SpawnEvent' instead."
 ),
]
public class SpawnLegacy : CodeEvent, IMB_OnDrawGizmosSelected, IMB_OnValidate {
  [SerializeField, NotNull]
  GameObject toSpawn;
  [SerializeField, FormerlySerializedAs("counToSpawnFrom")]
  uint countToSpawnFrom = 1;
  [SerializeField, FormerlySerializedAs("counToSpawnTo")]
  uint countToSpawnTo = 1;
  [SerializeField]
  bool scaleSpawnedObject;
  [SerializeField, Inspect("scaleObject")]
  float scaleTo = 1;
  [SerializeField]
  bool inheritRotation;
  [SerializeField]
  bool inObject;
  [SerializeField]
  UnityOptionVector3 inArea;

  [SerializeField, Help(HelpType.Info, "If position is not set it will spawn on object pivot.")]
  Transform position;

  bool scaleObject() => scaleSpawnedObject;

  public void OnValidate() => countToSpawnTo = Math.Max(countToSpawnTo, countToSpawnFrom);

  public override void onEvent() {
    // The float overload returns a fractional value, and the loop runs while i is below it: with
    // bounds 1 and 3, a roll of 2.4 spawns three objects.
    var total = UnityEngine.Random.Range((float) countToSpawnFrom, (float) countToSpawnTo);
    for (var i = 0; i < total; i++) {
      var position = targetPosition;
      foreach (var offset in inArea.value) {
        position += new Vector3(
          UnityEngine.Random.Range(-offset.x, offset.x),
          UnityEngine.Random.Range(-offset.y, offset.y),
          UnityEngine.Random.Range(-offset.z, offset.z)
        );
      }

      var spawnedObject = Instantiate(toSpawn, position, Quaternion.identity);
      if (inObject) spawnedObject.transform.parent = gameObject.transform;
      if (scaleSpawnedObject) spawnedObject.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
      if (inheritRotation) spawnedObject.transform.rotation = transform.rotation;
    }
  }

  /// <summary>
  /// Uses this object's position when no position transform is assigned; it is re-read for each
  /// spawn and each gizmo draw.
  /// </summary>
  Vector3 targetPosition =>
    position ? position.position : gameObject.transform.position;

  public void OnDrawGizmosSelected() {
    foreach (var offset in inArea.value) {
      Gizmos.DrawWireCube(targetPosition, offset * 2);
    }
  }
}
}
