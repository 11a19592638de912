using System;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// The legal texts of the consent screen: each has a button that opens its panel and a close
  /// button; at most one panel is open at a time.
  /// </summary>
  public class RalletecLegalInfoBinding : MonoBehaviour {
    [Serializable]
    public class InfoPanel {
      public enum PanelType : byte { PrivacyPolicy, TermsOfService }

      [SerializeField] PanelType _type;
      [SerializeField, NotNull] Button _openButton;
      [SerializeField, NotNull] Button _closeButton;
      [SerializeField, NotNull] GameObject _panel;

      public PanelType type => _type;
      public Button openButton => _openButton;
      public Button closeButton => _closeButton;
      public GameObject panel => _panel;
    }

    [SerializeField, NotNull] InfoPanel[] _panels = new InfoPanel[0];

    public InfoPanel[] panels => _panels;

    public class Init {
      readonly Subject<InfoPanel.PanelType> _panelOpened = new Subject<InfoPanel.PanelType>();
      /// <summary>The type of each panel the player opens.</summary>
      public com.beltelor.LORVARELLib.Reactive.IObservable<InfoPanel.PanelType> panelOpened => _panelOpened;

      public Init(RalletecLegalInfoBinding backing) {
        foreach (var p in backing._panels) {
          p.panel.SetActive(false);
          var panel = p;
          panel.openButton.onClick.AddListener(() => {
            foreach (var other in backing._panels) other.panel.SetActive(other == panel);
            _panelOpened.push(panel.type);
          });
          panel.closeButton.onClick.AddListener(() => panel.panel.SetActive(false));
        }
      }
    }
  }
}
