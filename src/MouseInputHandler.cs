/*
 * Feeds PointerInputHandler with mouse-button state for the given button index and with the
 * cursor's screen position, dropping the z component of Input.mousePosition.
 */
using UnityEngine;

public class MouseInputHandler : PointerInputHandler {
	protected override bool IsPointerDown(int _id) {
		return Input.GetMouseButtonDown(_id);
	}

	protected override bool IsPointerUp(int _id) {
		return Input.GetMouseButtonUp(_id);
	}

	protected override bool IsPointerHeld(int _id) {
		return Input.GetMouseButton(_id);
	}

	protected override Vector2 GetPointerPosition(int _id) {
		Vector3 mousePosition		= Input.mousePosition;
		Vector2 position			= new Vector2();

		position.x = mousePosition.x;
		position.y = mousePosition.y;

		return position;
	}
}
