// The start: builds a scene by name as the Unity scene would be laid out, loads it, then runs frames on
// typed commands (one a line, from a file named on the command line or from standard input) until their
// end or Application.Quit. `perform` is the sensor stand-in: it replays a recorded pose onto player 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// perform fills the shared replay queue and performer, and applyReplay drains them. EngineHost
/// calls applyReplay at the start of each frame.
/// </summary>
static class Host {
    static Queue<Posture> replay = new Queue<Posture>();
    static Player performer;

    /// <summary>
    /// args[0] chooses the scene (default "main"). args[1] names a command file that replaces
    /// standard input. Returns 1 for an unknown scene, otherwise 0 once input ends or a quit is
    /// requested.
    /// </summary>
    static int Main(string[] args) {
        string scene = args.Length > 0 ? args[0] : "main";
        if (args.Length > 1) Console.SetIn(new StreamReader(args[1]));
        // Content paths in the configs are relative to the program's folder, as a Unity player's are.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        // "main" maps to MainScene.build; any other name is looked up in DevScenes.all. For
        // example, "Test" builds a single Test object.
        Action build = scene == "main" ? MainScene.build : DevScenes.all.TryGetValue(scene, out var found) ? found : null;
        if (build == null) {
            Console.WriteLine($"unknown scene: {scene} (main, {string.Join(", ", DevScenes.all.Keys)})");
            return 1;
        }
        // The scene is begun, built, then loaded. The replay hook is attached after loading, and
        // one frame runs before the first command is read.
        EngineHost.beginScene();
        build();
        EngineHost.loadScene(scene);
        EngineHost.on_frame_start += applyReplay;
        EngineHost.frame();
        string line;
        while (!EngineHost.quit_requested && (line = Console.In.ReadLine()) != null) {
            // Blank lines and # comments are skipped without being echoed.
            if (line.Trim() == "" || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine($"> {line}   [{Time.time:F1} s]");
            // Any exception from a command, such as a bad number or a missing object, is printed,
            // and the loop goes on to the next line.
            try {
                run(line.Trim());
            } catch (Exception e) {
                Console.WriteLine($"error: {line}: {e.Message}");
            }
        }
        return 0;
    }

    static void run(string line) {
        // The split has at most three parts, and the third keeps its spaces: "type name hello
        // world" types "hello world". With one word, name is null and rest is "".
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string name = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0]) {
            case "wait":
                // The invariant culture makes "1.5" parse the same under any locale.
                EngineHost.runSeconds(float.Parse(name, CultureInfo.InvariantCulture));
                break;
            case "click":
                // The button's handlers are invoked directly, and then one frame runs so Update
                // sees the result.
                find<Button>(name).onClick.Invoke();
                EngineHost.frame();
                break;
            case "type":
                var input = find<InputField>(name);
                // The text is set first, then onEndEdit fires with the same string, as ending an
                // edit would.
                input.text = rest;
                input.onEndEdit.Invoke(rest);
                EngineHost.frame();
                break;
            case "select":
                var dropdown = find<Dropdown>(name);
                // The option's text is matched first, and rest is read as an index only if no text
                // matches. With options "A" and "B", "select d B" picks 1 and "select d 0" picks
                // 0.
                int index = dropdown.options.FindIndex(option => option.text == rest);
                dropdown.value = index >= 0 ? index : int.Parse(rest);
                EngineHost.frame();
                break;
            case "toggle":
                // Any word other than "on" turns the toggle off.
                find<Toggle>(name).isOn = rest == "on";
                EngineHost.frame();
                break;
            case "key":
                // "LeftControl+S" holds two keys together. Each part must be a KeyCode name as
                // Enum.Parse accepts it.
                EngineHost.holdKeys(name.Split('+').Select(key => (KeyCode)Enum.Parse(typeof(KeyCode), key)).ToArray());
                EngineHost.frame();
                break;
            case "perform":
                // The pose name is parsed as a Pose; the recording index defaults to 0.
                perform((Pose)Enum.Parse(typeof(Pose), name), rest == "" ? 0 : int.Parse(rest));
                break;
            case "show":
                show(name);
                break;
            default:
                Console.WriteLine($"error: unknown command: {line}");
                break;
        }
    }

    /// <summary>
    /// Names are joined from the root down, e.g. canvas/editor/game_panel.
    /// </summary>
    static string path(GameObject go) => go.transform.parent == null ? go.name : path(go.transform.parent.gameObject) + "/" + go.name;

    // The active objects named NAME, or whose path ends with the path NAME (a/b).
    static IEnumerable<GameObject> named(string name) =>
        EngineHost.allObjects().Where(go => go.activeInHierarchy && (path(go) == name || path(go).EndsWith("/" + name)));

    /// <summary>
    /// Returns the first active match in allObjects order that carries T. "game_panel/game_save"
    /// matches canvas/editor/game_panel/game_save.
    /// </summary>
    static T find<T>(string name) where T : Component {
        var component = named(name).Select(go => go.GetComponent<T>()).FirstOrDefault(found => found != null);
        if (component == null) throw new ArgumentException($"no active {typeof(T).Name} named {name}");
        return component;
    }

    // Replays recording n of the pose onto player 0's bones, one recorded frame per engine frame.
    static void perform(Pose pose, int n) {
        // Player 0 of the first PlayerManager found. The call blocks, running frames until the
        // queue is drained or a quit is requested.
        performer = EngineHost.allObjects().Select(go => go.GetComponent<PlayerManager>()).First(pm => pm != null).getPlayer(0);
        var recordings = MultiPosture.loadMultiPosture("", pose).Result;  // read inside the call
        if (n >= recordings.Count) throw new ArgumentException($"{pose} has {recordings.Count} recordings");
        foreach (Posture posture in recordings[n]) replay.Enqueue(posture);
        while (replay.Count > 0 && !EngineHost.quit_requested) EngineHost.frame();
    }

    /// <summary>
    /// Each call moves player 0 by one recorded posture. It skips indices that fail validIndex and
    /// bones the posture lacks. Rotations are set only when the posture holds them; otherwise each
    /// bone keeps its last rotation.
    /// </summary>
    static void applyReplay() {
        if (replay.Count == 0) return;
        Posture posture = replay.Dequeue();
        for (int index = 0; index < performer.getBonesNumber(); index++) {
            if (!Player.validIndex(index) || !posture.contain(Player.indexToBones(index))) continue;
            Transform bone = performer.getBoneTransform(index);
            bone.localPosition = posture.getBonePosition(Player.indexToBones(index));
            if (posture.rotations != null) bone.localRotation = Quaternion.Euler(posture.getBoneRotation(Player.indexToBones(index)));
        }
    }

    // Prints the active objects under NAME (all roots when none): what each one shows.
    static void show(string name) {
        // With no name, all active roots are printed, followed by the non-empty GUI labels. With a
        // name, only the first match is printed.
        var roots = name == null ? EngineHost.allObjects().Where(go => go.transform.parent == null && go.activeSelf) : named(name).Take(1);
        foreach (GameObject root in roots) showTree(root);
        if (name == null) foreach (string label in EngineHost.gui_labels.Where(label => label != "")) Console.WriteLine($"[gui] {label}");
    }

    /// <summary>
    /// A line is printed only for objects whose components show something. Children are tested with
    /// activeSelf because this object is already known to be shown.
    /// </summary>
    static void showTree(GameObject go) {
        var parts = new List<string>();
        foreach (Component component in go.GetComponents<Component>()) {
            switch (component) {
                case Text text: parts.Add($"\"{text.text}\""); break;
                case InputField input: parts.Add($"[input \"{input.text}\"]"); break;
                // ElementAtOrDefault yields null for an out-of-range value, so the current text
                // prints empty; the full option list follows.
                case Dropdown dropdown: parts.Add($"[dropdown {dropdown.options.ElementAtOrDefault(dropdown.value)?.text} ({string.Join(" | ", dropdown.options.Select(option => option.text))})]"); break;
                case Toggle toggle: parts.Add($"[toggle {(toggle.isOn ? "on" : "off")}]"); break;
                case Image image: parts.Add(image.enabled ? $"[image {spriteName(image.sprite)}]" : "[image hidden]"); break;
                case Button _: parts.Add("[button]"); break;
                // Audio and video are listed only while playing. A video without a clip shows its
                // URL.
                case AudioSource source when source.isPlaying: parts.Add($"[playing {source.clip.name}]"); break;
                case VideoPlayer video when video.isPlaying: parts.Add($"[video {(video.clip != null ? video.clip.name : video.url)}]"); break;
            }
        }
        if (parts.Count > 0) Console.WriteLine($"{path(go)} {string.Join(" ", parts)}");
        foreach (Transform child in go.transform) if (child.gameObject.activeSelf) showTree(child.gameObject);
    }

    /// <summary>
    /// A sprite with an empty name is shown by its texture size, e.g. "256x128".
    /// </summary>
    static string spriteName(Sprite sprite) =>
        sprite == null ? "none" : sprite.name != "" ? sprite.name : $"{sprite.texture.width}x{sprite.texture.height}";
}
