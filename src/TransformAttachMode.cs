using UnityEngine;

/// <summary>
/// Lists four attach modes, numbered 0 to 3 in declared order, starting with PARENT_ORIGIN.
/// </summary>
public enum TransformAttachMode
{
    PARENT_ORIGIN = 0,
    RETAIN_LOCAL_TRANSFORM,
    RETAIN_GLOBAL_TRANSFORM,
    RETAIN_GLOBAL_ROTATION
}
