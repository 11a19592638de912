/*
 * Holds the car select carousel's layout and the nested car unlocking model in an immutable struct
 * that Unity serializes through its private fields. The constructor sets all eight fields at once,
 * and the getters only read them. Equality compares every field: the floats through float.Equals
 * and the unlocking model through its own Equals. Hashing combines the same eight fields, so equal
 * configs hash alike.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  /// <summary>The car select screen's carousel and how new cars unlock there.</summary>
  [Serializable]
  public struct CarSelectCfg : IEquatable<CarSelectCfg> {
    [SerializeField] bool _wrapCarouselAround;
    /// <summary>
    /// These are the scales for items on the selected page, on the pages next to it, and on all
    /// other pages. Because they compare with float.Equals, NaN equals NaN here, while 0.1f + 0.2f
    /// need not equal 0.3f.
    /// </summary>
    [SerializeField] float _selectedPageItemsScale, _adjacentToSelectedPageItemsScale, _otherPagesItemsScale;
    /// <summary>
    /// Spacings are signed, so a negative value can be stored. Nothing here bounds them.
    /// </summary>
    [SerializeField] int _spaceBetweenSelectedAndAdjacentPages, _spaceBetweenOtherPages;
    /// <summary>
    /// Unsigned, so the type rules out a negative count but not 0.
    /// </summary>
    [SerializeField] uint _itemsPerPage;
    /// <summary>
    /// This is stored by value, so each copy of CarSelectCfg carries its own cooldown and price
    /// range. Its carUnlockPrice turns the remaining cooldown into a coin price.
    /// </summary>
    [SerializeField] NewCarUnlockingModelCfg _newCarUnlockingModel;

    public bool wrapCarouselAround => _wrapCarouselAround;
    public float selectedPageItemsScale => _selectedPageItemsScale;
    public float adjacentToSelectedPageItemsScale => _adjacentToSelectedPageItemsScale;
    public float otherPagesItemsScale => _otherPagesItemsScale;
    public int spaceBetweenSelectedAndAdjacentPages => _spaceBetweenSelectedAndAdjacentPages;
    public int spaceBetweenOtherPages => _spaceBetweenOtherPages;
    public uint itemsPerPage => _itemsPerPage;
    public NewCarUnlockingModelCfg newCarUnlockingModel => _newCarUnlockingModel;

    public CarSelectCfg(
      bool wrapCarouselAround, float selectedPageItemsScale, float adjacentToSelectedPageItemsScale,
      float otherPagesItemsScale, int spaceBetweenSelectedAndAdjacentPages, int spaceBetweenOtherPages,
      uint itemsPerPage, NewCarUnlockingModelCfg newCarUnlockingModel
    ) {
      _wrapCarouselAround = wrapCarouselAround;
      _selectedPageItemsScale = selectedPageItemsScale;
      _adjacentToSelectedPageItemsScale = adjacentToSelectedPageItemsScale;
      _otherPagesItemsScale = otherPagesItemsScale;
      _spaceBetweenSelectedAndAdjacentPages = spaceBetweenSelectedAndAdjacentPages;
      _spaceBetweenOtherPages = spaceBetweenOtherPages;
      _itemsPerPage = itemsPerPage;
      _newCarUnlockingModel = newCarUnlockingModel;
    }

    /// <summary>
    /// Every one of the eight fields must match, in the same set that GetHashCode combines.
    /// </summary>
    public bool Equals(CarSelectCfg other) =>
      _wrapCarouselAround == other._wrapCarouselAround
      && _selectedPageItemsScale.Equals(other._selectedPageItemsScale)
      && _adjacentToSelectedPageItemsScale.Equals(other._adjacentToSelectedPageItemsScale)
      && _otherPagesItemsScale.Equals(other._otherPagesItemsScale)
      && _spaceBetweenSelectedAndAdjacentPages == other._spaceBetweenSelectedAndAdjacentPages
      && _spaceBetweenOtherPages == other._spaceBetweenOtherPages
      && _itemsPerPage == other._itemsPerPage
      && _newCarUnlockingModel.Equals(other._newCarUnlockingModel);
    public override bool Equals(object obj) => obj is CarSelectCfg o && Equals(o);
    /// <summary>
    /// HashCode.Combine takes at most eight values, and this call already passes eight. A ninth
    /// field would need a HashCode instance with Add calls.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(
      _wrapCarouselAround, _selectedPageItemsScale, _adjacentToSelectedPageItemsScale, _otherPagesItemsScale,
      _spaceBetweenSelectedAndAdjacentPages, _spaceBetweenOtherPages, _itemsPerPage, _newCarUnlockingModel
    );
    public static bool operator ==(CarSelectCfg a, CarSelectCfg b) => a.Equals(b);
    public static bool operator !=(CarSelectCfg a, CarSelectCfg b) => !a.Equals(b);

    /// <summary>
    /// Prints each field under its getter's name, with the unlocking model through its own
    /// ToString.
    /// </summary>
    public override string ToString() =>
      $"{nameof(CarSelectCfg)}({nameof(wrapCarouselAround)}: {_wrapCarouselAround}, " +
      $"{nameof(selectedPageItemsScale)}: {_selectedPageItemsScale}, " +
      $"{nameof(adjacentToSelectedPageItemsScale)}: {_adjacentToSelectedPageItemsScale}, " +
      $"{nameof(otherPagesItemsScale)}: {_otherPagesItemsScale}, " +
      $"{nameof(spaceBetweenSelectedAndAdjacentPages)}: {_spaceBetweenSelectedAndAdjacentPages}, " +
      $"{nameof(spaceBetweenOtherPages)}: {_spaceBetweenOtherPages}, {nameof(itemsPerPage)}: {_itemsPerPage}, " +
      $"{nameof(newCarUnlockingModel)}: {_newCarUnlockingModel})";
  }
}
