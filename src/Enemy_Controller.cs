/*
 * Runs one enemy through patrol or idle, an alerted chase and a repeating attack cycle, driving
 * Animator bools and swapping which weapon-pose objects are visible. Start chooses the patrol
 * coroutine or the idle pose, then sets the stopping distance and attack interval for the weapon,
 * and may alert the enemy at once. After Alert_Enemy, Update runs the enemy toward the player
 * until it is within Dis_Val, then sets Reached and starts Wait_to_Attack; it resumes the chase if
 * the player gets away. Damage and Died share Health and the Death flag, and each state change
 * calls Stop_All_Anims first so only one pose is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Enemy_Controller : MonoBehaviour { 

	public enum E_Behave { Idle, Walk } 
	public enum E_Weapon { Bat, Rifle } 

	/// <summary>
	/// Holds the first enemy whose Start runs; later enemies leave it unchanged.
	/// </summary>
	public static Enemy_Controller Instance;

	[HideInInspector]
	public NavMeshAgent E_Nav;

	[HideInInspector]
	public Animator E_Anim;

	[HideInInspector]
	public GameObject Player;

	public E_Behave E_B; 
	public E_Weapon E_W; 

	public float Walk_Time;

	public bool Alert;
	public bool Reached;
	public bool Run;

	public GameObject Weapon;
	public GameObject Crouch_Weapon;
	public GameObject Weapon_Idle;
	public GameObject Fire_Weapon;
	public GameObject Bat;
	public GameObject Head;
	public GameObject Aim_Point;
	public GameObject Muzzle;
	public GameObject Bullet;
	public GameObject Random_Pos;

	public Image Health_Bar;

	[HideInInspector]
	public float Health = 100;

	int Move_Value;
	int R;
	Vector3 randomPoint;
	float Attack_Time;
	float range = 2.5f;
	/// <summary>
	/// Stopping distances picked by weapon: the bat uses index 1 (0.25) and the rifle uses index 3
	/// (0.8).
	/// </summary>
	float[] Remaining_Dis = {0.1f,0.25f,0.5f,0.8f}; 

	NavMeshHit hit;
	NavMeshPath NMP;

	public bool Sucide;
	public bool Standby;

	float Movement_T;

	public AudioClip Fire_Sound;

	float Dis_Val;

	bool E_Nav_Chk;
	bool Death;


	void Start () {

		if(Instance == null)
		{
			Instance = this;
		}

		Player = GameObject.FindWithTag ("Player");
		E_Anim = this.gameObject.GetComponent <Animator> ();
		E_Nav = this.gameObject.GetComponent<NavMeshAgent> ();

		if(E_B == E_Behave.Walk)
		{
			StartCoroutine (Movement ());
		}
		else
		{
			E_Anim.SetBool("Idle", true);
			if(E_W == E_Weapon.Rifle)
			{
				Weapon_Idle.SetActive (true);
			}
		}
			
		NMP = new NavMeshPath ();

		Movement_T = Random.Range (2f, 4f);

		Random_Pos = GameObject.Find ("Random_P");

		// Runs after E_Anim and E_Nav are fetched, because it writes to both.
		Active_Weapons ();

		if(Alert)
		{
			Alert_Enemy ();
		}


	}	


	void Active_Weapons()
	{

		switch(E_W)
		{

			case E_Weapon.Bat:

				E_Anim.SetInteger ("Controller", 0);
				Bat.SetActive (true);
				// Dis_Val is also the threshold Update compares remainingDistance against, so with
				// the bat the enemy attacks once within 0.25 units.
				Dis_Val = Remaining_Dis [1];
				E_Nav.stoppingDistance = Dis_Val;
				Attack_Time = 2.3f;

			break;


			case E_Weapon.Rifle:

				E_Anim.SetInteger ("Controller", 1);

				Dis_Val = Remaining_Dis [3];
				E_Nav.stoppingDistance = Dis_Val;
				Attack_Time = 1.5f;


			break;




		}



	}


	/// <summary>
	/// Clears the collider first, so any name other than "Bat" leaves the bat collider disabled.
	/// </summary>
	public void Set_Collider_Active(string Obj)
	{

		Deactivate_All_Colliders ();


		if(Obj == "Bat")
		{
			Bat.GetComponent<BoxCollider> ().enabled = true;
		}


	}



	public void Set_Collider_Off(string Obj)
	{

		Deactivate_All_Colliders ();

		if(Obj == "Bat")
		{
			Bat.GetComponent<BoxCollider> ().enabled = false;
		}


	}

	void Deactivate_All_Colliders()
	{
		Bat.GetComponent<BoxCollider> ().enabled = false;

	}



	/// <summary>
	/// Walks for Walk_Time, idles for Movement_T (2–4 s, chosen in Start), turns 180°, waits 1 s,
	/// then starts again, so patrol goes back and forth until StopAllCoroutines ends it.
	/// </summary>
	IEnumerator Movement()
	{
			Stop_All_Anims ();
			E_Anim.SetBool ("Walk", true);

			if(E_W == E_Weapon.Rifle)
			{
				Weapon.SetActive (true);
			}

			yield return new WaitForSeconds (Walk_Time);

			Stop_All_Anims ();
			E_Anim.SetBool ("Idle", true);

			if(E_W == E_Weapon.Rifle)
			{
				Weapon_Idle.SetActive (true);
			}
			
			yield return new WaitForSeconds (Movement_T);
			gameObject.transform.Rotate (0f, 180f, 0f);
			yield return new WaitForSeconds (1f);


			StopCoroutine (Movement ());
			StartCoroutine (Movement ());
	}



	public void Alert_Enemy()
	{
			// When the path to the player is only partial, nothing changes and the enemy keeps its
			// current behaviour.
			E_Nav.CalculatePath (Player.transform.position, NMP);

			if(NMP.status != NavMeshPathStatus.PathPartial)
			{
				StopAllCoroutines ();
				Stop_All_Anims ();

				if(E_W == E_Weapon.Rifle)
				{
					Weapon.SetActive (true);
				}

				// Turns root motion off so the NavMeshAgent alone moves the enemy during the
				// chase.
				E_Anim.applyRootMotion = false;

				Alert = true;
				// The integer overload excludes the maximum, so AlertNo is 0, 1 or 2.
				E_Anim.SetInteger ("AlertNo", Random.Range (0, 3));
				E_Anim.SetTrigger ("Alert");
				E_Nav.SetDestination (Player.transform.position);
			}


	}




	public void Stop_All_Anims()
	{

		E_Anim.SetBool ("Walk", false);
		E_Anim.SetBool ("Idle", false);
		E_Anim.SetBool ("Alert", false);
		E_Anim.SetBool ("Aim", false);
		E_Anim.SetBool ("Run", false);
		E_Anim.SetBool ("Crouch", false);
		E_Anim.SetBool ("Fire", false);
		Muzzle.SetActive (false);

		Weapon.SetActive (false);
		Weapon_Idle.SetActive (false);
		Crouch_Weapon.SetActive (false);
		Fire_Weapon.SetActive (false);

	}

	public void Shoot_Weapon() 
	{	

		GameObject Fired_Bullet = Instantiate (Bullet,Aim_Point.transform.position,Aim_Point.transform.rotation);
		Muzzle.SetActive (true);
		Fired_Bullet.GetComponent<Rigidbody> ().AddForce (gameObject.transform.forward * 400, ForceMode.Force);
		Fired_Bullet.layer = LayerMask.NameToLayer ("Enemy");
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Fire_Sound); 
		
	}


	public void Stop_Muzzle()
	{
		Muzzle.SetActive (false);
	}



	void Update () {




		if(Alert && !Run && !Death && Player != null)
		{
			transform.LookAt (Player.transform.position); 
		}

		// Chase branch: both branches skip frames where remainingDistance is exactly 0.
		if (Alert && !Death && E_Nav.isActiveAndEnabled && E_Nav.remainingDistance != 0 && !Reached) { 
			
			if (E_Nav.enabled && E_Nav.remainingDistance > Dis_Val) {

				E_Nav.SetDestination (Player.transform.position);

				// Runs every chasing frame, cancelling any patrol or attack coroutine.
				StopAllCoroutines ();

				Stop_All_Anims ();

				E_Anim.SetBool ("Run", true);
				if (E_W == E_Weapon.Rifle) {
					Fire_Weapon.SetActive (true);
				}
			} else { 

				if (E_Nav.isActiveAndEnabled && E_Nav.remainingDistance <= Dis_Val) {
					Reached = true;
					Stop_All_Anims ();
					E_Anim.SetBool ("Fire", true);
					if (E_W == E_Weapon.Rifle) {
						Fire_Weapon.SetActive (true);
					}
					StopAllCoroutines ();
					StartCoroutine (Wait_to_Attack ());

					Standby = true;
				} 


			}
		} 
			
		else if (Alert && Reached && E_Nav.isActiveAndEnabled && E_Nav.remainingDistance != 0) {	
			// Keeps retargeting after arrival; if the player moves beyond Dis_Val, clearing
			// Reached sends the next frame back to the chase branch.
			E_Nav.SetDestination(Player.transform.position);

			if(E_Nav.isActiveAndEnabled && E_Nav.remainingDistance > Dis_Val)
			{
				StopAllCoroutines ();
				Stop_All_Anims ();
				E_Anim.SetBool ("Fire", false);
				if(E_W == E_Weapon.Rifle)
				{
					Weapon_Idle.SetActive (true);
				}
				Reached = false;
			}

		} 



		// The flag is used once: Died runs and the flag is reset.
		if(Sucide)
		{
			Died ();
			Sucide = false;
		}

	}	


	/// <summary>
	/// Fire pose for Attack_Time, idle for Attack_Time + 1, then fire again and restart unless Run
	/// is set; with the rifle that is 1.5 s firing and 2.5 s idle.
	/// </summary>
	IEnumerator Wait_to_Attack()
	{

			yield return new WaitForSeconds (Attack_Time);
			Stop_All_Anims ();
			E_Anim.SetBool ("Idle", true);
			if(E_W == E_Weapon.Rifle)
			{
				Weapon_Idle.SetActive (true);
			}
			yield return new WaitForSeconds (Attack_Time + 1f);
			Stop_All_Anims ();
			E_Anim.SetBool ("Fire", true);
			if(E_W == E_Weapon.Rifle)
			{
				Fire_Weapon.SetActive (true);
			}
			StopAllCoroutines ();
			if(!E_Anim.GetBool("Run"))
			{
				StartCoroutine (Wait_to_Attack ());
			}

	}


	public void Damage(float D)
	{
			// Example: D = 50 removes 50/10 + 2.5 = 7.5, so Health goes from 100 to 92.5 and the
			// bar to 0.925; at 0 or below the enemy dies.
			Health -= ((D/10) + 2.5f);
			Health_Bar.fillAmount = Health / 100;
			if (Health > 0) {
				Stop_All_Anims ();
				E_Anim.SetTrigger ("Hit");
				if(E_W == E_Weapon.Rifle)
				{
					Fire_Weapon.SetActive (true);
				}
				// React returns the enemy to the attack loop after 0.25 s.
				StartCoroutine (React ());
			} 
			else 
			{
				Died ();
			}
	}

	/// <summary>
	/// Enemy_Killed is called only on the first call of this method, with the tag change guarded by
	/// Death.
	/// </summary>
	public void Died()
	{
		// Setting Death also stops the look-at and the chase logic in Update.
		Health = 0;

		E_Nav.enabled = false;
		Stop_Muzzle ();

		StopAllCoroutines ();

		Stop_All_Anims ();

		// Random.Range(0, 6) picks a death animation index from 0 to 5.
		E_Anim.SetInteger ("Death_No", Random.Range (0, 6));
		E_Anim.SetBool ("Death", true);

		gameObject.GetComponent<BoxCollider> ().enabled = false;

		if(!Death)
		{
			this.gameObject.tag = "Untagged";
			Death = true;
			Game_Controller.Instance.Enemy_Killed ();
		}

		
		// The body stays in place for 5 s before it is destroyed.
		Destroy (this.gameObject,5f);
	}


	public IEnumerator React()
	{

		yield return new WaitForSeconds(0.25f);
		// Setting Reached makes Update take the in-range branch instead of starting a fresh chase.
		Reached = true;
		StopAllCoroutines ();
		E_Anim.SetBool ("Fire", true);
		StartCoroutine (Wait_to_Attack ());

		E_Nav.enabled = true;
	}




	public void Stop_Anim()
	{
		
	}


}
