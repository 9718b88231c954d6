/*
 * Checks which touch messages InputLayer sends to colliders seen by a registered UI camera on
 * layer 8. The constructor sets up the layer and camera before each test. button places a box
 * collider at z 5 on a chosen layer. touch sets touch 0 over an object, or over an empty screen
 * point for null, and steps once. Rec appends each message name it receives, so a whole gesture is
 * compared as one string.
 */
using UnityEngine;
using Xunit;

public class TouchLayerTest : EngineTest {
	/// <summary>
	/// The trailing space after every entry is part of the strings the tests compare.
	/// </summary>
	class Rec : MonoBehaviour {
		public string got = "";
		void OnTouchBegin(InputLayer.Hit h) { got += "begin "; }
		void OnTouchEnd(InputLayer.Hit h) { got += "end "; }
		void OnTouchClick(InputLayer.Hit h) { got += "click "; }
		void OnTouchLongPress(InputLayer.Hit h) { got += "long "; }
		void OnTouchLeft() { got += "left "; }
		void OnTouchDragContinues(Vector3 p) { got += "drag "; }
		void OnTouchSelfDraggedOnto(InputLayer.DragDrop d) { got += "onto:" + d.droppedOnto.gameObject.name + " "; }
		void OnTouchDroppedOntoSelf(InputLayer.DragDrop d) { got += "dropped:" + d.draggedObject.name + " "; }
		void OnTouchDragCanceled(Vector3 p) { got += "cancel "; }
		void OnTouchDragHoverEnter(GameObject g) { got += "hover "; }
		void OnTouchDragHoverLeave() { got += "unhover "; }
	}

	Camera cam;

	public TouchLayerTest() {
		new GameObject("InputLayer").AddComponent<InputLayer>();
		// Only layer 8 objects are expected to get messages; the button on layer 9 receives
		// nothing.
		cam = new GameObject("UICamera") { layer = 8 }.AddComponent<Camera>();
		cam.gameObject.AddComponent<RegisterCameraAtInput>();
	}

	GameObject button(string name, float x, int layer = 8) {
		var g = new GameObject(name) { layer = layer };
		g.transform.position = new Vector3(x, 0, 5);
		g.AddComponent<BoxCollider>();
		return g;
	}

	void touch(GameObject g, TouchPhase phase, float dx = 0) {
		// dx shifts the point in world x before projecting, so small moves stay on the same
		// collider.
		Input.setTouch(0, g ? (Vector2)cam.WorldToScreenPoint(g.transform.position + new Vector3(dx, 0, 0)) : new Vector2(5, 5), phase);
		Engine.step();
	}

	[Fact]
	public void clickReachesTheObjectAndWeaponButtonsReloadOrChange() {
		var reload = button("reload", -1);
		reload.AddComponent<TouchReceiverTest>();
		reload.AddComponent<WeaponButton>();
		var change = button("change", 1);
		set(change.AddComponent<WeaponButton>(), "action", WeaponButton.WeaponAction.CHANGE);
		var weapon = new GameObject("PrefCamera").AddComponent<Weapon>();
		new GameObject("Camera").transform.parent = weapon.transform;
		Engine.step();
		// An empty pistol and a second available weapon give each button an effect to check. 15
		// steps complete the reload to 12.
		weapon.currentBullets[0] = 0;
		weapon.availableWeapons.Add(Weapon.Type.Shotgun);
		touch(reload, TouchPhase.Began);
		touch(reload, TouchPhase.Ended);
		Engine.step(15);
		Assert.Equal(12, weapon.currentBullets[0]);
		Assert.Contains(Debug.logged, l => l.StartsWith("TOUCH BEGIN"));
		Assert.Contains(Debug.logged, l => l.StartsWith("TOUCH END"));
		Assert.Contains(Debug.logged, l => l.StartsWith("TOUCH CLICK"));
		touch(change, TouchPhase.Began);
		touch(change, TouchPhase.Ended);
		Assert.Equal((int)Weapon.Type.Shotgun, weapon.currentType);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void longPressLeaveDragDropHoverAndCancel() {
		var a = button("a", -1).AddComponent<Rec>();
		var b = button("b", 1).AddComponent<Rec>();
		var hidden = button("hidden", 0, 9).AddComponent<Rec>();
		touch(a.gameObject, TouchPhase.Began);
		// Holding still for 40 steps adds a long press. Releasing over the start object still ends
		// with cancel rather than a drop.
		Engine.step(40);
		touch(a.gameObject, TouchPhase.Ended);
		Assert.Equal("begin hover long end cancel ", a.got);
		Engine.step();
		a.got = "";
		touch(a.gameObject, TouchPhase.Began, -0.4f);
		// Moving ±0.4 within the object gives drag events but no left.
		touch(a.gameObject, TouchPhase.Moved, 0.4f);
		touch(a.gameObject, TouchPhase.Moved, -0.4f);
		touch(a.gameObject, TouchPhase.Ended, -0.4f);
		Assert.Equal("begin hover drag drag end cancel ", a.got);
		Engine.step();
		a.got = "";
		touch(a.gameObject, TouchPhase.Began);
		// Dropping on b: a gets left, unhover, drag and onto:b, while b gets hover, the end and
		// dropped:a.
		touch(b.gameObject, TouchPhase.Moved);
		touch(b.gameObject, TouchPhase.Ended);
		Assert.Equal("begin hover left unhover drag onto:b ", a.got);
		Assert.Equal("hover end dropped:a ", b.got);
		Engine.step();
		a.got = "";
		touch(a.gameObject, TouchPhase.Began);
		// Releasing over empty space cancels the drag.
		touch(null, TouchPhase.Moved);
		touch(null, TouchPhase.Ended);
		Engine.step();
		Assert.Equal("begin hover unhover drag left cancel ", a.got);
		touch(hidden.gameObject, TouchPhase.Began);
		Assert.Equal("", hidden.got);
	}
}
