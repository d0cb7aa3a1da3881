// Stand-in for Unity's built-in components kept as data (nothing is drawn or heard): Camera,
// renderers with their visibility in the main camera's view, sprites, textures, Animator,
// AudioSource, ParticleSystem, TextMesh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// The point is always mapped as for an orthographic camera looking down the z axis, with
		/// the camera's rotation ignored; Unity also handles perspective cameras and rotated views.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		internal bool InView(Vector3 p)
		{
			Vector3 c = transform.position;
			return Math.Abs(p.x - c.x) <= orthographicSize * aspect && Math.Abs(p.y - c.y) <= orthographicSize;
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		[NonSerialized] bool m_Visible;
		public int sortingOrder;
		// Stops drawing only: the renderer stays enabled and keeps its visibility callbacks.
		public bool forceRenderingOff;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// A renderer is visible while it is enabled and its position lies in the main camera's view.
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in EngineHost.SceneObjects())
				foreach (Renderer r in go.components.OfType<Renderer>().ToArray())
				{
					// Only the object's position in the main camera counts here, while Unity tests
					// the renderer's bounds against any camera that draws it.
					bool visible = cam != null && go.activeInHierarchy && r.m_Enabled && cam.InView(go.transform.position);
					if (visible == r.m_Visible)
						continue;
					r.m_Visible = visible;
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy)
							Messages.Send((MonoBehaviour)c, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipY;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5;
		/// <summary>
		/// The body is empty here, while Unity's Clear removes the trail's points.
		/// </summary>
		public void Clear() { }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float lineSpacing = 1;
	}

	public class AudioClip : Object
	{
		public float length = 1;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float endTime;
		[NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();

		// Playing lasts the clip's length (scaled by pitch), or until Stop when looping.
		public bool isPlaying { get { return playing && (loop || Time.time < endTime); } }

		public void Play()
		{
			playing = true;
			endTime = Time.time + (clip != null ? clip.length / Math.Max(Math.Abs(pitch), 0.01f) : 0);
			played.Add(clip);
		}

		public void Stop() { playing = false; }
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Any name is stored and an unset one reads 0 or false, unlike Unity's Animator, which
		/// knows only the parameters of its controller.
		/// </summary>
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public float speed = 1;

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
