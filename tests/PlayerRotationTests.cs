/*
 * Xunit tests that drive PlayerRotation one frame at a time through Scene.Frame, as the console
 * start does, and check the results in Engine.log, GUI.drawn, Scene.Shown and the player's fields.
 * The constructor rebuilds the scene and runs one empty frame so that the HUD has been drawn,
 * which Click needs because it finds buttons in the last frame's draw list. Timing is driven with
 * "wait" lines, which move the clock past reloads, animations and delayed destroys. Every Click
 * and Run step adds frames, so the order of the steps inside a test decides what the assertions
 * see.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test drives PlayerRotation in a fresh scene of the start's. The engine stand-in's state is
// static, so the tests stay in this one class, which xunit runs one test at a time.
public class PlayerRotationTests
{
    /// <summary>
    /// Every test uses this tap at (1180, 250) to fire the current weapon.
    /// </summary>
    const string Fire = "touch 1180 250";
    readonly PlayerRotation player;
    readonly PlayerProperties properties;

    public PlayerRotationTests()
    {
        Scene.Build();
        player = Scene.player;
        properties = player.SPlayerProperties;
        // The empty frame draws the HUD for the first Click and moves the clock to t=0.05.
        Scene.Frame("");
    }

    static void Run(params string[] lines)
    {
        foreach (var line in lines) Scene.Frame(line);
    }

    // Taps the middle of the button that the last frame drew with this style.
    static void Click(string style)
    {
        // Last throws InvalidOperationException if the previous frame drew no button with that
        // style.
        var rect = GUI.drawn.Last(d => d.kind == "button" && d.what == style).rect;
        // Taps the button's centre; for example, a rect of (100, 200, 50, 40) gives "click 125
        // 220". Invariant formatting keeps the dot that Frame's parser expects.
        Run(FormattableString.Invariant($"click {rect.x + rect.width / 2} {rect.y + rect.height / 2}"));
    }

    static void FireMachineGun(int shots)
    {
        // Each shot takes two frames: a 0.2-second wait and then the tap, so it advances the clock
        // by 0.25 seconds.
        for (int i = 0; i < shots; i++) Run("wait 0.2", Fire);
    }

    [Fact]
    public void StartSetsUpThePlayer()
    {
        Assert.Equal(1000, properties.playerHealth);
        Assert.Equal(player.WEAPON_TT, player.SelWeapon);
        // The clockFG placeholder is 256 pixels wide.
        Assert.Equal(256, player.clockFGMaxWidth);
        Assert.Equal(25, player.guiSkin.customStyles[0].fontSize);
    }

    [Fact]
    public void PistolHitsTheEnemyAndReloadsOnTheEighthShot()
    {
        var enemy = GameObject.Find("Enemy1");
        // Aiming and firing are separate frames, so the shot leaves along the direction the aim
        // frame set.
        Run("aim Enemy1", Fire);
        Assert.Equal(7, player.DplayerGunBurst);
        Assert.Contains("GunTT plays TTFire", Engine.log);
        Assert.Contains("Enemy1 plays StandingGetHit", Engine.log);
        Assert.True(enemy);
        // The enemy tests true until a later EndFrame carries out its delayed destroy. Through the
        // implicit bool conversion it then tests false, even though the reference is still held.
        Run("wait 1");
        Assert.False(enemy);
        // Seven more shots, each after a one-second wait, make eight in all. The eighth starts
        // TTReload, and the count returns to 8.
        for (int shot = 2; shot <= 8; shot++) Run("wait 1", Fire);
        Assert.Contains("GunTT plays TTReload", Engine.log);
        Assert.Equal(8, player.DplayerGunBurst);
    }

    [Fact]
    public void MachineGunFiresReloadsAndRunsDry()
    {
        Click("texSecGun");
        Assert.Equal(new[] { "GunMachine" }, Scene.Shown());
        Assert.Equal(2, PlayerPrefs.values["SelectedGun"]);
        Run(Fire);
        // After one machine-gun shot, the HUD label reads 29 rounds in the clip and 90 in reserve.
        Assert.Contains(GUI.drawn, d => d.what == "29/90");
        Assert.Contains("made GunFlame(Clone)", Engine.log);
        FireMachineGun(29);
        Assert.Equal("30/60", $"{player.playerGunBurst}/{player.countReload}");
        Assert.True(Time.time <= player.timeReload);
        // Keeps firing until clip and reserve are both empty; the 200-round cap keeps the loop
        // from running forever if they never reach zero.
        for (int i = 0; i < 200 && (player.playerGunBurst > 0 || player.countReload > 0); i++) FireMachineGun(1);
        Run("wait 1", Fire);
        // Assert.Equal on the whole log checks that a shot with no ammo makes the EmptyBurst sound
        // and nothing else.
        Assert.Equal(new[] { "sound EmptyBurst" }, Engine.log);
    }

    [Fact]
    public void RocketDestroysTheTankUntilTheRocketsRunOut()
    {
        Click("texRL");
        Assert.Equal(new[] { "RL" }, Scene.Shown());
        Run("aim MiniTank", Fire);
        Assert.Equal(1, player.counterRL);
        var rocket = GameObject.Find("Rocket(Clone)");
        // The rocket clone's Rigidbody holds exactly one push of 5000 along where the player
        // faces.
        Assert.Equal(player.transform.TransformDirection(new Vector3(0, 0, 5000)), rocket.GetComponent<Rigidbody>().force);
        Assert.False(player.rlRocket.activeSelf);
        // A machine-gun shot at the Tower before the explosion leaves the rocket's target alone.
        Click("texSecGun");
        // The explosion, and the tank's destruction with it, happen within this half-second wait,
        // while the Tower shot happens before it.
        Run("aim Tower", Fire, "wait 0.5");
        Assert.Contains("made Explosion(Clone)", Engine.log);
        Assert.Contains("destroyed MiniTank", Engine.log);
        // The rocket model is back once the one-second reload has passed.
        Run("wait 1");
        Assert.True(player.rlRocket.activeSelf);
        Click("texRL");
        Run(Fire, "wait 1");
        Assert.False(player.rlRocket.activeSelf);
        Click("texDifGun");
        Click("texRL");
        Assert.Equal(player.WEAPON_TT, player.SelWeapon);
        Assert.Equal(new[] { "GunTT" }, Scene.Shown());
    }

    [Fact]
    public void HitsMakeTheEffectOfWhatTheyHit()
    {
        Run("aim Container", Fire);
        Assert.Contains("made Metal(Clone)", Engine.log);
        Assert.Contains("sound Metal", Engine.log);
        var kit = GameObject.Find("HealthKit");
        Run("health 400", "aim HealthKit", "wait 1", Fire);
        Assert.False(kit.activeSelf);
        Assert.Equal(1000, properties.playerHealth);
        // The full bar fits its frame even after the damage.
        Assert.Equal(GUI.drawn.Last(d => d.what == "clockBG").rect.width / 1.18f, GUI.drawn.Last(d => d.what == "clockFG").rect.width, 3);
        Run("aim Tower", "wait 1", Fire);
        Assert.Contains("made Wood(Clone)", Engine.log);
        Click("texRL");
        Run("aim Apache(Clone)", Fire);
        var rocket = GameObject.Find("Rocket(Clone)");
        // A second rocket before the first explodes: each explosion removes its own rocket.
        Run("aim Container", "wait 0.4", Fire);
        Assert.Equal(0, player.counterRL);
        Run("wait 2");
        Assert.False(GameObject.Find("Apache(Clone)"));
        Assert.False(rocket);
    }

    [Fact]
    public void ScopeTogglesExceptDuringTheReloadLock()
    {
        var camera = player.GetComponent<Camera>();
        Click("texSnipper");
        Run("");
        Assert.Equal(10, camera.fieldOfView);
        Assert.Contains(GUI.drawn, d => d.what == "scope");
        Assert.Equal(new[] { "GunMachine" }, Scene.Shown());
        Click("texSnipper");
        Run("");
        Assert.Equal(40, camera.fieldOfView);
        // Thirty shots empty the clip and start the reload lock, during which the scope tap is
        // refused.
        FireMachineGun(30);
        Click("texSnipper");
        Assert.False(PlayerRotation.isSnipper);
    }

    [Fact]
    public void GunChosenDuringTheReloadLockIsShown()
    {
        Click("texSecGun");
        FireMachineGun(30);
        Assert.True(Time.time <= player.timeReload);
        Click("texDifGun");
        Assert.Equal(new[] { "GunTT" }, Scene.Shown());
    }

    [Fact]
    public void PauseAsksForOneAdAndResumesRestartsOrLeaves()
    {
        Run("escape");
        Assert.True(PlayerRotation.isPause);
        Assert.Equal(new[] { "ad requested" }, Engine.log);
        Run("escape");
        Assert.Empty(Engine.log);
        Click("texResume");
        Assert.False(PlayerRotation.isPause);
        Run("escape");
        Click("texRestart");
        Assert.Equal(new[] { "activity indicator", "load level 1" }, Engine.log);
        Run("escape");
        Click("texMenu");
        Assert.Equal(new[] { "activity indicator", "load level 0" }, Engine.log);
    }

    [Fact]
    public void DeathHidesTheWeaponsAndOffersARestart()
    {
        Run("health 0");
        Assert.Empty(Scene.Shown());
        Assert.True(PlayerRotation.isPause);
        Assert.Equal(new[] { "ad requested" }, Engine.log);
        Run("");
        Assert.Empty(Engine.log);
        Click("texRestart");
        Assert.Contains("load level 1", Engine.log);
    }

    [Fact]
    public void HudShowsTheAmmoAndCrosshairAndFollowsTheSoundSetting()
    {
        // At start the labels read, in order: rockets, machine-gun clip and reserve, pistol
        // rounds, and an infinity sign.
        Assert.Equal(new[] { "2/10", "30/90", "8/", "∞" }, GUI.drawn.Where(d => d.kind == "label").Select(d => d.what));
        Assert.Contains(GUI.drawn, d => d.what == "cursor");
        Click("texSnipper");
        Run("");
        Assert.DoesNotContain(GUI.drawn, d => d.what == "cursor");
        var heliSound = GameObject.Find("Apache(Clone)").GetComponent<AudioSource>();
        Run("sound off");
        // Turning sound off disables the helicopter clone's AudioSource, and turning it back on
        // re-enables it.
        Assert.False(heliSound.enabled);
        Run("sound on");
        Assert.True(heliSound.enabled);
    }
}
