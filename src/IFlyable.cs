/*
 * Contract that pairs a settable flying flag with take-off and landing actions.
 */
using UnityEngine;

public interface IFlyable 
{
    bool isFlying { get; set; }
    void TakeOff();
    void Landing();
}
