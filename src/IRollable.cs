/*
 * Contract that pairs a settable rolling flag with Roll and QuickLand actions.
 */
using UnityEngine;

public interface IRollable
{
    bool isRolling { get; set; }
    void Roll();
    void QuickLand();
}
