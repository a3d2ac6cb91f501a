// Plain stand-in for the Unity engine's built-in components and assets. Nothing is drawn or played:
// each keeps the state the scripts set and read, and records what it was asked to play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>
		/// Unity's cameras start with an orthographic size of 5; this stub starts at 384.
		/// </summary>
		public float orthographicSize = 384f;
		public float depth;
		public int cullingMask = -1;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera main
		{
			get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}
		public static Camera mainCamera { get { return main; } }

		// Orthographic: the screen's centre looks at the camera's x and y.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The camera's rotation is ignored and the mapping is always orthographic, unlike
			// Unity, which uses the full transform and honours perspective cameras.
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Shared, m_Instance;
		// The mesh's size before scaling (a unit quad unless the host says otherwise).
		public Vector3 meshSize = new Vector3(1, 1, 0);

		public Material sharedMaterial { get { return m_Instance ?? m_Shared; } set { m_Shared = value; m_Instance = null; } }
		public Material material
		{
			get
			{
				if (m_Instance == null) m_Instance = m_Shared == null ? new Material() : new Material(m_Shared);
				return m_Instance;
			}
			set { m_Instance = value; }
		}
		public Material[] materials { get { return new[] { material }; } }
		/// <summary>
		/// These bounds ignore rotation, while Unity's enclose the rotated mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, meshSize)); } }
		internal void CloneMaterial() { if (m_Instance != null) m_Instance = new Material(m_Instance); }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		public Material() { name = "Default"; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			foreach (var p in source.textureOffsets) textureOffsets[p.Key] = p.Value;
		}
		public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
	}

	public class Texture : Object { }

	// Missing art is a blank placeholder: a texture is its name.
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		/// <summary>
		/// isPlaying stays true until Stop is called, unlike Unity, where it turns false once a
		/// non-looping clip ends.
		/// </summary>
		public bool isPlaying;
		public readonly List<AudioClip> Played = new List<AudioClip>();
		public void Play() { isPlaying = true; Played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { Played.Add(clip); }
	}

	// Legacy animation: Play runs for length seconds of game time.
	public class Animation : Behaviour
	{
		public float length = 1f;
		float endTime = -1f;
		public int PlayCount;
		public bool isPlaying { get { return Time.time < endTime; } }
		public bool Play() { endTime = Time.time + length; PlayCount++; return true; }
		public void Stop() { endTime = -1f; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int Clears;
		public void ClearParticles() { Clears++; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string name, string text) { this.name = name; this.text = text; }
	}
}
