/*
 * Editor-only debug keys that push named events into the StateMachine on the same GameObject.
 * Number keys 1 to 7 fire the seven attack start events, and F1 to F8 fire the walk, run, skill,
 * damage, blown, rise, idle and die events. Everything sits under Application.isEditor, so nothing
 * happens in a built player.
 */
using UnityEngine;
using BehaviourMachine;

public class Character_debug : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Application.isEditor){
            // The component is fetched again on every editor frame rather than cached.
            StateMachine _wolf = GetComponent<StateMachine>();
            // Each key is tested on its own, so several keys pressed in the same frame each send
            // their event, in the order written here.
            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                _wolf.SendEvent("START_ATK_1");
            }
            if (Input.GetKeyDown(KeyCode.Alpha2)) {
                _wolf.SendEvent("START_ATK_2");
            }
            if (Input.GetKeyDown(KeyCode.Alpha3)) {
                _wolf.SendEvent("START_ATK_3");
            }
            if (Input.GetKeyDown(KeyCode.Alpha4)) {
                _wolf.SendEvent("START_ATK_4");
            }
            if (Input.GetKeyDown(KeyCode.Alpha5)) {
                _wolf.SendEvent("START_ATK_5");
            }
            if (Input.GetKeyDown(KeyCode.Alpha6)) {
                _wolf.SendEvent("START_ATK_6");
            }
            if (Input.GetKeyDown(KeyCode.Alpha7)) {
                _wolf.SendEvent("START_ATK_7");
            }
            // These strings must match event names defined in the state machine exactly, or the
            // key does nothing useful.
            if (Input.GetKeyDown(KeyCode.F1)) {
                _wolf.SendEvent("START_WALK");
            }
            if (Input.GetKeyDown(KeyCode.F2)) {
                _wolf.SendEvent("START_RUN");
            }
            if (Input.GetKeyDown(KeyCode.F3)) {
                _wolf.SendEvent("START_SKILL");
            }
            if (Input.GetKeyDown(KeyCode.F4)) {
                _wolf.SendEvent("START_DMG_S");
            }

            if (Input.GetKeyDown(KeyCode.F5)) {
                _wolf.SendEvent("START_BLOWN");
            }
            if (Input.GetKeyDown(KeyCode.F6)) {
                _wolf.SendEvent("START_RISE");
            }
            if (Input.GetKeyDown(KeyCode.F7)) {
                _wolf.SendEvent("START_IDLE");
            }
            if (Input.GetKeyDown(KeyCode.F8)) {
                _wolf.SendEvent("START_DIE");
            }
        }
	}
}
