/*
 * Tests for the global event handler, the message receivers, the tweens and VectorTools, each on
 * the empty scene that SceneTest sets up. Time moves only through Frames, at 1/60 s a frame.
 * Receiver writes each message it gets as a tagged string, so one assertion on its list checks
 * both the order of arrival and each argument.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Records the messages that reach its object.
public class Receiver : MonoBehaviour {
	public List<string> heard = new List<string>();

	/// <summary>
	/// The tag tells a call by name on this object ("go a:b") apart from one sent to another object
	/// ("Ping a:b").
	/// </summary>
	void OnGlobalEvent(string eventId) { heard.Add(eventId); }
	void Ping(string argument) { heard.Add("Ping " + argument); }
	void go(string argument) { heard.Add("go " + argument); }
	void OnEventComplete(CompletableEvent completed) { heard.Add("complete " + completed.name); }
}

public class EventTests : SceneTest {
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own handler.
	/// </summary>
	private GlobalEventHandler handler = new GameObject("GlobalEventHandler").AddComponent<GlobalEventHandler>();

	private static T Make<T>(string name) where T : Component, new() {
		return new GameObject(name).AddComponent<T>();
	}

	[Fact]
	public void FiredEventsReachListenersAtOnceAndQueuedOnesAfterTheirDelay() {
		Receiver stays = Make<Receiver>("stays");
		Receiver goes = Make<Receiver>("goes");
		handler.AddListener(stays.gameObject);
		handler.AddListener(goes.gameObject);
		// Fire delivers at once, with no frame run, and both listeners hear it.
		GlobalEventHandler.Fire("now");
		Assert.Equal(new[] { "now" }, goes.heard);

		Object.Destroy(goes.gameObject);
		// goes is destroyed before the queued event goes out: 29 frames reach about 0.483 s, short
		// of the 0.5 s delay, and 31 reach about 0.517 s; by then the handler is expected to hold
		// one listener.
		GlobalEventHandler.Queue("later", 0.5f);
		Frames(29);
		Assert.Equal(new[] { "now" }, stays.heard);
		Frames(2);
		Assert.Equal(new[] { "now", "later" }, stays.heard);
		Assert.Single(handler.listeners);

		// A second handler is expected to be gone after one frame, and F9 in that same frame sets
		// the first one to show its logs.
		GlobalEventHandler second = Make<GlobalEventHandler>("second");
		Input.pressedKeys.Add(KeyCode.F9);
		Frames(1);
		Assert.True(second == null);
		Assert.True(handler.shouldShowLogs);
	}

	[Fact]
	public void RegisteredObjectsActivateRespondersAndSendTheRestOfTheEvent() {
		Receiver own = Make<Receiver>("own");
		Receiver other = Make<Receiver>("other");
		SendGlobalEventAfterTime responder = own.gameObject.AddComponent<SendGlobalEventAfterTime>();
		responder.enabled = false;
		RegisterForGlobalEvents register = own.gameObject.AddComponent<RegisterForGlobalEvents>();
		register.responders.Add(new GlobalListenerPair { call = "go", behaviour = responder });
		register.objects.Add(new GlobalListenerObjectRef { call = "go" });
		register.objects.Add(new GlobalListenerObjectRef { call = "go", obj = other.gameObject, functionName = "Ping" });
		// One frame runs Start on the new behaviours before any event is fired.
		Frames(1);

		// Traced for "go:a:b": own hears the whole id, then "go" with "a:b", the text after the
		// first colon, and other gets Ping with "a:b"; "stop:a" matches no call, and a bare "go"
		// passes an empty argument.
		GlobalEventHandler.Fire("go:a:b");
		GlobalEventHandler.Fire("stop:a");
		GlobalEventHandler.Fire("go");
		Assert.True(responder.enabled);
		Assert.Equal(new[] { "go:a:b", "go a:b", "stop:a", "go", "go " }, own.heard);
		Assert.Equal(new[] { "Ping a:b", "Ping " }, other.heard);
	}

	[Fact]
	public void SendGlobalEventAfterTimeSendsOnceAfterItsDuration() {
		Receiver listener = Make<Receiver>("listener");
		handler.AddListener(listener.gameObject);
		SendGlobalEventAfterTime sender = Make<SendGlobalEventAfterTime>("sender");
		sender.duration = 0.5f;
		sender.eventId = "done";
		// 29 frames are short of the 0.5 s duration; by 34 frames the event has gone out exactly
		// once and the sender is off.
		Frames(29);
		Assert.Empty(listener.heard);
		Frames(5);
		Assert.Equal(new[] { "done" }, listener.heard);
		Assert.False(sender.enabled);
	}

	[Fact]
	public void ActivateTweenStartsThatTweenOnItsContainerOnly() {
		Receiver listener = Make<Receiver>("listener");
		TweenContainer container = Make<TweenContainer>("box");
		container.containerId = "box";
		handler.AddListener(container.gameObject);
		MoveBetweenPositions move = container.gameObject.AddComponent<MoveBetweenPositions>();
		move.identifier = "move";
		move.enabled = false;
		move.delayBeforeMovement = 0.5f;
		move.endPosition = new Vector3(4f, 2f, 0f);
		move.completionListener = listener.gameObject;
		Frames(1);

		// Neither a wrong container id nor an id without a tween name starts the tween.
		GlobalEventHandler.Fire("ActivateTween/other/move");
		GlobalEventHandler.Fire("ActivateTween/box");
		Assert.False(move.enabled);
		Assert.Equal(1.5f, container.GetTweenDuration("move") + move.delayBeforeMovement);
		GlobalEventHandler.Fire("ActivateTween/box/move");
		// 60 frames are 1 s, 0.5 s into the 1 s move after its delay, so x is halfway to 4; 31
		// more frames pass 1.5 s, the move ends at 4 and reports under the name of the object it
		// sits on, box.
		Frames(60);
		Assert.Equal(2f, move.transform.localPosition.x, 2);
		Frames(31);
		Assert.Equal(new[] { "complete box" }, listener.heard);
		Assert.False(move.enabled);
		Assert.Equal(4f, move.transform.localPosition.x);
		// With a fourth part "true", the container's object is expected to be destroyed within 92
		// frames.
		GlobalEventHandler.Fire("ActivateTween/box/move/true");
		Frames(92);
		Assert.True(container == null);
	}

	[Fact]
	public void EachTweenChangesItsObjectOverItsDuration() {
		ScaleByCurve scale = Make<ScaleByCurve>("scale");
		scale.curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 3f));
		OscillatePosition oscillate = Make<OscillatePosition>("oscillate");
		oscillate.transform.localPosition = new Vector3(1f, 0f, 0f);
		oscillate.period = 1f;
		oscillate.offset = new Vector3(0f, 2f, 0f);
		ColourTween colour = Make<ColourTween>("colour");
		SpriteRenderer sprite = colour.gameObject.AddComponent<SpriteRenderer>();
		colour.endColour = Color.clear;
		RotateToAngle rotate = Make<RotateToAngle>("rotate");
		rotate.targetAngle = 90f;
		// 15 frames are 0.25 s, and each value is a quarter of the way: scale 1.5 of 1 to 3, alpha
		// 0.75 of 1 to 0, angle 22.5 of 90, and the oscillation at the peak of its 1 s period, y =
		// 2.
		Frames(15);
		Assert.Equal(1.5f, scale.transform.localScale.x, 2);
		Assert.Equal(2f, oscillate.transform.localPosition.y, 2);
		Assert.Equal(0.75f, sprite.color.a, 2);
		Assert.Equal(22.5f, rotate.transform.localEulerAngles.z, 2);

		Frames(50);
		Assert.Equal(3f, scale.transform.localScale.x);
		Assert.Equal(new Vector3(1f, 0f, 0f), oscillate.transform.localPosition);
		Assert.Equal(Color.clear, sprite.color);
		Assert.Equal(90f, rotate.transform.localEulerAngles.z);
		Assert.False(oscillate.enabled);
	}

	[Fact]
	public void VectorToolsTurnMeasureAndReflect() {
		Vector2 up = VectorTools.RotateVector(new Vector2(2f, 0f), Mathf.PI / 2f);
		Assert.Equal(0f, up.x, 4);
		Assert.Equal(2f, up.y, 4);
		Assert.Equal(90f, VectorTools.AngleOfVector_Degrees(up), 3);
		Assert.Equal(Mathf.PI, VectorTools.AngleBetweenVectors(new Vector2(1f, 0f), new Vector2(-1f, 0f)), 4);
		// Differences wrap around the circle: 350 to 10 is +20, not -340.
		Assert.Equal(-20f, VectorTools.DifferenceBetweenAngles(350f, 330f, true), 3);
		Assert.Equal(20f, VectorTools.DifferenceBetweenAngles(350f, 10f, true), 3);
		Assert.Equal(180f, VectorTools.DifferenceBetweenAngles(0f, -180f, true), 3);
		Vector2 reflected = VectorTools.ReflectVector2(new Vector2(1f, -1f), new Vector2(1f, 0f));
		Assert.Equal(1f, reflected.y, 4);
		Assert.Equal(new Vector2(1f, -2f), VectorTools.PerpendicularTo(new Vector2(2f, 1f)));
		Assert.Equal(1f, VectorTools.RandomUnitVector2().magnitude, 4);

		Make<Camera>("camera").transform.localPosition = new Vector3(3f, 0f, -10f);
		Input.mousePosition = new Vector3(640f, 720f, 10f);
		Vector3 world = VectorTools.MousePosOnScreen();
		Assert.Equal(new Vector3(3f, 5f, 0f), world);
	}
}
