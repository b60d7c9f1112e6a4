/*
 * Five lane centres 2 units apart, at -4, -2, 0, 2 and 4, with helpers mapping between positions
 * and lane indices.
 */
using UnityEngine;

public static class Lane
{
	public const float WIDTH = 2.0f;
	public const int COUNT = 5;
	public static readonly float[] POSITIONS = new float[COUNT]{-(WIDTH + WIDTH), -WIDTH, 0.0f, WIDTH, WIDTH + WIDTH};

	/// <summary>
	/// These return the inner pair, -2 and 2, not the outer lanes at ±4.
	/// </summary>
	public static float LEFT_MOST
	{
		get{ return POSITIONS[1]; }
	}

	public static float RIGHT_MOST
	{
		get{ return POSITIONS[3]; }
	}

	public enum Index
	{
		NONE = -1,
		OUTER_LEFT,
		LEFT,
		CENTER,
		RIGHT,
		OUTER_RIGHT,
		MAX = COUNT
	}

	public static Lane.Index GetLane(float _position)
	{
		// Only an exact match within float tolerance returns a lane; 1.0 gives NONE.
		for(int i=0;i<POSITIONS.Length;i++) if ( Mathf.Approximately(_position, POSITIONS[i])) return (Lane.Index)i;
		return Lane.Index.NONE;
	}

	public static float GetRandomPosition()
	{
		// Unity's int Random.Range excludes the upper bound, so index is 1, 2 or 3, giving -2, 0 or 2.
		int index = Random.Range(1, 4);
		return POSITIONS[index];
	}

	public static Lane.Index GetTargetLane(Lane.Index _lane, int _moveDirection)
	{
		// No clamping: CENTER plus 1 gives RIGHT, but OUTER_RIGHT plus 1 gives 5, which equals
		// MAX.
		int lane = (int)_lane + _moveDirection;
		return (Lane.Index)lane;
	}

	public static float GetClosestLane(float _position, int _direction)
	{
		// Reduces any direction to -1, 0 or 1, so -3 behaves as -1.
		if ( Mathf.Abs(_direction) > 1) _direction /= Mathf.Abs(_direction);

		if ( _direction < 0 )
		{
			for(int i=COUNT-1;i>=0;i--)
			{
				if ( POSITIONS[i] < _position ) return POSITIONS[i];
			}
		}
		else if ( _direction > 0 )
		{
			for(int i=0;i<COUNT;i++)
			{
				if ( POSITIONS[i] > _position ) return POSITIONS[i];
			}
		}
		
		else
		{
			float position = float.MaxValue;
			for(int i=0;i<COUNT;i++)
			{
				// The strict comparison keeps the lower lane on ties, so 1.0 gives 0, not 2.
				if ( Mathf.Abs(POSITIONS[i] - _position) < Mathf.Abs(position - _position)) position = POSITIONS[i];
			}
			return position;
		}
		// Reached when no lane lies beyond the position, for example 4 with direction 1.
		return float.MaxValue;
	}
}
