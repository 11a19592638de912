using GenerationAttributes;
using UnityEngine;

namespace com.beltelor.ObroVia.utilities.packetzoom {
[Record]
public partial struct PacketZoomBakedData { public readonly string appId, apiKey; }

}
