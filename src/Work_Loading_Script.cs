using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the work of the checkpoint that Gate_Opener hands over: when its loading bar is full, or the
/// keypad's enter button is pressed, Work_Complete carries out what the checkpoint's flags select.
/// </summary>
public class Work_Loading_Script : MonoBehaviour {

	public static Work_Loading_Script Instance;

	public GameObject Keypad;
	public Image Workload;
	public bool Active_Bar;
	public GameObject CheckPoint;

	void Start () {

		if(Instance == null)
		{
			Instance = this;
		}
	}

	void Update () {

		// The bar fills in 3 s.
		if(Active_Bar)
		{
			Workload.fillAmount += Time.deltaTime / 3f;
			if(Workload.fillAmount >= 1)
			{
				Active_Bar = false;
				Work_Complete ();
			}
		}
	}

	public void Work_Complete()
	{
		Keypad.SetActive (false);
		Gate_Opener Gate = CheckPoint.GetComponent<Gate_Opener> ();
		Gate.Loading_Bar.SetActive (false);

		if(Gate.Laser_Chk)
		{
			Gate.Turn_Off_Lasers ();
		}
		if(Gate.Door_Chk)
		{
			Gate.Open_Doors ();
		}
		if(Gate.Cam_Chk)
		{
			Gate.ShutOff_Cameras ();
		}
		if(Gate.Obj_Ac_Chk)
		{
			Gate.Active_Objects ();
		}

		if(Gate.Level_Complete)
		{
			Gate.Call_for_Level_Complete ();
		}
		else
		{
			Gate.Next_Checkpoint_Opener ();
		}
	}
}
