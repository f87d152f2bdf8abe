// Stand-in for Unity's prefab assets: reads a view (.prefab, XML, one element per GameObject; see
// design.md) into an inactive asset hierarchy that Instantiate copies. Component elements are
// found by type name in UnityEngine.dll or the game's assemblies; attributes set fields or
// properties; "/path" references resolve inside the view; "res:" loads a resource; "blank:" is a
// blank placeholder asset; events take "target:Component.Method(argument)" items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Builds a view's whole GameObject tree first, pairing each component with its XML element,
    /// and sets attribute and child-element values only afterwards, so a "/path" reference can name
    /// an object declared later in the file. Runtime.CreatingAsset is held true while loading and
    /// is restored in a finally block, even when an element fails. Component type lookups are
    /// cached by name, misses included. An attribute error is rethrown naming the file, element and
    /// attribute. Event text splits on ";" outside quotes and parentheses. A listener with no
    /// parentheses passes the event's own argument, and one with "()" passes nothing. Otherwise it
    /// passes a quoted string, a "/path" object, or a bool, int or float, chosen by the method's
    /// single parameter.
    /// </summary>
    internal static class ViewLoader
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            XDocument doc = XDocument.Load(file);
            var pending = new List<KeyValuePair<object, XElement>>();
            GameObject root;
            bool creating = Runtime.CreatingAsset;
            Runtime.CreatingAsset = true;
            try
            {
                root = Build(doc.Root, null, pending);
                foreach (var p in pending) Apply(p.Key, p.Value, root, file);
            }
            finally { Runtime.CreatingAsset = creating; }
            return root;
        }

        static GameObject Build(XElement e, Transform parent, List<KeyValuePair<object, XElement>> pending)
        {
            var go = new GameObject((string)e.Attribute("name") ?? "GameObject");
            go.m_ActiveSelf = (string)e.Attribute("active") != "false";
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            var claimed = new HashSet<Component> { go.transform };
            foreach (XElement child in e.Elements())
            {
                if (child.Name.LocalName == "GameObject")
                {
                    Build(child, go.transform, pending);
                    continue;
                }
                Type type = FindType(child.Name.LocalName);
                if (type == null) throw new FormatException("view: no component type " + child.Name.LocalName);
                // A component that RequireComponent already added is the one the element describes.
                Component comp = go.m_Components.FirstOrDefault(c => c.GetType() == type && !claimed.Contains(c)) ?? go.AddComponent(type);
                claimed.Add(comp);
                if ((string)child.Attribute("enabled") == "false" && comp is Behaviour b) b.m_Enabled = false;
                pending.Add(new KeyValuePair<object, XElement>(comp, child));
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type cached)) return cached;
                Type found = null;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")) continue;
                    found = a.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
                    if (found != null) break;
                }
                s_Types[name] = found;
                return found;
            }
        }

        static void Apply(object target, XElement e, GameObject root, string file)
        {
            foreach (XAttribute a in e.Attributes())
            {
                string member = a.Name.LocalName;
                if (member == "enabled" && target is Behaviour) continue;
                try
                {
                    if (target is EventTrigger trigger && Enum.TryParse(member, out EventTriggerType id))
                    {
                        var entry = new EventTrigger.Entry { eventID = id };
                        AddListeners(entry.callback, a.Value, root);
                        trigger.triggers.Add(entry);
                        continue;
                    }
                    SetMember(target, member, a.Value, root);
                }
                catch (Exception ex)
                {
                    throw new FormatException("view " + file + ": " + e.Name.LocalName + "." + member + "=\"" + a.Value + "\": " + ex.Message, ex);
                }
            }
            foreach (IGrouping<string, XElement> group in e.Elements().GroupBy(x => x.Name.LocalName))
            {
                MemberInfo m = FindMember(target.GetType(), group.Key);
                Type type = MemberType(m);
                if (type.IsArray || IsList(type))
                {
                    Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = new List<object>();
                    foreach (XElement x in group)
                    {
                        object o = Activator.CreateInstance(item, true);
                        Apply(o, x, root, file);
                        items.Add(o);
                    }
                    SetValue(target, m, MakeList(type, item, items));
                }
                else
                {
                    object o = Activator.CreateInstance(type, true);
                    Apply(o, group.First(), root, file);
                    SetValue(target, m, o);
                }
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object MakeList(Type type, Type item, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(item, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (object o in items) list.Add(o);
            return list;
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null) return p;
            }
            throw new MissingMemberException(type.Name, name);
        }

        static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }

        static void SetValue(object target, MemberInfo m, object value)
        {
            if (m is FieldInfo f) f.SetValue(target, value);
            else ((PropertyInfo)m).SetValue(target, value);
        }

        static void SetMember(object target, string name, string text, GameObject root)
        {
            MemberInfo m = FindMember(target.GetType(), name);
            Type type = MemberType(m);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target));
                if (ev == null)
                {
                    ev = (UnityEventBase)Activator.CreateInstance(type);
                    SetValue(target, m, ev);
                }
                AddListeners(ev, text, root);
                return;
            }
            SetValue(target, m, Convert(text, type, root));
        }

        internal static object Convert(string text, Type type, GameObject root)
        {
            if (type == typeof(string)) return text;
            if (type.IsArray || IsList(type))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = text.Length == 0 ? new List<object>() : Split(text, ';').Select(s => Convert(s.Trim(), item, root)).ToList();
                return MakeList(type, item, items);
            }
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Quaternion) || type == typeof(Rect))
            {
                float[] n = text.Split(',').Select(s => float.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
                float At(int i, float d) { return i < n.Length ? n[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Vector4)) return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                if (type == typeof(Quaternion)) return new Quaternion(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
                if (type == typeof(Rect)) return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (type == typeof(AnimationCurve))
            {
                return new AnimationCurve(Split(text, ';').Select(k => k.Split(','))
                    .Select(k => new Keyframe(float.Parse(k[0], CultureInfo.InvariantCulture), float.Parse(k[1], CultureInfo.InvariantCulture))).ToArray());
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(text, type, root);
            throw new FormatException("no conversion to " + type.Name);
        }

        static Object Reference(string text, Type type, GameObject root)
        {
            if (text.Length == 0) return null;
            if (text.StartsWith("res:"))
            {
                Object asset = Resources.Load(text.Substring(4), type == typeof(Object) ? typeof(Object) : type);
                if (asset == null) throw new FormatException("no resource " + text);
                return asset;
            }
            if (text.StartsWith("blank:")) return BlankAssets.Get(type, text.Substring(6));
            if (!text.StartsWith("/")) throw new FormatException("a reference starts with /, res: or blank:");
            Transform t = text == "/" ? root.transform : root.transform.Find(text.Substring(1));
            if (t == null) throw new FormatException("no object " + text);
            if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
            Component c = t.gameObject.GetComponent(type);
            if (c == null) throw new FormatException(text + " has no " + type.Name);
            return c;
        }

        /// <summary>Splits on a separator outside quotes and parentheses.</summary>
        static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '\'' ) quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                if (c == separator && depth == 0 && !quoted)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        /// <summary>"target:Component.Method(argument)" items, as Unity's persistent listeners.</summary>
        static void AddListeners(UnityEventBase ev, string text, GameObject root)
        {
            foreach (string raw in Split(text, ';'))
            {
                string item = raw.Trim();
                if (item.Length == 0) continue;
                int colon = item.IndexOf(':');
                int paren = item.IndexOf('(');
                string head = paren < 0 ? item : item.Substring(0, paren);
                int dot = head.LastIndexOf('.');
                if (colon < 0 || dot < colon) throw new FormatException("listener " + item);
                string path = item.Substring(0, colon);
                string component = head.Substring(colon + 1, dot - colon - 1);
                string method = head.Substring(dot + 1);
                Object target = component == "GameObject" ? (Object)Reference(path, typeof(GameObject), root) : Reference(path, FindType(component) ?? throw new FormatException("no component type " + component), root);
                var call = new PersistentCall { m_Target = target, m_MethodName = method };
                if (paren < 0) call.m_Mode = PersistentListenerMode.EventDefined;
                else
                {
                    string arg = item.Substring(paren + 1, item.LastIndexOf(')') - paren - 1).Trim();
                    MethodInfo[] candidates = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == method).ToArray();
                    if (arg.Length == 0) call.m_Mode = PersistentListenerMode.Void;
                    else
                    {
                        MethodInfo mi = candidates.FirstOrDefault(x => x.GetParameters().Length == 1) ?? throw new FormatException("no method " + method + "(x) on " + component);
                        Type p = mi.GetParameters()[0].ParameterType;
                        if (arg.StartsWith("'")) { call.m_Mode = PersistentListenerMode.String; call.m_StringArgument = arg.Trim('\''); }
                        else if (arg.StartsWith("/")) { call.m_Mode = PersistentListenerMode.Object; call.m_ObjectArgument = Reference(arg, p, root); }
                        else if (p == typeof(bool)) { call.m_Mode = PersistentListenerMode.Bool; call.m_BoolArgument = bool.Parse(arg); }
                        else if (p == typeof(int)) { call.m_Mode = PersistentListenerMode.Int; call.m_IntArgument = int.Parse(arg, CultureInfo.InvariantCulture); }
                        else { call.m_Mode = PersistentListenerMode.Float; call.m_FloatArgument = float.Parse(arg, CultureInfo.InvariantCulture); }
                    }
                }
                ev.m_PersistentCalls.Add(call);
            }
        }
    }
}
