/*
 * Declares a CustomBehaviour subclass that adds no members of its own.
 */
using UnityEngine;
using ZenvaVio;

public class FogController : CustomBehaviour
{
}
