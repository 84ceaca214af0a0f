// Part of the stand-in for the Unity engine (see README.md): renderers, meshes, materials, textures, text, lights,
// cameras, render settings, terrain, audio, animation, colliders, rigidbodies, particles, canvas and the attributes.
// Nothing is drawn or heard: the components keep the state the scripts set and read.
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] materials { get; set; } = { new Material(), new Material() };
		public Material[] sharedMaterials { get { return materials; } }
		// The first material; setting it replaces the first slot only.
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set
			{
				Material[] m = materials.Length > 0 ? (Material[])materials.Clone() : new Material[1];
				m[0] = value;
				materials = m;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		int[][] triangles = { new int[0] };
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int subMeshCount { get { return triangles.Length; } }
		public int[] GetTriangles(int submesh) { return (int[])triangles[submesh].Clone(); }
		public void SetTriangles(int[] t, int submesh) { triangles[submesh] = (int[])t.Clone(); }
	}

	public class Material : Object
	{
		public Material() { color = new Color(1, 1, 1, 1); }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; }
		// "_Color" is the main colour; other shader properties only feed drawing, which does not happen here.
		public void SetColor(string propertyName, Color color)
		{
			if (propertyName == "_Color")
				this.color = color;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		// Nothing is rendered, so there are no pixels to read.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Sprite : Object
	{
	}

	public class Font : Object
	{
		public Material material { get; set; } = new Material();
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public LightType type { get; set; } = LightType.Point;
		public int cullingMask { get; set; } = -1;
	}

	public enum LightType
	{
		Point = 2
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects)
					if (go.activeInHierarchy && go.tag == "MainCamera")
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled)
								return c;
				return null;
			}
		}

		// The screen centre lies on the camera's axis, orthographicSize world units span half the screen height,
		// and z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			return transform.position + transform.rotation * new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static float fogDensity { get; set; }
		public static Color fogColor { get; set; }
		public static Material skybox { get; set; }
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; } = new TerrainData();
		public static Terrain[] activeTerrains
		{
			get
			{
				List<Terrain> list = new List<Terrain>();
				foreach (GameObject go in Engine.Objects)
					foreach (Terrain t in go.GetComponents<Terrain>())
						if (t.isActiveAndEnabled)
							list.Add(t);
				return list.ToArray();
			}
		}
		public void Flush() { }
	}

	public class TerrainData : Object
	{
		public void RefreshPrototypes() { }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		// A looping source plays until stopped; any other has no clip here, so it ends at once.
		public bool isPlaying { get { return playing && loop; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		// A one-shot sound at a point: nothing is heard, and nothing is left in the scene.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class Animation : Behaviour
	{
		string playing;
		public bool Play(string animation) { playing = animation; return true; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		// The world box around the local box (size, centred on the object) as the object's matrix places it.
		public override Bounds bounds
		{
			get
			{
				Matrix4x4 world = transform.localToWorldMatrix;
				N.Matrix4x4 m = world.n;
				Vector3 e = size * 0.5f;
				Vector3 w = new Vector3(
					System.Math.Abs(m.M11) * e.x + System.Math.Abs(m.M21) * e.y + System.Math.Abs(m.M31) * e.z,
					System.Math.Abs(m.M12) * e.x + System.Math.Abs(m.M22) * e.y + System.Math.Abs(m.M32) * e.z,
					System.Math.Abs(m.M13) * e.x + System.Math.Abs(m.M23) * e.y + System.Math.Abs(m.M33) * e.z);
				return new Bounds(transform.position, w * 2);
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public bool useWorldSpace { get; set; }
	}

	public class Canvas : Behaviour
	{
		// Layout is not computed here.
		public static void ForceUpdateCanvases() { }
	}

	public sealed class SerializeField : System.Attribute
	{
	}

	public sealed class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class RequireComponent : System.Attribute
	{
		public RequireComponent(System.Type requiredComponent) { }
	}
}
