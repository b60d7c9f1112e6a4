/*
 * Tweens a Vector3 linearly; Vector3.Lerp clamps t to 0..1.
 */
using UnityEngine;

public class Vector3Tweener : Tweener<Vector3>
{
    protected override Vector3 Lerp(Vector3 _from, Vector3 _to, float _t)
    {
        return Vector3.Lerp(_from, _to, _t);
    }
}
