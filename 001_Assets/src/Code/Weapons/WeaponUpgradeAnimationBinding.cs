/*
 * Exposes read-only accessors for inspector-assigned references used by a weapon upgrade
 * animation: objects shown before and after the upgrade, scale-in and scale-out durations, a
 * holder transform and a tint image. The durations stay zero until set in the inspector.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeAnimationBinding : MonoBehaviour {
    [SerializeField, NotNull] private GameObject _beforeUpgrade = null;
    [SerializeField, NotNull] private GameObject _afterUpgrade = null;
    [SerializeField] private float _scaleInAnimDuration = 0;
    [SerializeField] private float _scaleOutAnimDuration = 0;
    [SerializeField] private Transform _carHolder = null;
    [SerializeField] private Image _tint = null;

    public GameObject beforeUpgrade => _beforeUpgrade;
    public GameObject afterUpgrade => _afterUpgrade;
    public float scaleInAnimDuration => _scaleInAnimDuration;
    public float scaleOutAnimDuration => _scaleOutAnimDuration;
    public Transform carHolder => _carHolder;
    public Image tint => _tint;
  }
}
