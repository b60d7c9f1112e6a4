/*
 * Feeds PointerInputHandler from touch input, using the pointer id as an index into the current
 * touches. An id at or past touchCount reads as not down, not up, not held, at position zero.
 */
using UnityEngine;

public class TouchInputHandler : PointerInputHandler
{
	//********************************************************************
	// Protected Methods
	//********************************************************************
	protected override bool IsPointerDown(int _id)
	{
		if (Input.touchCount <= _id) return false;
		
		return Input.GetTouch(_id).phase == TouchPhase.Began;
	}

	protected override bool IsPointerUp(int _id)
	{
		if (Input.touchCount <= _id) return false;
		
		Touch _touch = Input.GetTouch(_id);
		return (_touch.phase == TouchPhase.Canceled) || (_touch.phase == TouchPhase.Ended);
	}

	protected override bool IsPointerHeld(int _id)
	{
		if (Input.touchCount <= _id) return false;

		Touch _touch = Input.GetTouch(_id);
		// Began counts as not held, so the base class sees a press on the touch's next frame, when
		// it reports Moved or Stationary.
		return (_touch.phase == TouchPhase.Stationary) || (_touch.phase == TouchPhase.Moved);
	}
	
	protected override Vector2 GetPointerPosition(int _id)
	{
		Vector2 _pos = Vector2.zero;
		if (Input.touchCount > _id)
		{
			_pos = Input.GetTouch(_id).position;
		}
		
		return _pos;
	}
}
