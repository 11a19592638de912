// Stand-in for Unity's Camera and Screen: a phone-sized screen and the camera's mapping between
// screen, viewport and world points (orthographic and perspective), from its transform and settings.
using System.Linq;

namespace UnityEngine {
  public enum ScreenOrientation {
    Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3
  }

  /// <summary>A landscape phone screen. The values are plain and may be set; PlayerLoop.reset brings them back.</summary>
  public static class Screen {
    public static int width { get; set; }
    public static int height { get; set; }
    public static float dpi { get; set; }
    public static ScreenOrientation orientation { get; set; }
    public static bool fullScreen { get; set; }
    public static int sleepTimeout { get; set; }
    public static bool autorotateToPortrait { get; set; }
    public static bool autorotateToPortraitUpsideDown { get; set; }
    public static bool autorotateToLandscapeLeft { get; set; }
    public static bool autorotateToLandscapeRight { get; set; }
    public static Rect safeArea => new Rect(0, 0, width, height);

    static Screen() {
      setDefaults();
      PlayerLoop.resetHooks += setDefaults;
    }

    static void setDefaults() {
      width = 1920;
      height = 1080;
      dpi = 420;
      orientation = ScreenOrientation.LandscapeLeft;
      fullScreen = true;
      sleepTimeout = -2;
      autorotateToPortrait = autorotateToPortraitUpsideDown = false;
      autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
    }

    public static void SetResolution(int width, int height, bool fullscreen) {
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }
  }

  public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

  public sealed class Camera : Behaviour {
    public bool orthographic { get; set; }
    public float orthographicSize { get; set; } = 5;
    public float fieldOfView { get; set; } = 60;
    public float nearClipPlane { get; set; } = 0.3f;
    public float farClipPlane { get; set; } = 1000;
    public float depth { get; set; }
    public int cullingMask { get; set; } = -1;
    public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0);
    /// <summary>The part of the screen drawn to, in viewport units.</summary>
    public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

    float? _aspect;
    public float aspect { get => _aspect ?? (float) pixelWidth / pixelHeight; set => _aspect = value; }
    public void ResetAspect() => _aspect = null;

    public int pixelWidth => Mathf.Max(1, Mathf.RoundToInt(rect.width * Screen.width));
    public int pixelHeight => Mathf.Max(1, Mathf.RoundToInt(rect.height * Screen.height));
    public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);

    /// <summary>The first enabled camera tagged MainCamera.</summary>
    public static Camera main =>
      FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

    public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
    public static int allCamerasCount => allCameras.Length;

    /// <summary>Half the view's height and width at this distance in front of the camera.</summary>
    Vector2 halfExtents(float distance) {
      var halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
      return new Vector2(halfHeight * aspect, halfHeight);
    }

    /// <summary>z is the distance in front of the camera, as in every point Unity's cameras take and give.</summary>
    public Vector3 ViewportToWorldPoint(Vector3 position) {
      var h = halfExtents(position.z);
      var local = new Vector3((position.x * 2 - 1) * h.x, (position.y * 2 - 1) * h.y, position.z);
      return transform.position + transform.rotation * local;
    }

    public Vector3 WorldToViewportPoint(Vector3 position) {
      var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      var h = halfExtents(local.z);
      if (h.x == 0 || h.y == 0) return new Vector3(0.5f, 0.5f, local.z);
      return new Vector3((local.x / h.x + 1) / 2, (local.y / h.y + 1) / 2, local.z);
    }

    public Vector3 ScreenToViewportPoint(Vector3 position) {
      var r = pixelRect;
      return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
    }

    public Vector3 ViewportToScreenPoint(Vector3 position) {
      var r = pixelRect;
      return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
    }

    public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
    public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
  }
}
