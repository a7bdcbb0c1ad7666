// Stand-in for Unity's built-in components and assets: physics bodies and box colliders, camera,
// sprites, materials, animator, audio, canvas group, UI graphics and buttons, ScriptableObject and Resources.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>Its velocity moves the object each fixed step; there is no gravity.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody {
			get {
				for (var t = transform; t != null; t = t.parent) {
					var rb = t.GetComponent<Rigidbody2D> ();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		internal virtual Vector2[] Corners () { return new Vector2[4]; }
	}

	/// <summary>An oriented box: its size and offset are in the object's own space.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);

		internal override Vector2[] Corners ()
		{
			float x = size.x / 2, y = size.y / 2;
			return new[] { new Vector2 (-x, -y), new Vector2 (x, -y), new Vector2 (x, y), new Vector2 (-x, y) }
				.Select (p => (Vector2)transform.TransformPoint (p)).ToArray ();
		}
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return World.Live<Camera> ().FirstOrDefault (c => c.enabledState && c.tag == "MainCamera"); } }
	}

	public class Sprite : Object
	{
		public Sprite (string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material (string name) { this.name = name; }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController (string name) { this.name = name; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	/// <summary>A screen component that may refuse taps at a point.</summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera);
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>Plays for its clip's length in real time, or until stopped when it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] float startedAt = -1;

		public void Play () { startedAt = World.unscaledTime; }
		public void Stop () { startedAt = -1; }

		public bool isPlaying {
			get { return startedAt >= 0 && clip != null && !destroyed && (loop || World.unscaledTime - startedAt < clip.length); }
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance (Type type) { return (ScriptableObject)Activator.CreateInstance (type, true); }
		public static T CreateInstance<T> () where T : ScriptableObject { return (T)CreateInstance (typeof (T)); }
	}

	/// <summary>
	/// Reads assets from the Resources folder beside the program: Resources/&lt;path&gt;.asset, a JSON
	/// object whose m_Script names its ScriptableObject class and whose other members are its fields.
	/// </summary>
	public static class Resources
	{
		public static Object Load (string path, Type systemTypeInstance)
		{
			var file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".asset");
			if (!File.Exists (file))
				return null;
			var json = JObject.Parse (File.ReadAllText (file));
			var script = (string)json["m_Script"];
			var type = AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType (script)).FirstOrDefault (t => t != null);
			if (type == null || !systemTypeInstance.IsAssignableFrom (type))
				return null;
			json.Remove ("m_Script");
			var asset = ScriptableObject.CreateInstance (type);
			Newtonsoft.Json.JsonConvert.PopulateObject (json.ToString (), asset);
			asset.name = Path.GetFileName (path);
			return asset;
		}

		public static T Load<T> (string path) where T : Object { return Load (path, typeof (T)) as T; }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent (typeof (RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	[RequireComponent (typeof (RectTransform))]
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}

	[RequireComponent (typeof (RectTransform))]
	public class Slider : MonoBehaviour
	{
		public float value = 1;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		[NonSerialized] UnityAction listeners;
		public void AddListener (UnityAction call) { listeners += call; }
		public void RemoveAllListeners () { listeners = null; }
		public void Invoke () { if (listeners != null) listeners (); }
	}
}

namespace UnityEngine.Audio
{
	/// <summary>Unity's mixer asset; the program only imports its namespace.</summary>
	public class AudioMixer : Object { }
}

namespace UnityEngine.Assertions
{
	/// <summary>Unity's assertions; the program only imports their namespace.</summary>
	public static class Assert
	{
	}
}
