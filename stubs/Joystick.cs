// Stand-in for the on-screen joystick of Unity's Standard Assets: newPos is the knob's offset, and
// the player moves while it is not zero.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public class Joystick : MonoBehaviour {

		public static Joystick Instance;

		public Vector3 newPos;

		void Start () {

			if(Instance == null)
			{
				Instance = this;
			}
		}
	}
}
