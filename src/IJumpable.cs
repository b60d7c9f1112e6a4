/*
 * Contract exposing a read-only falling-down flag plus single and double jump actions.
 */
using UnityEngine;

public interface IJumpable
{
    bool isFallingDown { get; }
    void Jump();
    void DoubleJump();
}
