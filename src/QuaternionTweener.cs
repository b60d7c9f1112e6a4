/*
 * Tweens a rotation by spherical interpolation, with t clamped to 0..1.
 */
using UnityEngine;

public class QuaternionTweener : Tweener<Quaternion>
{
    protected override Quaternion Lerp(Quaternion _from, Quaternion _to, float _t)
    {
        return Quaternion.Slerp(_from, _to, _t);
    }
}
