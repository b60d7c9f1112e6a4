using UnityEngine;
using ZenvaVio;

/// <summary>
/// Base class for character behaviour.
/// </summary>
[RequireComponent(typeof(AnimationManager))]
[RequireComponent(typeof(CharacterData))]
public class CharacterBehaviour : CustomBehaviour {

	#region Member variables

	/// <summary>
	/// Variable that handles the animations
	/// </summary>
	protected AnimationManager m_animationManager;
	#endregion

	#region Properties

	/// <summary>
	/// Gets the character's data base on [char_prop].[CHARACTER_NAME]
	/// </summary>
	public CharacterData characterData { get; private set; }

	/// <summary>
	/// Storing reference of the IMovable exposed by character's parent
	/// </summary>
	public IMovable movableCharacter { get; set; }
	#endregion

	#region Member functions
	/// <summary>
	/// Called when character script are first instantiated.
	/// </summary>
	protected virtual void Awake() {
		// retrieve the animation manager component
		m_animationManager	= gameObject.GetComponent< AnimationManager >();
		// RequireComponent guarantees both components. A subclass that overrides Awake must call
		// base.Awake, or these stay null and the behaviour starts enabled.
		characterData		= gameObject.GetComponent< CharacterData >();

		// wait until the called explicitly
		enabled = false;
	}

	/// <summary>
	/// This is called when this behaviour's state are activated. See Player()
	/// </summary>
	public virtual void OnBehaviourStart(){}
	/// <summary>
	/// This is called when this behaviour's state not active anymore. See Player()
	/// </summary>
	public virtual void OnBehaviourFinish(){}

	/// <summary>
	/// Handles the subscribed player control input. See method below
	/// </summary>
	/// <param name="_input">Direction of the player input</param>
	/// <returns>Whether the input can affect the behaviour</returns>
	/// <seealso cref="Player.onInput"/>
	public virtual bool HandleInput(InputHandler.InputDirection _input) {
		// By default a behaviour ignores input. Subclasses return true when the input affects
		// them.
		return false;
	}

	/// <summary>
	/// Standard unity method called based on frame rate
	/// </summary>
	protected virtual void Update() {}
	#endregion
}
