/*
 * Sends controller events through MC_Ralrerio.raiseEvent to the RalrerioHelper made in the
 * constructor. The tests check that connecting and disconnecting switch the GIROSCOPE pref,
 * keyboard navigation and the compass together, and that the fire command spends bullets only
 * while the player can act.
 */
using UnityEngine;
using XpMCT;
using Xunit;

public class ControllerTest : EngineTest {
	public ControllerTest() {
		Level.load();
		new GameObject("Ralrerio").AddComponent<RalrerioHelper>();
		Engine.step();
	}

	[Fact]
	public void connectingTurnsGyroOnCommandsFireAndDisconnectingTurnsItOff() {
		MC_Ralrerio.raiseEvent("controllerConnectedEvent");
		Assert.True(UserPrefs.getBool(UserPrefs.Field.GIROSCOPE));
		Assert.False(Level.navigation.isKeyboard);
		Assert.True(Input.compass.enabled);
		MC_Ralrerio.raiseEvent("userCommandBeginEvent", "fire");
		Engine.step();
		MC_Ralrerio.raiseEvent("userCommandEndEvent", "fire");
		MC_Ralrerio.raiseEvent("userCommandBeginEvent", "fire");
		Assert.Equal(10, Level.weapon.currentBullets[0]);
		MC_Ralrerio.raiseEvent("controllerDisconnectedEvent");
		Assert.False(UserPrefs.getBool(UserPrefs.Field.GIROSCOPE));
		Assert.True(Level.navigation.isKeyboard);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void commandsFireOnlyWhilePlayerControlIsActiveButAlwaysRelease() {
		// Of the three fire begins, only the first counts: the second comes while cameraLocked is
		// set and the third after the player died. The end event still resets canFire, and 11
		// bullets remain.
		MC_Ralrerio.raiseEvent("userCommandBeginEvent", "fire");
		Data.instance.cameraLocked = true;
		MC_Ralrerio.raiseEvent("userCommandEndEvent", "fire");
		Assert.True(Level.weapon.canFire);
		MC_Ralrerio.raiseEvent("userCommandBeginEvent", "fire");
		Data.instance.cameraLocked = false;
		Level.player.die();
		MC_Ralrerio.raiseEvent("userCommandBeginEvent", "fire");
		Assert.Equal(11, Level.weapon.currentBullets[0]);
	}
}
