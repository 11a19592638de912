/*
 * Declares a serializable optional wrapper for LevelUpModule, so that an inspector field can hold
 * that module or be left empty.
 */
using UnityEngine;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Extensions;
using Assets.Code.GameType;

namespace Assets.Code.Experience {
  [System.Serializable] public class LevelUpModuleOption : UnityOption<LevelUpModule> {}
}
