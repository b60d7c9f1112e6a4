/*
 * Value type holding a contact point and its surface normal, both as Vector3.
 */
using UnityEngine;

public struct CollisionInfo
{
    public Vector3 point;
    public Vector3 normal;
}
