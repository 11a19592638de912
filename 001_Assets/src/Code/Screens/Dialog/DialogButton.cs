/*
 * Holds a dialog button's inspector-assigned click forwarder and text label, exposes them through
 * read-only properties, and pairs the button with a serializable prefab wrapper.
 */
using System;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Screens.Dialog
{
    /// <summary>
    /// Marked Serializable so Unity can store this prefab reference in inspector fields.
    /// </summary>
    [Serializable]
    public class DialogButtonPrefab : TagPrefab<DialogButton> { }

    public class DialogButton : MonoBehaviour {
        [SerializeField, NotNull] private UIClickForwarder _clickForwarder;
        [SerializeField, NotNull] private Text _text;

        public UIClickForwarder clickForwarder => _clickForwarder;
        public Text text => _text;
    }
}
