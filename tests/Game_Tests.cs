/*
 * Runs the game through Example.Load and Example.Play and checks what the scripts leave on the
 * objects, in PlayerPrefs and in Time. Every test starts with Load, which writes the prefs the
 * scene reads, resets Time.timeScale and the input axes and then rebuilds the scene, because those
 * statics outlive a scene load. All engine state is static (the object list, timers, clock and the
 * scripts' Instance fields), so the assembly turns off parallel test runs. Play_Until waits up to
 * 100 frames of 0.1 s, that is 10 s of game time, for a condition and then asserts it.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh game scene, built by the example and played on the stand-in engine.
/// </summary>
public class Game_Tests
{
	/// <summary>
	/// Read on each use, so after a scene reload it gives the new controller rather than the
	/// destroyed one.
	/// </summary>
	static Game_Controller Game => Game_Controller.Instance;
	static Work_Loading_Script Work => Work_Loading_Script.Instance;
	/// <summary>
	/// GameObject.Find sees only objects active in the hierarchy; for an inactive or missing object
	/// it gives null and GetComponent throws.
	/// </summary>
	static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	static void Load(int level = 0, int music = 1, int sounds = 1)
	{
		PlayerPrefs.SetInt("Level", level);
		PlayerPrefs.SetInt("Unlocked_Level", 0);
		PlayerPrefs.SetInt("Music", music);
		PlayerPrefs.SetInt("Sounds", sounds);
		// A test that pauses or fails a level leaves timeScale at 0, and at 0 every later frame
		// has a deltaTime of 0, so no timer would ever come due.
		Time.timeScale = 1;
		// The orbit camera test leaves large Mouse Y values behind.
		Input.Axes.Clear();
		Example.Load();
	}

	static void Play_Until(Func<bool> done)
	{
		for(int i = 0; i < 100 && !done(); i++)
		{
			Example.Play(0.1f);
		}
		Assert.True(done());
	}

	[Fact]
	public void Level_Start_Uses_The_Saved_Level_And_Turns_The_Agent_On_After_Half_A_Second()
	{
		Load(1);
		Assert.True(Game.Levels[1].activeSelf);
		Assert.False(Game.Levels[0].activeSelf);
		Assert.Equal("Reach the exit", Game.LevelText.text);
		Assert.Equal(Game.Player_Spawn_Pos[1].transform.position, Game.Player.transform.position);
		Assert.True(Game.GetComponent<AudioSource>().isPlaying);
		NavMeshAgent agent = Game.Player.GetComponent<NavMeshAgent>();
		// Load already played one frame; four more frames leave the agent off and the fifth turns
		// it on.
		Example.Play(0.4f);
		Assert.False(agent.enabled);
		Example.Play(0.1f);
		Assert.True(agent.enabled);
	}

	[Fact]
	public void Set_Level_Reloads_The_Scene_At_The_Chosen_Level()
	{
		Load(0);
		Game_Controller old = Game;
		old.Set_Level(1);
		Example.Play(0.1f);
		// True because a destroyed object compares equal to null, even though old still holds the
		// reference.
		Assert.True(old == null);
		Assert.Equal(1, Game.Level_No);
		Assert.True(Game.Levels[1].activeSelf);
	}

	[Fact]
	public void Enemy_Killed_Counts_Each_Kill_With_A_Click()
	{
		Load();
		Game.Enemy_Killed();
		Game.Enemy_Killed();
		Assert.Equal(2, Game.Enemy_KilledCount);
		Assert.Equal(2, Game.GetComponent<AudioSource>().Played.Count);
	}

	[Fact]
	public void Level_Complete_Unlocks_The_Next_Level_And_Opens_The_Panel_After_Two_Seconds()
	{
		Load(1);
		Game.Level_Complete();
		Assert.True(Game.Fader.activeSelf);
		// Completing level 1 stores 2, one above the level played.
		Assert.Equal(2, PlayerPrefs.GetInt("Unlocked_Level"));
		// 1.9 s is 19 frames; the panel appears on the 20th.
		Example.Play(1.9f);
		Assert.False(Game.LC_Panel.activeSelf);
		Example.Play(0.1f);
		Assert.True(Game.LC_Panel.activeSelf);
		// An unlocked level of 2 completed from level 0 must stay 2 rather than drop to 1.
		Load(0);
		PlayerPrefs.SetInt("Unlocked_Level", 2);
		Game.Level_Complete();
		Assert.Equal(2, PlayerPrefs.GetInt("Unlocked_Level"));
	}

	[Fact]
	public void Level_Failed_Opens_The_Panel_After_Two_Seconds_And_Freezes_Time()
	{
		Load();
		Game.Level_Failed();
		Assert.True(Game.Fader.activeSelf);
		Example.Play(1.9f);
		Assert.False(Game.LF_Panel.activeSelf);
		Example.Play(0.1f);
		Assert.True(Game.LF_Panel.activeSelf);
		// Time is frozen only once the panel is shown, after the 2 s delay has run on scaled time.
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void Pause_And_Resume_Show_The_Panel_And_Stop_Time()
	{
		Load();
		Game.Pause_Btn();
		Assert.True(Game.P_Panel.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Game.Resume();
		Assert.False(Game.P_Panel.activeSelf);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Restart_Next_And_Home_Load_Their_Scenes()
	{
		Load(0);
		Game_Controller old = Game;
		// Set to 0 first so the assertion below shows that Restart itself brings time back to 1.
		Time.timeScale = 0;
		Game.Restart();
		Example.Play(0.1f);
		Assert.True(old == null);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Game.Level_No);
		Game.Next();
		Example.Play(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
		Assert.Equal(1, PlayerPrefs.GetInt("Unlocked_Level"));
		Assert.Equal(1, Game.Level_No);
		Game.Home();
		// Nothing is registered under build index 1, so LoadLevel destroys every object and builds
		// nothing; the destroyed controller then compares equal to null.
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Game == null);
	}

	[Fact]
	public void Music_And_Sounds_Set_To_Zero_Are_Muted()
	{
		// Music and sounds both saved as 0.
		Load(0, 0, 0);
		Game.Enemy_Killed();
		Assert.False(Game.GetComponent<AudioSource>().isPlaying);
		Assert.Empty(Game.GetComponent<AudioSource>().Played);
	}

	[Fact]
	public void Enemies_Start_With_Their_Stopping_Distance_And_A_Walker_Patrols()
	{
		Load();
		Enemy_Controller bat = Find<Enemy_Controller>("Bat_Enemy"), rifle = Find<Enemy_Controller>("Rifle_Enemy");
		Assert.Equal(0.25f, bat.E_Nav.stoppingDistance);
		Assert.Equal(0.8f, rifle.E_Nav.stoppingDistance);
		Assert.True(rifle.E_Anim.GetBool("Idle"));
		Assert.True(bat.E_Anim.GetBool("Walk"));
		Example.Play(bat.Walk_Time);
		Assert.True(bat.E_Anim.GetBool("Idle"));
		Assert.False(bat.E_Anim.GetBool("Walk"));
		// The exact comparison with 180 works because the engine keeps Euler angles as they were
		// set.
		Play_Until(() => bat.transform.eulerAngles.y == 180);
		Assert.True(bat.E_Anim.GetBool("Idle"));
		Example.Play(1);
		Assert.True(bat.E_Anim.GetBool("Walk"));
	}

	[Fact]
	public void An_Alerted_Enemy_Chases_Attacks_Within_Its_Stopping_Distance_And_Chases_Again()
	{
		Load();
		Enemy_Controller rifle = Find<Enemy_Controller>("Rifle_Enemy");
		rifle.Alert_Enemy();
		Assert.True(rifle.Alert);
		Example.Play(0.1f);
		Assert.True(rifle.E_Anim.GetBool("Run"));
		Play_Until(() => rifle.Reached);
		Assert.True(rifle.E_Nav.remainingDistance <= 0.8f);
		Assert.True(rifle.E_Anim.GetBool("Fire"));
		Assert.False(rifle.E_Anim.GetBool("Run"));
		// Moving the player 5 m behind the origin puts it well outside the rifle's 0.8 m stopping
		// distance, so the rifle should stop firing and run again.
		Game.Player.transform.position = new Vector3(0, 0, -5);
		Example.Play(0.2f);
		Assert.False(rifle.Reached);
		Assert.True(rifle.E_Anim.GetBool("Run"));
	}

	[Fact]
	public void Damage_Lowers_Health_And_At_Zero_The_Enemy_Dies_And_Is_Gone_Five_Seconds_Later()
	{
		Load();
		Enemy_Controller bat = Find<Enemy_Controller>("Bat_Enemy"), rifle = Find<Enemy_Controller>("Rifle_Enemy");
		bat.Damage(50);
		// A hit of 50 leaves 92.5 health, and the bar shows it as 0.925, the health over 100.
		Assert.Equal(92.5f, bat.Health);
		Assert.Equal(0.925f, bat.Health_Bar.fillAmount, 4);
		Assert.True(bat.E_Anim.GetBool("Hit"));
		Example.Play(0.3f);
		Assert.True(bat.Reached);
		Assert.True(bat.E_Anim.GetBool("Fire"));
		bat.Damage(900);
		Assert.True(bat.E_Anim.GetBool("Death"));
		Assert.Equal("Untagged", bat.tag);
		Assert.False(bat.E_Nav.enabled);
		Assert.Equal(1, Game.Enemy_KilledCount);
		// The rifle dies in the next frame rather than at once.
		rifle.Sucide = true;
		Example.Play(0.1f);
		Assert.True(rifle.E_Anim.GetBool("Death"));
		Assert.Equal(2, Game.Enemy_KilledCount);
		// 49 more frames: the bat, killed before the 0.1 s frame, has now been dead 5.0 s and is
		// gone, while the rifle, killed during that frame, has had only 4.9 s.
		Example.Play(4.9f);
		Assert.True(bat == null);
		Assert.False(rifle == null);
	}

	[Fact]
	public void Animation_Events_Fire_A_Bullet_Stop_The_Muzzle_And_Switch_The_Bat()
	{
		Load();
		Enemy_Controller bat = Find<Enemy_Controller>("Bat_Enemy"), rifle = Find<Enemy_Controller>("Rifle_Enemy");
		rifle.Shoot_Weapon();
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		Vector3 aim = rifle.Aim_Point.transform.position;
		// The bullet starts at the rifle's Aim_Point, 0.5 m ahead of it in z, at (6, 0, 10.5).
		Assert.Equal(aim, bullet.transform.position);
		// Layer 8 is the one the engine's LayerMask table names "Enemy".
		Assert.Equal(8, bullet.layer);
		Assert.True(rifle.Muzzle.activeSelf);
		Assert.Single(rifle.GetComponent<AudioSource>().Played);
		Example.Play(0.1f);
		// Moving 0.8 m along z in one 0.1 s frame means a velocity of 8 m/s.
		Assert.Equal(aim.z + 0.8f, bullet.transform.position.z, 4);
		rifle.Stop_Muzzle();
		Assert.False(rifle.Muzzle.activeSelf);
		bat.Set_Collider_Active("Bat");
		Assert.True(bat.Bat.GetComponent<BoxCollider>().enabled);
		bat.Set_Collider_Off("Bat");
		Assert.False(bat.Bat.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void A_Checkpoint_Appears_Only_When_Every_Listed_Enemy_Is_Gone_Or_At_Start()
	{
		Load();
		Gate_Opener check = Find<Gate_Opener>("CheckPoint_1");
		Find<Enemy_Controller>("Bat_Enemy").Sucide = true;
		// 5.2 s is enough for the bat to be gone while the rifle is still alive, so the checkpoint
		// must stay hidden.
		Example.Play(5.2f);
		Find<Enemy_Controller>("Rifle_Enemy").Sucide = true;
		Example.Play(0.2f);
		Assert.False(check.GetComponent<MeshRenderer>().enabled);
		// The rifle has now been dead 5.1 to 5.2 s, past its 5 s delay, so every listed enemy is
		// gone.
		Example.Play(5);
		Assert.True(check.GetComponent<MeshRenderer>().enabled);
		Assert.True(check.GetComponent<BoxCollider>().enabled);
		// Level_1's checkpoint lists no enemies and is shown from the start.
		Load(1);
		Assert.True(Find<MeshRenderer>("CheckPoint_L1").enabled);
	}

	[Fact]
	public void Entering_A_Checkpoint_Stops_The_Player_And_Hands_It_Over_A_Second_Later()
	{
		Load(1);
		Gate_Opener check = Find<Gate_Opener>("CheckPoint_L1");
		// A non-zero knob offset, so the test can see entry reset it to zero.
		Joystick.Instance.newPos = new Vector3(1, 0, 0);
		Game.Player.transform.position = check.transform.position;
		// The player is placed exactly on the checkpoint, so their 1 m boxes overlap and the next
		// frame sends OnTriggerStay.
		Example.Play(0.1f);
		Assert.True(check.Loading_Bar.activeSelf);
		Assert.Equal(Vector3.zero, Joystick.Instance.newPos);
		Assert.False(check.GetComponent<BoxCollider>().enabled);
		// 0.9 s after entry no handover yet; the next frame, 1 s after entry, gives
		// Work_Loading_Script the checkpoint.
		Example.Play(0.9f);
		Assert.Null(Work.CheckPoint);
		Example.Play(0.1f);
		Assert.Same(check.gameObject, Work.CheckPoint);
		Assert.True(Work.Active_Bar);
		Assert.Equal(0, Work.Workload.fillAmount);
		Assert.False(Work.Keypad.activeSelf);
	}

	[Fact]
	public void Work_Done_Runs_What_The_Checkpoint_Flags_Select()
	{
		Load();
		Gate_Opener check_1 = Find<Gate_Opener>("CheckPoint_1"), check_2 = check_1.Next_CheckPoint.GetComponent<Gate_Opener>();
		Transform head = check_1.Cams[0].transform.GetChild(0), body = head.GetChild(0).GetChild(0);
		GameObject screen = GameObject.Find("Screen");
		check_1.Loading_Bar.SetActive(true);
		// Hands check_1 over by hand, as Gate_Opener would, so Update fills the bar from 0 and
		// then calls Work_Complete.
		Work.CheckPoint = check_1.gameObject;
		Work.Workload.fillAmount = 0;
		Work.Active_Bar = true;
		Play_Until(() => !Work.Active_Bar);
		Assert.False(check_1.Loading_Bar.activeSelf);
		Assert.True(check_1.Doors[0].GetComponent<Animator>().enabled);
		// The head has turned while active; an unchanged angle after one more frame shows its
		// Camera_Rotater was disabled.
		float turn = head.eulerAngles.y;
		Example.Play(0.1f);
		Assert.True(turn > 0 && turn == head.eulerAngles.y);
		// Children 0 and 2 of Cam_Body are Cam_Light and Cam, in the order Build_Scene made them.
		Assert.False(body.GetChild(0).gameObject.activeSelf);
		Assert.False(body.GetChild(2).gameObject.activeSelf);
		Assert.False(screen.activeSelf);
		Assert.True(check_2.gameObject.activeSelf);
		Assert.True(check_2.GetComponent<MeshRenderer>().enabled);
		// check_1 does not complete the level, so Work_Complete opens the next checkpoint instead
		// and the fader stays off.
		Assert.False(Game.Fader.activeSelf);

		Work.CheckPoint = check_2.gameObject;
		Work.Keypad.SetActive(true);
		// Calling Work_Complete directly is the keypad's enter button.
		Work.Work_Complete();
		Assert.False(Work.Keypad.activeSelf);
		// Destroying a component takes it off its object's list at once, so GetComponent finds
		// nothing.
		Assert.True(check_2.Lasers.GetComponent<Rigidbody>() == null);
		Assert.True(check_2.Lasers.GetComponent<BoxCollider>() == null);
		Assert.False(check_2.Lasers.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(check_2.Objs_toActive[0].activeSelf);
		Assert.True(Game.Fader.activeSelf);
	}

	[Fact]
	public void The_Orbit_Camera_Turns_Around_The_Gun_With_Its_Pitch_Clamped()
	{
		Load();
		Transform cam = GameObject.Find("Main Camera").transform, gun = GameObject.Find("Gun").transform;
		Input.Axes["Mouse X"] = 1;
		Example.Play(0.1f);
		// Mouse X of 1 turns the camera 5 degrees in one frame.
		Assert.Equal(5, cam.eulerAngles.y, 4);
		Assert.Equal(Math.Sqrt(9.08), Vector3.Distance(cam.position, gun.position), 4);
		Input.Axes["Mouse Y"] = -100;
		Example.Play(0.1f);
		// Mouse Y of -100 and 100 hit the pitch limits of 80 and -20; the engine keeps -20 as it
		// is rather than wrapping it to 340.
		Assert.Equal(80, cam.eulerAngles.x);
		Input.Axes["Mouse Y"] = 100;
		Example.Play(0.1f);
		Assert.Equal(-20, cam.eulerAngles.x);
		// The last frame asserts nothing: the test passes if a frame runs without throwing while
		// Gun is inactive and out of Find's reach.
		gun.gameObject.SetActive(false);
		Example.Play(0.1f);
	}

	[Fact]
	public void Checkpoint_Rules_Keypad_Before_Bar_Doors_Once_And_No_Enemies_To_Wait_For()
	{
		Load();
		Gate_Opener check_1 = Find<Gate_Opener>("CheckPoint_1");
		// With Laser_Chk set, Open_Loading shows the keypad and leaves the bar off.
		check_1.Laser_Chk = true;
		check_1.Open_Loading();
		Assert.True(Work.Keypad.activeSelf);
		Assert.False(Work.Active_Bar);
		// Doors open only once: after the Animator is switched off by hand, a second call leaves
		// it off.
		check_1.Open_Doors();
		Animator door = check_1.Doors[0].GetComponent<Animator>();
		door.enabled = false;
		check_1.Open_Doors();
		Assert.False(door.enabled);
		// An empty enemy list leaves nothing to wait for, so the checkpoint shows on the next
		// frame.
		check_1.Enemies = new GameObject[0];
		Example.Play(0.1f);
		Assert.True(check_1.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void Shut_Off_Cameras_Falls_Back_To_Camera_Tagged_Rigs_And_Leaves_Other_Screens_On()
	{
		Load();
		Gate_Opener check_1 = Find<Gate_Opener>("CheckPoint_1");
		// A second screen, tagged "Screen" but fed by another texture, must stay on when check_1's
		// cameras shut off.
		GameObject rig = check_1.Cams[0], other = new GameObject("Other_Screen") { tag = "Screen" };
		other.AddComponent<MeshRenderer>().material.mainTexture = new RenderTexture { name = "Other_Feed" };
		// With no Cams listed, ShutOff_Cameras falls back to objects tagged "Camera", which here
		// is only Cam_Rig.
		check_1.Cams = new GameObject[0];
		check_1.ShutOff_Cameras();
		Assert.False(rig.transform.GetChild(0).GetComponent<Camera_Rotater>().enabled);
		Assert.True(GameObject.Find("Screen") == null);
		Assert.True(other.activeSelf);
		Assert.False(check_1.Active_Bar);
	}
}
