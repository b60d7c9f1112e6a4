/*
 * Checks the engine behaviours the game relies on: the order of MonoBehaviour messages,
 * coroutines, Instantiate, deferred Destroy, scene loading, PlayerPrefs, CharacterController
 * collisions and triggers, and Messenger. Probe records every message it gets as a string in one
 * static list, and the tests compare that list with the expected order. The constructor calls
 * EngineHost.Boot directly, not GameTest.Boot, so no frames have run and no tutorial pref is set
 * when a test begins. Frames advance only through EngineHost.Step, and deferred work such as
 * destroying objects or loading scenes is expected to finish at the end of the stepped frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenvaVio;

/// <summary>The engine stand-in's behaviours that the game rests on.</summary>
public class EngineTests : GameTest
{
	public class Probe : MonoBehaviour
	{
		/// <summary>
		/// Static, so all Probes share it; the constructor clears it so each test sees only its own
		/// calls.
		/// </summary>
		public static List<string> calls = new List<string>();
		public Probe other;
		[SerializeField] private int m_serialized;
		private int m_private = 7;
		public int serialized { get { return m_serialized; } set { m_serialized = value; } }
		public int privateValue { get { return m_private; } set { m_private = value; } }
		void Awake() { calls.Add(name + ".Awake"); }
		void OnEnable() { calls.Add(name + ".OnEnable"); }
		void Start() { calls.Add(name + ".Start"); StartCoroutine(Wait()); }
		void FixedUpdate() { calls.Add("FixedUpdate"); }
		void Update() { calls.Add("Update"); }
		void LateUpdate() { calls.Add("LateUpdate"); }
		void OnDestroy() { calls.Add(name + ".OnDestroy"); }
		/// <summary>
		/// Records Time.frameCount when the 0.05 s wait ends; the first test expects frame 3.
		/// </summary>
		IEnumerator Wait() { yield return new WaitForSeconds(0.05f); calls.Add("waited " + Time.frameCount); }
		void OnTriggerEnter(Collider c) { calls.Add("enter " + c.name); }
		void OnTriggerExit(Collider c) { calls.Add("exit " + c.name); }
		void OnControllerColliderHit(ControllerColliderHit hit) { calls.Add("hit " + hit.collider.name + " " + hit.normal); }
	}

	public EngineTests() { EngineHost.Boot(dataDir); Probe.calls.Clear(); }

	[Fact]
	public void PlayerLoopRunsMessagesInUnitysOrder()
	{
		new GameObject("a").AddComponent<Probe>();
		// Awake and OnEnable run inside AddComponent, before any frame; Start is held back until
		// the first Step.
		Assert.Equal(new[] { "a.Awake", "a.OnEnable" }, Probe.calls);
		EngineHost.Step();
		Assert.Equal(new[] { "a.Awake", "a.OnEnable", "a.Start", "FixedUpdate", "Update", "LateUpdate" }, Probe.calls.GetRange(0, 6));
		EngineHost.Step(2);
		// The coroutine starts in frame 1's Start, and after two more frames its 0.05 s wait is
		// expected to have ended on frame 3.
		Assert.Contains("waited 3", Probe.calls);
	}

	[Fact]
	public void InstantiateCopiesSerializedFieldsAndRepointsInnerReferences()
	{
		var outside = new GameObject("outside").AddComponent<Probe>();
		var root = new GameObject("root").AddComponent<Probe>();
		var child = new GameObject("child").AddComponent<Probe>();
		child.transform.parent = root.transform;
		root.other = child; child.other = outside;
		root.serialized = 3; root.privateValue = 99;

		// Cloning root copies its child too: the serialized field keeps 3, and the private
		// unserialized field falls back to its initializer 7 instead of 99.
		Probe clone = Object.Instantiate(root);
		Assert.Equal("root(Clone)", clone.name);
		Assert.Equal(3, clone.serialized);
		Assert.Equal(7, clone.privateValue);
		// References to objects inside the copied hierarchy point at the clones; the child's
		// reference to outside still points at the original outside.
		Assert.NotSame(child, clone.other);
		Assert.Same(clone.transform.GetChild(0).GetComponent<Probe>(), clone.other);
		Assert.Same(outside, clone.other.other);
	}

	[Fact]
	public void DestroyedObjectsEqualNullAtFrameEnd()
	{
		var go = new GameObject("gone");
		go.AddComponent<Probe>();
		Object.Destroy(go);
		// Destroy is deferred, so the object still compares non-null until the frame ends; after
		// Step it equals null, has had OnDestroy, and Find no longer sees it.
		Assert.True(go != null);
		EngineHost.Step();
		Assert.True(go == null);
		Assert.Contains("gone.OnDestroy", Probe.calls);
		Assert.Null(GameObject.Find("gone"));
	}

	[Fact]
	public void SceneLoadsAtFrameEndAdditiveKeepsAndSingleReplaces()
	{
		EngineHost.Step();
		// After the first frame the boot has both the start screen and the gameplay scene loaded.
		Assert.Equal(new[] { "StartScreen", "GamePlay" }, EngineHost.loadedScenes);
		var kept = new GameObject("kept");
		Object.DontDestroyOnLoad(kept);
		Application.LoadLevel("CharacterInfo");
		// LoadLevel waits for the frame end, so the loaded level name is still the old one until
		// Step.
		Assert.Equal("GamePlay", Application.loadedLevelName);
		EngineHost.Step();
		// The single-mode load replaces both scenes; the DontDestroyOnLoad object survives, and
		// the GameController from the earlier scenes is gone.
		Assert.Equal(new[] { "CharacterInfo" }, EngineHost.loadedScenes);
		Assert.True(kept != null);
		Assert.Null(Object.FindObjectOfType<GameController>());
	}

	[Fact]
	public void PlayerPrefsSurviveARestart()
	{
		PlayerPrefs.SetString("name", "Ana");
		PlayerPrefs.SetInt("unsaved", 1);
		PlayerPrefs.Save();
		PlayerPrefs.SetInt("unsaved", 2);
		EngineHost.Restart();
		Assert.Equal("Ana", PlayerPrefs.GetString("name"));
		// The value set after Save still reads 2 after the restart, so the test expects writes
		// since the last Save to be kept too.
		Assert.Equal(2, PlayerPrefs.GetInt("unsaved"));
	}

	[Fact]
	public void CharacterControllerLandsAndHitsWallsAndTriggersFire()
	{
		var world = new GameObject("world").transform;
		// Everything below is placed by local position under this far-off parent, and the checks
		// read local positions, so the parent's own position does not enter the expected numbers.
		world.position = new Vector3(-5000, -5000, -5000);
		var floor = SceneKit.Add<BoxCollider>("floor", world);
		floor.size = new Vector3(10, 1, 100);
		// A box 1 high centred at y -0.5 puts the floor's top at y 0.
		floor.transform.localPosition = new Vector3(0, -0.5f, 0);
		var wall = SceneKit.Add<BoxCollider>("wall", world);
		wall.transform.localPosition = new Vector3(0, 1, 3);
		var coin = SceneKit.Add<BoxCollider>("coin", world);
		coin.isTrigger = true;
		coin.transform.localPosition = new Vector3(3, 1, 0);

		var player = SceneKit.Go("player", world);
		var cc = player.AddComponent<CharacterController>();
		player.AddComponent<Probe>();
		player.transform.localPosition = new Vector3(0, 2, 0);
		// Falling 5 from y 2 stops on the floor; the test expects the controller to rest with its
		// transform at y 1 and to report grounded.
		cc.Move(new Vector3(0, -5, 0));
		Assert.True(cc.isGrounded);
		Assert.Equal(1f, player.transform.localPosition.y, 3);

		cc.Move(new Vector3(0, 0, 5));
		// Moving 5 forward runs into the wall at z 3; the hit normal points back along -z and the
		// controller stays short of z 3.
		Assert.Contains("hit wall (0.0, 0.0, -1.0)", Probe.calls);
		Assert.True(player.transform.localPosition.z < 3);

		// The coin is a trigger, so it never blocks; enter and exit are checked on the Step after
		// the transform is placed directly, without Move.
		player.transform.localPosition = new Vector3(3, 1, 0);
		EngineHost.Step();
		Assert.Contains("enter coin", Probe.calls);
		player.transform.localPosition = new Vector3(-3, 1, 0);
		EngineHost.Step();
		Assert.Contains("exit coin", Probe.calls);
	}

	[Fact]
	public void MessengerDeliversByNameAndArgumentsAndIgnoresUnknowns()
	{
		var got = new List<string>();
		System.Action<string, float> handler = (t, s) => got.Add(t + s);
		Messenger<string, float>.Register("test", handler);
		// Registering the same handler twice makes it run twice for one Invoke, and the untyped
		// Invoke of the same name does not reach the string, float handler.
		Messenger<string, float>.Register("test", handler);
		Messenger<string, float>.Invoke("test", "hi", 2f);
		Messenger.Invoke("test");
		Assert.Equal(new[] { "hi2", "hi2" }, got);
		Messenger<string, float>.Unregister("test", handler);
		Messenger<string, float>.Unregister("test", handler);
		// A third Unregister of a handler already removed is expected not to throw, and once none
		// is left the invocation list is null.
		Messenger<string, float>.Unregister("test", handler);
		Assert.Null(Messenger<string, float>.GetInvocationList("test"));
		// Invoking a name with no listeners is expected to do nothing and not throw.
		Messenger<int>.Invoke("nobody", 1);
	}
}
