// Stand-in for UnityEngine's asset types: ScriptableObject, TextAsset, Texture2D, Sprite (held data only, nothing drawn).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Engine.Create(type);
			so.name = "";
			Engine.Call(so, "Awake");
			Engine.Call(so, "OnEnable");
			return so;
		}
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = Resources.FindType(className);
			return t == null ? null : CreateInstance(t);
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class TextAsset : Object
	{
		string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text ?? ""; }
		public string text { get { return content; } }
		/// <summary>
		/// Re-encodes the text as UTF-8 on each read, unlike Unity, which gives the asset file's
		/// own bytes, so binary content does not survive here.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
		public override string ToString() { return content; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		}
	}
}
