// The start: it plays the Unity engine's part. It builds the garage and race scenes in code, wired
// as a designer would in the editor, then takes one command a line as the player's taps and keys
// would come, runs a few frames and prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // With the invariant culture, floats print with a dot in Show and Describe whatever the
        // machine's settings, so the output reads the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Launch();
        Show();
        string line;
        // Input ends at end of stream. The scene is printed once before the first command and
        // again after every line, including after a failed one.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // MethodInfo.Invoke wraps a script's exception in TargetInvocationException, so
                // the inner message is shown. Errors such as a bad key name from Enum.Parse have
                // no inner exception and are shown as they are.
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
            Show();
        }
    }

    /// <summary>
    /// Registers both scenes on a phone whose native screen is not 16:9 and opens the garage.
    /// </summary>
    public static void Launch()
    {
        // 2340 by 1080 is about 2.17 to 1, wider than 16:9's 1.78, so scripts that adapt to the
        // screen's shape have something to correct.
        Screen.SetResolution(2340, 1080, true);
        // The car prefabs are made before a scene loads, so the load drops them from the scene and
        // they stay assets that only Instantiate copies.
        var cars = new GameObject[3];
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = new GameObject("Car" + i) { tag = "Player" };
            // Every prefab starts with a steering limit of 14. The race scene's own PlayerCar
            // keeps the field's default of 0.
            cars[i].AddComponent<RacerController>().maxSteer = 14;
        }
        // The lambda captures the one cars array, so every later load of the garage is wired to
        // the same three prefab objects.
        Engine.RegisterScene("Garage", () => BuildGarage(cars));
        Engine.RegisterScene("Race", BuildRace);
        SceneManager.LoadScene("Garage");
        // LoadScene only records the pending scene. These frames apply it, which builds the garage
        // and lets its scripts start.
        Frames();
    }

    /// <summary>
    /// "press KEY" presses a key for one frame. "NAME [ARG]" calls the public method NAME, or sets
    /// the public field NAME to ARG, on every script or UI component of the scene that has it, as
    /// a button, slider or the race's own code would. A GameObject argument is found by name.
    /// </summary>
    public static void Run(string line)
    {
        // Splitting at the first space only keeps any spaces inside the argument, so "press
        // Escape" gives "press" and "Escape". A bare "Reward" leaves arg null.
        var words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : null;
        if (words[0] == "press")
        {
            // Enum.Parse is case-sensitive. An unknown or missing key name throws, and Main
            // reports it.
            Engine.RunFrame(Enum.Parse<KeyCode>(arg));
        }
        else if (!Use(words[0], arg))
        {
            Console.WriteLine("Nothing in this scene has " + words[0]);
        }
        // The frames run even when no member matched, so the scene always advances after a
        // command.
        Frames();
    }

    static bool Use(string member, string arg)
    {
        bool found = false;
        // The false argument leaves out scripts on hidden objects, so a panel that is switched off
        // cannot be called into.
        foreach (var script in Object.FindObjectsOfType<MonoBehaviour>(false))
        {
            var method = script.GetType().GetMethod(member);
            var field = script.GetType().GetField(member);
            // A public method wins over a field of the same name. Every matching script is
            // handled, not just the first.
            if (method != null)
            {
                var parameters = method.GetParameters();
                // Only a GameObject parameter is resolved by name. Any other single parameter
                // receives the raw string, and no argument is passed to a method with no
                // parameters.
                object value = parameters.Length == 0 ? null
                    : parameters[0].ParameterType == typeof(GameObject) ? Named(arg) : arg;
                method.Invoke(script, parameters.Length == 0 ? null : new[] { value });
            }
            else if (field != null)
            {
                // The text is converted to the field's type. For example, "maxSteer 20" stores 20f
                // in a float field.
                field.SetValue(script, Convert.ChangeType(arg, field.FieldType, CultureInfo.InvariantCulture));
            }
            // The OR keeps one match anywhere enough to count as found, while the loop still
            // reaches every script.
            found |= method != null || field != null;
        }
        return found;
    }

    // Enough frames for the scripts' coroutines to finish.
    public static void Frames()
    {
        for (int i = 0; i < 3; i++)
        {
            Engine.RunFrame();
        }
    }

    public static GameObject Named(string name)
    {
        // The search includes hidden objects. First throws when no object has the name, and with
        // duplicate names the first one found is used.
        return Object.FindObjectsOfType<GameObject>(true).First(o => o.name == name);
    }

    static void Show()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale
                          + ", screen " + Screen.width + "x" + Screen.height);
        // Hidden objects are listed too, marked by their own active flag.
        foreach (var gameObject in Object.FindObjectsOfType<GameObject>(true))
        {
            // Components that Describe turns into null are dropped. An object with nothing to show
            // prints only its name and a colon.
            var shown = gameObject.GetComponents<Component>().Select(Describe).Where(s => s != null);
            Console.WriteLine("  " + gameObject.name + (gameObject.activeSelf ? "" : " (hidden)") + ": "
                              + string.Join(", ", shown));
        }
    }

    static string Describe(Component component)
    {
        // Cases are tested in order and the first type that matches wins. A silent AudioSource and
        // a Transform at the origin give null and so are not shown.
        switch (component)
        {
            case Text text:
                return "text \"" + text.text + "\"";
            case Slider slider:
                return "slider " + slider.value;
            case RacerController car:
                return "maxSteer " + car.maxSteer;
            case Camera camera:
                return "aspect " + camera.aspect.ToString("F2");
            case Rigidbody body:
                return "velocity " + body.velocity;
            case Light light:
                return light.enabled ? "light " + light.intensity.ToString("F2") : "light off";
            case ParticleSystem system:
                return "particles size " + system.startSize + " speed " + system.startSpeed + " lifetime "
                       + system.startLifetime + (system.isPlaying ? " playing" : "");
            case AudioSource audio:
                // Without a clip the source is still reported, as "playing sound".
                return audio.isPlaying ? "playing " + (audio.clip ? audio.clip.name : "sound") : null;
            case Transform transform:
                return transform.position.magnitude > 0 ? "at " + transform.position : null;
        }
        return null;
    }

    static void BuildGarage(GameObject[] cars)
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // The race's music object, as if it had outlived its scene; the garage removes it.
        new GameObject("LevelMusic(Clone)");
        var menuObject = new GameObject("Menu");
        menuObject.AddComponent<AudioSource>();
        var menu = menuObject.AddComponent<MainMenu>();
        menu.healthProgress = Ui<Slider>("HealthSlider");
        menu.speedProgress = Ui<Slider>("SpeedSlider");
        menu.boostProgress = Ui<Slider>("BoostSlider");
        menu.totalCoins = Ui<Text>("Coins");
        menu.vehiclePrice = Ui<Text>("CarPrice");
        menu.healthPriceText = Ui<Text>("HealthPrice");
        menu.speedPriceText = Ui<Text>("SpeedPrice");
        menu.boostPriceText = Ui<Text>("BoostPrice");
        menu.healthPrice = new[] { 100, 200, 400 };
        menu.speedPrice = new[] { 150, 300 };
        menu.boostPrice = new[] { 120, 240, 480 };
        menu.spawnPoint = new GameObject("SpawnPoint").transform;
        menu.spawnPoint.position = new Vector3(0, 0, 5);
        menu.carList = cars;
        menu.carPrices = new[] { 0, 500, 2000 };
        menu.lockIcon = new GameObject("LockIcon");
        // Of the five panels only MainPanel starts active. The others print as hidden.
        menu.shopOfferWindow = Panel("ShopOffer", false);
        menu.nextMenu = Panel("LevelSelect", false);
        menu.currentMenu = Panel("MainPanel", true);
        menu.settingMenu = Panel("Settings", false);
        menu.gift = Panel("Gift", false);
    }

    static void BuildRace()
    {
        var car = new GameObject("PlayerCar") { tag = "Player" };
        car.AddComponent<RacerController>();
        car.transform.position = new Vector3(0, 0, 40);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        camera.transform.position = new Vector3(0, 5, 0);
        var pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        pause.pauseMenu = Panel("PausePanel", false);
        pause.exitLoadingText = Ui<Text>("LoadingText");
        pause.steerText = Ui<Text>("SteerText");
        pause.steerSlider = Ui<Slider>("SteerSlider");
        var explosion = new GameObject("Explosion");
        // The explosion sits at (20, 0, 0). Crate is 5 units from it, Barrel 10 and FarCrate 30,
        // so the three bodies lie at different ranges from it.
        explosion.transform.position = new Vector3(20, 0, 0);
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<ParticleSystemMultiplier>().multiplier = 2;
        explosion.AddComponent<ExplosionPhysicsForce>();
        // Sparks is made as its own object and then parented under the explosion.
        Ui<ParticleSystem>("Sparks").transform.parent = explosion.transform;
        Body("Crate", new Vector3(25, 0, 0), 1);
        // Barrel gets two colliders. Physics.OverlapSphere returns one entry per Collider, so
        // Barrel can appear twice in a single overlap result.
        Body("Barrel", new Vector3(20, 0, 10), 2);
        Body("FarCrate", new Vector3(50, 0, 0), 1);
        var fire = new GameObject("Fire");
        // The fire is placed at (-10, 0, 0), on the other side of the origin from the explosion.
        fire.transform.position = new Vector3(-10, 0, 0);
        var flame = new GameObject("FireLight");
        flame.transform.parent = fire.transform;
        flame.AddComponent<Light>();
        flame.AddComponent<FireLight>();
        var smoke = new GameObject("Smoke");
        smoke.AddComponent<AudioSource>();
        // Two clips are given, so Describe shows the name of whichever one is playing.
        smoke.AddComponent<SmokeParticles>().extinguishSounds =
            new[] { new AudioClip { name = "Hiss" }, new AudioClip { name = "Sizzle" } };
    }

    static T Ui<T>(string name) where T : Component, new()
    {
        // Each UI element is a separate named GameObject, so it shows as its own line in Show and
        // can be found by Named.
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Panel(string name, bool active)
    {
        var panel = new GameObject(name);
        // SetActive is called before the panel is returned, so its shown or hidden state is
        // already in place when the caller stores it.
        panel.SetActive(active);
        return panel;
    }

    static void Body(string name, Vector3 position, int colliders)
    {
        var body = new GameObject(name);
        body.transform.position = position;
        body.AddComponent<Rigidbody>();
        for (int i = 0; i < colliders; i++)
        {
            // Every collider is on the same object as the Rigidbody, so each one's
            // attachedRigidbody returns that body.
            body.AddComponent<Collider>();
        }
    }
}
