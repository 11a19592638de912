using System.Collections.Generic;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public partial class AE_UserOpenedAgreement {
    /// <summary>Which legal text the player opened, by its panel type's name.</summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      ps.Add("AgreementType", agreementType.ToString().firebaseParam());
      return ps;
    }
  }
}
