// Stand-in for the AdvancedInspector Unity package: its inspector attributes, which only the
// Unity editor reads. They carry their arguments and do nothing else.
using System;

namespace AdvancedInspector {
  public enum HelpType { None, Info, Warning, Error, InformationOnly }
  public enum HelpPosition { Bottom, Top }
  public enum TextFieldType { Standard, Password, Area, Tag, File, Folder }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class HelpAttribute : Attribute {
    public HelpType Type; public string Message; public HelpPosition Position;
    public HelpAttribute(HelpType type, string message) { Type = type; Message = message; }
    public HelpAttribute(HelpType type, HelpPosition position, string message) : this(type, message) { Position = position; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class GroupAttribute : Attribute {
    public string Name; public string Description; public int Priority; public bool Expandable = true;
    public GroupAttribute(string name) { Name = name; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class InspectAttribute : Attribute {
    public string MethodName; public int Priority;
    public InspectAttribute() {}
    public InspectAttribute(string methodName) { MethodName = methodName; }
    public InspectAttribute(int priority) { Priority = priority; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class ExpandableAttribute : Attribute {
    public bool Expanded; public bool AlwaysExpanded;
  }

  [AttributeUsage(AttributeTargets.All)]
  public class CollectionAttribute : Attribute {
    public bool AlwaysExpanded;
  }

  /// <summary>A label that the inspector shows.</summary>
  public class Description {
    public string Name;
    public Description(string name) { Name = name; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class CreateDerivedAttribute : Attribute {}

  [AttributeUsage(AttributeTargets.All)]
  public class AdvancedInspectorAttribute : Attribute {
    public bool InspectDefaultItems; public bool ShowScript; public bool EditInChildren;
    public AdvancedInspectorAttribute() {}
    public AdvancedInspectorAttribute(bool inspectDefaultItems) { InspectDefaultItems = inspectDefaultItems; }
    public AdvancedInspectorAttribute(bool inspectDefaultItems = true, bool showScript = true, bool editInChildren = false) {
      InspectDefaultItems = inspectDefaultItems; ShowScript = showScript; EditInChildren = editInChildren;
    }
  }

  [AttributeUsage(AttributeTargets.All)]
  public class TextFieldAttribute : Attribute {
    public TextFieldType Type;
    public TextFieldAttribute(TextFieldType type) { Type = type; }
  }
}
