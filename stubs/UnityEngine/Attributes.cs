// Stand-in for Unity's inspector and serialization attributes. Instantiate reads SerializeField;
// the rest only carry their arguments.
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute {}

  [AttributeUsage(AttributeTargets.Field)]
  public class HideInInspector : Attribute {}

  public class PropertyAttribute : Attribute {}

  [AttributeUsage(AttributeTargets.Field)]
  public class RangeAttribute : PropertyAttribute {
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
  }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class HeaderAttribute : PropertyAttribute {
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class TooltipAttribute : PropertyAttribute {
    public readonly string tooltip;
    public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
  }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class SpaceAttribute : PropertyAttribute {
    public SpaceAttribute() {}
    /// <summary>
    /// The height is dropped, unlike Unity's SpaceAttribute, which keeps it in its height field.
    /// </summary>
    public SpaceAttribute(float height) {}
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class TextAreaAttribute : PropertyAttribute {
    public TextAreaAttribute() {}
    /// <summary>
    /// The line counts are dropped; Unity keeps them in minLines and maxLines.
    /// </summary>
    public TextAreaAttribute(int minLines, int maxLines) {}
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class CreateAssetMenuAttribute : Attribute {
    public string fileName, menuName;
    public int order;
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class AddComponentMenu : Attribute {
    public AddComponentMenu(string menuName) {}
    public AddComponentMenu(string menuName, int order) {}
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class RequireComponent : Attribute {
    public readonly Type type;
    public RequireComponent(Type type) { this.type = type; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class DisallowMultipleComponent : Attribute {}

  [AttributeUsage(AttributeTargets.Class)]
  public class ExecuteInEditMode : Attribute {}

  [AttributeUsage(AttributeTargets.Method)]
  public class ContextMenu : Attribute {
    /// <summary>
    /// The item name is dropped; Unity's ContextMenu keeps it in menuItem.
    /// </summary>
    public ContextMenu(string itemName) {}
  }

  [AttributeUsage(AttributeTargets.Method)]
  public class RuntimeInitializeOnLoadMethodAttribute : Attribute {}
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class FormerlySerializedAsAttribute : Attribute {
    public readonly string oldName;
    public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
  }
}
