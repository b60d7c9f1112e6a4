using UnityEngine;

/// <summary>
/// Contract exposing a Unity CharacterController and a settable flag for ignoring gravity.
/// </summary>
public interface IMovable
{
    CharacterController characterController { get; }
    bool ignoreGravity { get; set; }
}
