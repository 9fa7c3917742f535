// Stand-in for the game engine's scene objects: game objects, components, transforms, behaviours,
// coroutines, camera and picking, renderers, art assets and sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Game objects register with World.Current when built, and Destroy only queues them for
	/// removal after the frame. Instantiate clones a hierarchy through Clone. Transforms derive
	/// world values from the chain of parents. Coroutines run to each yield and then wait on game
	/// time.
	/// </summary>
	public class Object
	{
		string objectName = string.Empty;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Clones the original's game object with its children and components, as a root.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = source.Clone(null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.localEulerAngles = rotation.eulerAngles;
			if (original is GameObject) { return (T)(Object)copy; }
			return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
		}

		/// <summary>Removes a game object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
			World.Current.destroyed.Add(gameObject);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			World.Current.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Awake is never called on the new component here, whereas Unity calls it at once.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(c => required.m_Type0.IsInstanceOfType(c)))
				{
					Attach((Component)Activator.CreateInstance(required.m_Type0));
				}
			}
			T component = new T();
			Attach(component);
			return component;
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		/// <summary>The active game object with that name.</summary>
		public static GameObject Find(string name)
		{
			// The whole name is compared, so a path with slashes finds nothing here, whereas Unity
			// walks the hierarchy by path.
			return World.Current.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.active = active;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components.Skip(1))
			{
				Component clone = component.CloneFor(copy);
				copy.components.Add(clone);
			}
			foreach (Transform child in transform)
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		internal Component CloneFor(GameObject owner)
		{
			// Fields are copied as they are, so references to objects in the cloned hierarchy
			// still point at the originals, whereas Unity's Instantiate remaps them to the copies.
			Component clone = (Component)MemberwiseClone();
			clone.gameObject = owner;
			return clone;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 euler;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null) { parentTransform.children.Remove(this); }
				parentTransform = value;
				if (value != null) { value.children.Add(this); }
				position = world;
				euler = (value == null ? worldRotation : Quaternion.Inverse(value.rotation) * worldRotation).eulerAngles;
			}
		}

		public Vector3 localEulerAngles
		{
			get { return euler; }
			set { euler = new Vector3(Mathf.Repeat360(value.x), Mathf.Repeat360(value.y), Mathf.Repeat360(value.z)); }
		}

		public Vector3 eulerAngles
		{
			get { return parentTransform == null ? euler : rotation.eulerAngles; }
			set { localEulerAngles = parentTransform == null ? value : (Quaternion.Inverse(parentTransform.rotation) * Quaternion.Euler(value)).eulerAngles; }
		}

		public Quaternion rotation
		{
			get { Quaternion local = Quaternion.Euler(euler); return parentTransform == null ? local : parentTransform.rotation * local; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localPosition + Quaternion.Euler(euler) * Vector3.Scale(localScale, point);
			return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			Vector3 v = Quaternion.Inverse(Quaternion.Euler(euler)) * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		/// <summary>Enumerates a copy of the children, so the loop may destroy or add children.</summary>
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			if (coroutine.Advance(World.Current.time)) { World.Current.coroutines.Add(coroutine); }
			return coroutine;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		/// <summary>Runs to the next yield; false when the routine has ended.</summary>
		internal bool Advance(float now)
		{
			if (!routine.MoveNext()) { return false; }
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// Any other yielded value, a Coroutine included, resumes next frame, whereas Unity
			// waits until a yielded coroutine has finished.
			resumeAt = wait != null ? now + wait.seconds : now + World.FrameTime / 2;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get { return World.Current.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360); } }

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			return new Vector3(Screen.width / 2f + v.x / v.z * Focal, Screen.height / 2f + v.y / v.z * Focal, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 v = new Vector3((point.x - Screen.width / 2f) / Focal * point.z, (point.y - Screen.height / 2f) / Focal * point.z, point.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			Vector3 v = new Vector3((point.x - Screen.width / 2f) / Focal, (point.y - Screen.height / 2f) / Focal, 1);
			return new Ray(transform.position, transform.rotation * v);
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest active box that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (GameObject o in World.Current.objects.Where(o => o.activeInHierarchy).ToList())
			{
				// Only box colliders are tested here, whereas Unity tests every collider shape.
				foreach (BoxCollider box in o.components.OfType<BoxCollider>())
				{
					Vector3 origin = o.transform.InverseTransformPoint(ray.origin);
					Vector3 direction = o.transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
					float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
					float[] p = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
					float[] lo = { box.center.x - box.size.x / 2, box.center.y - box.size.y / 2, box.center.z - box.size.z / 2 };
					float[] hi = { box.center.x + box.size.x / 2, box.center.y + box.size.y / 2, box.center.z + box.size.z / 2 };
					for (int i = 0; i < 3; i++)
					{
						if (Math.Abs(d[i]) < 1e-9f)
						{
							if (p[i] < lo[i] || p[i] > hi[i]) { exit = float.NegativeInfinity; }
							continue;
						}
						float t1 = (lo[i] - p[i]) / d[i], t2 = (hi[i] - p[i]) / d[i];
						enter = Math.Max(enter, Math.Min(t1, t2));
						exit = Math.Min(exit, Math.Max(t1, t2));
					}
					if (enter <= exit && enter >= 0 && enter <= best)
					{
						best = enter;
						hitInfo.collider = box;
						hitInfo.distance = enter;
					}
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Renderer : Component
	{
		public Bounds bounds
		{
			// This box ignores rotation, mesh and the parents' scale, whereas Unity encloses the
			// rendered mesh.
			get { Vector3 p = transform.position, h = transform.localScale * 0.5f; return new Bounds { min = p - h, max = p + h }; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class AudioClip : Object { }

	/// <summary>Nothing is rendered, so a material keeps no textures.</summary>
	public class Material : Object
	{
		public void SetTexture(string propertyName, Texture texture) { }
	}

	/// <summary>Plays nothing; it keeps whether the music would be playing.</summary>
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
}
