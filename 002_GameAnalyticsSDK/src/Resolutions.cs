/*
 * Two resolution choices: LowResolution is 0, which is also the default, and HighResolution is 1.
 */
using UnityEngine;

public enum Resolutions
{
    LowResolution,
    HighResolution
}
