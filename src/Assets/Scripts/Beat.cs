/*
 * Holds one note of a chart: a time in seconds from song start, a half-width hit window around
 * that time, and a direction that maps to an input button name. BeatMaster sets activated when the
 * note is hit. An unactivated beat whose window has passed counts as expired.
 */
using UnityEngine;

public class Beat {

	public enum Direction{up,down,left,right};
	
	public float timeStamp;
	public float timeWindow;
	public Direction dir;
	
	public bool activated;
	
	public Beat(float t, float tw, Direction d)
	{
		timeStamp = t;
		timeWindow = tw;
		dir = d;
	}

	public bool IsButtonPressed()
	{
		return Input.GetButtonDown(GetDirectionBinding());
	}
	
	public bool IsInTimeWindow(float songStartTime)
	{
		// Both bounds are strict: with timeStamp 3.4 and timeWindow 1, song time must be strictly
		// between 2.4 and 4.4.
		return Time.time - songStartTime > timeStamp - timeWindow && Time.time - songStartTime < timeStamp + timeWindow;
	}
	
	public bool IsExpired(float songStartTime)
	{
		return !activated && Time.time-songStartTime > timeStamp+timeWindow;
	}

	private string GetDirectionBinding()
	{
		switch (dir)
		{
		case Direction.up:
			return "Up";
		case Direction.down:
			return "Down";
		case Direction.left:
			return "Left";
		case Direction.right:
			return "Right";
		}
		return string.Empty;
	}
}
