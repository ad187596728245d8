/*
 * Serializable data classes describe an ad setup: an app id and version, then ad networks, each
 * listing its ad units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AdNetwork {
    public string source;
    public string app_id;
    public List<AdUnit> units;
}

[System.Serializable]
public class AdConfig
{
    public string app_id;
    public string ad_version;
    public List<AdNetwork> ads;
}
