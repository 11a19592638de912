// Stand-in for Unity's ScrollRect: moves its content inside the viewport on drags and scroll
// events, keeps it within the viewport as movementType says, lets it glide on after a drag
// (inertia), and tells onValueChanged where it is when it moves. Positions are taken in the
// viewport's local space, as on a screen-space canvas.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  [RequireComponent(typeof(RectTransform))]
  public class ScrollRect : UIBehaviour,
    IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
    public enum MovementType { Unrestricted, Elastic, Clamped }

    [Serializable]
    public class ScrollRectEvent : UnityEvent<Vector2> {}

    [SerializeField] RectTransform m_Content;
    [SerializeField] bool m_Horizontal = true;
    [SerializeField] bool m_Vertical = true;
    [SerializeField] MovementType m_MovementType = MovementType.Elastic;
    [SerializeField] float m_Elasticity = 0.1f;
    [SerializeField] bool m_Inertia = true;
    [SerializeField] float m_DecelerationRate = 0.135f;
    [SerializeField] float m_ScrollSensitivity = 1;
    [SerializeField] RectTransform m_Viewport;
    [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

    Vector2 m_Velocity;
    bool dragging;
    Vector2 pointerStartLocalCursor, contentStartPosition;
    bool hasPrevData;
    Vector2 prevPosition;
    Bounds2 prevViewBounds, prevContentBounds;

    /// <summary>An axis-aligned rectangle in the viewport's local space.</summary>
    struct Bounds2 {
      public Vector2 min, max;
      public Vector2 size => max - min;
      public bool same(Bounds2 o) => min == o.min && max == o.max;
    }

    public RectTransform content { get => m_Content; set => m_Content = value; }
    /// <summary>The area the content shows through; the scroll rect's own rect when unset.</summary>
    public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
    public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
    public bool vertical { get => m_Vertical; set => m_Vertical = value; }
    public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
    public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
    /// <summary>Content speed in units a second.</summary>
    public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

    public void StopMovement() => m_Velocity = Vector2.zero;

    RectTransform viewRect => m_Viewport ? m_Viewport : ownRect;

    /// <summary>Unity gives a ScrollRect's object a RectTransform (RequireComponent); one made without gets it here.</summary>
    RectTransform ownRect => transform as RectTransform ?? (RectTransform) gameObject.AddComponent(typeof(RectTransform));

    Bounds2 viewBounds {
      get {
        var r = viewRect.rect;
        return new Bounds2 { min = new Vector2(r.xMin, r.yMin), max = new Vector2(r.xMax, r.yMax) };
      }
    }

    /// <summary>Content's rect in the viewport's space; grown to the viewport's size, about the content's pivot, when smaller.</summary>
    Bounds2 contentBounds {
      get {
        if (!m_Content) return new Bounds2();
        var r = m_Content.rect;
        Vector2 a = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector2(r.xMin, r.yMin)));
        Vector2 b = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector2(r.xMax, r.yMax)));
        var min = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
        var size = new Vector2(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
        var center = min + size / 2;
        var view = viewBounds.size;
        var pivot = m_Content.pivot;
        if (view.x > size.x) {
          center.x -= (view.x - size.x) * (pivot.x - 0.5f);
          size.x = view.x;
        }
        if (view.y > size.y) {
          center.y -= (view.y - size.y) * (pivot.y - 0.5f);
          size.y = view.y;
        }
        return new Bounds2 { min = center - size / 2, max = center + size / 2 };
      }
    }

    public float horizontalNormalizedPosition {
      get => normalized(viewBounds.min.x, viewBounds.size.x, contentBounds.min.x, contentBounds.size.x);
      set => setNormalizedPosition(value, 0);
    }

    public float verticalNormalizedPosition {
      get => normalized(viewBounds.min.y, viewBounds.size.y, contentBounds.min.y, contentBounds.size.y);
      set => setNormalizedPosition(value, 1);
    }

    /// <summary>(0, 0) is the content's bottom left in view, (1, 1) its top right.</summary>
    public Vector2 normalizedPosition {
      get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
      set {
        setNormalizedPosition(value.x, 0);
        setNormalizedPosition(value.y, 1);
      }
    }

    static float normalized(float viewMin, float viewSize, float contentMin, float contentSize) {
      if (contentSize <= viewSize) return viewMin > contentMin ? 1 : 0;
      return (viewMin - contentMin) / (contentSize - viewSize);
    }

    /// <summary>
    /// Setting a normalized position here always writes the content's position and leaves the
    /// velocity as it is, so LateUpdate's inertia can keep moving it afterwards. Unity's ScrollRect
    /// instead skips moves of 0.01 or less and zeroes the speed along that axis when it moves the
    /// content.
    /// </summary>
    void setNormalizedPosition(float value, int axis) {
      if (!m_Content) return;
      var view = viewBounds;
      var bounds = contentBounds;
      var hidden = axis == 0 ? bounds.size.x - view.size.x : bounds.size.y - view.size.y;
      var wantedMin = (axis == 0 ? view.min.x : view.min.y) - value * hidden;
      var position = m_Content.anchoredPosition;
      if (axis == 0) position.x += wantedMin - bounds.min.x;
      else position.y += wantedMin - bounds.min.y;
      m_Content.anchoredPosition = position;
    }

    /// <summary>How far the content must move back to be within the viewport after moving by delta.</summary>
    Vector2 calculateOffset(Vector2 delta) {
      var offset = Vector2.zero;
      if (m_MovementType == MovementType.Unrestricted) return offset;
      var view = viewBounds;
      var bounds = contentBounds;
      if (m_Horizontal) {
        float minOffset = view.min.x - (bounds.min.x + delta.x), maxOffset = view.max.x - (bounds.max.x + delta.x);
        if (minOffset < -0.001f) offset.x = minOffset;
        else if (maxOffset > 0.001f) offset.x = maxOffset;
      }
      if (m_Vertical) {
        float minOffset = view.min.y - (bounds.min.y + delta.y), maxOffset = view.max.y - (bounds.max.y + delta.y);
        if (maxOffset > 0.001f) offset.y = maxOffset;
        else if (minOffset < -0.001f) offset.y = minOffset;
      }
      return offset;
    }

    protected virtual void SetContentAnchoredPosition(Vector2 position) {
      var current = m_Content.anchoredPosition;
      if (!m_Horizontal) position.x = current.x;
      if (!m_Vertical) position.y = current.y;
      if (position != current) m_Content.anchoredPosition = position;
    }

    Vector2 localCursor(PointerEventData eventData) => viewRect.InverseTransformPoint(eventData.position);

    public virtual void OnInitializePotentialDrag(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) m_Velocity = Vector2.zero;
    }

    public virtual void OnBeginDrag(PointerEventData eventData) {
      if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !m_Content) return;
      pointerStartLocalCursor = localCursor(eventData);
      contentStartPosition = m_Content.anchoredPosition;
      dragging = true;
    }

    public virtual void OnDrag(PointerEventData eventData) {
      if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
      var position = contentStartPosition + (localCursor(eventData) - pointerStartLocalCursor);
      var offset = calculateOffset(position - m_Content.anchoredPosition);
      position += offset;
      if (m_MovementType == MovementType.Elastic) {
        var view = viewBounds.size;
        if (offset.x != 0) position.x -= rubberDelta(offset.x, view.x);
        if (offset.y != 0) position.y -= rubberDelta(offset.y, view.y);
      }
      SetContentAnchoredPosition(position);
    }

    public virtual void OnEndDrag(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) dragging = false;
    }

    /// <summary>Dragged past the edge, elastic content follows the finger less the further it goes.</summary>
    static float rubberDelta(float overStretching, float viewSize) =>
      (1 - 1 / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Mathf.Sign(overStretching);

    public virtual void OnScroll(PointerEventData data) {
      if (!IsActive() || !m_Content) return;
      var delta = data.scrollDelta;
      // Scrolling up shows what is above: the content moves down.
      delta.y *= -1;
      if (m_Vertical && !m_Horizontal) {
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
        delta.x = 0;
      }
      if (m_Horizontal && !m_Vertical) {
        if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
        delta.y = 0;
      }
      var position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
      if (m_MovementType == MovementType.Clamped) position += calculateOffset(position - m_Content.anchoredPosition);
      SetContentAnchoredPosition(position);
    }

    protected virtual void LateUpdate() {
      if (!m_Content) return;
      var deltaTime = Time.unscaledDeltaTime;
      var offset = calculateOffset(Vector2.zero);
      if (deltaTime > 0 && !dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero)) {
        var position = m_Content.anchoredPosition;
        position.x = glide(position.x, offset.x, ref m_Velocity.x, deltaTime);
        position.y = glide(position.y, offset.y, ref m_Velocity.y, deltaTime);
        if (m_MovementType == MovementType.Clamped) position += calculateOffset(position - m_Content.anchoredPosition);
        SetContentAnchoredPosition(position);
      }
      if (deltaTime > 0 && dragging && m_Inertia && hasPrevData)
        m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - prevPosition) / deltaTime, deltaTime * 10);

      var view = viewBounds;
      var bounds = contentBounds;
      var moved = !prevViewBounds.same(view) || !prevContentBounds.same(bounds) || m_Content.anchoredPosition != prevPosition;
      if (hasPrevData && moved) m_OnValueChanged.Invoke(normalizedPosition);
      hasPrevData = true;
      prevViewBounds = view;
      prevContentBounds = bounds;
      prevPosition = m_Content.anchoredPosition;
    }

    /// <summary>
    /// One axis of one frame without a finger: elastic content out of bounds eases back in over
    /// about its elasticity in seconds; otherwise it keeps its speed, slowing with the deceleration
    /// rate, or stops at once without inertia.
    /// </summary>
    float glide(float position, float offset, ref float speed, float deltaTime) {
      // Elastic content here moves a fixed share of its offset each frame, deltaTime / elasticity
      // capped at 1 (offset 10, deltaTime 0.02, elasticity 0.1 gives a step of 2). It snaps in
      // once less than half a unit would remain, and the speed is zeroed. Unity's ScrollRect
      // instead eases back with Mathf.SmoothDamp, using elasticity as the smooth time and keeping
      // the velocity that builds up.
      if (m_MovementType == MovementType.Elastic && offset != 0) {
        speed = 0;
        var step = offset * Mathf.Min(1, deltaTime / m_Elasticity);
        return position + (Mathf.Abs(offset - step) < 0.5f ? offset : step);
      }
      if (!m_Inertia) {
        speed = 0;
        return position;
      }
      speed *= Mathf.Pow(m_DecelerationRate, deltaTime);
      if (Mathf.Abs(speed) < 1) speed = 0;
      return position + speed * deltaTime;
    }

    protected override void OnDisable() {
      dragging = false;
      hasPrevData = false;
      m_Velocity = Vector2.zero;
      base.OnDisable();
    }
  }
}
