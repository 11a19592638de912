/*
 * Mini-game settings: which menu buttons to show, whether banner and rewarded-video monetization
 * are on, and how many coins a win pays. Fields are read-only after construction, and
 * MiniGamesButtonType_.rw stores the button type as one byte.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.Serialization;


namespace Assets.Code.MiniGames {
  [Serializable]
  public class MiniGamesCfg {
    /// <summary>
    /// Built with the private constructor, so it holds the field defaults: both monetization flags
    /// on, StartScreenSmallAndWorldSelect, and 10 coins.
    /// </summary>
    public static readonly MiniGamesCfg defaultCfg = new MiniGamesCfg();
    
    [SerializeField, FormerlySerializedAs("bannerMonetizationEnabled")] 
    private bool _bannerMonetizationEnabled = true;
    public bool bannerMonetizationEnabled => _bannerMonetizationEnabled;
    
    public enum MiniGamesButtonType : byte {
      StartScreenSmall = 0x00,
      StartScreenLarge = 0x01,
      StartScreenSmallAndWorldSelect = 0x02,
      StartScreenLargeAndWorldSelect = 0x03,
      WorldSelectOnly = 0x04,
    }

    public static class MiniGamesButtonType_ {
      /// <summary>
      /// Writes the enum as its byte value and reads a byte back by casting it, always returning a
      /// some.
      /// </summary>
      public static readonly ISerializedRW<MiniGamesButtonType> rw = 
        SerializedRW.byte_.map(
          b => ((MiniGamesButtonType)b).some(), 
          a => (byte)a
        );
    }

    [SerializeField, FormerlySerializedAs("miniGamesButtonType")]
    private MiniGamesButtonType _miniGamesButtonType = MiniGamesButtonType.StartScreenSmallAndWorldSelect;
    public MiniGamesButtonType miniGamesButtonType => _miniGamesButtonType;

    [SerializeField, FormerlySerializedAs("rewardedVideoMonetizationEnabled")]
    private bool _rewardedVideoMonetizationEnabled = true;
    public bool rewardedVideoMonetizationEnabled => _rewardedVideoMonetizationEnabled;
    /// <summary>
    /// True if either kind is enabled; false only when both flags are off.
    /// </summary>
    public bool monetizationEnabled => _rewardedVideoMonetizationEnabled || _bannerMonetizationEnabled;
    
    [SerializeField] private int _coinsForWinning = 10;
    public int coinsForWinning => _coinsForWinning;

    public MiniGamesCfg(
      MiniGamesButtonType miniGamesButtonType, bool rewardedVideoMonetizationEnabled, 
      bool bannerMonetizationEnabled, int coinsForWinning
    ) {
      _miniGamesButtonType = miniGamesButtonType;
      _rewardedVideoMonetizationEnabled = rewardedVideoMonetizationEnabled;
      this._bannerMonetizationEnabled = bannerMonetizationEnabled;
      _coinsForWinning = coinsForWinning;
    }

    /// <summary>
    /// Private, so outside code must pass every setting to the public constructor.
    /// </summary>
    MiniGamesCfg() {}
  }
}
