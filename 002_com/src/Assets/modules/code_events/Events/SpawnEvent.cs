/*
 * Spawns randomly chosen prefabs around a target point when the code event fires. SpawnEvent
 * passes its target position and optional parent to SpawnEventData, which rolls a count and then,
 * for each object, offsets the position, instantiates a prefab, and applies parent, scale and
 * rotation.
 */
using System;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
[AddComponentMenu(""),]
public class SpawnEvent : CodeEvent, IMB_OnDrawGizmosSelected {
  [SerializeField, NotNull]
  SpawnEventData spawnData;

  [SerializeField, NotNull]
  Transform targetPosition;
  [SerializeField, NotNull]
  UnityOptionTransform parentOpt;

  public override void onEvent() {
    // The position is read once here, so every object from this call shares one base point, even
    // though invoke calls the lambda once per object.
    var targetPos = this.targetPosition.position;
    this.spawnData.invoke(this.parentOpt, () => targetPos);
  }

  public void OnDrawGizmosSelected() {
    this.spawnData.onDrawGizmosSelected(this.targetPosition.position);
  }
}

[Serializable]
public class SpawnEventData {
  [SerializeField, NotNull, NonEmpty, Help(HelpType.Info, "Takes objects from this list randomly.")]
  GameObject[] toSpawn;

  [SerializeField]
  URange countToSpawnRange = new URange(1, 1);

  [SerializeField]
  UnityOptionVector3 customScale;
  [SerializeField]
  UnityOptionVector3 maxRandomOffset;
  [SerializeField]
  UnityOptionTransform inheritRotation;

  public void invoke(Option<Transform> parentOpt, Fn<Vector3> getTargetPos) {
    // The int overload of Random.Range excludes its maximum, so the +1 makes the upper bound
    // reachable: a range of 1 to 3 yields 1, 2 or 3.
    var total = UnityEngine.Random.Range((int) this.countToSpawnRange.from, (int) this.countToSpawnRange.to + 1);
    for (var i = 0; i < total; i++) {
      var position = getTargetPos();
      foreach (var offset in this.maxRandomOffset.value) {
        position += new Vector3(
          UnityEngine.Random.Range(-offset.x, offset.x),
          UnityEngine.Random.Range(-offset.y, offset.y),
          UnityEngine.Random.Range(-offset.z, offset.z)
        );
      }

      var prefab = this.toSpawn.random().__unsafeGetValue;
      var spawned = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
      
      if (parentOpt.valueOut(out var parent)) spawned.transform.SetParent(parent);
      if (this.customScale.value.valueOut(out var scale)) spawned.transform.localScale = scale;
      if (this.inheritRotation.value.valueOut(out var inherited)) spawned.transform.rotation = inherited.rotation;
    }
  }

  public void onDrawGizmosSelected(Vector3 targetPos) {
    foreach (var offset in this.maxRandomOffset.value) {
      // Each axis offset lies within plus or minus that component, so a cube twice the offset's
      // size, centred on the target, covers the whole spawn area.
      Gizmos.DrawWireCube(targetPos, offset * 2);
    }
  }
}
}
