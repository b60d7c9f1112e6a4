/*
 * Registers the PlayerInfo subclass with Parse when this component awakes.
 */
using UnityEngine;

public class ExtraParseInitialization : MonoBehaviour
{
	void Awake()
	{
		Parse.ParseObject.RegisterSubclass<PlayerInfo>();
	}
}
