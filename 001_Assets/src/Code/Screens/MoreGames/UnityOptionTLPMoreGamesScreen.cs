/*
 * Gives UnityOption of TLPMoreGamesScreen a concrete, non-generic, serializable class.
 */
using System;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Screens.MoreGames
{
    [Serializable]
    public class UnityOptionTLPMoreGamesScreen : UnityOption<TLPMoreGamesScreen> { }
}
