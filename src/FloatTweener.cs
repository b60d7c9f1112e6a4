/*
 * Tweens a float linearly; Mathf.Lerp clamps t to 0..1.
 */
using UnityEngine;

public class FloatTweener : Tweener<float>
{
    protected override float Lerp(float _from, float _to, float _t)
    {
        return Mathf.Lerp(_from, _to, _t);
    }
}
