// The host's part, which Unity plays in the game: it loads the level's scene, runs its frames,
// and hands on the button presses that it reads as typed commands.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Level {
    // Sets each NAME=VALUE on the static field of that name in UserPrefs or Constants.
    public static void Configure(string[] args) {
        foreach (var arg in args) {
            // At most two parts, so a value may itself hold '='. An argument with no '=' gives one
            // part and is reported as unknown.
            var parts = arg.Split('=', 2);
            // UserPrefs is searched first, so a name found in both classes sets only the UserPrefs
            // field.
            var field = typeof(UserPrefs).GetField(parts[0]) ?? typeof(Constants).GetField(parts[0]);
            if (field == null || parts.Length < 2)
                Console.WriteLine("unknown setting: " + arg);
            else if (field.FieldType.IsArray) {
                // Array values are comma-separated and replace the whole array:
                // "unlockLevelsArrays=1,1,1" gives three elements.
                var values = parts[1].Split(',');
                var array = Array.CreateInstance(field.FieldType.GetElementType(), values.Length);
                for (int i = 0; i < values.Length; i++)
                    array.SetValue(Parse(field.FieldType.GetElementType(), values[i]), i);
                field.SetValue(null, array);
            } else
                field.SetValue(null, Parse(field.FieldType, parts[1]));
        }
    }

    static object Parse(Type type, string value) {
        // Enums are read by member name, e.g. GameMode=TimeTrial. Other types go through
        // Convert.ChangeType, which throws on text it cannot read.
        return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type);
    }

    // Builds the level's scene and runs its first frame.
    public static HUDMenuEventListner Load() {
        // This comes before anything is built, since every new GameObject adds itself to
        // PlayerLoop.objects.
        PlayerLoop.Clear();
        var car = Car("Car");
        car.AddComponent<WheelControllerGenericNew>();
        var vm = new GameObject("vm").AddComponent<EVP.VehicleManager>();
        // A second car gives ChangeVehicle somewhere to switch to.
        vm.vehicles = new[] { car.GetComponent<EVP.VehicleController>(), Car("Car2").GetComponent<EVP.VehicleController>() };
        vm.cameraController = new GameObject("Camera").AddComponent<EVP.CameraController>();

        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.hornClip = new AudioClip { name = "horn" };
        sound.wiperClip = new AudioClip { name = "wiper" };
        sound.vehicleStartClip = new AudioClip { name = "vehicleStart" };
        sound.buttonClickClip = new AudioClip { name = "buttonClick" };

        var hud = new GameObject("HUD").AddComponent<HUDMenuEventListner>();
        // These are set before the loop below, which skips any field that is not null.
        hud.target = vm.vehicles[0];
        hud.vm = vm;
        foreach (var field in typeof(HUDMenuEventListner).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (field.GetValue(hud) != null || (type != typeof(GameObject) && !type.IsSubclassOf(typeof(Component))))
                continue;
            if (!field.FieldType.IsArray)
                field.SetValue(hud, Part(type, field.Name));
            else {
                // TutorialObjz gets three elements and every other array four, because the
                // tutorial and lights tests index up to these lengths.
                var array = Array.CreateInstance(type, field.Name == "TutorialObjz" ? 3 : 4);
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Part(type, field.Name + i), i);
                field.SetValue(hud, array);
            }
        }
        // These fields are only filled by the loop above, so the tweens must be added after it.
        foreach (var button in new[] { hud.btnseatBeltOff, hud.btnleftIndiOff, hud.btnrightIndiOff, hud.btnengineOff, hud.msgPanel.gameObject })
            button.AddComponent<TweenScale>();
        hud.msgPanel.gameObject.AddComponent<TweenPosition>();
        hud.cashObj.AddComponent<UILabel>();

        // What the HUD only ever shows starts hidden, and what it only ever plays starts still.
        hud.tweener.enabled = hud.msgPanel.GetComponent<TweenScale>().enabled = hud.msgPanel.GetComponent<TweenPosition>().enabled = false;
        foreach (var hidden in new[] { hud.TutorialContainer.gameObject, hud.N_Hit, hud.N_Miss, hud.lv1Shout, hud.cashObj }.Concat(hud.TutorialLabels.Skip(1).Select(l => l.gameObject)))
            hidden.SetActive(false);

        PlayerLoop.Run(PlayerLoop.frame);
        return hud;
    }

    static GameObject Car(string name) {
        var car = new GameObject(name);
        car.AddComponent<EVP.VehicleController>();
        car.AddComponent<EVP.VehicleAudio>();
        car.AddComponent<EVP.VehicleVisuals>();
        car.AddComponent<AudioSource>();
        return car;
    }

    static object Part(Type type, string name) {
        var go = new GameObject(name);
        return type == typeof(GameObject) ? go : go.AddComponent(type);
    }

    // Runs one typed command against the scene.
    public static void Command(HUDMenuEventListner hud, string line) {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        var arg = words.Length > 1 ? words[1] : "";
        switch (words[0]) {
            case "wait": PlayerLoop.Run(float.Parse(arg)); return;
            case "drag": hud.steeringWheel.gameObject.SendMessage("OnDrag", new Vector2(float.Parse(arg), 0)); return;
            case "release": hud.steeringWheel.gameObject.SendMessage("OnPress", false); return;
            case "tilt": Input.acceleration = new Vector3(float.Parse(arg), 0, 0); return;
            case "show": Show(); return;
        }
        // DeclaredOnly keeps out inherited members such as Invoke. An overloaded name makes
        // GetMethod throw AmbiguousMatchException, which Main prints as an error.
        var method = typeof(HUDMenuEventListner).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (method == null) {
            Console.WriteLine("unknown command: " + words[0]);
            return;
        }
        var parameters = method.GetParameters();
        // The line is split into no more pieces than there are parameters, so the last parameter
        // takes the rest of the line, spaces included.
        var values = arg.Split(' ', Math.Max(1, parameters.Length), StringSplitOptions.RemoveEmptyEntries);
        // A missing word takes the parameter's default. A parameter with no default gets
        // DBNull.Value, which fails unless the parameter type is object.
        method.Invoke(hud, parameters.Select((p, i) => i < values.Length ? Parse(p.ParameterType, values[i]) : p.DefaultValue).ToArray());
    }

    // Prints every active object with the public values of its components, then the game state.
    static void Show() {
        foreach (var go in PlayerLoop.objects.Where(o => o.activeSelf).ToList()) {
            Console.Write(go.name);
            foreach (var c in go.components) {
                Console.Write(" [" + c.GetType().Name);
                // Members declared on Component or its bases (name, gameObject, transform) are
                // left out, but Behaviour's enabled is kept.
                foreach (var m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => (m is FieldInfo || m is PropertyInfo) && !typeof(Component).IsAssignableTo(m.DeclaringType))) {
                    var value = m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c);
                    Console.Write(" " + m.Name + "=" + (value is Array a ? string.Join(",", a.Cast<object>()) : value));
                }
                Console.Write("]");
            }
            Console.WriteLine();
        }
        Console.WriteLine("state=" + GameManager.Instance.GetCurrentGameState() + " timeScale=" + Time.timeScale);
    }
}

public static class Program {
    public static void Main(string[] args) {
        Level.Configure(args);
        var hud = Level.Load();
        for (string line; (line = Console.ReadLine()) != null;) {
            try {
                Level.Command(hud, line);
            } catch (Exception e) {
                // Invoke wraps whatever the called method throws, so the inner message is the
                // useful one. A failed command does not end the loop.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }
}
