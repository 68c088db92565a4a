// The start: loads Splash, runs frames of 0.02 s and reads typed commands, one a line, in place
// of a mouse, a keyboard and a screen (the README lists them).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        static readonly PointerEventData pointer = new PointerEventData();

        public static int Main()
        {
            Scenes.Register();
            Engine.LoadScene("Splash");
            string line;
            while (!Engine.quit && (line = Console.ReadLine()) != null)
            {
                try { Run(line.Trim()); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); Engine.Frame(); }
            }
            if (!Engine.quit) Application.Quit();
            return 0;
        }

        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static void Run(string line)
        {
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "":
                    return;
                case "wait":
                    for (int i = 0, n = Math.Max(1, (int)Math.Round(Number(rest) / Engine.deltaTime)); i < n && !Engine.quit; i++) Engine.Frame();
                    return;
                case "click":
                    var target = Find(rest);
                    Input.Press(KeyCode.Mouse0);
                    Send<IPointerDownHandler>(target, h => h.OnPointerDown(pointer));
                    Engine.Frame();
                    Input.Release(KeyCode.Mouse0);
                    Send<IPointerUpHandler>(target, h => h.OnPointerUp(pointer));
                    Send<IPointerClickHandler>(target, h => h.OnPointerClick(pointer));
                    Engine.Frame();
                    return;
                case "drag":
                    var path = new System.Collections.Generic.List<GameObject>();
                    while (rest.Length > 0) path.Add(Take(ref rest));
                    Input.Press(KeyCode.Mouse0);
                    Send<IPointerDownHandler>(path[0], h => h.OnPointerDown(pointer));
                    Engine.Frame();
                    for (int i = 1; i < path.Count; i++)
                    {
                        Send<IPointerExitHandler>(path[i - 1], h => h.OnPointerExit(pointer));
                        Send<IPointerEnterHandler>(path[i], h => h.OnPointerEnter(pointer));
                        Engine.Frame();
                    }
                    Input.Release(KeyCode.Mouse0);
                    Send<IPointerUpHandler>(path[0], h => h.OnPointerUp(pointer));
                    Engine.Frame();
                    return;
                case "hover":
                    Send<IPointerEnterHandler>(Find(rest), h => h.OnPointerEnter(pointer));
                    Engine.Frame();
                    return;
                case "leave":
                    Send<IPointerExitHandler>(Find(rest), h => h.OnPointerExit(pointer));
                    Engine.Frame();
                    return;
                case "key":
                    var key = Enum.Parse<KeyCode>(rest, true);
                    Input.Press(key);
                    Engine.Frame();
                    Input.Release(key);
                    Engine.Frame();
                    return;
                case "scroll":
                    Input.scroll = Number(rest);
                    Engine.Frame();
                    return;
                case "pan":
                    var move = rest.Split(' ').Select(Number).ToArray();
                    var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                    Input.mousePosition = centre;
                    Input.Press(KeyCode.Mouse1);
                    Engine.Frame();
                    Input.mousePosition = centre + new Vector3(move[0], move[1], 0);
                    Engine.Frame();
                    Input.Release(KeyCode.Mouse1);
                    Engine.Frame();
                    // The Board's end-drag trigger.
                    if (SceneManager.GetActiveScene().name == "Game" && GameScene.instance != null) GameScene.instance.NormolizaPosition();
                    return;
                case "type":
                    Take(ref rest).GetComponent<TMP_InputField>().text = rest;
                    Engine.Frame();
                    return;
                case "slide":
                    Take(ref rest).GetComponent<Slider>().value = Number(rest);
                    Engine.Frame();
                    return;
                case "load":
                    SceneManager.LoadSceneAsync(rest);
                    Engine.Frame();
                    return;
                case "show":
                    Engine.Frame();
                    Console.Write(Show(rest));
                    return;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        static void Send<T>(GameObject target, Action<T> handle)
        {
            foreach (var handler in target.GetComponents<T>())
            {
                try { handle(handler); }
                catch (Exception e) { Console.WriteLine("Exception in " + typeof(T).Name + ": " + e); }
            }
        }

        /// <summary>Takes the longest run of words that names an object; names may hold spaces.</summary>
        static GameObject Take(ref string words)
        {
            string[] parts = words.Split(' ');
            for (int n = parts.Length; n > 0; n--)
            {
                GameObject found = TryFind(string.Join(" ", parts.Take(n)));
                if (found == null) continue;
                words = string.Join(" ", parts.Skip(n));
                return found;
            }
            throw new ArgumentException("no object " + words);
        }

        static GameObject TryFind(string path)
        {
            try { return Find(path); }
            catch (ArgumentException) { return null; }
        }

        /// <summary>Names joined by '/' from a root; "#N" is the N-th child.</summary>
        public static GameObject Find(string path)
        {
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                var candidates = found == null ? Engine.roots : found.transform.children.Select(t => t.gameObject).ToList();
                found = part.StartsWith("#") && int.TryParse(part.Substring(1), out int n) && n < candidates.Count ? candidates[n]
                    : candidates.Where(g => g.name == part).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault()
                      ?? throw new ArgumentException("no object " + path);
            }
            return found;
        }

        static string Decimal(float value) => (value + 0f).ToString("0.00", CultureInfo.InvariantCulture);

        // A texture by its name and size; textures loaded from files by the game have no name.
        static string Picture(Texture2D texture) => texture == null ? "none" : $"{texture.name}[{texture.width}x{texture.height}]";

        static string Hex(Color c)
        {
            Color32 c32 = c;
            return $"#{c32.r:X2}{c32.g:X2}{c32.b:X2}{c32.a:X2}";
        }

        static string Describe(GameObject go)
        {
            var s = new StringBuilder();
            Transform place = go.transform;
            if (place.localScale != Vector3.one) s.Append($" scale {Decimal(place.localScale.x)}");
            if (place.localPosition != Vector3.zero) s.Append($" at {Decimal(place.localPosition.x)},{Decimal(place.localPosition.y)}");
            foreach (var c in go.GetComponents<Component>())
                switch (c)
                {
                    case TMP_Text t: s.Append($" text \"{t.text}\""); break;
                    case TMP_InputField f: s.Append($" input \"{f.text}\""); break;
                    case Image i: s.Append($" image {Picture(i.sprite?.texture)} {Hex(i.color)}{(i.enabled ? "" : " hidden")}"); break;
                    case SpriteRenderer r: s.Append($" sprite {Picture(r.sprite?.texture)}"); break;
                    case Toggle t: s.Append(t.isOn ? " toggle on" : " toggle off"); break;
                    case Slider l: s.Append($" slider {Decimal(l.value)}"); break;
                    case Button b: s.Append(b.interactable && b.enabled ? " button" : " button disabled"); break;
                    case ColorPicker p: s.Append($" colour {Hex(p.CurrentColor)}"); break;
                }
            return s.ToString();
        }

        static void Tree(StringBuilder s, GameObject go, int index, int depth)
        {
            if (!go.activeInHierarchy) return;
            s.Append(new string(' ', depth * 2)).Append($"{index} {go.name}").Append(Describe(go)).AppendLine();
            for (int i = 0; i < go.transform.children.Count; i++) Tree(s, go.transform.children[i].gameObject, i, depth + 1);
        }

        public static string Show(string path)
        {
            var s = new StringBuilder();
            var music = Engine.roots.FirstOrDefault(g => g.name == "Main")?.transform.children.Select(t => t.GetComponent<AudioSource>()).ToArray();
            string Clip(AudioSource a) => a?.clip == null ? "none" : a.clip.name;
            s.AppendLine($"scene {SceneManager.GetActiveScene().name} | music {Clip(music?[0])} {(music?[0].isPlaying == true ? "playing" : "stopped")} "
                + $"{Decimal(music?[0].volume ?? 0)} | effect {Clip(music?[1])} {Decimal(music?[1].volume ?? 0)} "
                + $"| cursor {(Cursor.current == null ? "system" : Picture(Cursor.current))} | full screen {Screen.fullScreen}");
            if (path.Length > 0) Tree(s, Find(path), 0, 0);
            else for (int i = 0; i < Engine.roots.Count; i++) Tree(s, Engine.roots[i], i, 0);
            return s.ToString();
        }
    }
}
