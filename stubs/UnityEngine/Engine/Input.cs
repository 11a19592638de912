// Stand-in for Unity's Input (keys, mouse buttons, touches, axes, sensors), the device facts in
// SystemInfo and the NetworkReachability kinds. There is no input device here: no key is ever
// pressed, no touch is down and the sensors read zero; the mouse is the finger of the Player and the
// tests (EventSystems.Pointer), which rests at the corner until it presses. The settings the code may
// change are kept.
using System;

namespace UnityEngine {
  public enum KeyCode {
    None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    Delete = 127,
    Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
    KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
    F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
    Menu = 319,
    Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
    JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
    JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
    JoystickButton18, JoystickButton19
  }

  public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

  public struct Touch {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public float deltaTime { get; set; }
    public int tapCount { get; set; }
    public TouchPhase phase { get; set; }
  }

  public static class Input {
    public static bool multiTouchEnabled { get; set; }
    public static bool simulateMouseWithTouches { get; set; }

    static Input() {
      setDefaults();
      PlayerLoop.resetHooks += setDefaults;
    }

    static void setDefaults() {
      multiTouchEnabled = simulateMouseWithTouches = true;
      finger = Vector3.zero;
      pressFrame = releaseFrame = -1;
    }

    /// <summary>The finger's screen point, and the frames that it goes down and up in.</summary>
    internal static Vector3 finger;
    internal static int pressFrame, releaseFrame;

    static bool fingerHeld => pressFrame >= 0 && pressFrame <= Time.frameCount && (releaseFrame < pressFrame || Time.frameCount < releaseFrame);

    public static bool touchSupported => true;
    public static bool mousePresent => false;

    public static Vector3 mousePosition => finger;
    public static Vector2 mouseScrollDelta => Vector2.zero;
    public static Vector3 acceleration => Vector3.zero;
    public static bool anyKey => false;
    public static bool anyKeyDown => false;
    public static string inputString => "";

    public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && fingerHeld;
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && Time.frameCount == pressFrame;
    public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && Time.frameCount == releaseFrame;
    /// <summary>
    /// Any key name gives false here, while Unity throws an ArgumentException for a name it does
    /// not know.
    /// </summary>
    public static bool GetKey(string name) => false;
    public static bool GetKeyDown(string name) => false;
    public static bool GetKeyUp(string name) => false;

    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

    /// <summary>
    /// Every button name gives false here, even one Unity's input settings lack; Unity throws an
    /// ArgumentException for such a name.
    /// </summary>
    public static bool GetButton(string buttonName) => false;
    public static bool GetButtonDown(string buttonName) => false;
    public static bool GetButtonUp(string buttonName) => false;
    /// <summary>
    /// Any axis reads 0, and a name Unity's input settings lack gives no error here, while Unity
    /// throws an ArgumentException for it.
    /// </summary>
    public static float GetAxis(string axisName) => 0;
    public static float GetAxisRaw(string axisName) => 0;

    public static int touchCount => 0;
    public static Touch[] touches => new Touch[0];

    public static Touch GetTouch(int index) =>
      throw new ArgumentOutOfRangeException(nameof(index), $"Index {index} is out of bounds: no touch is down.");
  }

  public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

  /// <summary>What Application.internetReachability tells.</summary>
  public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

  /// <summary>A plain Android phone. The values may be set; PlayerLoop.reset brings them back.</summary>
  public static class SystemInfo {
    public static string deviceModel { get; set; }
    public static string deviceName { get; set; }
    public static string deviceUniqueIdentifier { get; set; }
    public static DeviceType deviceType { get; set; }
    public static string operatingSystem { get; set; }
    public static int systemMemorySize { get; set; }
    public static int graphicsMemorySize { get; set; }
    public static string graphicsDeviceName { get; set; }
    /// <summary>
    /// The only device value read from the machine that runs the code; it cannot be set, and reset
    /// does not change it.
    /// </summary>
    public static int processorCount => Environment.ProcessorCount;
    public static bool supportsAccelerometer { get; set; }
    public static bool supportsGyroscope { get; set; }
    public static bool supportsVibration { get; set; }

    static SystemInfo() {
      setDefaults();
      PlayerLoop.resetHooks += setDefaults;
    }

    static void setDefaults() {
      deviceModel = "Generic Android Phone";
      deviceName = "Android";
      deviceUniqueIdentifier = "00000000000000000000000000000000";
      deviceType = DeviceType.Handheld;
      operatingSystem = "Android OS 13 / API-33";
      systemMemorySize = 4096;
      graphicsMemorySize = 1024;
      graphicsDeviceName = "Generic GPU";
      supportsAccelerometer = supportsGyroscope = false;
      supportsVibration = true;
    }
  }
}
