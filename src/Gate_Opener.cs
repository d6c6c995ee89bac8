/*
 * Runs a checkpoint that spins in place and stays hidden until it is revealed, which happens at
 * start when Active_Chk is set or when polling finds the listed enemies dead. Being shown means
 * the MeshRenderer, the BoxCollider and the first child's SpriteRenderer are all enabled. When the
 * player touches it, the checkpoint hides itself. If enough enemies are dead, it also shows the
 * loading bar and, one second later, registers itself with Work_Loading_Script and opens the
 * keypad or the loading bar. The other public methods act on linked objects: the next checkpoint,
 * lasers, doors, extra objects, and cameras with their screens.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class Gate_Opener : MonoBehaviour {
    public GameObject Loading_Bar;
    public GameObject Lasers;
    public GameObject Next_CheckPoint;
    public bool EnemyKilled_Checker;
    public GameObject[] Enemies;
    public GameObject[] Doors;
    public GameObject[] Objs_toActive;
    private GameObject[] Screens;
    public GameObject[] Cams;
    public bool Active_Chk;
    public bool Door_Chk;
    public bool Cam_Chk;
    public bool Laser_Chk;
    public bool Active_Bar;
    public bool Obj_Ac_Chk;
    public bool Level_Complete;
    public bool Open_Door;
    int n;
    // Use this for initialization
    void Start() {
        // Hide the child sprite so only a checkpoint revealed below starts with it visible.
        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;

        if (Active_Chk) {
            Active_Mesh_Col();
            Active_Chk = false;
        }
    }
	
    // Update is called once per frame
    void Update() {
        gameObject.transform.Rotate(0, 1, 0);
        // Enemy polling happens only while the mesh is hidden, so a revealed checkpoint stops
        // checking.
        if (!gameObject.GetComponent<MeshRenderer>().enabled) {
            
            if (EnemyKilled_Checker) {
                n = Game_Controller.Instance.Enemy_KilledCount;
                // n is also read by OnTriggerStay; with 3 enemies and a kill count of 2, the
                // per-enemy check is skipped.
                if (n >= Enemies.Length) {
                    bool check = true;
                    foreach (GameObject Enemy in Enemies) {
                        // Any listed enemy still present keeps the checkpoint hidden.
                        if (Enemy.gameObject != null) {
                            check = false;
                        }
                    }
                    if (check) {
                        Active_Mesh_Col();
                        // Cleared so the reveal happens only once.
                        EnemyKilled_Checker = false;
                    }
                }
            }
        }
    }

    public void Active_Mesh_Col() {
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<BoxCollider>().enabled = true;
        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = true;
    }

    public void Open_Loading() {
        // Laser_Chk wins over Active_Bar: the keypad is shown and the bar is stopped.
        if (Laser_Chk) {
            Work_Loading_Script.Instance.Keypad.SetActive(true);
            Work_Loading_Script.Instance.Active_Bar = false;       
        } else if (Active_Bar) {
            // Reset the bar to empty before it starts filling again.
            Work_Loading_Script.Instance.Workload.fillAmount = 0;
            Work_Loading_Script.Instance.Active_Bar = true;
            Work_Loading_Script.Instance.Keypad.SetActive(false);
        }
    }

    void OnTriggerStay(Collider Col) {
        print(Col.gameObject.name);
        if (Col.gameObject.name == "Player") {
            // n changes only in Update while EnemyKilled_Checker is set, so an empty Enemies array
            // passes with n at 0.
            if (n >= Enemies.Length) {
                Loading_Bar.SetActive(true);
                // Invoke looks the method up by name, so this string must match Assign_Obj.
                Invoke("Assign_Obj", 1);
            }
           
            // The checkpoint hides on contact whether or not the enemy count passed.
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<MeshRenderer>().enabled = false;
            gameObject.transform.GetChild(0).gameObject.SetActive(false);

            // Zero the joystick position.
            UnityStandardAssets.CrossPlatformInput.Joystick.Instance.newPos = Vector3.zero;
        }
    }

    public void Assign_Obj() {
        Work_Loading_Script.Instance.CheckPoint = gameObject;
        Open_Loading();
    }

    public void DisActive_Mesh_Col() {
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<MeshRenderer>().enabled = false;
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }
    public void Call_for_Level_Complete() {
        Game_Controller.Instance.Level_Complete();
        print("I am in");
    }
    public void Next_Checkpoint_Opener() {
        tag = "Untagged";
        Next_CheckPoint.SetActive(true);
        Next_CheckPoint.GetComponent<Gate_Opener>().Active_Mesh_Col();
        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = true;
    }

    public void Turn_Off_Lasers() {
        // These components are destroyed, not disabled, so they cannot be turned back on later.
        Destroy(Lasers.GetComponent<Rigidbody>());
        Destroy(Lasers.GetComponent<BoxCollider>());
        // The NavMeshAgent is optional on the lasers, so only disable it when present.
        if (Lasers.GetComponent<NavMeshAgent>())
            Lasers.GetComponent<NavMeshAgent>().enabled = false;
        Lasers.transform.GetChild(0).gameObject.SetActive(false);

    }

    public void Open_Doors() {
        if (Open_Door) {
            foreach (GameObject Door in Doors) {
                Door.GetComponent<Animator>().enabled = true;
            }
            // Cleared so the door animators are enabled only on the first call.
            Open_Door = false;
        }
    }

    public void Active_Objects() {
        foreach (GameObject Obj in Objs_toActive) {
            Obj.SetActive(true);
        }
    }

    public void ShutOff_Cameras() {
        // With no cameras assigned, fall back to a tag search, and keep the result in Cams.
        if (Cams.Length == 0) {            
            Cams = GameObject.FindGameObjectsWithTag("Camera");    
        }
        if (Cams.Length != 0) {
            foreach ( GameObject Cam in Cams) {
                Cam.transform.GetChild(0).gameObject.GetComponent<Camera_Rotater>().enabled = false;
                Cam.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
                if (Cam.transform.GetChild(0).gameObject.GetComponent<Camera_Rotater>().Active_Cam) {
                    Cam.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.SetActive(false);

                    Screens = GameObject.FindGameObjectsWithTag("Screen");

                    if (Screens.Length > 0) {
                        foreach (GameObject screen in Screens) {
                            // A screen counts as this camera's when its main texture name equals
                            // the camera's render texture name.
                            if (Cam.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).gameObject.GetComponent<Camera>().targetTexture.name == screen.GetComponent<MeshRenderer>().material.mainTexture.name) {
                                screen.SetActive(false);
                            }                            
                        }
                    }
                  
                    
                }
            }
        }
        // Cleared so a later Open_Loading no longer starts the bar.
        Active_Bar = false;
    }
    public void Turn_Off_CheckPoint() {
        // Deactivating the object also stops Update and trigger callbacks.
        gameObject.SetActive(false);
    }
}
