// The person at the terminal: types into input fields, clicks buttons, calls a component's public
// method (what an inspector-wired button does) and reads what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	public static class Terminal
	{
		/// <summary>An active object by its path of names from a root, e.g. "LoginScene/TxtUserName";
		/// "Name[2]" is the third active child of that name.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			GameObject found = Named(Engine.Roots(), parts[0]);
			for (int i = 1; found != null && i < parts.Length; i++)
				found = Named(found.transform.Cast<Transform>().Select(c => c.gameObject), parts[i]);
			if (found == null) throw new ArgumentException("No active object at " + path);
			return found;
		}

		static GameObject Named(System.Collections.Generic.IEnumerable<GameObject> objects, string part)
		{
			int index = 0, open = part.LastIndexOf('[');
			if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
				part = part.Substring(0, open);
			return objects.Where(g => g.name == part && g.activeInHierarchy).Skip(index).FirstOrDefault();
		}

		static T Own<T>(GameObject go) { return go.GetComponents<T>().FirstOrDefault(); }

		public static void Type(string path, string text)
		{
			GameObject go = Find(path);
			InputField field = Own<InputField>(go) ?? throw new ArgumentException(path + " is not an input field");
			EventSystem.current.SetSelectedGameObject(go);
			field.text = text;
			field.onEndEdit.Invoke(text);
		}

		/// <summary>Clicks a button or toggle (each click handler of the object); on anything else,
		/// sends OnMouseDown as a click on a collider does. A label that OnGUI drew as a button presses
		/// that button.</summary>
		public static void Click(string path)
		{
			if (GUI.Drawn.Contains("[" + path + "]"))
			{
				GUI.Press(path);
				return;
			}
			GameObject go = Find(path);
			EventSystem.current.SetSelectedGameObject(go);
			var handlers = go.GetComponents<IPointerClickHandler>();
			foreach (IPointerClickHandler handler in handlers) handler.OnPointerClick(new PointerEventData(EventSystem.current));
			if (handlers.Length == 0) go.SendMessage("OnMouseDown");
		}

		/// <summary>Calls a public method of a component on the object, with its arguments given as text.</summary>
		public static object Call(string path, string component, string method, params string[] args)
		{
			GameObject go = Find(path);
			Component target = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component)
				?? throw new ArgumentException(path + " has no " + component);
			MethodInfo mi = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length)
				?? throw new ArgumentException(component + " has no public " + method + " taking " + args.Length + " arguments");
			object[] values = mi.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
			EventSystem.current.SetSelectedGameObject(go);
			try { return mi.Invoke(target, values); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>The current scene: each active object by its path, with what it shows.</summary>
		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("Scene: " + Engine.ActiveScene);
			foreach (GameObject root in Engine.Roots())
				Show(root, root.name, sb);
			foreach (string drawn in GUI.Drawn)
				sb.AppendLine("GUI " + drawn);
			return sb.ToString();
		}

		static void Show(GameObject go, string path, StringBuilder sb)
		{
			if (!go.activeInHierarchy) return;
			sb.Append(path);
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Behaviour b && !b.enabled) continue;
				switch (c)
				{
					case Text t when t.text.Length > 0: sb.Append(" \"" + t.text + "\""); break;
					case TextMesh t when t.text.Length > 0: sb.Append(" \"" + t.text + "\""); break;
					case InputField f: sb.Append(" [input \"" + f.text + "\"]"); break;
					case Toggle t: sb.Append(t.isOn ? " [on]" : " [off]"); break;
					case Slider s: sb.Append(" [slider " + s.value + "/" + s.maxValue + "]"); break;
					case Button _: sb.Append(" [button]"); break;
					case Image i when i.sprite != null: sb.Append(" [image " + i.sprite.name + "]"); break;
				}
			}
			sb.AppendLine();
			foreach (Transform child in go.transform)
				Show(child.gameObject, path + "/" + child.gameObject.name, sb);
		}

		/// <summary>Runs one command line (a path with a space goes in double quotes); returns what
		/// it prints.</summary>
		public static string Run(string line)
		{
			string[] words = System.Text.RegularExpressions.Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
			if (words.Length == 0) return "";
			switch (words[0])
			{
				case "type": Type(words[1], string.Join(" ", words.Skip(2))); return "";
				case "click": Click(string.Join(" ", words.Skip(1))); return "";
				case "call":
					object result = Call(words[1], words[2], words[3], words.Skip(4).ToArray());
					return result == null ? "" : result + "\n";
				case "show": return Show();
				default: throw new ArgumentException("Commands: type PATH TEXT | click PATH | call PATH COMPONENT METHOD [ARGS] | wait SECONDS | show | quit");
			}
		}
	}
}
