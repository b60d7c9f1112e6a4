/*
 * Extends IMovable, so every runner also exposes a CharacterController and a gravity flag, and
 * adds Run.
 */
using UnityEngine;

public interface IRunable : IMovable
{
    void Run();
}
