// The start: plays the engine's part. It builds the game scene, registers it under build index 2,
// loads it and plays a level frame by frame as the player's input, the UI's buttons and the
// animation events would, printing a line (starting with *) for each step.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Example
{
	static void Main()
	{
		// Load has already run one 0.1 s frame, so every script active at that point has had
		// Start; Work_Loading_Script, for one, sets its Instance there.
		Load();
		Game_Controller game = Game_Controller.Instance;
		Transform player = game.Player.transform;
		Say($"Level {game.Level_No} starts: \"{game.LevelText.text}\", player at {player.position}, music {game.GetComponent<AudioSource>().isPlaying}, agent on {player.GetComponent<NavMeshAgent>().enabled}");
		// Play(0.5f) runs 5 frames; the print shows whether the agent, created disabled in
		// Build_Scene, is on after them.
		Play(0.5f);
		Say($"0.5 s later the player's agent is on: {player.GetComponent<NavMeshAgent>().enabled}");

		// GameObject.Find sees only objects active in the hierarchy, so the enemies are found only
		// if Level_0, built inactive, has been switched on by now; otherwise Find gives null and
		// GetComponent throws.
		Enemy_Controller bat = GameObject.Find("Bat_Enemy").GetComponent<Enemy_Controller>(), rifle = GameObject.Find("Rifle_Enemy").GetComponent<Enemy_Controller>();
		Say($"Bat patrols: Walk {bat.E_Anim.GetBool("Walk")}, stops at {bat.E_Nav.stoppingDistance}; Rifle idle {rifle.E_Anim.GetBool("Idle")}, stops at {rifle.E_Nav.stoppingDistance}");
		// Walk_Time is 2 from Build_Scene, so this plays 20 frames.
		Play(bat.Walk_Time);
		Say($"Bat idles: Idle {bat.E_Anim.GetBool("Idle")}");
		// Frames of 0.1 s until the bat's y angle leaves 0; the loop has no upper bound and ends
		// only once something turns the bat.
		while(bat.transform.eulerAngles.y == 0)
		{
			Play(0.1f);
		}
		Say($"Bat turns to {bat.transform.eulerAngles.y}");
		Play(1.1f);
		Say($"Bat walks again: Walk {bat.E_Anim.GetBool("Walk")}");

		// The axis is 1 for exactly one frame and then back to 0, so the camera gets one frame of
		// mouse movement.
		Input.Axes["Mouse X"] = 1;
		Play(0.1f);
		Input.Axes["Mouse X"] = 0;
		Transform cam = GameObject.Find("Main Camera").transform;
		Say($"Mouse X turns the orbit camera to {cam.eulerAngles}, at {cam.position}");

		rifle.Alert_Enemy();
		Play(0.1f);
		Say($"Rifle alerted: Run {rifle.E_Anim.GetBool("Run")}, {rifle.E_Nav.remainingDistance:0.00} m to go");
		// Waits, again with no bound, for Reached while the agent walks the rifle 0.1 s per step.
		while(!rifle.Reached)
		{
			Play(0.1f);
		}
		Say($"Rifle reaches the player at {rifle.transform.position} and attacks: Fire {rifle.E_Anim.GetBool("Fire")}");

		// Shoot_Weapon, Stop_Muzzle and the collider calls are made by hand in place of the
		// animation events.
		rifle.Shoot_Weapon();
		// Instantiate names a copy after its original plus "(Clone)", so this finds the copy of
		// the rifle's Bullet template.
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		Play(0.1f);
		Say($"Shoot_Weapon: bullet on layer {bullet.layer} at {bullet.transform.position}, muzzle on {rifle.Muzzle.activeSelf}, sound {rifle.GetComponent<AudioSource>().Played.Count}");
		rifle.Stop_Muzzle();
		bat.Set_Collider_Active("Bat");
		Say($"Stop_Muzzle: muzzle on {rifle.Muzzle.activeSelf}; Set_Collider_Active: bat collider on {bat.Bat.GetComponent<BoxCollider>().enabled}");
		bat.Set_Collider_Off("Bat");
		Say($"Set_Collider_Off: bat collider on {bat.Bat.GetComponent<BoxCollider>().enabled}");

		bat.Damage(50);
		rifle.Damage(50);
		Say($"Both hit by 50: health {bat.Health} and {rifle.Health}, bar {bat.Health_Bar.fillAmount}, Hit {bat.E_Anim.GetBool("Hit")}");
		Play(0.3f);
		Say($"They react and attack: Reached {bat.Reached}, Fire {bat.E_Anim.GetBool("Fire")}");
		bat.Damage(1000);
		rifle.Damage(1000);
		Say($"Both die: Death {bat.E_Anim.GetBool("Death")}, tag {rifle.tag}, kills {game.Enemy_KilledCount}");
		Gate_Opener check_1 = GameObject.Find("CheckPoint_1").GetComponent<Gate_Opener>();
		// 5.1 s is 51 frames.
		Play(5.1f);
		// Object's equality operator treats a destroyed object as null, so this is true once both
		// enemies are destroyed, although the references are still held.
		Say($"5 s later both are gone: {bat == null && rifle == null}; checkpoint 1 shown {check_1.GetComponent<MeshRenderer>().enabled}");

		// Placing the player on the checkpoint makes their 1 m BoxColliders overlap, so the next
		// frame sends OnTriggerStay to both, provided the checkpoint's collider is enabled by
		// then.
		player.position = check_1.transform.position;
		Play(0.1f);
		Say($"The player walks into checkpoint 1: loading bar {check_1.Loading_Bar.activeSelf}, joystick {Joystick.Instance.newPos}");
		Play(1);
		Work_Loading_Script work = Work_Loading_Script.Instance;
		Say($"1 s later the bar fills: {work.Active_Bar}, checkpoint {work.CheckPoint.name}");
		// Work_Loading_Script fills the bar by deltaTime / 3 per frame, so from 0 it takes about
		// 30 frames of 0.1 s before Active_Bar drops and Work_Complete runs.
		while(work.Active_Bar)
		{
			Play(0.1f);
		}
		// Cams[0] is Cam_Rig, whose first child Cam_Head carries the Camera_Rotater.
		GameObject head = check_1.Cams[0].transform.GetChild(0).gameObject;
		Say($"Bar full: door opens {check_1.Doors[0].GetComponent<Animator>().enabled}, camera turns {head.GetComponent<Camera_Rotater>().enabled}, screen on {GameObject.Find("Screen") != null}, checkpoint 2 shown {check_1.Next_CheckPoint.activeSelf}");

		Gate_Opener check_2 = check_1.Next_CheckPoint.GetComponent<Gate_Opener>();
		player.position = check_2.transform.position;
		Play(1.1f);
		Say($"The player walks into checkpoint 2: keypad shown {work.Keypad.activeSelf}");
		// Stands for the keypad's enter button; it acts on Work_Loading_Script.CheckPoint, and
		// check_2's flags from Build_Scene select Turn_Off_Lasers, Active_Objects and
		// Call_for_Level_Complete.
		work.Work_Complete();
		Say($"Keypad enter: lasers on {check_2.Lasers.transform.GetChild(0).gameObject.activeSelf}, {check_2.Objs_toActive[0].name} on {check_2.Objs_toActive[0].activeSelf}, fader {game.Fader.activeSelf}");
		Play(2);
		Say($"2 s later: level complete panel {game.LC_Panel.activeSelf}, unlocked level {PlayerPrefs.GetInt("Unlocked_Level")}");

		// A scene load destroys every object and reruns Build_Scene, after which the old
		// controller compares equal to null, so Instance is read again after the frame.
		game.Next();
		Play(0.1f);
		game = Game_Controller.Instance;
		Say($"Next: level {game.Level_No}, \"{game.LevelText.text}\", player at {game.Player.transform.position}, checkpoint shown {GameObject.Find("CheckPoint_L1").GetComponent<MeshRenderer>().enabled}");
		game.Pause_Btn();
		Say($"Pause: panel {game.P_Panel.activeSelf}, time scale {Time.timeScale}");
		game.Resume();
		Say($"Resume: panel {game.P_Panel.activeSelf}, time scale {Time.timeScale}");
		game.Level_Failed();
		Play(2);
		Say($"Level_Failed: fader {game.Fader.activeSelf}, panel {game.LF_Panel.activeSelf}, time scale {Time.timeScale}");
		game.Restart();
		Play(0.1f);
		Say($"Restart: level {Game_Controller.Instance.Level_No}, time scale {Time.timeScale}");
		Game_Controller.Instance.Set_Level(0);
		Play(0.1f);
		Say($"Set_Level(0): level {Game_Controller.Instance.Level_No}, \"{Game_Controller.Instance.LevelText.text}\"");
		Game_Controller.Instance.Home();
		// An index with no entry in Build_Settings builds nothing, so after such a load no objects
		// are left.
		Say($"Home: scene {Application.loadedLevel} loaded, game controller gone {Game_Controller.Instance == null}");
	}

	static void Say(string line) => Console.WriteLine("* " + line);

	/// <summary>
	/// Registers the game scene under build index 2, loads it and plays its first frame.
	/// </summary>
	public static void Load()
	{
		// Registered before LoadLevel, which looks the index up and builds nothing when it is
		// missing.
		SceneManager.Build_Settings[2] = Build_Scene;
		// LoadLevel destroys every object and clears all timers first, so each call gives a fresh
		// scene; a destroyed script's Instance compares equal to null, which lets the new scripts
		// take those fields over in Start.
		Application.LoadLevel(2);
		Play(0.1f);
	}

	/// <summary>
	/// Plays frames of 0.1 s.
	/// </summary>
	public static void Play(float seconds)
	{
		// Math.Round(seconds * 10) frames: 0.5 gives 5, 2 gives 20, 0.25 gives 2 since halves
		// round to even, and under 0.05 s runs none.
		for(int i = 0; i < Math.Round(seconds * 10); i++)
		{
			// Engine.Frame scales the 0.1 s by Time.timeScale, so at 0 scripts still update but
			// game time stands still.
			Engine.Frame(0.1f);
		}
	}

	/// <summary>
	/// Builds the game scene as its scene file would hold it.
	/// </summary>
	static void Build_Scene()
	{
		// The engine walks objects in creation order, so each frame reaches ADManager and Joystick
		// before the player, the controller and the level.
		new GameObject("ADManager").AddComponent<ADManager>();
		new GameObject("Joystick").AddComponent<Joystick>();
		GameObject player = Make("Player", null, "Player");
		player.AddComponent<BoxCollider>();
		// The player's agent starts disabled.
		player.AddComponent<NavMeshAgent>().enabled = false;
		// Gun is a child of the player, so it moves with the player through the Transform position
		// setter.
		Make("Gun", player, "Gun");
		new GameObject("Main Camera").AddComponent<RCC_CameraOrbit>().distance = 3;

		Game_Controller game = new GameObject("Game_Controller").AddComponent<Game_Controller>();
		game.gameObject.AddComponent<AudioSource>();
		game.Btn_Sound = new AudioClip { name = "Click" };
		game.Player = player;
		game.Fader = Make("Fader", null, active: false);
		game.LC_Panel = Make("LC_Panel", null, active: false);
		game.LF_Panel = Make("LF_Panel", null, active: false);
		game.P_Panel = Make("P_Panel", null, active: false);
		game.n_next = Make("n_next", null, active: false);
		game.LevelText = new GameObject("LevelText").AddComponent<Text>();
		game.LevelDescriptions = new[] { "Clear the lab", "Reach the exit" };
		// Both levels start inactive; everything under an inactive level is skipped by Find,
		// Start, Update, movement and trigger checks until the level is switched on.
		GameObject level = Make("Level_0", null, active: false);
		game.Levels = new[] { level, Make("Level_1", null, active: false) };
		// Spawn_0 is at the origin, Spawn_1 at x 20.
		game.Player_Spawn_Pos = new[] { Make("Spawn_0", null), Make("Spawn_1", null, x: 20) };

		Work_Loading_Script work = new GameObject("Work_Loading").AddComponent<Work_Loading_Script>();
		work.Keypad = Make("Keypad", null, active: false);
		work.Workload = new GameObject("Workload").AddComponent<Image>();
		// One loading bar is shared by all three checkpoints.
		GameObject loading_Bar = Make("Loading_Bar", null, active: false);

		Make("Random_P", level);
		// Both enemies stand at z 10, the bat at x 0 and the rifle at x 6.
		Enemy_Controller bat = Enemy("Bat_Enemy", level, 0, Enemy_Controller.E_Weapon.Bat), rifle = Enemy("Rifle_Enemy", level, 6, Enemy_Controller.E_Weapon.Rifle);
		bat.E_B = Enemy_Controller.E_Behave.Walk;
		bat.Walk_Time = 2;

		// Both checkpoints are at z -10, check_1 at x 0 and check_2 at x 10.
		Gate_Opener check_1 = Checkpoint("CheckPoint_1", level, 0, loading_Bar), check_2 = Checkpoint("CheckPoint_2", level, 10, loading_Bar);
		// Hidden and with its collider off, check_1 at first cannot overlap the player.
		check_1.GetComponent<MeshRenderer>().enabled = false;
		check_1.GetComponent<BoxCollider>().enabled = false;
		check_1.EnemyKilled_Checker = true;
		check_1.Enemies = new[] { bat.gameObject, rifle.gameObject };
		check_1.Active_Bar = check_1.Door_Chk = check_1.Open_Door = check_1.Cam_Chk = true;
		GameObject door = Make("Door", level);
		door.AddComponent<Animator>().enabled = false;
		check_1.Doors = new[] { door };
		// Cam_Rig holds Cam_Head, Cam_Arm and Cam_Body in a chain; only the rig is tagged
		// "Camera", the tag ShutOff_Cameras falls back to.
		GameObject rig = Make("Cam_Rig", level, "Camera"), head = Make("Cam_Head", rig), body = Make("Cam_Body", Make("Cam_Arm", head));
		head.AddComponent<Camera_Rotater>().Active_Cam = true;
		// Cam_Body's children in order are Cam_Light, Cam_Lens and Cam; lookups by child index
		// rely on this order.
		Make("Cam_Light", body);
		Make("Cam_Lens", body);
		// One RenderTexture serves as the camera's target and the screen's texture, which is what
		// ties that screen to this camera.
		RenderTexture feed = new RenderTexture { name = "Cam_Feed" };
		Make("Cam", body).AddComponent<Camera>().targetTexture = feed;
		Make("Screen", level, "Screen").AddComponent<MeshRenderer>().material.mainTexture = feed;
		check_1.Cams = new[] { rig };
		check_1.Next_CheckPoint = check_2.gameObject;

		// check_2 starts inactive, so none of its scripts run until it is switched on.
		check_2.gameObject.SetActive(false);
		check_2.Laser_Chk = check_2.Obj_Ac_Chk = check_2.Level_Complete = true;
		// Lasers sit at z -30, apart from everything else.
		check_2.Lasers = Make("Lasers", level, z: -30);
		check_2.Lasers.AddComponent<Rigidbody>();
		check_2.Lasers.AddComponent<BoxCollider>();
		Make("Laser_Beams", check_2.Lasers);
		check_2.Objs_toActive = new[] { Make("Bridge", level, active: false) };

		// Level_1's only checkpoint, at x 20 like Spawn_1 but 10 m away in z, so the player does
		// not overlap it on spawning.
		Gate_Opener check_3 = Checkpoint("CheckPoint_L1", game.Levels[1], 20, loading_Bar);
		check_3.Active_Chk = check_3.Active_Bar = check_3.Level_Complete = true;
	}

	static GameObject Make(string name, GameObject parent, string tag = "Untagged", bool active = true, float x = 0, float z = 0)
	{
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.parent = parent?.transform;
		// x and z are offsets from the parent's position, or from the origin when there is no
		// parent.
		g.transform.position = (parent ? parent.transform.position : Vector3.zero) + new Vector3(x, 0, z);
		g.SetActive(active);
		return g;
	}

	static Enemy_Controller Enemy(string name, GameObject level, float x, Enemy_Controller.E_Weapon weapon)
	{
		// Enemies are tagged "Enemy" and placed 10 m along z from their level.
		GameObject g = Make(name, level, "Enemy", x: x, z: 10);
		g.AddComponent<Animator>();
		g.AddComponent<NavMeshAgent>();
		g.AddComponent<BoxCollider>();
		g.AddComponent<AudioSource>();
		Enemy_Controller e = g.AddComponent<Enemy_Controller>();
		e.E_W = weapon;
		e.Health_Bar = Make("Health_Bar", g).AddComponent<Image>();
		e.Weapon = Make("Weapon", g);
		e.Crouch_Weapon = Make("Crouch_Weapon", g);
		e.Weapon_Idle = Make("Weapon_Idle", g);
		e.Fire_Weapon = Make("Fire_Weapon", g);
		e.Head = Make("Head", g);
		// The aim point is 0.5 m ahead of the enemy in z.
		e.Aim_Point = Make("Aim_Point", g, z: 0.5f);
		e.Muzzle = Make("Muzzle", g);
		e.Bat = Make("Bat", g);
		e.Bat.AddComponent<BoxCollider>().enabled = false;
		// The bullet template sits at the root, 100 m along x, not under the enemy.
		e.Bullet = Make("Bullet", null, x: 100);
		e.Bullet.AddComponent<Rigidbody>();
		e.Fire_Sound = new AudioClip { name = "Fire" };
		return e;
	}

	static Gate_Opener Checkpoint(string name, GameObject level, float x, GameObject loading_Bar)
	{
		// Checkpoints are placed 10 m back in z from their level.
		GameObject g = Make(name, level, x: x, z: -10);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<BoxCollider>();
		Make("Marker", g).AddComponent<SpriteRenderer>();
		Gate_Opener gate = g.AddComponent<Gate_Opener>();
		gate.Loading_Bar = loading_Bar;
		gate.Enemies = new GameObject[0];
		return gate;
	}
}
