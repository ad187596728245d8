// Stand-in for the maker's ad SDK: one ad unit of the ad config (ads-privacy.json), named and typed.
using System;

[Serializable]
public class AdUnit
{
    public string name;
    /// <summary>In JSON either the AdType name ("INTERSTITIAL") or its number.</summary>
    public AdType AdType;
}
