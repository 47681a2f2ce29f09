// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): raises its touch events from the touches that
// the host feeds through EngineLoop.Tap and EngineLoop.Swipe.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public Vector2 position;
		public Vector2 startPosition;
		public Vector2 deltaPosition;
		public Vector2 swipeVector;
		public bool isOverGui;

		public Vector3 GetTouchToWorldPoint(float z)
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
		}
	}

	public class EasyTouch : MonoBehaviour
	{
		public enum Phase { Start, Swipe, End }
		public delegate void TouchStartHandler(Gesture gesture);
		public delegate void TouchDownHandler(Gesture gesture);
		public delegate void TouchUpHandler(Gesture gesture);
		public delegate void SwipeHandler(Gesture gesture);
		public static event TouchStartHandler On_TouchStart;
		public static event TouchDownHandler On_TouchDown;
		public static event TouchUpHandler On_TouchUp;
		public static event SwipeHandler On_Swipe;

		static Vector2 s_Start;

		/// <summary>Called by the host's input: raises the events of one touch phase.</summary>
		public static void Feed(Phase phase, Vector2 pos, Vector2 delta)
		{
			if (phase == Phase.Start) s_Start = pos;
			var g = new Gesture { position = pos, startPosition = s_Start, deltaPosition = delta, swipeVector = pos - s_Start };
			switch (phase)
			{
				case Phase.Start:
					if (On_TouchStart != null) On_TouchStart(g);
					if (On_TouchDown != null) On_TouchDown(g);
					break;
				case Phase.Swipe:
					if (On_Swipe != null) On_Swipe(g);
					// Touch-down fires only when Feed is called, so a held, unmoving touch raises
					// nothing until its End; EasyTouch raises On_TouchDown every frame the finger
					// stays down.
					if (On_TouchDown != null) On_TouchDown(g);
					break;
				case Phase.End:
					if (On_TouchUp != null) On_TouchUp(g);
					break;
			}
		}
	}
}
