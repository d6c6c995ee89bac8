using UnityEngine;

/// <summary>
/// Security camera that turns about y a little each frame. Active_Cam marks a camera that feeds a
/// screen. Disabling this script stops the turning.
/// </summary>
public class Camera_Rotater : MonoBehaviour {

	public bool Active_Cam;

	void Update () {
		gameObject.transform.Rotate (0, 1, 0);
	}
}
