// Part of the Unity engine stand-in: the text console that shows the active UI and clicks, types and selects in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Generic: it knows nothing of the game. `show` lists the active hierarchy, one line an object that shows
    /// something; clickable objects carry an id `#N` that stays the object's for the whole run.
    /// `quit` and `wait` are handled by EngineLoop.Run.
    /// </summary>
    public static class DevConsole
    {
        const string Help =
            "commands: show | click #N|NAME | type #N|NAME TEXT | select #N|NAME INDEX | key KEY (e.g. key escape) | wait SECONDS | quit";

        // Keyed by reference: a destroyed Object compares equal to null (and to other destroyed objects).
        static readonly Dictionary<GameObject, int> ids = new Dictionary<GameObject, int>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<int, GameObject> objects = new Dictionary<int, GameObject>();
        static int nextId = 1;

        class Entry
        {
            public GameObject gameObject;
            public int depth;
            public string text;
            public bool clickable;
        }

        public static string Execute(string line)
        {
            if (line == null) return string.Empty;
            line = line.Trim();
            if (line.Length == 0) return string.Empty;

            ForgetDestroyed();

            string command = FirstWord(line, out string rest);
            try
            {
                switch (command.ToLowerInvariant())
                {
                    case "show":
                        return Show();
                    case "click":
                        return Click(rest);
                    case "type":
                        return Type(rest);
                    case "select":
                        return Select(rest);
                    case "key":
                        return Key(rest);
                    default:
                        return "unknown command: " + command + "\n" + Help;
                }
            }
            catch (Exception e)
            {
                return "error: " + e;
            }
        }

        // ---- commands

        static string Show()
        {
            List<Entry> entries = Collect();
            if (entries.Count == 0) return "(nothing shown)";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry entry = entries[i];
                if (sb.Length > 0) sb.Append('\n');
                sb.Append(' ', entry.depth * 2);
                if (entry.clickable) sb.Append('#').Append(IdOf(entry.gameObject)).Append(' ');
                sb.Append(entry.text);
                // A run of clickable siblings that show the same (a stack of cards' backs) takes one line.
                int last = i;
                while (last + 1 < entries.Count && entry.clickable && entries[last + 1].clickable
                    && entries[last + 1].depth == entry.depth && entries[last + 1].text == entry.text)
                    last++;
                if (last > i)
                {
                    for (int j = i + 1; j <= last; j++) IdOf(entries[j].gameObject);
                    sb.Append(" (x").Append(last - i + 1).Append(": #").Append(IdOf(entry.gameObject))
                        .Append("..#").Append(IdOf(entries[last].gameObject)).Append(')');
                    i = last;
                }
            }
            return sb.ToString();
        }

        static string Click(string args)
        {
            GameObject go = Resolve(args.Trim(), out string error);
            if (go == null) return error;
            if (!go.activeInHierarchy) return Label(go) + " is not active";

            if (go.GetComponent<InputField>() != null) return Label(go) + " is an input field: type " + Ref(go) + " TEXT";

            if (!RaycastsReach(go)) return Label(go) + " does not take clicks (a CanvasGroup blocks raycasts)";

            Selectable selectable = go.GetComponent<Selectable>();
            bool wasInteractable = selectable == null || (selectable.IsActive() && selectable.IsInteractable());
            List<IPointerClickHandler> clickHandlers = Handlers<IPointerClickHandler>(go);
            if (clickHandlers.Count == 0) return Label(go) + " is not clickable";

            Vector2 position = go.transform.position;
            PointerEventData eventData = new PointerEventData(null);
            eventData.position = position;
            eventData.pressPosition = position;

            // As a real click: pointer down, then click, each to the handlers on the object.
            StringBuilder errors = new StringBuilder();
            // Unity's input module sends OnPointerDown, then OnPointerUp, then OnPointerClick,
            // each to the nearest object up the hierarchy that handles it; here OnPointerUp is
            // never sent and only the handlers on this object get the events.
            foreach (IPointerDownHandler handler in Handlers<IPointerDownHandler>(go))
            {
                Send(() => handler.OnPointerDown(eventData), errors);
            }
            foreach (IPointerClickHandler handler in clickHandlers)
            {
                Send(() => handler.OnPointerClick(eventData), errors);
            }

            if (errors.Length > 0) return errors.ToString().TrimEnd('\n');
            if (!wasInteractable) return Label(go) + " is not interactable";
            return "ok";
        }

        static string Type(string args)
        {
            string target = FirstWord(args.Trim(), out string text);
            GameObject go = Resolve(target, out string error);
            if (go == null) return error;
            InputField field = go.GetComponent<InputField>();
            if (field == null) return Label(go) + " is not an input field";
            if (!go.activeInHierarchy || !field.IsActive() || !field.IsInteractable()) return Label(go) + " is not interactable";
            // A player in Unity types key by key into a selected field, and onEndEdit fires on
            // submit or when the field loses focus; here the whole text is set in one step and
            // onEndEdit is raised at once, with the field never selected.
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return "ok";
        }

        static string Select(string args)
        {
            string target = FirstWord(args.Trim(), out string indexText);
            GameObject go = Resolve(target, out string error);
            if (go == null) return error;
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown == null) return Label(go) + " is not a dropdown";
            if (!go.activeInHierarchy || !dropdown.IsActive() || !dropdown.IsInteractable()) return Label(go) + " is not interactable";
            int index;
            if (!int.TryParse(indexText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                return "usage: select #N|NAME INDEX";
            }
            if (index < 0 || index >= dropdown.options.Count)
            {
                return "no option " + index + " in " + Label(go) + "\n" + Options(go, dropdown);
            }
            // A player in Unity opens the dropdown and picks an item from its list; here the value
            // is set directly and no list is ever shown.
            dropdown.value = index;
            return "ok";
        }

        static string Key(string args)
        {
            string name = args.Trim();
            KeyCode key;
            if (name.Length == 0 || int.TryParse(name, out _) || !Enum.TryParse(name, true, out key))
            {
                return "unknown key: " + name + " (e.g. key escape)";
            }
            Input.SimulateKeyDown(key);
            return "ok";
        }

        // ---- the shown hierarchy

        static List<Entry> Collect()
        {
            List<Entry> entries = new List<Entry>();
            foreach (GameObject root in EngineLoop.RootObjects())
            {
                Walk(root, 0, false, entries);
            }
            return entries;
        }

        // inControl: the object is inside a Button, Toggle, InputField or Dropdown, whose line shows what its
        // texts and images show.
        static void Walk(GameObject go, int depth, bool inControl, List<Entry> entries)
        {
            if (go == null || !go.activeSelf || HiddenByCanvasGroup(go)) return;

            bool isControl;
            bool clickable;
            string text = Describe(go, inControl, out isControl, out clickable);
            if (text != null)
            {
                entries.Add(new Entry { gameObject = go, depth = depth, text = text, clickable = clickable });
            }

            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i).gameObject, depth + 1, inControl || isControl, entries);
            }
        }

        // The object's line without its id, or null when it shows nothing.
        static string Describe(GameObject go, bool inControl, out bool isControl, out bool clickable)
        {
            isControl = true;
            clickable = true;
            string name = " [" + go.name + "]";

            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                string label = ControlLabel(go);
                return "Button " + (label.Length > 0 ? label : "\"\"") + name + NotInteractable(button);
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                string label = ControlLabel(go);
                return "Toggle " + (toggle.isOn ? "on" : "off") + (label.Length > 0 ? " " + label : string.Empty)
                    + name + NotInteractable(toggle);
            }
            InputField field = go.GetComponent<InputField>();
            if (field != null)
            {
                return "InputField " + Quote(field.text) + name + NotInteractable(field);
            }
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                string choice = dropdown.options.Count > 0
                    ? Quote(dropdown.options[Mathf.Clamp(dropdown.value, 0, dropdown.options.Count - 1)].text)
                      + " (option " + dropdown.value + " of " + dropdown.options.Count + ")"
                    : "(no options)";
                return "Dropdown " + choice + name + NotInteractable(dropdown);
            }

            isControl = false;
            clickable = Handlers<IPointerClickHandler>(go).Count > 0;

            string shown = null;
            if (!inControl)
            {
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    shown = "Text " + Quote(text.text);
                }
                else
                {
                    Image image = go.GetComponent<Image>();
                    if (image != null && image.enabled && image.overrideSprite != null)
                    {
                        shown = "Image " + image.overrideSprite.name;
                    }
                }
            }

            if (shown != null) return shown + name;
            if (clickable && !HasClickableInside(go))
            {
                // Shown as one control with what its children show (a card shows its face or back).
                isControl = true;
                string label = ControlLabel(go);
                return "Clickable" + (label.Length > 0 ? " " + label : string.Empty) + name;
            }
            if (clickable) return "Clickable" + name;
            return null;
        }

        static bool HasClickableInside(GameObject go)
        {
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).gameObject;
                if (!child.activeSelf) continue;
                if (IsControl(child) || Handlers<IPointerClickHandler>(child).Count > 0 || HasClickableInside(child)) return true;
            }
            return false;
        }

        // What a Button or Toggle shows inside: its texts (quoted) and sprites, not counting controls nested in it.
        static string ControlLabel(GameObject control)
        {
            List<string> parts = new List<string>();
            CollectLabel(control, control, parts);
            return string.Join(" ", parts);
        }

        static void CollectLabel(GameObject go, GameObject control, List<string> parts)
        {
            if (go != control)
            {
                if (!go.activeSelf || HiddenByCanvasGroup(go) || IsControl(go)) return;
            }
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) parts.Add(Quote(text.text));
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.overrideSprite != null) parts.Add(image.overrideSprite.name);
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                CollectLabel(t.GetChild(i).gameObject, control, parts);
            }
        }

        static bool IsControl(GameObject go)
        {
            return go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null
                || go.GetComponent<InputField>() != null || go.GetComponent<Dropdown>() != null;
        }

        static bool HiddenByCanvasGroup(GameObject go)
        {
            foreach (CanvasGroup group in go.GetComponents<CanvasGroup>())
            {
                if (group.enabled && group.alpha <= 0f) return true;
            }
            return false;
        }

        // As Unity's raycasts: no enabled CanvasGroup on the object or above it (up to one that ignores its
        // parents) has blocksRaycasts off.
        static bool RaycastsReach(GameObject go)
        {
            // In Unity a click only reaches an object through a Graphic with raycastTarget on
            // under the pointer, and the topmost such Graphic wins; here only CanvasGroups are
            // checked, so an object with no such Graphic, or one covered by another object, still
            // takes the click.
            Transform t = go.transform;
            while (t != null)
            {
                bool ignoreParents = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) ignoreParents = true;
                }
                if (ignoreParents) break;
                t = t.parent;
            }
            return true;
        }

        // The components on the object that handle the event; as Unity's event system, disabled behaviours don't.
        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> result = new List<T>();
            foreach (Component component in go.GetComponents<Component>())
            {
                T handler = component as T;
                if (handler == null) continue;
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                result.Add(handler);
            }
            return result;
        }

        static void Send(Action call, StringBuilder errors)
        {
            // As Unity's event system: an exception in one handler is reported and the others still run.
            try
            {
                // Unity's event system logs such an exception with Debug.LogException; here it
                // goes only into the console's reply and nothing is written to the log.
                call();
            }
            catch (Exception e)
            {
                errors.Append("error: ").Append(e).Append('\n');
            }
        }

        // ---- ids and names

        static void ForgetDestroyed()
        {
            List<int> gone = new List<int>();
            foreach (KeyValuePair<int, GameObject> pair in objects)
            {
                if (pair.Value == null) gone.Add(pair.Key);
            }
            foreach (int id in gone)
            {
                ids.Remove(objects[id]);
                objects.Remove(id);
            }
        }

        static int IdOf(GameObject go)
        {
            int id;
            if (!ids.TryGetValue(go, out id))
            {
                id = nextId++;
                ids.Add(go, id);
                objects.Add(id, go);
            }
            return id;
        }

        // `#N`: an object shown with that id; NAME: the first clickable object of that name, in show order.
        static GameObject Resolve(string target, out string error)
        {
            error = null;
            if (target.Length == 0)
            {
                error = "missing #N or NAME\n" + Help;
                return null;
            }
            if (target[0] == '#')
            {
                int id;
                GameObject go;
                if (int.TryParse(target.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out id)
                    && objects.TryGetValue(id, out go) && go != null)
                {
                    return go;
                }
                error = "unknown id " + target + " (ids come from show)";
                return null;
            }
            foreach (Entry entry in Collect())
            {
                if (entry.clickable && entry.gameObject.name == target) return entry.gameObject;
            }
            error = "no clickable object named " + target + " is shown";
            return null;
        }

        static string Ref(GameObject go)
        {
            int id;
            return ids.TryGetValue(go, out id) ? "#" + id : go.name;
        }

        static string Label(GameObject go)
        {
            return Ref(go) + " [" + go.name + "]";
        }

        static string Options(GameObject go, Dropdown dropdown)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Dropdown ").Append(Label(go)).Append(" options (select ").Append(Ref(go)).Append(" INDEX):");
            for (int i = 0; i < dropdown.options.Count; i++)
            {
                sb.Append('\n').Append(i == dropdown.value ? "* " : "  ").Append(i).Append(' ').Append(Quote(dropdown.options[i].text));
            }
            if (dropdown.options.Count == 0) sb.Append(" none");
            return sb.ToString();
        }

        static string NotInteractable(Selectable selectable)
        {
            return selectable.IsActive() && selectable.IsInteractable() ? string.Empty : " (not interactable)";
        }

        static string Quote(string text)
        {
            if (text == null) text = string.Empty;
            return "\"" + text.Replace("\r", string.Empty).Replace("\n", "\\n") + "\"";
        }

        static string FirstWord(string text, out string rest)
        {
            int space = text.IndexOf(' ');
            if (space < 0)
            {
                rest = string.Empty;
                return text;
            }
            rest = text.Substring(space + 1);
            return text.Substring(0, space);
        }
    }
}
