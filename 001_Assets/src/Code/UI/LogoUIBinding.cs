/*
 * Holds a play button offset, editable per instance, defaulting to (0, -150).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
    public class LogoUIBinding : MonoBehaviour {
        public Vector2 playButtonOffset = new Vector2(0, -150f);
    }
}
