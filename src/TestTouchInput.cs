/*
 * Debug component that subscribes four logging handlers to the PointerInputHandler on the same
 * GameObject. The down, move and up handlers report the pointer id and position. The input
 * receiver logs the direction and returns consumeInput. RequireComponent makes sure the
 * GetComponent lookup in Start finds a handler.
 */
using UnityEngine;

[RequireComponent(typeof(PointerInputHandler))]
public class TestTouchInput : MonoBehaviour {

    /// <summary>
    /// Returned unchanged from OnReceiveInput for every direction.
    /// </summary>
    public bool consumeInput;
	// Use this for initialization
	void Start ()
    {
        PointerInputHandler pointerInput = gameObject.GetComponent<PointerInputHandler>();

        pointerInput.onPointerDownCallback += OnPointerDown;
        pointerInput.onPointerMoveCallback += OnPointerMove;
        pointerInput.onPointerUpCallback += OnPointerUp;
        pointerInput.inputReceiverCallback += OnReceiveInput;
	}

    private void OnPointerDown(int _pointer, Vector2 _position)
    {
        Debug.Log(string.Format("[DebugJump] Pointer({0}) Down: {1}", _pointer, _position));
    }

    private void OnPointerMove(int _pointer, Vector2 _position)
    {
        Debug.Log(string.Format("[DebugJump] Pointer({0}) Move: {1}", _pointer, _position));
    }

    private void OnPointerUp(int _pointer, Vector2 _position)
    {
        Debug.Log(string.Format("[DebugJump] Pointer({0}) Up: {1}", _pointer, _position));
    }

    private bool OnReceiveInput(InputHandler.InputDirection _direction)
    {
        Debug.Log(string.Format("[DebugJump] Recieve Input: {0}", _direction));
        return consumeInput;
    }
}
