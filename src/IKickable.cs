/*
 * Contract with a single Kick action that takes no parameters and returns nothing.
 */
using UnityEngine;

public interface IKickable
{
    void Kick();
}
