// Stand-in for Unity's ParticleSystem: playing, pausing and stopping over time, and the main and
// emission modules' settings. No particles are drawn. As in Unity, the modules are structs that
// read and write the system they came from.
using System;

namespace UnityEngine {
  public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
  public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

  public sealed class ParticleSystem : Component {
    [Serializable]
    public struct MinMaxCurve {
      [SerializeField] ParticleSystemCurveMode m_Mode;
      [SerializeField] float m_ConstantMin, m_ConstantMax, m_CurveMultiplier;
      [SerializeField] AnimationCurve m_CurveMin, m_CurveMax;

      public MinMaxCurve(float constant) : this() {
        m_Mode = ParticleSystemCurveMode.Constant;
        m_ConstantMin = m_ConstantMax = constant;
      }

      public MinMaxCurve(float min, float max) : this() {
        m_Mode = ParticleSystemCurveMode.TwoConstants;
        m_ConstantMin = min;
        m_ConstantMax = max;
      }

      public MinMaxCurve(float multiplier, AnimationCurve curve) : this() {
        m_Mode = ParticleSystemCurveMode.Curve;
        m_CurveMultiplier = multiplier;
        m_CurveMax = curve;
      }

      public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() {
        m_Mode = ParticleSystemCurveMode.TwoCurves;
        m_CurveMultiplier = multiplier;
        m_CurveMin = min;
        m_CurveMax = max;
      }

      public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
      public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
      public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
      public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
      public float curveMultiplier { get => m_CurveMultiplier; set => m_CurveMultiplier = value; }
      public AnimationCurve curve { get => m_CurveMax; set => m_CurveMax = value; }

      /// <summary>The value at a point of the system's duration (0..1), with lerpFactor between the two bounds.</summary>
      public float Evaluate(float time, float lerpFactor = 1) {
        switch (m_Mode) {
          case ParticleSystemCurveMode.Constant: return m_ConstantMax;
          case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
          case ParticleSystemCurveMode.Curve: return (m_CurveMax?.Evaluate(time) ?? 0) * m_CurveMultiplier;
          default:
            return Mathf.Lerp(m_CurveMin?.Evaluate(time) ?? 0, m_CurveMax?.Evaluate(time) ?? 0, lerpFactor) * m_CurveMultiplier;
        }
      }

      public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public struct MainModule {
      readonly ParticleSystem system;
      internal MainModule(ParticleSystem system) { this.system = system; }

      public float duration { get => system._duration; set => system._duration = value; }
      public bool loop { get => system._loop; set => system._loop = value; }
      public bool playOnAwake { get => system._playOnAwake; set => system._playOnAwake = value; }
      public MinMaxCurve startLifetime { get => system._startLifetime; set => system._startLifetime = value; }
      public MinMaxCurve startSpeed { get => system._startSpeed; set => system._startSpeed = value; }
      public MinMaxCurve startSize { get => system._startSize; set => system._startSize = value; }
      public MinMaxCurve startDelay { get => system._startDelay; set => system._startDelay = value; }
      public float simulationSpeed { get => system._simulationSpeed; set => system._simulationSpeed = value; }
      public int maxParticles { get => system._maxParticles; set => system._maxParticles = value; }
    }

    public struct EmissionModule {
      readonly ParticleSystem system;
      internal EmissionModule(ParticleSystem system) { this.system = system; }

      public bool enabled { get => system._emissionEnabled; set => system._emissionEnabled = value; }
      public MinMaxCurve rateOverTime { get => system._rateOverTime; set => system._rateOverTime = value; }
      /// <summary>
      /// Always reads and writes the constant, in every curve mode; in Unity's curve modes this
      /// multiplier scales the curve, but here it leaves the curve's multiplier unchanged.
      /// </summary>
      public float rateOverTimeMultiplier { get => system._rateOverTime.constant; set => system._rateOverTime.constant = value; }
    }

    [SerializeField] float _duration = 5, _simulationSpeed = 1;
    [SerializeField] bool _loop = true, _playOnAwake = true, _emissionEnabled = true;
    [SerializeField] MinMaxCurve _startLifetime = 5, _startSpeed = 5, _startSize = 1, _startDelay = 0, _rateOverTime = 10;
    [SerializeField] int _maxParticles = 1000;

    enum State { Stopped, Playing, Paused }
    State state;
    /// <summary>Seconds played, counted up to the last Play, Pause or Stop.</summary>
    float playedBefore;
    float playingSince;
    /// <summary>When Stop was called: particles already out live on until their lifetime ends.</summary>
    float stoppedAt = float.NegativeInfinity;

    /// <summary>A system with playOnAwake plays from when it is made, as Unity's does from when its object wakes.</summary>
    ParticleSystem() {
      if (_playOnAwake) startPlaying();
    }

    public MainModule main => new MainModule(this);
    public EmissionModule emission => new EmissionModule(this);

    /// <summary>
    /// Stays at the duration once a looping system has played that long, while Unity's time starts
    /// again from 0 on each loop.
    /// </summary>
    public float time => Mathf.Min(playedSeconds, _duration);
    /// <summary>
    /// Counts from the last Play with no main.startDelay held back, so isEmitting is true at once,
    /// while Unity waits out the delay.
    /// </summary>
    float playedSeconds => playedBefore + (state == State.Playing ? (Time.time - playingSince) * _simulationSpeed : 0);

    /// <summary>Emitting: playing and, unless looping, not past its duration.</summary>
    public bool isEmitting => state == State.Playing && gameObject.activeInHierarchy && (_loop || playedSeconds < _duration);

    /// <summary>Playing until stopped, and, unless looping, until its last particles have died.</summary>
    public bool isPlaying =>
      state == State.Playing && gameObject.activeInHierarchy
      && (_loop || playedSeconds < _duration + _startLifetime.constantMax);

    public bool isPaused => state == State.Paused;
    public bool isStopped => !isPlaying && !isPaused && !particlesAlive;
    /// <summary>
    /// Particles left after a Stop count as alive for startLifetime.constantMax seconds in every
    /// curve mode, not for each particle's own lifetime as in Unity.
    /// </summary>
    bool particlesAlive => Time.time - stoppedAt < _startLifetime.constantMax;

    void startPlaying() {
      state = State.Playing;
      playingSince = Time.time;
    }

    public void Play(bool withChildren = true) {
      forSystems(withChildren, ps => {
        if (ps.state == State.Playing && ps.isPlaying) return;
        if (ps.state != State.Paused) ps.playedBefore = 0;
        ps.startPlaying();
      });
    }

    public void Pause(bool withChildren = true) {
      forSystems(withChildren, ps => {
        if (ps.state != State.Playing) return;
        ps.playedBefore = ps.playedSeconds;
        ps.state = State.Paused;
      });
    }

    public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) {
      forSystems(withChildren, ps => {
        if (ps.state == State.Stopped) return;
        ps.state = State.Stopped;
        ps.playedBefore = 0;
        ps.stoppedAt = stopBehavior == ParticleSystemStopBehavior.StopEmitting ? Time.time : float.NegativeInfinity;
      });
    }

    /// <summary>Removes the particles already out.</summary>
    public void Clear(bool withChildren = true) => forSystems(withChildren, ps => ps.stoppedAt = float.NegativeInfinity);

    void forSystems(bool withChildren, Action<ParticleSystem> action) {
      if (!withChildren) {
        action(this);
        return;
      }
      foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) action(ps);
    }
  }
}
