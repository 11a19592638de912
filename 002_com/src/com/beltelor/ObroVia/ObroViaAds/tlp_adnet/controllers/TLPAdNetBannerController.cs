/*
 * Shows a cycling banner ad on a canvas. setAds stores a loader, and show, reached through
 * bannerShowHideFn, calls it, puts the loaded texture into the view's image and turns the canvas
 * on with a pop-up tween. It then schedules the next load after view.showNextBannerAfterXSec. Each
 * show or hide bumps the chain counter and cancels the pending reload, so results from older
 * chains are dropped. The controller owns each loaded texture and disposes it when the ad is
 * replaced, hidden or arrives stale.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.tlp_adnet.views;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using UnityEngine;

namespace com.beltelor.ObroVia.ObroViaAds.tlp_adnet.controllers {
    public class TLPAdNetBannerController {
        /// <summary>
        /// Holds the download-button subscription made in the constructor.
        /// </summary>
        readonly DisposableTracker tracker = new DisposableTracker();
        readonly TLPAdNetBannerAdView view;
        /// <summary>
        /// Scales the image's parent from zero to one with an elastic ease over 0.9 seconds; it
        /// plays when the canvas turns on and is rewound on hide.
        /// </summary>
        readonly TweenManager popUpAnim;

        /// <summary>
        /// Read only when show starts a chain, so clearAds or a new setAds does not change a chain
        /// already running, which keeps its own cfg.
        /// </summary>
        Option<Config> currentConfig = Option<Config>.None;
        /// <summary>
        /// The banner on screen; its texture is disposed when a newer ad replaces it or on hide.
        /// </summary>
        Option<Ad> currentAd = Option<Ad>.None;

        public readonly BannerShowHideFns bannerShowHideFn;


        public TLPAdNetBannerController(TLPAdNetBannerAdView view) {
            this.view = view;
            popUpAnim =
                view.image.transform.parent.tweenScale(Vector3.zero, Vector3.one,
                    Eases.elasticOut, 0.9f) 
                .managed();
            // Before the first banner loads, currentAd is None and a click does nothing.
            view.downloadGameButton.onClick.subscribe(tracker, _ => {
                    foreach (var ad in currentAd) Application.OpenURL(ad.clickUrl.url);
                }
            );

            // Show always reports success, even when no config is set and only an error is logged.
            bannerShowHideFn = new BannerShowHideFns(
                () => {
                    show();
                    return AdShowResult.success;
                },
                hide
            );
        }
        
        /// <summary>
        /// Cancels the pending reload of the current chain; it stays empty until a banner of that
        /// chain has loaded.
        /// </summary>
        IDisposable currentlyShownAdDisposable = F.emptyDisposable;
        /// <summary>
        /// Counts the load-and-reload chains that show started. A load that completes, or a reload
        /// that is due, for a chain other than the current one does nothing.
        /// </summary>
        uint chain;
        
        /// <summary>
        /// Only stores the loader; nothing loads until show.
        /// </summary>
        public void setAds(Ad.Loader loader) {
            var cfg = new Config(loader);
            currentConfig = cfg.some();
        }

        public void clearAds() => currentConfig = Option<Config>.None;

        /// <summary>
        /// The canvas's own active flag tells whether a banner is visible, which decides whether
        /// the pop-up tween plays.
        /// </summary>
        bool isActive =>
            view.canvas.gameObject.activeSelf;

        void setActive(bool active) => view.canvas.gameObject.SetActive(active);

        void show() {
            // A second show replaces the chain of the first, so that one chain cycles the banners.
            endChain();
            foreach (var cfg in currentConfig) {
                loadAndShow(cfg, chain);
            }
            if (currentConfig.isNone) {
                Log.d.error($"Trying to show {nameof(TLPAdNetBannerController)}, but configuration was not set for it!");
            }
        }

        /// <summary>Ends the current chain: its pending load is dropped and its reload cancelled.</summary>
        void endChain() {
            // For example, with chain at 3 a show makes it 4, and a load started for chain 3 that
            // finishes later is discarded.
            chain++;
            currentlyShownAdDisposable.Dispose();
            currentlyShownAdDisposable = F.emptyDisposable;
        }

        void loadAndShow(Config cfg, uint forChain) {
            // On failure the error is only logged and no reload is scheduled, so that chain stops
            // until the next show.
            cfg.loader().onComplete(
                error => Log.d.error(
                    error.withMessage($"Loading texture for {nameof(TLPAdNetBannerController)} failed").withExtras(
                        current => current.Add(F.t("message", error.message))
                    )
                ),
                ad => {
                    // Loaded after hide or a later show: the banner is not wanted any more, and
                    // nobody else frees its texture.
                    if (forChain != chain) {
                        ad.texture.Dispose();
                        return;
                    }
                    // The old texture is freed here, and the next lines point the view at the new
                    // one.
                    foreach (var oldAd in currentAd) oldAd.texture.Dispose();
                    currentAd = ad.some();
                    view.image.texture = ad.texture.value;
                    // Only the first banner after the canvas was off pops up; later banners just
                    // swap the texture.
                    if (!isActive) {
                        setActive(true);
                        popUpAnim.play();
                    }
                    // Reuses the same cfg, so banners keep cycling until hide or a later show ends
                    // this chain.
                    currentlyShownAdDisposable = ASync.WithDelay(view.showNextBannerAfterXSec, () => {
                        // Checked again when the delay fires, so a reload only starts for the
                        // chain that scheduled it.
                        if (forChain == chain) loadAndShow(cfg, forChain);
                    });
                }
            );
        }

        /// <summary>
        /// Ending the chain keeps a new banner from loading, and a load in flight from showing,
        /// after the view is hidden.
        /// </summary>
        void hide() {
            endChain();
            setActive(false);
            // Returns the scale to zero without the after-play action, so the next play starts
            // from the beginning.
            popUpAnim.rewind(useAfterPlayAction: false);
            foreach (var ad in currentAd) {
                ad.texture.Dispose();
                // Cleared so the disposed texture is not disposed again by a later banner or hide.
                currentAd = currentAd.none;
            }
        }

        struct Config : IEquatable<Config> {
            public readonly Ad.Loader loader;

            public Config(Ad.Loader loader) {
                this.loader = loader;
            }

            #region Equality

            public override string ToString() => $"Config(loader: {loader})";

            public override int GetHashCode() {
                unchecked {
                    var hashCode = 0;
                    // With hashCode starting at 0 this is just the loader's hash, or 0 for a null
                    // loader.
                    hashCode = (hashCode * 397) ^ (loader != null ? loader.GetHashCode() : 0);
                    return hashCode;
                }
            }

            public bool Equals(Config other) => loader.Equals(other.loader);
            public override bool Equals(object obj) => obj != null && obj is Config && Equals((Config) obj);

            public static bool operator ==(Config left, Config right) => left.Equals(right);
            public static bool operator !=(Config left, Config right) => !left.Equals(right);

            #endregion
        }

        public struct Ad : IEquatable<Ad> {
            /// <summary>
            /// The future gives a log entry on failure or a loaded ad on success.
            /// </summary>
            public delegate Future<Either<LogEntry, Ad>> Loader();

            public readonly Smooth.Dispose.IDisposable<Texture2D> texture;
            public readonly Url clickUrl;

            public Ad(Smooth.Dispose.IDisposable<Texture2D> texture, Url clickUrl) {
                this.texture = texture;
                this.clickUrl = clickUrl;
            }

            #region Equality

            public override string ToString() => $"Ad(texture: {texture}, clickUrl: {(string) clickUrl})";

            public override int GetHashCode() {
                unchecked {
                    var hashCode = 0;
                    hashCode = (hashCode * 397) ^ (texture != null ? texture.GetHashCode() : 0);
                    // With texture hash t and URL hash u the result is (t * 397) ^ u.
                    hashCode = (hashCode * 397) ^ clickUrl.GetHashCode();
                    return hashCode;
                }
            }

            public bool Equals(Ad other) => texture.Equals(other.texture) && clickUrl.Equals(other.clickUrl);
            public override bool Equals(object obj) => obj != null && obj is Ad && Equals((Ad) obj);

            public static bool operator ==(Ad left, Ad right) => left.Equals(right);
            public static bool operator !=(Ad left, Ad right) => !left.Equals(right);

            #endregion
        }
    }
}
