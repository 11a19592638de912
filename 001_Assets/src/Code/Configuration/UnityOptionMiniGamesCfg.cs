/*
 * Serializable optional mini-games config for Unity, whose constructor passes an existing Option
 * straight to the base.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;


namespace Assets.Code.Configuration
{
    [Serializable]
    public class UnityOptionMiniGamesCfg : UnityOption<MiniGames.MiniGamesCfg> 
    {
        public UnityOptionMiniGamesCfg(Option<MiniGames.MiniGamesCfg> value) : base(value) { }
    }
}
