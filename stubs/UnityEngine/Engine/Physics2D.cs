// Stand-in for Unity's 2D physics. Bodies keep their velocities, forces change them, and each frame
// moves the bodies that have velocity. There is no collision solver: bodies pass through each other
// and no collision or trigger messages are sent but those that the host asks for with touch; gravity is not applied either, as nothing would
// hold a body up. Queries (OverlapPoint, IsTouching...) are answered from the colliders' shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum ForceMode2D { Force = 0, Impulse = 1 }
  public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

  [Flags]
  public enum RigidbodyConstraints2D {
    None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7
  }

  public static class Physics2D {
    public const int IgnoreRaycastLayer = 1 << 2;
    public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
    public const int AllLayers = ~0;

    public static Vector2 gravity { get; set; }
    public static bool queriesHitTriggers { get; set; }

    static readonly List<Rigidbody2D> moving = new List<Rigidbody2D>();

    static Physics2D() {
      reset();
      // Bodies move once a frame, after LateUpdate, by Time.deltaTime; Unity moves them in its
      // fixed physics steps by Time.fixedDeltaTime.
      PlayerLoop.afterLateUpdate += step;
      PlayerLoop.resetHooks += reset;
    }

    static void reset() {
      moving.Clear();
      gravity = new Vector2(0, -9.81f);
      queriesHitTriggers = true;
    }

    internal static void track(Rigidbody2D body) {
      if (!moving.Contains(body)) moving.Add(body);
    }

    static void step() {
      moving.RemoveAll(b => !b);
      foreach (var b in moving.ToList()) b.step(Time.deltaTime);
    }

    static IEnumerable<Collider2D> colliders(int layerMask) =>
      Object.FindObjectsOfType<Collider2D>()
        .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));

    public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
      colliders(layerMask).FirstOrDefault(c => c.OverlapPoint(point));

    public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) =>
      colliders(layerMask).Where(c => c.OverlapPoint(point)).ToArray();

    /// <summary>
    /// The host's stand-in for the solver seeing two objects meet and part (see the header): the first
    /// object goes to where its collider meets the other's, then each object's first collider, and the object of its body, get the trigger messages if either
    /// collider is a trigger, else the collision ones, about the other's collider: enter, then exit.
    /// False when either object has no collider.
    /// </summary>
    public static bool touch(GameObject a, GameObject b) {
      var ca = a.GetComponentInChildren<Collider2D>();
      var cb = b.GetComponentInChildren<Collider2D>();
      if (!ca || !cb) return false;
      a.transform.position += cb.transform.position - ca.transform.position;
      var trigger = ca.isTrigger || cb.isTrigger;
      foreach (var phase in new[] { "Enter", "Exit" }) {
        report(ca, cb, trigger, phase);
        report(cb, ca, trigger, phase);
      }
      return true;
    }

    static void report(Collider2D own, Collider2D other, bool trigger, string phase) {
      var message = trigger ? (object) other : collision(own, other);
      var name = $"On{(trigger ? "Trigger" : "Collision")}{phase}2D";
      own.gameObject.SendMessage(name, message);
      var body = own.attachedRigidbody;
      if (body && body.gameObject != own.gameObject) body.gameObject.SendMessage(name, message);
    }

    static Collision2D collision(Collider2D own, Collider2D other) {
      Vector2 ownAt = own.transform.position, otherAt = other.transform.position;
      Vector2 velocity(Collider2D c) => c.attachedRigidbody ? c.attachedRigidbody.velocity : Vector2.zero;
      // The contact's point and normal are computed from the two transforms' positions, and its
      // separation is always 0; Unity takes all three from where the shapes meet.
      var contact = new ContactPoint2D((ownAt + otherAt) / 2, (ownAt - otherAt).normalized, 0, other, own);
      return new Collision2D(other, own, velocity(other) - velocity(own), new[] { contact });
    }

    internal static bool touchingLayers(IEnumerable<Collider2D> own, int layerMask) {
      var mine = own.Where(c => c && c.enabled && c.gameObject.activeInHierarchy).ToList();
      return colliders(AllLayers).Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && !mine.Contains(c))
        .Any(other => mine.Any(m => m.overlaps(other)));
    }
  }

  public sealed class Rigidbody2D : Component {
    Vector2 _velocity;
    float _angularVelocity;
    bool sleeping;

    [SerializeField] RigidbodyType2D _bodyType;
    public float mass { get; set; } = 1;
    public float drag { get; set; }
    public float angularDrag { get; set; } = 0.05f;
    public float gravityScale { get; set; } = 1;
    public bool simulated { get; set; } = true;
    public RigidbodyConstraints2D constraints { get; set; }

    public RigidbodyType2D bodyType {
      get => _bodyType;
      set {
        _bodyType = value;
        if (value == RigidbodyType2D.Static) {
          _velocity = Vector2.zero;
          _angularVelocity = 0;
        }
      }
    }

    public bool isKinematic {
      get => _bodyType == RigidbodyType2D.Kinematic;
      set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
    }

    public bool freezeRotation {
      get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
      set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
    }

    public Vector2 velocity {
      get => _velocity;
      set {
        if (_bodyType == RigidbodyType2D.Static) return;
        _velocity = value;
        sleeping = false;
        Physics2D.track(this);
      }
    }

    public float angularVelocity {
      get => _angularVelocity;
      set {
        if (_bodyType == RigidbodyType2D.Static) return;
        _angularVelocity = value;
        sleeping = false;
        Physics2D.track(this);
      }
    }

    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }

    /// <summary>Degrees about z.</summary>
    public float rotation {
      get => transform.eulerAngles.z;
      set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    /// <summary>Forces act over one physics step; only dynamic bodies respond to forces.</summary>
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
      if (_bodyType != RigidbodyType2D.Dynamic || mass <= 0) return;
      velocity += force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1) / mass);
    }

    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) {
      if (_bodyType != RigidbodyType2D.Dynamic || mass <= 0) return;
      // Torque is divided by mass here; Unity divides it by the body's rotational inertia, so the
      // spin gained differs.
      angularVelocity += torque * Mathf.Rad2Deg * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1) / mass);
    }

    /// <summary>
    /// Both moves take effect at once, while Unity carries them out during the next physics step.
    /// </summary>
    public void MovePosition(Vector2 p) => position = p;
    public void MoveRotation(float angle) => rotation = angle;
    /// <summary>
    /// A body sleeps here only after Sleep and wakes again when its velocity is set; Unity also
    /// puts still bodies to sleep by itself.
    /// </summary>
    public bool IsSleeping() => sleeping;
    public void Sleep() => sleeping = true;
    public void WakeUp() => sleeping = false;
    public bool IsAwake() => !sleeping;

    internal IEnumerable<Collider2D> attachedColliders =>
      GetComponentsInChildren<Collider2D>(true).Where(c => c.attachedRigidbody == this);

    public int attachedColliderCount => attachedColliders.Count();

    public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) =>
      simulated && gameObject.activeInHierarchy && Physics2D.touchingLayers(attachedColliders, layerMask);

    public bool IsTouching(Collider2D collider) =>
      simulated && collider && attachedColliders.Any(c => c.IsTouching(collider));

    internal void step(float dt) {
      if (!simulated || sleeping || _bodyType == RigidbodyType2D.Static || !gameObject.activeInHierarchy) return;
      var v = _velocity;
      if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
      if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
      position += v * dt;
      if (!freezeRotation && _angularVelocity != 0) rotation += _angularVelocity * dt;
      if (_bodyType == RigidbodyType2D.Dynamic) {
        _velocity *= 1 / (1 + dt * drag);
        _angularVelocity *= 1 / (1 + dt * angularDrag);
      }
    }
  }

  public class Collider2D : Behaviour {
    [SerializeField] bool _isTrigger;
    [SerializeField] Vector2 _offset;

    public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }
    public Vector2 offset { get => _offset; set => _offset = value; }

    /// <summary>The body on this object or the nearest one above it.</summary>
    public Rigidbody2D attachedRigidbody {
      get {
        for (var t = transform; t != null; t = t.parent) {
          var body = t.gameObject.GetComponent<Rigidbody2D>();
          if (body) return body;
        }
        return null;
      }
    }

    /// <summary>Whether the point (in world space) is inside the shape.</summary>
    public bool OverlapPoint(Vector2 point) => enabled && gameObject.activeInHierarchy && contains(point);

    public bool IsTouching(Collider2D collider) =>
      enabled && gameObject.activeInHierarchy && collider && collider.enabled && collider.gameObject.activeInHierarchy
      && collider != this && overlaps(collider);

    public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) =>
      enabled && gameObject.activeInHierarchy && Physics2D.touchingLayers(new[] { this }, layerMask);

    /// <summary>A shapeless collider contains nothing.</summary>
    internal virtual bool contains(Vector2 point) => false;

    /// <summary>Corners of the world-space box around the shape, or null for a shapeless collider.</summary>
    internal virtual (Vector2 min, Vector2 max)? worldBox() => null;

    internal Vector2 worldCenter => transform.TransformPoint(_offset);

    internal virtual bool overlaps(Collider2D other) {
      if (other is CircleCollider2D circle && !(this is CircleCollider2D)) return circle.overlaps(this);
      // Two boxes are tested by the axis-aligned boxes around them, so rotated boxes can count as
      // touching where Unity, which tests the shapes, finds a gap.
      var a = worldBox();
      var b = other.worldBox();
      return a.HasValue && b.HasValue
        && a.Value.min.x <= b.Value.max.x && b.Value.min.x <= a.Value.max.x
        && a.Value.min.y <= b.Value.max.y && b.Value.min.y <= a.Value.max.y;
    }
  }

  public sealed class BoxCollider2D : Collider2D {
    [SerializeField] Vector2 _size = Vector2.one;

    public Vector2 size { get => _size; set => _size = value; }
    public float edgeRadius { get; set; }

    internal override bool contains(Vector2 point) {
      var local = (Vector2) transform.InverseTransformPoint(point) - offset;
      // edgeRadius widens the box with square corners; Unity rounds them, so points just off a
      // corner count as inside here but not in Unity.
      return Mathf.Abs(local.x) <= _size.x / 2 + edgeRadius && Mathf.Abs(local.y) <= _size.y / 2 + edgeRadius;
    }

    internal override (Vector2 min, Vector2 max)? worldBox() {
      var half = _size / 2 + new Vector2(edgeRadius, edgeRadius);
      var corners = new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) }
        .Select(s => (Vector2) transform.TransformPoint(offset + new Vector2(s.x * half.x, s.y * half.y))).ToList();
      return (
        new Vector2(corners.Min(c => c.x), corners.Min(c => c.y)),
        new Vector2(corners.Max(c => c.x), corners.Max(c => c.y))
      );
    }
  }

  public sealed class CircleCollider2D : Collider2D {
    [SerializeField] float _radius = 0.5f;

    public float radius { get => _radius; set => _radius = value; }

    float worldRadius {
      get {
        var s = transform.lossyScale;
        return _radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
      }
    }

    internal override bool contains(Vector2 point) => (point - worldCenter).sqrMagnitude <= worldRadius * worldRadius;

    internal override (Vector2 min, Vector2 max)? worldBox() {
      var r = new Vector2(worldRadius, worldRadius);
      return (worldCenter - r, worldCenter + r);
    }

    /// <summary>Exact against another circle; against a box, the circle is tested with the box's nearest point.</summary>
    internal override bool overlaps(Collider2D other) {
      if (other is CircleCollider2D c) {
        var reach = worldRadius + c.worldRadius;
        return (worldCenter - c.worldCenter).sqrMagnitude <= reach * reach;
      }
      // Against a rotated box, the nearest point is taken from the axis-aligned box around it, not
      // from the box's own edges as in Unity.
      var box = other.worldBox();
      if (!box.HasValue) return false;
      var center = worldCenter;
      var nearest = new Vector2(
        Mathf.Clamp(center.x, box.Value.min.x, box.Value.max.x), Mathf.Clamp(center.y, box.Value.min.y, box.Value.max.y)
      );
      return (nearest - center).sqrMagnitude <= worldRadius * worldRadius;
    }
  }

  public struct ContactPoint2D {
    internal ContactPoint2D(Vector2 point, Vector2 normal, float separation, Collider2D collider, Collider2D otherCollider) {
      this.point = point;
      this.normal = normal;
      this.separation = separation;
      this.collider = collider;
      this.otherCollider = otherCollider;
    }

    public Vector2 point { get; }
    public Vector2 normal { get; }
    public float separation { get; }
    /// <summary>The other object's collider, as in Collision2D.</summary>
    public Collider2D collider { get; }
    public Collider2D otherCollider { get; }
    public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
    public Rigidbody2D otherRigidbody => otherCollider ? otherCollider.attachedRigidbody : null;
  }

  /// <summary>What OnCollisionEnter2D and its like receive: seen from the receiver, about the other collider.</summary>
  public class Collision2D {
    readonly ContactPoint2D[] _contacts;

    internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity, ContactPoint2D[] contacts) {
      this.collider = collider;
      this.otherCollider = otherCollider;
      this.relativeVelocity = relativeVelocity;
      _contacts = contacts;
    }

    public Collider2D collider { get; }
    public Collider2D otherCollider { get; }
    public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
    public Rigidbody2D otherRigidbody => otherCollider ? otherCollider.attachedRigidbody : null;
    public GameObject gameObject => collider ? collider.gameObject : null;
    public Transform transform => collider ? collider.transform : null;
    public Vector2 relativeVelocity { get; }
    public ContactPoint2D[] contacts => (ContactPoint2D[]) _contacts.Clone();
    public int contactCount => _contacts.Length;
    public ContactPoint2D GetContact(int index) => _contacts[index];
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }

  public struct JointAngleLimits2D {
    public float min { get; set; }
    public float max { get; set; }
  }

  /// <summary>
  /// No joint here holds its bodies together, breaks, runs a motor or keeps limits. Its settings
  /// are only kept and read back, while Unity's joints act on the bodies in each physics step.
  /// </summary>
  public class Joint2D : Behaviour {
    [SerializeField] Rigidbody2D _connectedBody;

    public Rigidbody2D connectedBody { get => _connectedBody; set => _connectedBody = value; }
    public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    public bool enableCollision { get; set; }
    public float breakForce { get; set; } = float.PositiveInfinity;
    public float breakTorque { get; set; } = float.PositiveInfinity;
  }

  public class AnchoredJoint2D : Joint2D {
    public Vector2 anchor { get; set; }
    public Vector2 connectedAnchor { get; set; }
    public bool autoConfigureConnectedAnchor { get; set; } = true;
  }

  /// <summary>Joint speed and angle are those of this object's body relative to the connected body.</summary>
  public sealed class HingeJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; }
    public bool useLimits { get; set; }
    public JointAngleLimits2D limits { get; set; }

    public float jointSpeed =>
      (attachedRigidbody ? attachedRigidbody.angularVelocity : 0) - (connectedBody ? connectedBody.angularVelocity : 0);

    public float jointAngle =>
      Mathf.DeltaAngle(connectedBody ? connectedBody.rotation : 0, attachedRigidbody ? attachedRigidbody.rotation : transform.eulerAngles.z);
  }
}
