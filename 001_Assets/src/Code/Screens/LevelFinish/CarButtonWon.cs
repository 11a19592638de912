/*
 * Car display for the level-finish screen that exposes close, play and watch-ad click forwarders
 * and draws a car from a skin model through the inherited sprite-display logic.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.LevelFinish {
  public class CarButtonWon : CarSpritesDisplay {
    [SerializeField, NotNull, FormerlySerializedAs("close")]
    UIClickForwarder _close;
    public UIClickForwarder close { get { return _close; } }

    [SerializeField, NotNull, FormerlySerializedAs("play")]
    UIClickForwarder _play;
    public UIClickForwarder play { get { return _play; } }
    
    [SerializeField, NotNull]
    UIClickForwarder _watchAd;
    public UIClickForwarder watchAd { get { return _watchAd; } }

    /// <summary>
    /// Only redraws the car through the base class, passing a fixed 20f third argument; the three
    /// buttons are left untouched.
    /// </summary>
    public void setModel(CarsSkinModel model, CarMaterialFactory carMaterialFactory) {
      setCarWithCurrentParts(model, carMaterialFactory, 20f);
    }
  }
}
