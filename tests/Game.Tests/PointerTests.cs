/*
 * Checks how UIDownUp counts presses by sending pointer-down and pointer-up events to it through
 * the event system.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests {
  public class PointerTests {
    public PointerTests() => PlayerLoop.reset();

    /// <summary>
    /// Sends one pointer-down or pointer-up event with the given button straight to the object, the
    /// way a finger would.
    /// </summary>
    static void send(GameObject go, bool down, PointerEventData.InputButton button = PointerEventData.InputButton.Left) {
      var data = new PointerEventData(EventSystem.current) { button = button };
      if (down) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
      else ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
    }

    [Fact]
    public void aButtonStaysDownUntilTheLastFingerLifts() {
      var go = new GameObject("button");
      var downUp = go.AddComponent<UIDownUp>();
      send(go, true);
      send(go, true);
      // Two downs and one up leave the button pressed; the second up releases it. An extra up at
      // zero does not stop the next down from pressing it.
      send(go, false);
      Assert.True(downUp.isDown);
      send(go, false);
      Assert.False(downUp.isDown);
      send(go, false);
      send(go, true);
      Assert.True(downUp.isDown);
    }

    [Fact]
    public void onlyTheLeftButtonPresses() {
      var downUp = new GameObject("button").AddComponent<UIDownUp>();
      send(downUp.gameObject, true, PointerEventData.InputButton.Right);
      Assert.False(downUp.isDown);
    }

    [Fact]
    public void disablingReleasesAPressedButton() {
      var go = new GameObject("button");
      var downUp = go.AddComponent<UIDownUp>();
      send(go, true);
      // Disabling releases the button and clears its count, so after re-enabling, one down and one
      // up release it again.
      go.SetActive(false);
      Assert.False(downUp.isDown);
      go.SetActive(true);
      send(go, true);
      send(go, false);
      Assert.False(downUp.isDown);
    }
  }
}
