using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.Android {
  /// <summary>Which Android permissions the game asks for when it starts, kept as a resource of the build.</summary>
  public class AndroidPermissionAskerSettings : ScriptableObject {
    public const string RESOURCE_PATH = "AndroidPermissionAskerSettings";

    [SerializeField] string[] _permissions = new string[0];

    /// <summary>Android's names of the permissions, like "android.permission.ACCESS_FINE_LOCATION".</summary>
    public string[] permissions => _permissions;

    public static Either<string, AndroidPermissionAskerSettings> loadFromResource() {
      var settings = Resources.Load<AndroidPermissionAskerSettings>(RESOURCE_PATH);
      return settings
        ? Either<string, AndroidPermissionAskerSettings>.Right(settings)
        : Either<string, AndroidPermissionAskerSettings>.Left($"No resource at {RESOURCE_PATH}");
    }
  }
}
