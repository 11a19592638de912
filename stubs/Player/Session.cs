// The start: plays Unity's part. It makes the game's first object as the first scene would, runs the
// frames, shows what is on screen and clicks what a person names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player {
  public sealed class Session {
    /// <summary>Game time that a click or the start is given to settle.</summary>
    public const float settleSeconds = 3;

    /// <summary>Loads the first scene: its one object with the component that Unity starts the game with.</summary>
    public void start(Type firstSceneComponent) {
      Placeholders.create(firstSceneComponent, firstSceneComponent.Name);
      PlayerLoop.runFor(settleSeconds);
    }

    static IEnumerable<GameObject> roots() =>
      UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null);

    static bool clickable(GameObject go) =>
      go.GetComponents<Component>().Any(c =>
        (c is IPointerClickHandler || c is IPointerDownHandler) && (!(c is Behaviour b) || b.enabled)
        && (!(c is Selectable s) || s.interactable)
      );

    static string label(GameObject go) {
      var text = go.GetComponent<Text>();
      return text != null && text.enabled && text.text.Length > 0 ? text.text : null;
    }

    /// <summary>
    /// The active objects that show something: their texts, and [brackets] around the names of the
    /// ones that take a click. Objects with neither are left out, their children are not.
    /// </summary>
    public string screen() {
      var sb = new StringBuilder();
      void walk(Transform t, int depth) {
        if (!t.gameObject.activeInHierarchy) return;
        var go = t.gameObject;
        var joint = go.GetComponent<HingeJoint2D>();
        var text = label(go) ?? (joint && joint.useMotor ? $"turning at {joint.motor.motorSpeed}" : null);
        var click = clickable(go);
        var shown = text != null || click;
        if (shown) {
          sb.Append(new string(' ', depth * 2));
          sb.Append(click ? $"[{go.name}]" : go.name);
          if (text != null) sb.Append($": {text.Replace("\n", " / ")}");
          sb.AppendLine();
        }
        for (var i = 0; i < t.childCount; i++) walk(t.GetChild(i), shown ? depth + 1 : depth);
      }
      foreach (var root in roots()) walk(root.transform, 0);
      return sb.ToString();
    }

    static bool takesTap(GameObject go) {
      for (var t = go.transform; t != null; t = t.parent) if (clickable(t.gameObject)) return true;
      return false;
    }

    /// <summary>
    /// The active object that a person means by this name or text: one that takes a tap first; a
    /// label that takes none stands for the clickable object beside it, as a label drawn over its
    /// button. "NAME#N" is the Nth of the objects by that name that take a tap, in the screen's order.
    /// </summary>
    public GameObject find(string name) {
      var hash = name.LastIndexOf('#');
      if (hash > 0 && int.TryParse(name.Substring(hash + 1), out var nth))
        return named(name.Substring(0, hash)).Where(takesTap).ElementAtOrDefault(nth - 1);
      var all = named(name);
      var tappable = all.FirstOrDefault(takesTap);
      if (tappable != null) return tappable;
      foreach (var go in all) {
        var parent = go.transform.parent;
        if (parent == null) continue;
        for (var i = 0; i < parent.childCount; i++) {
          var sibling = parent.GetChild(i).gameObject;
          if (sibling.activeInHierarchy && clickable(sibling)) return sibling;
        }
      }
      return all.FirstOrDefault();
    }

    static List<GameObject> named(string name) =>
      roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
        .Where(go => go.name == name || label(go) == name).ToList();

    /// <summary>Where the named object is: its path from its root.</summary>
    public string path(string name) {
      var go = find(name);
      if (go == null) return null;
      var names = new List<string>();
      for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
      return string.Join("/", names);
    }

    /// <summary>The two named objects meet and part, as Unity's physics would tell them; false if either is missing or has no collider.</summary>
    public bool touch(string a, string b) {
      GameObject goA = find(a), goB = find(b);
      if (goA == null || goB == null || !Physics2D.touch(goA, goB)) return false;
      PlayerLoop.runFor(settleSeconds);
      return true;
    }

    /// <summary>The finger presses on the object named a, moves to the one named b and lifts there; false if either is missing.</summary>
    public bool drag(string a, string b) {
      GameObject goA = named(a).FirstOrDefault(), goB = named(b).FirstOrDefault();
      if (goA == null || goB == null) return false;
      Pointer.press(goA);
      PlayerLoop.runFrame();
      Pointer.moveTo(goB);
      Pointer.release();
      PlayerLoop.runFor(settleSeconds);
      return true;
    }

    /// <summary>The finger goes down on the named object and stays (or comes up from it); false if there is none.</summary>
    public bool hold(string name, bool down) {
      var go = find(name);
      if (go == null) return false;
      var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
      if (down) ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
      else ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
      PlayerLoop.runFor(settleSeconds);
      return true;
    }

    /// <summary>Types the text into the named input field, as the keyboard would; false if there is none.</summary>
    public bool type(string name, string text) {
      var input = find(name)?.GetComponent<InputField>();
      if (input == null) return false;
      input.text = text;
      PlayerLoop.runFrame();
      return true;
    }

    /// <summary>Taps the named object and lets the game settle; false if nothing took the tap.</summary>
    public bool click(string name) {
      var go = find(name);
      if (go == null) return false;
      var taken = Pointer.click(go);
      PlayerLoop.runFor(settleSeconds);
      return taken;
    }
  }
}
