/*
 * Contract for dodging between lanes: a settable lane index, a Dodge call that returns a bool, and
 * a bounce flag with a Bounce action.
 */
using UnityEngine;

public interface IDodgable
{
    Lane.Index  lane        { get; set; }
    bool        canDodge    { get; }
    bool        isBouncing  { get; set; }

    bool Dodge(int _direction, float _speed);
    void Bounce(int _direction);
}
