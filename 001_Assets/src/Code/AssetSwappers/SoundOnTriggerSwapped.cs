/*
 * Plays a sound once, the first time an object on the Body layer enters this 2D trigger; the sound
 * is an element the base class picks from the level part's sound arrays and passes to awake.
 */
using System.Collections.Generic;

using Assets.Code;
using UnityEngine;
using Assets.modules.module_sounds;
using Code.SmartSwappers.Wrappers;

namespace Code.AssetSwappers {
	public class SoundOnTriggerSwapped : SwapBaseSimple<WorldBindingLevelPart.SoundInfoArray, SoundInfo> {
		private bool triggered;
		private SoundInfo soundInfo;

		public void OnTriggerEnter2D(Collider2D collision) {
			// The flag is never reset, so every later entry is ignored.
			if (triggered) return;
			if (collision.gameObject.layer == (int) unity_setting_handles.Layers.Body) {
				triggered = true;

				soundInfo.play(1, 0);
			}
		}

		protected override IDictionary<string, WorldBindingLevelPart.SoundInfoArray> extract(WorldBindingLevelPart lp) => lp.assetSwapSoundInfo;

		protected override SoundInfo[] extract(WorldBindingLevelPart.SoundInfoArray arrayStruct) => arrayStruct.array;

		protected override void awake(SoundInfo element) {
			soundInfo = element;
		}

		protected override string typeName => "SoundOnTriggerSwapped";
	}
}
