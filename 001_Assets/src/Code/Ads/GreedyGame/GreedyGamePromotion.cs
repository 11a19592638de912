using System;
using System.Collections.Immutable;
using Assets.Code.UI;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using GreedyGame;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// A GreedyGame campaign: a sponsor's branding in the game (its logo on the start screen, its car,
  /// billboards and coins in the levels, a video behind the offerwall button). The campaign comes
  /// from the GreedyGame service; without a running campaign there is no promotion.
  /// </summary>
  public static class GreedyGamePromotion {
    public const string GAME_ID = "kids-cars";

    /// <summary>Completes with the running campaign, or None when there is none.</summary>
    public static Future<Option<Init>> fetch() => Future<Option<Init>>.async(p =>
      GreedyAgent.Init(GAME_ID, available => {
        if (!available) p.complete(F.none<Init>());
      })
    );

    public sealed class Init {
      public readonly LogoUIBinding logo;
      public readonly ImmutableArray<Texture2D> billboardTextures, coinTextures;
      public readonly Option<VideoData> videoDataOpt;
      public readonly Option<PromoCarData> promoCarDataOpt;

      public Init(
        LogoUIBinding logo, ImmutableArray<Texture2D> billboardTextures, ImmutableArray<Texture2D> coinTextures,
        Option<VideoData> videoDataOpt, Option<PromoCarData> promoCarDataOpt
      ) {
        this.logo = logo;
        this.billboardTextures = billboardTextures;
        this.coinTextures = coinTextures;
        this.videoDataOpt = videoDataOpt;
        this.promoCarDataOpt = promoCarDataOpt;
      }

      public override string ToString() => $"{nameof(GreedyGamePromotion)}.{nameof(Init)}({logo}, video: {videoDataOpt})";
    }

    /// <summary>The sponsor's video, played instead of the offerwall.</summary>
    public sealed class VideoData {
      public readonly PathStr filePath;
      public readonly Url onClickUrl;
      public readonly ImmutableArray<string> trackersBeforeWatch, trackersOnWatched;
      public readonly Texture2D offerwallButtonTexture;

      public VideoData(
        PathStr filePath, Url onClickUrl, ImmutableArray<string> trackersBeforeWatch,
        ImmutableArray<string> trackersOnWatched, Texture2D offerwallButtonTexture
      ) {
        this.filePath = filePath;
        this.onClickUrl = onClickUrl;
        this.trackersBeforeWatch = trackersBeforeWatch;
        this.trackersOnWatched = trackersOnWatched;
        this.offerwallButtonTexture = offerwallButtonTexture;
      }

      public override string ToString() => $"{nameof(VideoData)}({filePath})";
    }

    /// <summary>The sponsor's car on the car select screen.</summary>
    public sealed class PromoCarData : IEquatable<PromoCarData> {
      public readonly Texture2D carTexture;
      public readonly string clickUrl;

      public PromoCarData(Texture2D carTexture, string clickUrl) {
        this.carTexture = carTexture;
        this.clickUrl = clickUrl;
      }

      public bool Equals(PromoCarData other) =>
        !ReferenceEquals(other, null) && carTexture == other.carTexture && clickUrl == other.clickUrl;
      public override bool Equals(object obj) => obj is PromoCarData d && Equals(d);
      public override int GetHashCode() => HashCode.Combine(carTexture, clickUrl);
      public override string ToString() => $"{nameof(PromoCarData)}({clickUrl})";
    }
  }

  /// <summary>A billboard in a level that shows the campaign's pictures.</summary>
  public class GreedyGameBillboard : MonoBehaviour {
    public static ImmutableArray<Texture2D> textures = ImmutableArray<Texture2D>.Empty;
  }

  /// <summary>A coin in a level that wears the campaign's picture.</summary>
  public class GreedyGameCoin : MonoBehaviour {
    public static ImmutableArray<Texture2D> textures = ImmutableArray<Texture2D>.Empty;
  }
}
