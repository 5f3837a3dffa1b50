// Gives a component's still-unset serialized engine fields blank values, as a scene would hold
// them: a child object named after the field (Text, Image, Button, GameObject, Transform ...) or a
// blank asset (Sprite, Material, AudioClip, Texture). Null arrays become empty and null strings
// empty, as the engine's serializer leaves them. Game objects (types of the game's own scripts)
// are never touched: those references are set on purpose by the scene builders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Blanks
{
	static readonly Assembly engine = typeof(GameObject).Assembly;
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static Texture2D texture;

	public static void Fill(GameObject go)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			Fill(c);
		}
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Fill(go.transform.GetChild(i).gameObject);
		}
	}

	public static void Fill(Component c)
	{
		if (c == null || c.GetType().Assembly == engine)
		{
			return;
		}
		for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.IsInitOnly || f.IsNotSerialized)
				{
					continue;
				}
				object v = f.GetValue(c);
				Type ft = f.FieldType;
				if (ft == typeof(string))
				{
					if (v == null)
					{
						f.SetValue(c, string.Empty);
					}
				}
				else if (ft.IsArray)
				{
					if (v == null)
					{
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					}
				}
				else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.Assembly == engine && (UnityEngine.Object)v == null)
				{
					object made = Make(c.gameObject, f.Name, ft);
					if (made != null)
					{
						f.SetValue(c, made);
					}
				}
			}
		}
	}

	public static string Pascal(string field)
	{
		string s = field.TrimStart('_');
		return s.Length == 0 ? field : char.ToUpperInvariant(s[0]) + s.Substring(1);
	}

	static object Make(GameObject owner, string field, Type ft)
	{
		if (ft == typeof(Sprite))
		{
			return NamedSprite(field);
		}
		if (ft == typeof(Material))
		{
			return NewMaterial(field);
		}
		if (ft == typeof(AudioClip))
		{
			return Content.BlankClip;
		}
		if (typeof(Texture).IsAssignableFrom(ft))
		{
			return Texture();
		}
		if (ft == typeof(GameObject))
		{
			return Ui.Obj(Pascal(field), owner);
		}
		if (ft == typeof(Transform))
		{
			return Ui.Obj(Pascal(field), owner).transform;
		}
		if (ft == typeof(RectTransform))
		{
			return Ui.Rect(Ui.Obj(Pascal(field), owner));
		}
		if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
		{
			return Ui.Obj(Pascal(field), owner).AddComponent(ft);
		}
		return null;
	}

	static Texture2D Texture()
	{
		if (texture == null)
		{
			texture = new Texture2D(4, 4);
		}
		return texture;
	}

	/// <summary>One shared sprite per name, so `show` can tell art apart (e.g. type icons "red", "blue").</summary>
	public static Sprite NamedSprite(string name)
	{
		Sprite s;
		if (!sprites.TryGetValue(name, out s) || s == null)
		{
			s = Sprite.Create(Texture(), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			s.name = name;
			sprites[name] = s;
		}
		return s;
	}

	public static Material NewMaterial(string name)
	{
		Material m = new Material(Shader.Find("Standard"));
		m.name = name;
		return m;
	}

	/// <summary>Called on each new game: blank assets belong to the old one.</summary>
	public static void Reset()
	{
		sprites.Clear();
		texture = null;
	}
}
