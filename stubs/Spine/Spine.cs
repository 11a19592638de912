// Stand-in for the Spine runtime (spine-csharp): skeleton data with its animations, and the
// animation state that plays them on tracks, one after another, over time. Bones, slots and meshes
// are not here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine {
  /// <summary>
  /// In Unity the game is compiled with Spine's runtime source and reads its internal fields
  /// (<c>name</c> here, <c>animation</c> on TrackEntry); in this build they are public.
  /// </summary>
  public class Animation {
    public readonly string name;
    internal readonly float duration;

    public Animation(string name, float duration) {
      this.name = name ?? throw new ArgumentNullException(nameof(name));
      this.duration = duration;
    }

    public string Name => name;
    public float Duration => duration;
    public override string ToString() => name;
  }

  public class SkeletonData {
    public string Name { get; set; } = "";
    public List<Animation> Animations { get; } = new List<Animation>();

    public Animation FindAnimation(string animationName) => Animations.FirstOrDefault(a => a.name == animationName);
  }

  public class Skeleton {
    public Skeleton(SkeletonData data) { Data = data; }

    public SkeletonData Data { get; }
    public float X { get; set; }
    public float Y { get; set; }
    public float ScaleX { get; set; } = 1;
    public float ScaleY { get; set; } = 1;
  }

  public class AnimationStateData {
    public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }

    public SkeletonData SkeletonData { get; }
    /// <summary>Seconds that one animation blends into the next.</summary>
    public float DefaultMix { get; set; }
  }

  public delegate void TrackEntryDelegate(TrackEntry trackEntry);

  public class TrackEntry {
    public readonly Animation animation;
    internal TrackEntry next;
    internal float trackTime;
    bool completeFired;

    internal TrackEntry(int trackIndex, Animation animation, bool loop) {
      TrackIndex = trackIndex;
      this.animation = animation;
      Loop = loop;
    }

    public Animation Animation => animation;
    public int TrackIndex { get; }
    public bool Loop { get; set; }
    public float TimeScale { get; set; } = 1;
    /// <summary>Seconds before this entry starts, counted from when the one before it started.</summary>
    public float Delay { get; set; }
    public float TrackTime { get => trackTime; set => trackTime = value; }
    public TrackEntry Next => next;

    /// <summary>The time in the animation: looping entries go round, others stop at the end.</summary>
    public float AnimationTime =>
      animation.duration <= 0 ? 0 : Loop ? trackTime % animation.duration : Math.Min(trackTime, animation.duration);

    public bool IsComplete => trackTime >= animation.duration;

    public event TrackEntryDelegate Start, End, Complete;

    internal void fireStart() => Start?.Invoke(this);
    internal void fireEnd() => End?.Invoke(this);

    /// <summary>Complete fires each time the end of the animation is passed.</summary>
    internal void advance(float delta) {
      var before = trackTime;
      trackTime += delta;
      var d = animation.duration;
      if (d <= 0) {
        if (!completeFired) {
          completeFired = true;
          Complete?.Invoke(this);
        }
        return;
      }
      var loopsBefore = (int) Math.Floor(before / d);
      var loopsAfter = (int) Math.Floor(trackTime / d);
      if (loopsAfter > loopsBefore && (Loop || !completeFired)) {
        completeFired = true;
        Complete?.Invoke(this);
      }
    }

    /// <summary>When the entry ends, for an entry queued after it: the end of the current loop.</summary>
    internal float completeTime {
      get {
        var d = animation.duration;
        if (!Loop || d <= 0) return d;
        return d * ((float) Math.Floor(trackTime / d) + 1);
      }
    }
  }

  /// <summary>
  /// Tracks each play one entry; an entry queued with AddAnimation takes over when its delay has
  /// passed. The skeleton data assets are not here: an animation the data lacks is a blank one of no
  /// length, as missing art stands.
  /// </summary>
  public class AnimationState {
    readonly List<TrackEntry> tracks = new List<TrackEntry>();

    public AnimationState(AnimationStateData data) { Data = data; }

    public AnimationStateData Data { get; }
    public float TimeScale { get; set; } = 1;

    public event TrackEntryDelegate Start, End, Complete;

    Animation find(string animationName) =>
      Data.SkeletonData.FindAnimation(animationName) ?? new Animation(animationName, 0);

    public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
      SetAnimation(trackIndex, find(animationName), loop);

    /// <summary>Replaces what the track plays (and what was queued on it) now.</summary>
    public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) {
      var entry = newEntry(trackIndex, animation, loop);
      var current = GetCurrent(trackIndex);
      setCurrent(trackIndex, entry);
      if (current != null) ended(current);
      started(entry);
      return entry;
    }

    public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) =>
      AddAnimation(trackIndex, find(animationName), loop, delay);

    /// <summary>
    /// Queues the animation after the track's last entry. A delay of zero or less counts from when
    /// that entry completes (less the mix time).
    /// </summary>
    public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay) {
      var entry = newEntry(trackIndex, animation, loop);
      var last = GetCurrent(trackIndex);
      if (last == null) {
        entry.Delay = Math.Max(delay, 0);
        setCurrent(trackIndex, entry);
        if (entry.Delay <= 0) started(entry);
        return entry;
      }
      while (last.next != null) last = last.next;
      entry.Delay = delay <= 0 ? Math.Max(delay + last.completeTime - Data.DefaultMix, 0) : delay;
      last.next = entry;
      return entry;
    }

    public void ClearTrack(int trackIndex) {
      var current = GetCurrent(trackIndex);
      if (current == null) return;
      tracks[trackIndex] = null;
      ended(current);
    }

    public void ClearTracks() {
      for (var i = 0; i < tracks.Count; i++) ClearTrack(i);
    }

    /// <summary>Advances every track by this many seconds (times the state's and the entry's time scales).</summary>
    public void Update(float delta) {
      delta *= TimeScale;
      for (var i = 0; i < tracks.Count; i++) {
        var entry = tracks[i];
        if (entry == null) continue;
        var d = delta * entry.TimeScale;
        if (entry.Delay > 0) {
          entry.Delay -= d;
          if (entry.Delay > 0) continue;
          d = -entry.Delay;
          entry.Delay = 0;
          started(entry);
        }
        entry.advance(d);
        while (entry.next != null && entry.trackTime >= entry.next.Delay) {
          var next = entry.next;
          var carried = entry.trackTime - next.Delay;
          next.Delay = 0;
          tracks[i] = next;
          ended(entry);
          started(next);
          next.advance(carried * next.TimeScale);
          entry = next;
        }
      }
    }

    /// <summary>Poses the skeleton; there are no bones here to pose.</summary>
    public bool Apply(Skeleton skeleton) => tracks.Any(t => t != null);

    TrackEntry newEntry(int trackIndex, Animation animation, bool loop) {
      if (animation == null) throw new ArgumentNullException(nameof(animation));
      var entry = new TrackEntry(trackIndex, animation, loop);
      entry.Complete += e => Complete?.Invoke(e);
      return entry;
    }

    void setCurrent(int trackIndex, TrackEntry entry) {
      while (tracks.Count <= trackIndex) tracks.Add(null);
      tracks[trackIndex] = entry;
    }

    void started(TrackEntry entry) {
      entry.fireStart();
      Start?.Invoke(entry);
    }

    void ended(TrackEntry entry) {
      entry.fireEnd();
      End?.Invoke(entry);
    }
  }
}
