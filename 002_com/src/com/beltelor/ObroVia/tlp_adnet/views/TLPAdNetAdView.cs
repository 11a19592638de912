/*
 * Unity components that hold the serialized UI references for network ad views. A shared base
 * holds the canvas, download button and image. The banner variant adds a delay before the next
 * banner. The interstitial variant adds an exit button, a background, timer widgets and appear,
 * show and close durations, all exposed as read-only properties.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.tlp_adnet.views {
public abstract class TLPAdNetAdView : MonoBehaviour, IMB_Awake {
  [SerializeField, NotNull] Canvas _canvas;
  [SerializeField, NotNull] UIClickForwarder _downloadGameButton;
  [SerializeField, NotNull] RawImage _image;
  public void Awake() {
    // Hides the canvas at startup and keeps it across scene loads, so it stays inactive until
    // something activates it when an ad is displayed.
    _canvas.gameObject.SetActive(false);
    DontDestroyOnLoad(_canvas.gameObject);
  }
  public Canvas canvas => _canvas;
  public UIClickForwarder downloadGameButton => _downloadGameButton;
  public RawImage image => _image;
}

public class TLPAdNetBannerAdView : TLPAdNetAdView {
  /// <summary>
  /// Has no default, so it is zero unless set in the inspector.
  /// </summary>
  [SerializeField] float _showNextBannerAfterXSec;
  public float showNextBannerAfterXSec => _showNextBannerAfterXSec;
}

public class TLPAdNetInterstitialAdView : TLPAdNetAdView {
  [SerializeField, NotNull] UIClickForwarder _exitButton;
  [SerializeField, NotNull] TLPAdNetInterstitialBackgroundBinding _interstitialBackground;
  [SerializeField, NotNull] GameObject _timerParent;
  [SerializeField, NotNull] Text _timerText;
  [SerializeField, NotNull] Image _timerCircle;
  /// <summary>
  /// The interstitial timing defaults to one second to appear, three seconds shown and one second
  /// to close; inspector values override these.
  /// </summary>
  [SerializeField] Duration _interstitialAppearIn = 1.second();
  [SerializeField] Duration _interstitialShowFor = 3.seconds();
  [SerializeField] Duration _interstitialCloseIn = 1.second();
  public UIClickForwarder exitButton => _exitButton;
  public TLPAdNetInterstitialBackgroundBinding
    interstitialBackground => _interstitialBackground;
  public GameObject timerParent => _timerParent;
  public Text timerText => _timerText;
  public Image timerCircle => _timerCircle;
  public Duration interstitialAppearIn => _interstitialAppearIn;
  public Duration interstitialShowFor => _interstitialShowFor;
  public Duration interstitialCloseIn => _interstitialCloseIn;
}
}
