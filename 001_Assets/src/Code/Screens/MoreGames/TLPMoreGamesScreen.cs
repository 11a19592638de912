using System;
using System.Collections;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Configuration;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.MoreGames {
  /// <summary>The screen with the maker's other games, from the cross promotion config.</summary>
  public class TLPMoreGamesScreen : ScreenBehaviour {
    /// <summary>The base of the more games screen's Inits, and the setup of a promoted game's place that other screens share.</summary>
    public abstract class InitBase {
      /// <summary>
      /// Fills the place with the game's title, its ad label when it is an ad, and its logo, which
      /// starts loading now. The logo pulses while <paramref name="animate"/> is true. A click gives
      /// the logo's texture future to <paramref name="onClick"/>.
      /// </summary>
      public static GamePlaceBinding.Init prepareButtonForStartScreen(
        XPromoSharedSettings shared, XPromoGridButtonStatefulSettings buttonSettings,
        GamePlaceBinding binding, IRxVal<bool> animate, Act<Future<Texture2D>> onClick
      ) {
        var settings = buttonSettings.gridButtonSettings;
        binding.title.text = settings.title;
        binding.adLabel.text = shared.adLabel;
        binding.adLabel.gameObject.SetActive(settings.isAd);
        var gameLogo = new GamePlaceBinding.GameLogo(binding.logo, downloadLogo(settings.iconUrl));

        var logoTransform = binding.logo.transform;
        var pulse = logoTransform.DOScale(1.1f, 0.4f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).Pause();
        animate.subscribe(binding.gameObject, on => {
          if (on) pulse.Play();
          else {
            pulse.Pause();
            logoTransform.localScale = Vector3.one;
          }
        });
        binding.button.onClick.subscribe(binding.gameObject, _ => onClick(gameLogo.textureFtr));
        return new GamePlaceBinding.Init(binding, gameLogo);
      }

      /// <summary>Completes with the logo once it has downloaded; a failed download leaves it incomplete.</summary>
      static Future<Texture2D> downloadLogo(string url) =>
        Future<Texture2D>.async(p => ASync.StartCoroutine(download(url, p)));

      static IEnumerator download(string url, Promise<Texture2D> promise) {
        using (var www = new WWW(url)) {
          yield return www;
          if (string.IsNullOrEmpty(www.error)) promise.complete(www.texture);
          else if (Log.d.isWarn()) Log.d.warn($"Cross promotion logo not loaded from {url}: {www.error}");
        }
      }
    }
  }
}
