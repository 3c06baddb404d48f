using UnityEngine;

/// <summary>
/// The build's version as the player sees it.
/// </summary>
public static class TrackedBundleVersion
{
    public static string Current { get { return Application.version; } }
}
