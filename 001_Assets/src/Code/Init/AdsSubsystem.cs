/*
 * Holds exactly one of three ad back ends (a delayed-init LORVARELAds subsystem, a future
 * IBeltarixAPI, or an IRelianceMediation) in a single OneOf; which one is set depends on the
 * constructor called. Callers read it back through the three Option properties, each reading the
 * matching slot of that OneOf.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.reliance;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AdsSubsystem {
    public readonly OneOf<IDelayedInitSubsystem<LORVARELAds>, Future<IBeltarixAPI>, IRelianceMediation> oneOf;

    public AdsSubsystem(IDelayedInitSubsystem<LORVARELAds> lorvarel) { 
      this.oneOf = new OneOf<IDelayedInitSubsystem<LORVARELAds>, Future<IBeltarixAPI>, IRelianceMediation>(lorvarel);
    }

    public AdsSubsystem(IRelianceMediation reliance) {
      this.oneOf = new OneOf<IDelayedInitSubsystem<LORVARELAds>, Future<IBeltarixAPI>, IRelianceMediation>(reliance);
    }

    public AdsSubsystem(Future<IBeltarixAPI> beltarix) {
      // Assigns the Future straight to the field, so it depends on an implicit conversion from
      // Future to the OneOf type instead of the explicit constructor used by the other two
      // overloads.
      this.oneOf = beltarix;
    }

    public Option<IDelayedInitSubsystem<LORVARELAds>> lorvarel {
      get { return this.oneOf.aValue; }
    }

    public Option<Future<IBeltarixAPI>> beltarix {
      get { return this.oneOf.bValue; }
    }

    public Option<IRelianceMediation> reliance {
      get { return this.oneOf.cValue; }
    }
  }
}
