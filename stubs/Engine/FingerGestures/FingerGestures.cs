// Stand-in for the FingerGestures plug-in: pinch and drag recognizers whose gestures the Player raises (pinch D, drag DX DY).
using System.Collections.Generic;
using UnityEngine;

public delegate void GestureEventHandler<T>(T gesture);

public class PinchGesture
{
	/** The change in finger gap since the last event, in pixels. */
	public float Delta { get; internal set; }
}

public class DragGesture
{
	/** The move since the last event, in pixels. */
	public Vector2 DeltaMove { get; internal set; }
}

public abstract class GestureRecognizerTS<T> : MonoBehaviour
{
	public event GestureEventHandler<T> OnGesture;

	/** Calls the OnGesture handlers; an exception is reported (EngineLoop.Exceptions), not thrown. */
	internal void Raise(T gesture)
	{
		GestureEventHandler<T> handler = OnGesture;
		if (handler == null)
		{
			return;
		}
		try
		{
			handler(gesture);
		}
		catch (System.Exception e)
		{
			EngineLoop.Report(e);
		}
	}
}

public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
}

public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
}

/** The plug-in's input component; the static Raise methods are the stand-in's own (no FingerGestures counterpart). */
public class FingerGestures : MonoBehaviour
{
	/** One pinch of delta pixels on every active, enabled PinchRecognizer; returns how many got it. */
	public static int RaisePinch(float delta)
	{
		int count = 0;
		foreach (PinchRecognizer recognizer in Live<PinchRecognizer>())
		{
			recognizer.Raise(new PinchGesture { Delta = delta });
			count++;
		}
		return count;
	}

	/** One drag move of (dx, dy) pixels on every active, enabled DragRecognizer; returns how many got it. */
	public static int RaiseDrag(float dx, float dy)
	{
		int count = 0;
		foreach (DragRecognizer recognizer in Live<DragRecognizer>())
		{
			recognizer.Raise(new DragGesture { DeltaMove = new Vector2(dx, dy) });
			count++;
		}
		return count;
	}

	private static List<T> Live<T>() where T : MonoBehaviour
	{
		List<T> found = new List<T>();
		foreach (GameObject go in new List<GameObject>(EngineLoop.LiveObjects))
		{
			foreach (T recognizer in go.GetComponents<T>())
			{
				if (recognizer.isActiveAndEnabled)
				{
					found.Add(recognizer);
				}
			}
		}
		return found;
	}
}
