using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>Titles and texts for a notification, of which each notification gets one of each at random.</summary>
  [Serializable]
  public class NotificationTextsLists {
    [SerializeField, NotNull] List<string> _titles = new List<string>();
    [SerializeField, NotNull] List<string> _texts = new List<string>();

    /// <summary>A random title and a random text; the defaults stand for a list without any.</summary>
    public NotificationTexts randomLocalNotificationText(string defaultTitle, string defaultText) =>
      new NotificationTexts(random(_titles, defaultTitle), random(_texts, defaultText));

    static string random(List<string> strings, string defaultString) {
      var usable = strings.Where(s => !string.IsNullOrEmpty(s)).ToArray();
      return usable.Length == 0 ? defaultString : usable[Random.Range(0, usable.Length)];
    }
  }
}
