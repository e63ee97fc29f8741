/*
 * Plugins TechMgr adds that have no calls of their own in this game: cloud data, cross-sell,
 * dynamic links, Facebook, geo-lookup, Google Analytics, billing, tuner and crash reports. Their
 * services are not part of this build; they keep BasePlugin's hooks.
 */
namespace NOGCloudData
{
    public class OGCloudData : BasePlugin { }
}

namespace Stores
{
    public class OGBilling : BasePlugin { }
}

public class OGCrossSell : BasePlugin { }

public class OGDynamicLink : BasePlugin { }

public class OGFacebook : BasePlugin { }

public class OGGeoip : BasePlugin { }

public class OGGoogleAnalytics : BasePlugin { }

public class OGTuner : BasePlugin { }

public class OGCrashlytics : BasePlugin { }
