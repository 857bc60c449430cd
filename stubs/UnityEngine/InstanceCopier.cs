// Stands in for the Unity engine's serialization as Instantiate uses it: a copy gets the serialized
// fields of the original (public or [SerializeField], of serializable types; lists, arrays and
// [Serializable] classes copied, not shared; references into the copied hierarchy pointed at the
// copies). Other fields keep the values a new instance starts with, and events start with no
// listeners added at run time. The engine's own components (and the other stand-ins) keep all
// their state, as the engine serializes it natively.
// A script added to an object gets what the serializer gives it: empty strings, arrays and lists
// where those fields are null, instances of its [Serializable] classes, and on a blank prefab's
// object blank objects for its references and the values that the views file gives its enum and
// number fields, and its parts hung where the views file places them.
// A blank prefab loaded from Resources carries the scripts that the views file names for its path
// (one named for a part that a field made of its base kind stands in that part's place), and the
// name that the views file gives it ("path = Name": the name its windows know what is made from it by),
// and the uGUI buttons it names ("Child:Method": its On Click list calling the prefab's script).
// A field holding an object or one of the project's scripts that the script's own code fills with
// a window it makes itself (field = CreateUi(...), or its GetComponent<T>()) stays empty on a blank
// prefab, as the prefab leaves it to that code: the window is made once; one holding a script of the
// kind of one above it in the prefab (a window's child view pointing back at its window) holds that
// one. A views file's "Script field.member
// otherField" wires a part's member to another part of the script, as the prefab does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class InstanceCopier
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool EngineSide(Type t) => t.Assembly == typeof(Object).Assembly;

		internal static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral) continue;
					if (t == typeof(Behaviour) && f.Name != nameof(Behaviour.m_Enabled)) continue;
					if (EngineSide(t) || IsSerialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, 0));
				}
			}
		}

		internal static void SetSerializedDefaults(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				SetSerializedDefaults(c, t, c.m_GameObject, EngineSide(t), 0);
			if (c.m_GameObject.m_Placeholder > 0 && Views != null) Wire(c);
		}

		// A part of a blank prefab's script that the prefab wires to another of its parts ("Script
		// field.member otherField" in the views file: the member of the part in field holds the part in
		// otherField, as an input's label is the label its window reads; "/" the script's own object,
		// a text member the text given, as an input's receiver and the function it calls there, and a
		// size member the size given "x,y,z", as a list's scale tween's closed size).
		static void Wire(Component c)
		{
			string script = c.GetType().FullName + " ";
			foreach (var given in s_ViewValues)
			{
				int dot = given.Key.StartsWith(script) ? given.Key.IndexOf('.', script.Length) : -1;
				if (dot < 0) continue;
				object holder = FieldOf(c.GetType(), given.Key.Substring(script.Length, dot - script.Length))?.GetValue(c);
				FieldInfo member = holder != null ? FieldOf(holder.GetType(), given.Key.Substring(dot + 1)) : null;
				// ("/": the script's own object, as an input's receiver is its window; a text member: the text given;
				// a size member: the size given)
				float[] xyz = member?.FieldType == typeof(Vector3) ? given.Value.Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : null;
				object part = given.Value == "/" ? c.m_GameObject : member?.FieldType == typeof(string) ? given.Value : xyz != null ? new Vector3(xyz[0], xyz[1], xyz[2]) : FieldOf(c.GetType(), given.Value)?.GetValue(c);
				if (member != null && part != null) member.SetValue(holder, part);
			}
		}
		// A script that the code adds to a blank prefab's object after it was made (a window's script
		// added to the object made from its prefab) is what the parts below refer to as the script of
		// the prefab that holds them, as it is for a script there from the start (Above): a field of
		// that kind that stands empty, or holds the blank part made for it, is that script (a button's
		// relay hands its taps on to the window).
		internal static void PointPartsAt(Component c)
		{
			GameObject go = c.m_GameObject;
			if (go.m_Placeholder == 0 || !(c is MonoBehaviour) || EngineSide(c.GetType()) || go.m_Transform.m_Children.Count == 0) return;
			var below = new List<Transform>(go.m_Transform.m_Children);
			for (int i = 0; i < below.Count; i++)
			{
				below.AddRange(below[i].m_Children);
				if (below[i].m_GameObject.m_Placeholder == 0) continue;
				foreach (var part in below[i].m_GameObject.m_Components)
					for (var t = part.GetType(); part is MonoBehaviour && t != typeof(MonoBehaviour) && !EngineSide(t); t = t.BaseType)
						foreach (var f in t.GetFields(Fields))
							if (!f.IsLiteral && IsSerialized(f) && !EngineSide(f.FieldType) && f.FieldType.IsInstanceOfType(c) && !SetByOwnCode(t, f)
								&& (f.GetValue(part) is Component was ? was.m_GameObject.m_Placeholder > 0 && was.m_GameObject.name == f.Name : f.GetValue(part) == null))
								f.SetValue(part, c);
			}
		}

		// The script of that kind on an object above the part in the same blank prefab, or null.
		static Component Above(GameObject part, Type kind)
		{
			for (var t = part.m_Transform.m_Parent; t != null && t.m_GameObject.m_Placeholder > 0; t = t.m_Parent)
				foreach (var c in t.m_GameObject.m_Components)
					if (kind.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		// A number that the views file gives a member of the part that a script on the same object holds
		// ("Script field.member number"), where the script's code takes that part from its own object (a
		// fixed phrase bar's input's length).
		static bool GivenByHolder(GameObject owner, object part, FieldInfo member, out string given)
		{
			given = null;
			foreach (var c in owner.m_Components)
				for (var t = c.GetType(); c != part && c is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var f in t.GetFields(Fields))
						if (f.FieldType.IsInstanceOfType(part) && s_ViewValues.TryGetValue(c.GetType().FullName + " " + f.Name + "." + member.Name, out given)) return true;
			return false;
		}
		static FieldInfo FieldOf(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
				if (t.GetField(name, Fields) is FieldInfo f) return f;
			return null;
		}

		// Fills the serialized fields that t declares on o where they are null; a [Serializable]
		// class or struct gets its own fields filled in turn (the engine never leaves one null).
		static void SetSerializedDefaults(object o, Type t, GameObject owner, bool engineSide, int depth)
		{
			foreach (var f in t.GetFields(Fields))
			{
				if (f.IsLiteral || !IsSerialized(f)) continue;
				var ft = f.FieldType;
				object v = f.GetValue(o);
				// an array of nulls that the script's initializer made is the prefab's where the views file
				// gives its length (the engine's deserializing replaces it)
				if (v is Array held && held.Length > 0 && held.Cast<object>().All(e => e == null) && owner != null && owner.m_Placeholder > 0 && Views != null
					&& s_Views.ContainsKey(t.FullName + " " + f.Name)) v = null;
				if (v != null && !ft.IsValueType) continue;
				// a plain field of a blank prefab's script holds the value that the views file gives it
				// (a list "A,B,C": the value in the place of the number that ends the blank part's name,
				// the part of a views' array that holds the script)
				if ((ft.IsEnum || ft == typeof(int)) && owner != null && owner.m_Placeholder > 0 && Views != null
					&& (s_ViewValues.TryGetValue(t.FullName + " " + f.Name, out var given) || GivenByHolder(owner, o, f, out given)))
				{
					string[] list = given.Split(',');
					string digits = new string(owner.name.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
					if (list.Length == 1 || digits.Length > 0 && int.Parse(digits) < list.Length)
					{
						string value = list.Length == 1 ? given : list[int.Parse(digits)];
						f.SetValue(o, ft.IsEnum ? Enum.Parse(ft, value) : int.Parse(value));
					}
					continue;
				}
				if (owner != null && owner.m_Placeholder > 0 && !engineSide && (typeof(Component).IsAssignableFrom(ft) && !EngineSide(ft) || ft == typeof(GameObject)) && SetByOwnCode(t, f)) continue;
				// a part's reference to the script of the prefab that holds it (a window's child view
				// pointing back at its window) is that script, not a blank one of its own
				if (owner != null && owner.m_Placeholder > 0 && !engineSide && typeof(Component).IsAssignableFrom(ft) && !EngineSide(ft) && Above(owner, ft) is Component above)
				{
					f.SetValue(o, above);
					continue;
				}
				bool nested = depth < 4 && !engineSide && !ft.IsPrimitive && !ft.IsEnum && !EngineSide(ft) && !typeof(Object).IsAssignableFrom(ft)
					&& !typeof(IEnumerable).IsAssignableFrom(ft) && !ft.IsAbstract && (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null);
				if (v != null && !nested) continue;
				// the engine's own scripts keep their defaults but for the parts they hang on (content, template,
				// NGUI's scroll bars and the widgets its controls drive...); NGUI's objects (a radio group's root,
				// an event receiver) stay unset, as NGUI leaves them
				if (engineSide && (ft != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(ft) || !(t.Namespace ?? "").StartsWith("UnityEngine"))
					&& ft != typeof(UIScrollBar) && !typeof(UIWidget).IsAssignableFrom(ft)) continue;
				v = v ?? (ft == typeof(string) ? "" : ft.IsArray ? BlankArray(owner, t, f, ft.GetElementType(), depth)
					: ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(ft)
					: typeof(Object).IsAssignableFrom(ft) ? PlacedPart(owner, Views != null && s_ViewValues.ContainsKey(o.GetType().FullName + " " + f.Name) ? o.GetType() : t, f.Name, ft)
					: nested ? Activator.CreateInstance(ft) : null);
				if (v == null) continue;
				if (nested)
					for (var vt = ft; vt != null && vt != typeof(object) && vt != typeof(ValueType); vt = vt.BaseType) SetSerializedDefaults(v, vt, owner, false, depth + 1);
				f.SetValue(o, v);
			}
		}

		// A blank prefab's part: hung where the views file places it ("Script field path": on that part
		// of the script's object, as a button's label on its button, where the code climbs from the
		// label to the button; an object field is that part itself, as a button named as the window's
		// clicks name it, and a collider is on it), else as Assets.PlaceholderFor hangs it. A script's own
		// line places a field of its base script where the base's line would not (a count input kind
		// whose clicks name its arrows otherwise).
		static Object PlacedPart(GameObject owner, Type t, string name, Type ft)
		{
			string place = null;
			bool placed = owner != null && owner.m_Placeholder > 0 && Views != null && s_ViewValues.TryGetValue(t.FullName + " " + name, out place);
			// "-": the prefab leaves the field empty (a window that the script's code never fills nor opens)
			if (placed && place == "-") return null;
			if (ft == typeof(GameObject) && placed && owner.m_Transform.Find(place)?.gameObject is GameObject part)
				return part;
			if (!placed || !typeof(Component).IsAssignableFrom(ft) || typeof(Transform).IsAssignableFrom(ft)
				|| !(owner.m_Transform.Find(place)?.gameObject is GameObject holder))
				return Assets.PlaceholderFor(owner, name, ft);
			// a collider is the part's own, as a button's is: a touch meets the button through it (and so
			// is an NGUI button, which switches that collider off)
			if (typeof(Collider).IsAssignableFrom(ft) || typeof(UIButton).IsAssignableFrom(ft)) return holder.GetComponent(Assets.Concrete(ft));
			// a path ending in "/" is the part itself, as a bar that its window's click names (a touch meets it)
			if (place.Length > 1 && place.EndsWith("/")) return holder.GetComponent(Assets.Concrete(ft));
			return holder.PlaceholderChild(name).GetComponent(Assets.Concrete(ft));
		}

		// Whether the code of t (its methods, and the iterators and lambdas nested in it) makes a
		// window and keeps it or its script in f: f = Maker(...), f = Maker(...).GetComponent<T>() or
		// f = g.GetComponent<T>() after g = Maker(...), where Maker is a static method giving the
		// object made (CreateUi, Instantiate...).
		static readonly Dictionary<FieldInfo, bool> s_SetByOwnCode = new Dictionary<FieldInfo, bool>();
		static readonly Dictionary<short, System.Reflection.Emit.OpCode> s_OpCodes = typeof(System.Reflection.Emit.OpCodes)
			.GetFields(BindingFlags.Public | BindingFlags.Static).Select(o => (System.Reflection.Emit.OpCode)o.GetValue(null)).ToDictionary(o => o.Value);
		static bool SetByOwnCode(Type t, FieldInfo f)
		{
			lock (s_SetByOwnCode)
			{
				if (!s_SetByOwnCode.TryGetValue(f, out bool set)) s_SetByOwnCode[f] = set = Stores(t, f);
				return set;
			}
		}
		static bool Stores(Type t, FieldInfo f)
		{
			foreach (var m in t.GetMethods(Fields | BindingFlags.Static))
				if (StoresIn(m, f)) return true;
			foreach (var n in t.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public))
				if (n.IsDefined(typeof(CompilerGeneratedAttribute), false) && Stores(n, f)) return true;
			return false;
		}
		static bool StoresIn(MethodBase m, FieldInfo f)
		{
			byte[] il;
			try { il = m.GetMethodBody()?.GetILAsByteArray(); }
			catch (Exception) { return false; }
			if (il == null) return false;
			// the last three instructions read (their opcode and token), and the fields given an object made
			var last = new (short op, int token)[3];
			var made = new HashSet<FieldInfo>();
			for (int i = 0; i < il.Length;)
			{
				short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
				if (!s_OpCodes.TryGetValue(value, out var op)) return false;
				i += op.Size;
				int token = i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
				if (op.Value == System.Reflection.Emit.OpCodes.Stfld.Value && ResolveField(m, token) is FieldInfo stored)
				{
					if (Made(m, last[0], last[1]))
					{
						if (stored == f) return true;
						made.Add(stored);
					}
					else if (stored == f && Method(m, last[0]) is MethodInfo get && get.Name == "GetComponent"
						&& (Made(m, last[1], last[2]) || last[1].op == System.Reflection.Emit.OpCodes.Ldfld.Value && ResolveField(m, last[1].token) is FieldInfo holder && made.Contains(holder)))
						return true;
				}
				switch (op.OperandType)
				{
					case System.Reflection.Emit.OperandType.InlineNone: break;
					case System.Reflection.Emit.OperandType.ShortInlineBrTarget:
					case System.Reflection.Emit.OperandType.ShortInlineI:
					case System.Reflection.Emit.OperandType.ShortInlineVar: i += 1; break;
					case System.Reflection.Emit.OperandType.InlineVar: i += 2; break;
					case System.Reflection.Emit.OperandType.InlineI8:
					case System.Reflection.Emit.OperandType.InlineR: i += 8; break;
					case System.Reflection.Emit.OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
					default: i += 4; break;
				}
				last[2] = last[1];
				last[1] = last[0];
				last[0] = (op.Value, token);
			}
			return false;
		}
		// Whether the instruction (after the one before it) gives an object that a static method made
		// (CreateUi, Instantiate, cast or not).
		static bool Made(MethodBase m, (short op, int token) call, (short op, int token) before)
		{
			if (call.op == System.Reflection.Emit.OpCodes.Castclass.Value) call = before;
			return Method(m, call) is MethodInfo maker && maker.IsStatic && typeof(Object).IsAssignableFrom(maker.ReturnType);
		}
		static FieldInfo ResolveField(MethodBase m, int token)
		{
			try { return m.Module.ResolveField(token); }
			catch (Exception) { return null; }
		}
		// The method a call instruction names, or null.
		static MethodBase Method(MethodBase m, (short op, int token) call)
		{
			if (call.op != System.Reflection.Emit.OpCodes.Call.Value && call.op != System.Reflection.Emit.OpCodes.Callvirt.Value) return null;
			try { return m.Module.ResolveMethod(call.token); }
			catch (Exception) { return null; }
		}

		// An array is empty, unless the views file (Resources/views.txt) gives its script's field a
		// length: then a blank prefab's script gets that many blank elements (parts, or
		// [Serializable] classes and structs with their own fields filled in turn).
		static Array BlankArray(GameObject owner, Type script, FieldInfo f, Type element, int depth)
		{
			int length = 0;
			bool serializable = !typeof(Object).IsAssignableFrom(element) && !element.IsPrimitive && !element.IsEnum && !element.IsAbstract
				&& element.IsDefined(typeof(SerializableAttribute), false) && (element.IsValueType || element.GetConstructor(Type.EmptyTypes) != null);
			if (owner != null && owner.m_Placeholder > 0 && (typeof(Component).IsAssignableFrom(element) || element == typeof(GameObject) || serializable && depth < 4))
				Views.TryGetValue(script.FullName + " " + f.Name, out length);
			var a = Array.CreateInstance(element, length);
			for (int i = 0; i < length; i++)
			{
				if (!serializable)
				{
					// an element is hung where the views file places it ("Script field0 path"), as its field would be
					a.SetValue(PlacedPart(owner, script, f.Name + i, element), i);
					continue;
				}
				object v = Activator.CreateInstance(element);
				for (var vt = element; vt != null && vt != typeof(object) && vt != typeof(ValueType); vt = vt.BaseType) SetSerializedDefaults(v, vt, owner, false, depth + 1);
				a.SetValue(v, i);
			}
			return a;
		}

		static Dictionary<string, int> s_Views;
		static Dictionary<string, string[]> s_ViewScripts;
		static Dictionary<string, string> s_ViewValues;
		static Dictionary<string, string> s_ViewNames;
		static Dictionary<string, int> Views
		{
			get
			{
				if (s_Views != null) return s_Views;
				var views = new Dictionary<string, int>();
				var scripts = new Dictionary<string, string[]>();
				var values = new Dictionary<string, string>();
				var names = new Dictionary<string, string>();
				var file = System.IO.Path.Combine(Application.dataPath, "Resources", "views.txt");
				if (System.IO.File.Exists(file))
					foreach (var line in System.IO.File.ReadAllLines(file))
					{
						// (a part whose name holds spaces stands in quotes: "Set 1/UiComponentControl")
						var parts = System.Text.RegularExpressions.Regex.Matches(line, "\"[^\"]*\"|[^ ]+").Select(m => m.Value.Trim('"')).ToArray();
						if (line.StartsWith("#") || parts.Length < 2) continue;
						// "path: Script..." names the scripts that the prefab at that Resources path carries
						if (parts[0].EndsWith(":")) scripts[parts[0].TrimEnd(':')] = parts[1..];
						// "path = Name" names the prefab at that Resources path
						else if (parts.Length == 3 && parts[1] == "=") names[parts[0]] = parts[2];
						// "Script path = Name" names it so where that script's code makes it
						else if (parts.Length == 4 && parts[2] == "=") names[parts[0] + " " + parts[1]] = parts[3];
						// a number is an array's length, or a number field's value
						else if (parts.Length == 3 && int.TryParse(parts[2], out int length)) views[parts[0] + " " + parts[1]] = length;
						// else a field's value or place: the rest of the line (a part's name may hold spaces)
						else if (parts.Length >= 3) values[parts[0] + " " + parts[1]] = string.Join(" ", parts[2..]);
					}
				foreach (var length in views) values[length.Key] = length.Value.ToString();
				s_ViewScripts = scripts;
				s_ViewValues = values;
				s_ViewNames = names;
				return s_Views = views;
			}
		}

		// A blank prefab that a views line "Script path = Name" names for the script whose code makes it
		// (the nearest such script in the call) is loaded under that name, as one bar prefab that two
		// windows' clicks know by two names: else under the name its path gives it.
		internal static void NameByMaker(GameObject prefab, string path)
		{
			if (Views == null || !s_ViewNames.Keys.Any(k => k.EndsWith(" " + path))) return;
			foreach (var frame in new System.Diagnostics.StackTrace().GetFrames())
				for (var t = frame.GetMethod()?.DeclaringType; t != null; t = t.DeclaringType)
					if (s_ViewNames.TryGetValue(t.FullName + " " + path, out var name))
					{
						prefab.name = name;
						return;
					}
			if (s_ViewNames.TryGetValue(path, out var plain)) prefab.name = plain;
		}

		// A blank prefab loaded from Resources carries the scripts that the views file names for its path
		// ("child/Script": on the child of that name, which an earlier script's field made), and the name
		// that it gives it.
		internal static void AddViewScripts(GameObject prefab, string path)
		{
			if (Views != null && s_ViewNames.TryGetValue(path, out var prefabName)) prefab.name = prefabName;
			if (Views != null && s_ViewScripts.TryGetValue(path, out var names))
				foreach (var name in names)
				{
					// "child:Method": the part at that path (made when looked up) is a uGUI button whose On Click
					// list calls that method of the prefab's script named before it (a colon before a slash is a
					// hidden name's: "hidden:name/Script")
					int colon = name.IndexOf(':');
					if (colon > 0 && name.IndexOf('/', colon) < 0)
					{
						var button = prefab.transform.Find(name.Substring(0, colon)).gameObject;
						var target = prefab.GetComponents<MonoBehaviour>().LastOrDefault(c => c.GetType().GetMethod(name.Substring(colon + 1), Type.EmptyTypes) != null);
						button.AddComponent<UnityEngine.UI.Button>().onClick.m_PersistentCalls.Add(new KeyValuePair<Object, string>(target, name.Substring(colon + 1)));
						continue;
					}
					var holder = prefab;
					var script = name;
					int slash = name.LastIndexOf('/');
					if (slash > 0)
					{
						holder = prefab.transform.Find(name.Substring(0, slash))?.gameObject;
						script = name.Substring(slash + 1);
						if (holder == null) continue;
					}
					var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null);
					if (type == null || holder.m_Components.Any(type.IsInstanceOfType)) continue;
					var added = holder.AddComponent(type);
					holder.m_Relay |= type.Name == "UiComponentControl";
					// a script of the game that a path names brings the parts that the views file gives that script, as one asked for does
					if (type.Assembly != typeof(Object).Assembly) AddViewScripts(holder, "script:" + type.FullName);
					// a blank part that a field made of the script's base kind (a list's plain bar) is that
					// script: what named the plain one names it
					var plain = holder.m_Components.FirstOrDefault(c => c != added && c is MonoBehaviour && c.GetType().IsAssignableFrom(type));
					if (plain == null) continue;
					foreach (var c in prefab.GetComponentsInChildren<MonoBehaviour>(true))
						for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
							foreach (var f in t.GetFields(Fields))
								if (!f.IsLiteral && ReferenceEquals(f.GetValue(c), plain)) f.SetValue(c, added);
					Object.DestroyImmediate(plain);
				}
		}

		static bool IsSerialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine")) return true;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case Events.UnityEventBase e:
				{
					var c = (Events.UnityEventBase)Activator.CreateInstance(e.GetType());
					foreach (var call in e.m_PersistentCalls) c.m_PersistentCalls.Add(new KeyValuePair<Object, string>((Object)Copy(call.Key, map, depth + 1), call.Value));
					return c;
				}
				case string _: return v;
				case Array a when !a.GetType().GetElementType().IsPrimitive:
				{
					var c = (Array)a.Clone();
					for (int i = 0; i < c.Length; i++) c.SetValue(Copy(c.GetValue(i), map, depth + 1), i);
					return c;
				}
				case Array a: return a.Clone();
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
				{
					var c = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) c.Add(Copy(e, map, depth + 1));
					return c;
				}
			}
			var type = v.GetType();
			if (type.IsValueType || depth > 8 || !type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type)) return v;
			object copy;
			try { copy = Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (!f.IsLiteral && (EngineSide(t) || IsSerialized(f))) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
