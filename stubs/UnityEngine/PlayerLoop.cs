// Stand-in for the Unity engine: the player loop that runs the scene's behaviours frame by frame, and the engine's time, input, screen, log and random numbers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine {
	public static class PlayerLoop {
		internal static float time;
		private static MainLoopContext context = new MainLoopContext();

		// Runs one frame: the awaited code that is due, Start, Update, OnGUI, then the Destroys that are due.
		public static void RunFrame(float deltaTime) {
			SynchronizationContext hostContext = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(context);
			Time.deltaTime = deltaTime;
			time += deltaTime;
			context.Drain();
			List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.enabled && !behaviour.started && !behaviour.destroyed) {
					behaviour.started = true;
					Run(behaviour, "Start");
				}
			}
			Run(behaviours, "Update");
			GUI.shown.Clear();
			Run(behaviours, "OnGUI");
			GUI.typedText = null;
			GUI.sliderValue = null;
			GUI.clickedButton = null;
			Input.pressedKeys.Clear();
			foreach (KeyValuePair<Object, float> due in Object.pendingDestroys.Where(pending => pending.Value <= time).ToList()) {
				Object.pendingDestroys.Remove(due);
				due.Key.DestroyNow();
			}
			SynchronizationContext.SetSynchronizationContext(hostContext);
		}

		private static void Run(List<MonoBehaviour> behaviours, string methodName) {
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.enabled && behaviour.started && !behaviour.destroyed) {
					Run(behaviour, methodName);
				}
			}
		}

		private static void Run(MonoBehaviour behaviour, string methodName) {
			try {
				behaviour.Call(methodName, null);
			} catch (Exception e) {
				Debug.Log(e);
			}
		}

		// Code after an await comes back here and runs on the loop; what escapes an async void method is logged.
		private class MainLoopContext : SynchronizationContext {
			private ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posted = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

			public override void Post(SendOrPostCallback callback, object state) {
				posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(callback, state));
			}

			public void Drain() {
				for (int count = posted.Count; count > 0 && posted.TryDequeue(out KeyValuePair<SendOrPostCallback, object> item); count--) {
					try {
						item.Key(item.Value);
					} catch (Exception e) {
						Debug.Log(e);
					}
				}
			}
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public enum KeyCode {
		Space,
		F5,
		F9
	}

	public static class Input {
		// The host adds the keys pressed this frame; the loop clears them after it.
		public static HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) {
			return pressedKeys.Contains(key);
		}

		public static bool GetKey(KeyCode key) {
			return pressedKeys.Contains(key);
		}
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Random {
		private static System.Random generator = new System.Random();

		public static float value {
			get { return (float)generator.NextDouble(); }
		}

		public static int Range(int minInclusive, int maxExclusive) {
			return generator.Next(minInclusive, maxExclusive);
		}
	}
}
