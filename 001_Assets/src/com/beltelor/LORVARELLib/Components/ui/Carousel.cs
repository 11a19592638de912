using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Components.Swiping;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.ui {
  public interface ICarouselItem {
    GameObject gameObject { get; }
  }

  /// <summary>A game object as a carousel page.</summary>
  public struct CarouselGameObject : ICarouselItem {
    public GameObject gameObject { get; }

    public CarouselGameObject(GameObject gameObject) { this.gameObject = gameObject; }

    public static implicit operator CarouselGameObject(GameObject gameObject) => new CarouselGameObject(gameObject);

    public override string ToString() => $"{nameof(CarouselGameObject)}({gameObject})";
  }

  public class Carousel : Carousel<CarouselGameObject> {}

  /// <summary>
  /// Pages in a row (or a column) under this object: the selected page in the middle, its
  /// neighbours one space away, further pages closer together. Changing the page slides the row
  /// until the selected page is in the middle.
  /// </summary>
  public class Carousel<A> : MonoBehaviour, IMB_Update where A : ICarouselItem {
    public enum Direction : byte { Horizontal = 0, Vertical = 1 }

    public float
      SpaceBetweenSelectedAndAdjacentPages = 500,
      SpaceBetweenOtherPages = 500,
      SelectedPageItemsScale = 1,
      OtherPagesItemsScale = 1,
      AdjacentToSelectedPageItemsScale = 1;
    [SerializeField, Tooltip("How fast pages slide: the share of the way left that they go in a second.")]
    float lerpSpeed = 10;
    [SerializeField, Tooltip("How close to its place, in pages, the row counts as arrived.")]
    float moveCompletedThreshold = 0.02f;
    [Tooltip("Next after the last page is the first one, and the pages go round.")]
    public bool wrapCarouselAround;
    [SerializeField] Direction direction = Direction.Horizontal;

    /// <summary>Pages further than this from the middle are deactivated.</summary>
    public Option<float> disableDistantElements { get; set; }

    readonly List<A> elements = new List<A>();
    readonly IRxRef<int> _page = RxRef.a(0);
    readonly Subject<Unit> _movementComplete = new Subject<Unit>();
    // Where the row is and where it goes, in pages. With wrapping they may leave 0..count-1 while
    // moving, so that going past the last page continues forward to the first.
    float position, target;
    bool layoutDirty;

    public int elementsCount => elements.Count;
    public IRxVal<int> page => _page;
    public bool isMoving { get; private set; }
    /// <summary>Emits when a slide ends.</summary>
    public IObservable<Unit> movementComplete => _movementComplete;

    /// <summary>
    /// Changes the pages. New pages go under this object. The row is laid out again now, or with
    /// updateNow false at the next frame or forceUpdate.
    /// </summary>
    public void editElements(System.Act<List<A>> edit, bool updateNow = true) {
      edit(elements);
      foreach (var e in elements) {
        var t = e.gameObject.transform;
        if (t.parent != transform) t.SetParent(transform, false);
      }
      if (elements.Count == 0) setAt(0);
      else if (_page.value >= elements.Count) setAt(elements.Count - 1);
      layoutDirty = true;
      if (updateNow) forceUpdate();
    }

    /// <summary>Lays the row out now.</summary>
    public void forceUpdate() {
      layoutDirty = false;
      for (var idx = 0; idx < elements.Count; idx++) place(elements[idx].gameObject, idx);
    }

    public void setPageInstantly(int index) {
      var wasMoving = isMoving;
      setAt(normalize(index));
      isMoving = false;
      forceUpdate();
      if (wasMoving) _movementComplete.push(F.unit);
    }

    public void setPageAnimated(int index) {
      if (elements.Count == 0) return;
      index = normalize(index);
      var delta = index - _page.value;
      if (wrapCarouselAround) {
        var count = elements.Count;
        // The shorter way round.
        if (delta > count / 2) delta -= count;
        else if (delta < -count / 2) delta += count;
      }
      moveBy(delta);
    }

    public void nextPage() => moveBy(1);
    public void prevPage() => moveBy(-1);

    /// <summary>A swipe to the left (or up) shows the next page, to the right (or down) the previous one.</summary>
    public void handleCarouselSwipe(SwipeDirection swipe) {
      var next = direction == Direction.Horizontal ? SwipeDirection.Left : SwipeDirection.Up;
      var prev = direction == Direction.Horizontal ? SwipeDirection.Right : SwipeDirection.Down;
      if (swipe == next) nextPage();
      else if (swipe == prev) prevPage();
    }

    public void Update() {
      if (isMoving) {
        position = Mathf.Lerp(position, target, Mathf.Clamp01(Time.unscaledDeltaTime * lerpSpeed));
        if (Mathf.Abs(position - target) <= moveCompletedThreshold) {
          position = target = _page.value;
          isMoving = false;
          forceUpdate();
          _movementComplete.push(F.unit);
          return;
        }
        layoutDirty = true;
      }
      if (layoutDirty) forceUpdate();
    }

    void moveBy(int pages) {
      if (elements.Count == 0 || pages == 0) return;
      var newPage = _page.value + pages;
      if (!wrapCarouselAround) {
        newPage = Mathf.Clamp(newPage, 0, elements.Count - 1);
        pages = newPage - _page.value;
        if (pages == 0) return;
      }
      target += pages;
      isMoving = true;
      _page.value = normalize(newPage);
    }

    void setAt(int index) {
      position = target = index;
      _page.value = index;
    }

    int normalize(int index) {
      var count = elements.Count;
      if (count == 0) return 0;
      return wrapCarouselAround ? (index % count + count) % count : Mathf.Clamp(index, 0, count - 1);
    }

    void place(GameObject go, int idx) {
      var relative = idx - position;
      if (wrapCarouselAround && elements.Count > 0) {
        var count = elements.Count;
        relative = ((relative % count) + count) % count;
        if (relative > count / 2f) relative -= count;
      }
      var distance = Mathf.Abs(relative);
      var offset = distance <= 1
        ? relative * SpaceBetweenSelectedAndAdjacentPages
        : Mathf.Sign(relative) * (SpaceBetweenSelectedAndAdjacentPages + (distance - 1) * SpaceBetweenOtherPages);
      var scale = distance <= 1
        ? Mathf.Lerp(SelectedPageItemsScale, AdjacentToSelectedPageItemsScale, distance)
        : Mathf.Lerp(AdjacentToSelectedPageItemsScale, OtherPagesItemsScale, distance - 1);
      var t = go.transform;
      t.localPosition = direction == Direction.Horizontal ? new Vector3(offset, 0, 0) : new Vector3(0, -offset, 0);
      t.localScale = Vector3.one * scale;
      foreach (var maxDistance in disableDistantElements) go.SetActive(Mathf.Abs(offset) <= maxDistance);
    }
  }
}
