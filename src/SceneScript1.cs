/*
 * Starts the first level by resetting Data and handing a fixed command script to the
 * ScriptExecutor on the same object. The script is one sequence: lock, cam, look and text lines
 * alternate with unlock sections. In those sections, call lines give spawners their paths and wait
 * empty lines name the spawner and zombie groups. It ends with fade out, the save commands,
 * unlock_level 1 and load scene2.
 */
using UnityEngine;

/// <summary>
/// Guarantees an executor exists, so the GetComponent in Awake always finds one.
/// </summary>
[RequireComponent(typeof(ScriptExecutor))]
public class SceneScript1 : MonoBehaviour {

	private ScriptExecutor scriptExecutor;

	// Use this for initialization
	void Awake () {
		// The reference is fetched in Awake so it is set before Start hands over the script.
		scriptExecutor = GetComponent<ScriptExecutor>();
	}
	
	void Start () {
		// Data is reset before any script command runs.
		Data.reset();

		// The verbatim string holds one command per line. Each call line pairs an object name with
		// a method name, e.g. call PrefParticlesLettersA fire.
		scriptExecutor.executeScript(@"
lock
look force street
music music_crickets
fade in

#unlock
#wait time 1000000

#timescale 8

#unlock
#sound zombie_group.+
#call spawn_first_zombie addPathNameAndActivate path_first_zombie
#wait empty spawn_first_zombie
#wait empty first_zombie
#lock

#sound swear
text 2 Oh no!
text 2 Why is my car overheated!
text 2 Right in the middle of ???
look at inHouse
text 2 So now im stuck here...
text 2 But there is a house not too far away
look at wood
text 2 Pretty dark out there in the woods
bg text 2 At least my gun is still working
bg text 1 Hopefully
look nowhere

cam path_cam_0 cam_0_stop_0

############# sign

look at brainMuffin
text 2 Whats that?
text 2 I hope these black forest people 
text 2 do not take this for real

look nowhere
unlock
sound zombie_group.+
call PrefParticlesLettersA fire
call spawn_zombies_muffin addPathNameAndActivate path_muffin
text 2 Or do they?
sound zombie_group.+
wait empty spawn_zombies_muffin
wait empty zombies_muffin
lock

cam path_cam_0

#timescale 1

sound zombie_group.+
look at inHouse
bg text 3 Oh oh this sounds creepy
wait time 3

look at UfoCrash
wait time 0.25
call ufo go

sound zombie_group.+
look nowhere

unlock

call spawn_zombies_0_0 addPathName path_zombie_0_0
call spawn_zombies_0_0 addPathNameAndActivate path_zombie_0_3

wait empty spawn_zombies_0_0
wait empty zombies_0

call spawn_zombies_0_1 addPathNameAndActivate path_zombie_0_1

call spawn_zombies_0_2 addPathName path_zombie_0_4
call spawn_zombies_0_2 addPathNameAndActivate path_zombie_0_2

wait empty spawn_zombies_0_1
wait empty spawn_zombies_0_2
wait empty zombies_0

lock

text 2 Damn zombies
bg text 3 You will not get my brain

cam path_cam_1 preHouse_0
look at wait_for_front_door_zombies
text 2 Hello
look nowhere

#timescale 1

unlock
sound zombie_group.+
call PrefParticlesLettersB fire
call spawn_zombies_inhouse addPathNameAndActivate path_inhouse
wait empty spawn_zombies_inhouse
wait empty zombies_inhouse
lock

############# in house

music music_dark1

cam path_cam_1 preHouse_1
look at medkit_0
text 2 Hello?
text 2 Anyone here?

loot at medkit_0
text 3 A first aid kit nice!
look nowhere
cam path_cam_1

unlock

call spawn_zombies_1_0 addPathNameAndActivate path_zombie_1_0
call spawn_zombies_1_1 addPathNameAndActivate path_zombie_1_1
wait empty spawn_zombies_1_0
wait empty spawn_zombies_1_1
wait empty zombies_0

lock

#timescale 1

cam path_cam_2 preShotgun_0
look at shotgut_0
text 1 Wow a shotgun!
bg text 1 Here we go
cam path_cam_2
look nowhere

look at inHouse
bg text 1 Always trouble with these zombie guys
look nowhere

wait time 2

bg text 2 Lets get out and try my new toy
cam path_cam_3 wait_for_front_door_zombies

# front door zombies
look at front_door
look nowhere

unlock
call spawn_front_door_0 addPathNameAndActivate path_front_door_0
call spawn_front_door_1 addPathNameAndActivate path_front_door_1
wait empty spawn_front_door_0
wait empty spawn_front_door_1
wait empty front_door
lock

###### backyard

cam path_cam_3

music music_crickets

unlock

call spawn_zombies_2_0 addPathNameAndActivate path_zombie_2_0
wait empty spawn_zombies_2_0
wait empty zombies_0

wait time 2

lock

cam path_cam_4 pos_ladder
wait time 0.5
speed 1.5
sound creaking_door
look at pos_ladder_front
follow_without_rotation path_cam_4

fade out
save_score 0
save_stats
save_achievements
unlock_level 1
load scene2
		");
	}
}
