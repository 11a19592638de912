using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>A step of the analytics pipeline that takes the events of type A.</summary>
  public interface LORVARELAnalyticsPipelineStage<in A> {
    void report(A data);
  }

  public interface LORVARELAnalyticsPipelineStage<in A, out B> {
    B report(A data);
  }

  /// <summary>
  /// Sends every reported event to each stage whose event type the event has, in the order the
  /// stages were added. An event can go to several stages: one that is both a Firebase and a Flurry
  /// event reaches both reporters. A stage that throws is logged and does not stop the others.
  /// </summary>
  public class LORVARELAnalytics {
    public static readonly LORVARELAnalytics noOp = new LORVARELAnalytics(ImmutableArray<Stage>.Empty);

    public struct Stage {
      public readonly string name;
      public readonly Fn<object, bool> accepts;
      public readonly Act<object> report;

      public Stage(string name, Fn<object, bool> accepts, Act<object> report) {
        this.name = name;
        this.accepts = accepts;
        this.report = report;
      }

      public static Stage a<A>(string name, LORVARELAnalyticsPipelineStage<A> stage) =>
        new Stage(name, data => data is A, data => stage.report((A) data));

      public override string ToString() => name;
    }

    public readonly ImmutableArray<Stage> stages;

    public LORVARELAnalytics(ImmutableArray<Stage> stages) { this.stages = stages; }

    public LORVARELAnalytics withStage<A>(LORVARELAnalyticsPipelineStage<A> stage) =>
      new LORVARELAnalytics(stages.Add(Stage.a(stage.GetType().Name, stage)));

    public virtual void report(object data) {
      if (data == null) throw new ArgumentNullException(nameof(data));
      foreach (var stage in stages) {
        if (!stage.accepts(data)) continue;
        try { stage.report(data); }
        catch (Exception e) { Log.d.error($"Analytics stage {stage.name} failed on {data}", e); }
      }
    }

    public override string ToString() =>
      $"{nameof(LORVARELAnalytics)}({string.Join(", ", stages.Select(s => s.name))})";
  }
}
