/*
 * Declares a GamePlayLabel subclass that adds no members of its own.
 */
using UnityEngine;
using ZenvaVio;

public class BallCounter : GamePlayLabel
{
}
