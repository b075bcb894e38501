/*
 * Lists the build target platforms with fixed integer codes starting at zero.
 */
using UnityEngine;

public enum BuildPlatform
{
    WebPlayer   = 0,
    Standalones = 1,
    IOS         = 2,
    Android     = 3,
    WP8         = 4,
}
