/*
 * Runs a single scene that holds every level: Start reads the saved level index from PlayerPrefs,
 * activates the matching level object and description, moves the player to that spawn point and
 * enables the player's NavMeshAgent 0.5 s later. Changing level means writing "Level" and
 * reloading the current scene. Completion and failure show the fader and open a panel 2 s later.
 * Failure and pause set Time.timeScale to 0, and the buttons set it back to 1 before they reload.
 * Enemies increase the kill count, and banner ads are shown or hidden when ADManager exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game_Controller : MonoBehaviour {

	/// <summary>
	/// Set by the first Start to run; enemies reach Enemy_Killed through it.
	/// </summary>
	public static Game_Controller Instance;

	public GameObject Player;
	public GameObject Fader;
	public GameObject LC_Panel;
	public GameObject LF_Panel;
	public GameObject P_Panel;
	public GameObject[] Levels;
	public GameObject[] Player_Spawn_Pos;

	public int Level_No;
	public int Enemy_KilledCount;

	public AudioClip Btn_Sound;

	public string[] LevelDescriptions;
	public Text LevelText;
	public  GameObject n_next;

	void Start () {

		if(Instance == null)
		{
			Instance = this;
		}

		// Level_No indexes Levels, LevelDescriptions and Player_Spawn_Pos, so each array needs an
		// entry for every saved index; the default is 0.
		Level_No = PlayerPrefs.GetInt ("Level", 0);
		print ("levelno"+Level_No);

		Levels [Level_No].SetActive (true);

		LevelText.text =  LevelDescriptions[Level_No];

		Player.transform.position = Player_Spawn_Pos [Level_No].transform.position;
		Player.transform.rotation = Player_Spawn_Pos [Level_No].transform.rotation;

		Invoke ("Active_Nav", 0.5f);

		Play_Music ();
		if (ADManager.Instance != null) {
			ADManager.Instance.HideBannerBottomLeft ();
			ADManager.Instance.HideBannerBottomRight ();
			ADManager.Instance.HideBannerTopLeft ();
			ADManager.Instance.HideBannerTopRight ();
		}

	}



	public void Set_Level(int i)
	{
		PlayerPrefs.SetInt ("Level", i);
		// Reloading re-runs Start, which reads the new Level value.
		Application.LoadLevel (Application.loadedLevel);

	}


	void Active_Nav()
	{
		Player.GetComponent <UnityEngine.AI.NavMeshAgent> ().enabled = true;
	}



	void Update () {
		
	}


	public void Enemy_Killed()
	{
		Play_Sound ();
		Enemy_KilledCount++; 
	}


	public void Level_Complete()
	{
		Fader.SetActive (true);
		print ("Level_Complete");
		// Unlocks the next index, keeping a higher one. Next does the same and also sets Level.
		PlayerPrefs.SetInt("Unlocked_Level",Mathf.Max(Level_No + 1, PlayerPrefs.GetInt("Unlocked_Level", 0)));  

		if (Level_No == 10 || Level_No == 11) {
			n_next.SetActive (true);
		}

		// Time is not paused here, so the scaled 2 s delay elapses normally.
		Invoke ("Open_LC_Panel", 2f);
	}


	public void Open_LC_Panel()
	{
		Play_Sound();
		LC_Panel.SetActive (true);

		if (ADManager.Instance != null) {
			ADManager.Instance.ShowBannerTopLeft ();
			ADManager.Instance.ShowBannerTopRight ();
			ADManager.Instance.GamePlay ();
		}
	}

	public void Level_Failed()
	{
		Fader.SetActive (true);
		Invoke ("Open_LF_Panel", 2f);
		print ("Level_Failed");

	}


	public void Open_LF_Panel()
	{
		// Pauses the game once the failure panel opens.
		Time.timeScale = 0;
		Play_Sound();
		LF_Panel.SetActive (true);

		if (ADManager.Instance != null) {
			ADManager.Instance.ShowBannerTopLeft ();
			ADManager.Instance.ShowBannerTopRight ();
			ADManager.Instance.GamePlay ();
		}

	}


	public void Pause_Btn()
	{
		Play_Sound ();
		P_Panel.SetActive (true);

		if (ADManager.Instance != null) {
			ADManager.Instance.GamePlay ();
			ADManager.Instance.ShowBannerTopLeft ();
			ADManager.Instance.ShowBannerTopRight ();
		}

		Time.timeScale = 0;
	}


	public void Resume()
	{
		Play_Sound ();
		Time.timeScale = 1;
		P_Panel.SetActive (false);

		if (ADManager.Instance != null) {
			ADManager.Instance.HideBannerTopLeft ();
			ADManager.Instance.HideBannerTopRight ();

		}

	}

	public void Restart()
	{
		if (ADManager.Instance != null) {
			ADManager.Instance.HideBannerTopLeft ();
			ADManager.Instance.HideBannerTopRight ();

		}
		Play_Sound ();
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}


	public void Next()
	{
		Play_Sound ();
		Time.timeScale = 1;

		PlayerPrefs.SetInt("Unlocked_Level",Mathf.Max(Level_No + 1, PlayerPrefs.GetInt("Unlocked_Level", 0))); 
		// Each later reload reads this index.
		PlayerPrefs.SetInt ("Level", Level_No + 1);
		Application.LoadLevel (Application.loadedLevel);

	}

	public void Home()
	{
		Play_Sound ();
		Time.timeScale = 1;

		if (ADManager.Instance != null) {
			ADManager.Instance.HideBannerTopLeft ();
			ADManager.Instance.HideBannerTopRight ();
			ADManager.Instance.ShowBannerBottomLeft ();
			ADManager.Instance.ShowBannerBottomRight ();

		}
		// Loads the scene at build index 1.
		Application.LoadLevel (1);
	}



	public void Play_Music()
	{
		// Music and Sounds default to 1 (on); any other stored value mutes them.
		if(PlayerPrefs.GetInt("Music",1) == 1)
		{
			gameObject.GetComponent<AudioSource> ().Play (); 
		}
	}



	public void Play_Sound()
	{
		if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
			gameObject.GetComponent<AudioSource> ().PlayOneShot (Btn_Sound);
		}
	}




}
