using UnityEngine;

/// <summary>
/// Four arrays for names, descriptions, float durations and int costs; nothing here ties their
/// lengths together.
/// </summary>
public struct UpgradeInfo
{
    public string[] names;
    public string[] descriptions;
    public float[]  durations;
    public int[]    costs;
}
