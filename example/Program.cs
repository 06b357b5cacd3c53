// The start: it plays the editor's and the engine's part for PlayerRotation. It builds the scene as the
// inspector would wire it, then reads one input line a frame from standard input, runs the frame and
// prints what the stand-ins logged in it and the player's state.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Sets the culture to invariant so that every number printed through interpolation, in State and
// in Rect.ToString, uses a dot as the decimal separator on any machine.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene.Build();
// Prints the state once before any input, so the first output line shows the scene as Start left
// it, at t=0.00.
Console.WriteLine(Scene.State());
// Each input line, even an empty one, is exactly one frame, and the loop ends when ReadLine
// returns null at the end of input.
for (string line; (line = Console.ReadLine()) != null;)
{
    Scene.Frame(line);
    // GUI.drawn is filled by OnGUI inside Frame and cleared at the start of the next Frame, so
    // only a "screen" line prints that frame's draws.
    if (line.Trim() == "screen")
        foreach (var d in GUI.drawn) Console.WriteLine($"  {d.kind} {d.what} {d.rect}");
    // Engine.log holds only this frame's entries, because Frame clears it before running the
    // script.
    foreach (var entry in Engine.log) Console.WriteLine("  " + entry);
    Console.WriteLine(Scene.State());
}

public static class Scene
{
    /// <summary>
    /// Step is the number of seconds that each frame other than "wait" adds to Time.time.
    /// </summary>
    public const float Step = 0.05f;
    public static PlayerRotation player;

    /// <summary>
    /// The GameObject constructor adds the object to Engine.scene, so every object made here can be
    /// found by GameObject.Find and, once it has a Collider, hit by Physics.Raycast.
    /// </summary>
    static GameObject Make(string name, Vector3 position, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag, activeSelf = active };
        g.transform.position = position;
        return g;
    }

    /// <summary>
    /// The 2×2×2 box reaches one unit around the position on each axis; for example, Container at
    /// (10, 1, 10) spans 9 to 11 in x and z.
    /// </summary>
    static GameObject Target(string name, Vector3 position, string tag = "Untagged")
    {
        var g = Make(name, position, tag);
        g.AddComponent<Collider>().size = new Vector3(2, 2, 2);
        return g;
    }

    /// <summary>
    /// Each clip is registered under its own name. Animation.Play ignores a name that was never
    /// added, so RL, which gets no clips, logs nothing when played.
    /// </summary>
    static GameObject Animated(string name, bool active, params (string clip, float length)[] clips)
    {
        var g = Make(name, new Vector3(0, 1, 0), active: active);
        var animation = g.AddComponent<Animation>();
        foreach (var (clip, length) in clips) animation.AddClip(new AnimationClip { name = clip, length = length }, clip);
        return g;
    }

    public static void Build()
    {
        // All engine state is static, so Build clears it first. The tests call Build once per
        // test, and isSnipper, a static of the player class, is reset here for the same reason.
        Engine.Reset();
        PlayerRotation.isSnipper = false;
        Screen.width = 1280;
        Screen.height = 720;
        // The "sound" command in Frame toggles this same preference later.
        PlayerPrefs.SetString("SoundOn", "True");

        var properties = Make("PlayerProperties", default).AddComponent<PlayerProperties>();
        properties.GunTT = Animated("GunTT", true, ("TTFire", .3f), ("TTReload", 1));
        // Only GunTT starts active, matching the pistol that Start selects.
        properties.GunMachine = Animated("GunMachine", false, ("Fire", .1f), ("Reload", 2));
        properties.RL = Animated("RL", false);

        // The camera carries the MainCamera tag so Camera.main finds it. PlayerRotation sits on
        // the same object, so the player's transform is the camera's, and rays cast from the
        // camera start at the player.
        var camera = Make("Main Camera", new Vector3(0, 1, 0), "MainCamera");
        camera.AddComponent<Camera>();
        var character = camera.AddComponent<CharacterController>();
        player = camera.AddComponent<PlayerRotation>();
        player.character = character;
        player.cameraPos = camera;
        player.SPlayerProperties = properties;
        player.prefebFireEffect = Make("FireEffect", default);
        player.prefebMetal = Make("Metal", default);
        player.prefebWood = Make("Wood", default);
        player.prefebTerrain = Make("TerrainEffect", default);
        player.gunFireFlame = Make("GunFlame", default);
        player.gunFireFlamePos = properties.GunMachine;
        // The rocket gets a Rigidbody, and Instantiate copies every component, so each rocket
        // clone carries its own Rigidbody to push.
        player.rlRocket = Make("Rocket", new Vector3(0, 1, 0));
        player.rlRocket.AddComponent<Rigidbody>();
        player.prefebRLPartical = Make("RocketParticle", new Vector3(0, 1, 0), active: false);
        player.prefabExplosion = Make("Explosion", default);
        player.ReloadSound = new AudioClip { name = "Reload" };
        player.FireSound = new AudioClip { name = "Fire" };
        player.TTFireSound = new AudioClip { name = "TTFire" };
        player.EmptyBurstSound = new AudioClip { name = "EmptyBurst" };
        player.RLFireSound = new AudioClip { name = "RLFire" };
        player.woodSound = new AudioClip { name = "Wood" };
        player.metalSound = new AudioClip { name = "Metal" };
        player.guiSkin = new GUISkin { customStyles = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle() } };
        // The texture is named "scope", which is the name the tests look for among the drawn
        // textures.
        player.snipper = new Texture2D(1280, 720) { name = "scope" };

        // Both enemies share the name Enemy1, so Find returns whichever comes first in the scene,
        // the one at (0, 1, 20) straight ahead.
        foreach (var position in new[] { new Vector3(0, 1, 20), new Vector3(-10, 1, 25) })
            Target("Enemy1", position).AddComponent<Animation>().AddClip(new AnimationClip { name = "StandingGetHit", length = 1 }, "StandingGetHit");
        Target("Container", new Vector3(10, 1, 10), "Container");
        Target("Tower", new Vector3(-10, 1, 10), "Tower");
        // The ground's box is 200×1×200 around y = -0.5, so it spans y from -1 to 0 and its top is
        // level with zero.
        Target("Ground", new Vector3(0, -.5f, 0), "Terrain").GetComponent<Collider>().size = new Vector3(200, 1, 200);
        Target("HealthKit", new Vector3(20, 1, 0), "Health");
        Target("MiniTank", new Vector3(-20, 1, 0), "MiniTank");
        // The clone is made while the original is still active, so it stays active after the
        // original is deactivated. Find and Raycast skip inactive objects, so only "Apache(Clone)"
        // at (0, 10, 30) is seen.
        var apache = Target("Apache", default, "Heli");
        apache.AddComponent<AudioSource>();
        UnityEngine.Object.Instantiate(apache, new Vector3(0, 10, 30), Quaternion.identity);
        apache.SetActive(false);
        // The log is cleared so that it drops "made Apache(Clone)" before Start adds its own
        // entries.
        Engine.log.Clear();

        // Nothing calls Start on its own, so Build calls it once the scene is fully wired.
        player.Start();
    }

    // One frame: time moves on (by S for "wait S"), the line's input is fed, and the engine calls the
    // script, then resumes due coroutines and destroys.
    public static void Frame(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var command = words.FirstOrDefault();
        // A missing word throws IndexOutOfRangeException and a non-number throws FormatException.
        // Neither is caught, so a bad input line ends the program.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        // A "wait S" line adds S seconds instead of Step but still runs a full frame. For example,
        // t=0.05 followed by "wait 1" gives t=1.05.
        Time.time += command == "wait" ? Number(1) : Step;
        // Touches, keys and the click are cleared every frame, so each input lasts exactly one
        // frame.
        Input.touches.Clear();
        Input.keysDown.Clear();
        GUI.click = null;
        GUI.drawn.Clear();
        Engine.log.Clear();
        switch (command)
        {
            case "touch": Input.touches.Add(new Touch { position = new Vector2(Number(1), Number(2)) }); break;
            case "click": GUI.click = new Vector2(Number(1), Number(2)); break;
            case "escape": Input.keysDown.Add(KeyCode.Escape); break;
            // The player turns to face the centre of the first active object with that name. An
            // unknown name makes Find return null, which throws here.
            case "aim": player.transform.rotation = Quaternion.LookRotation(GameObject.Find(words[1]).transform.position - player.transform.position); break;
            case "health": player.SPlayerProperties.playerHealth = (int)Number(1); break;
            case "sound": PlayerPrefs.SetString("SoundOn", words[1] == "on" ? "True" : "False"); break;
        }
        // Update runs before OnGUI, and EndFrame runs last. A coroutine started in this frame is
        // recorded with the current frame number, so it resumes no earlier than the next frame's
        // EndFrame.
        player.Update();
        player.OnGUI();
        Engine.EndFrame();
    }

    // The weapon models that are shown, by name.
    public static string[] Shown()
    {
        var p = player.SPlayerProperties;
        // The order is GunTT, GunMachine, RL; State shows only the first active model.
        return new[] { p.GunTT, p.GunMachine, p.RL }.Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }

    public static string State()
    {
        var p = player.SPlayerProperties;
        // "none" appears when no model is active, as after the player dies.
        var shown = Shown().FirstOrDefault() ?? "none";
        return $"t={Time.time:0.00} weapon={player.SelWeapon} shown={shown} pistol={player.DplayerGunBurst} " +
            $"gun={player.playerGunBurst}/{player.countReload} rockets={player.counterRL} health={p.playerHealth} " +
            $"paused={PlayerRotation.isPause} scope={PlayerRotation.isSnipper} fov={player.GetComponent<Camera>().fieldOfView}";
    }
}
