/*
 * Runs the player's weapons and touch HUD: three weapon modes, a touch fire area, ammo and
 * reloads, raycast hits from the screen centre, a health bar, and pause and game-over menus. OnGUI
 * reads touches and buttons, sets SelWeapon, calls changeWeapon to show one weapon model, and
 * starts CameraJerk to fire. CameraJerk spends ammo, starts checkHit to resolve what the centre
 * ray struck, and calls ReloadWeapon when a magazine empties. Start must run first, since it loads
 * the textures, sizes and fire area that OnGUI draws with. The static isPause flag gates both
 * Update and the HUD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable()]
[RequireComponent(typeof(CharacterController))]
public class PlayerRotation : MonoBehaviour
{

    public float speed = 0.8f;
    public GameObject prefebFireEffect;
    public GameObject prefebMetal;
    public GameObject prefebWood;
    public GameObject prefebTerrain;
    /// <summary>
    /// Lowered by one in checkHit for each gun or TT hit on a collider named Enemy1; nothing shown
    /// here reads it.
    /// </summary>
    public int enemyPower = 2;
    public GameObject rlRocket;
    public GameObject prefebRLPartical;
    public GameObject gunFireFlamePos;
    public GameObject gunFireFlame;
    /// <summary>
    /// Last rocket copy spawned by CameraJerk, overwritten by each rocket shot.
    /// </summary>
    private GameObject firedRocket;
    public GameObject prefabExplosion;
    /// <summary>
    /// Rounds in the WEAPON_GUN magazine; ReloadWeapon refills it to 30 and takes 30 from
    /// countReload.
    /// </summary>
    public int playerGunBurst = 30;
    /// <summary>
    /// Rounds in the TT magazine; ReloadWeapon refills it to 8 at no reserve cost, which is why the
    /// HUD shows an infinity sign beside it.
    /// </summary>
    public int DplayerGunBurst = 8;
    /// <summary>
    /// RL shots left before a reload; starting at 1, every rocket shot triggers ReloadWeapon.
    /// </summary>
    public int rlGunBurst = 1;
    /// <summary>
    /// Whole-second Time.time until which WEAPON_GUN cannot fire and the sniper button is ignored;
    /// 0 means no lock.
    /// </summary>
    public int timeReload;
    public int DtimeReload;
    /// <summary>
    /// Shared cooldown stamp, in whole seconds, for TT shots, rocket shots and the empty-magazine
    /// click; each branch tests Time.time &gt; DFireTime.
    /// </summary>
    public int DFireTime;
    /// <summary>
    /// Reserve rounds for WEAPON_GUN, shown as the HUD label's denominator; firing in OnGUI needs
    /// it to be at least 0, and auto-reload needs it above 0.
    /// </summary>
    public int countReload = 90;
    /// <summary>
    /// Rockets left; the RL button only selects the weapon while this is above 0, and the label
    /// shows it over a fixed 10.
    /// </summary>
    public int counterRL = 2;
    public GameObject enemyRegdollPrefab;
    public GameObject enemyFirePos;
    private Vector2 touchDeltaPosition;
    public object y;
    public object x;
    [NonSerialized]
    public static float rotationSpeed = 130f;
    public RaycastHit hit;
    public bool isLog;
    [NonSerialized]
    public static bool isSnipper;
    [NonSerialized]
    public static bool isPause;
    public bool isRL;
    public bool isReloadSec;
    public bool isReloadDef;
    public bool isReloadRL;
    [NonSerialized]
    public static bool isRocketFire;
    /// <summary>
    /// Per-GUI-call flag that picks the pressed fire image; false means a touch lay on rectFire.
    /// </summary>
    public bool istexFire = true;
    /// <summary>
    /// Makes Escape call AdManager only on the first press of a pause; the resume, restart and menu
    /// buttons set it back to true.
    /// </summary>
    public bool isAdsPause = true;
    public Texture snipper;
    public GUIText uiText;
    public PlayerProperties SPlayerProperties;
    public AudioClip ReloadSound;
    public AudioClip FireSound;
    public AudioClip TTFireSound;
    public AudioClip EmptyBurstSound;
    public AudioClip RLFireSound;
    public AudioClip woodSound;
    public AudioClip metalSound;
    public AnimationClip aniFire;
    public AnimationClip aniReload;
    public AnimationClip aniGetHit;
    /// <summary>
    /// Screen size captured once when the component is created; all layout below is in pixels from
    /// these, so later resolution changes are not followed.
    /// </summary>
    float SW = Screen.width;
    float SH = Screen.height;
    public GUISkin guiSkin;
    public GUIStyle texPause;
    Texture texFire;
    Texture texFire1;
    public GUIStyle texSnipper;
    public GUIStyle texRL;
    public GUIStyle texSecGun;
    public GUIStyle texDifGun;
    public Texture targetPointer;
    Texture clockBG;
    Texture clockFG;
    public GUIStyle texResume;
    public GUIStyle texRestart;
    public GUIStyle texMenu;
    Texture texBG;
    public Texture texBGPause;
    public Texture texBGOver;
    public float clockFGMaxWidth;
    public float currentHealth;
    private object startTime;
    /// <summary>
    /// Health bar frame geometry in pixels, set in Start from SH.
    /// </summary>
    int btnHealthX;
    int btnHealthY;
    int btnHealthWidth;
    int btnHealthHeight;
    public GameObject cameraPos;
    public Vector3 cameraVec;
    public int WEAPON_TT = 1;
    public int WEAPON_GUN = 2;
    public int WEAPON_RL = 3;
    /// <summary>
    /// Holds one of the three ids above, or 0 after death, which makes changeWeapon hide every
    /// weapon.
    /// </summary>
    public int SelWeapon = 1;
    /// <summary>
    /// Touch area for the fire button in touch coordinates, set in Start.
    /// </summary>
    private Rect rectFire;
    public Text test;
	public CharacterController character;
    public AnimationClip Die;
    /// <summary>
    /// Sets the default weapon id and derives all sizes from the captured screen size. Touch
    /// positions use a bottom-left origin while GUI rects use top-left, so rectFire's y is SH -
    /// 0.75 * SH. With SW 1280 and SH 720, it spans x 1109 to 1265 and y 180 to 336 from the
    /// bottom, close to where OnGUI draws the fire texture (y 396 to 552 from the top).
    /// loadResources must run before clockFG.width is read.
    /// </summary>
    public virtual void Start ()
	{
		SelWeapon = WEAPON_TT;
		rectFire = new Rect(SW - SH * .237f, SH - SH * 0.75f, SH * .216f, SH * .216f);
		cameraVec = cameraPos.transform.position;
		SPlayerProperties.loadPlayerProperties();
		loadResources();
		startTime = 10f;
		clockFGMaxWidth = clockFG.width;
		currentHealth = 100;
		btnHealthWidth = (int)(SH * .332f);
		btnHealthHeight = (int)(SH * 0.043f);
		btnHealthX = (int)(SH * 0.02f);
		btnHealthY = (int)(SH * .02f);
		// Font sizes scale with the screen: at SH 720, style 0 (ammo labels) is 25 px and style 1
		// (the infinity sign) is 39 px; style 2 uses the width, so SW 1280 gives 64 px.
		guiSkin.customStyles [0].fontSize = (int)(SH * 0.035f);
		guiSkin.customStyles [1].fontSize = (int)(SH * .055f);
		guiSkin.customStyles [2].fontSize = (int)(SW * 0.05f);
		// isPause is static and would otherwise carry over from the previous scene.
		isPause = false;
    }
    /// <summary>
    /// Loads HUD images from Resources by name. Each button style takes its plain image for the
    /// normal state and the image with a 1 suffix for hover and active, except texPause, which uses
    /// one image for all three. Resources.Load returns null for an unknown name, and Start reads
    /// clockFG.width right after this call. Textures assigned to public fields here replace
    /// whatever the inspector set.
    /// </summary>
    public virtual void loadResources()
    {
        texPause.normal.background = ((Texture2D)(Resources.Load("texPause")));
        texPause.hover.background = ((Texture2D)(Resources.Load("texPause")));
        texPause.active.background = ((Texture2D)(Resources.Load("texPause")));
        texFire = ((Texture)(Resources.Load("texFire", typeof(Texture))));
        texFire1 = ((Texture)(Resources.Load("texFire1", typeof(Texture))));
        texSnipper.normal.background = ((Texture2D)(Resources.Load("texSnipper")));
        texSnipper.hover.background = ((Texture2D)(Resources.Load("texSnipper1")));
        texSnipper.active.background = ((Texture2D)(Resources.Load("texSnipper1")));
        texRL.normal.background = ((Texture2D)(Resources.Load("texRL")));
        texRL.hover.background = ((Texture2D)(Resources.Load("texRL1")));
        texRL.active.background = ((Texture2D)(Resources.Load("texRL1")));
        texSecGun.normal.background = ((Texture2D)(Resources.Load("texSecGun")));
        texSecGun.hover.background = ((Texture2D)(Resources.Load("texSecGun1")));
        texSecGun.active.background = ((Texture2D)(Resources.Load("texSecGun1")));
        texDifGun.normal.background = ((Texture2D)(Resources.Load("texDifGun")));
        texDifGun.hover.background = ((Texture2D)(Resources.Load("texDifGun1")));
        texDifGun.active.background = ((Texture2D)(Resources.Load("texDifGun1")));
        targetPointer = ((Texture)(Resources.Load("cursor", typeof(Texture))));
        clockBG = ((Texture)(Resources.Load("clockBG", typeof(Texture))));
        clockFG = ((Texture)(Resources.Load("clockFG", typeof(Texture))));
        texResume.normal.background = ((Texture2D)(Resources.Load("texResume")));
        texResume.hover.background = ((Texture2D)(Resources.Load("texResume1")));
        texResume.active.background = ((Texture2D)(Resources.Load("texResume1")));
        texRestart.normal.background = ((Texture2D)(Resources.Load("texRestart")));
        texRestart.hover.background = ((Texture2D)(Resources.Load("texRestart1")));
        texRestart.active.background = ((Texture2D)(Resources.Load("texRestart1")));
        texMenu.normal.background = ((Texture2D)(Resources.Load("texMenu")));
        texMenu.hover.background = ((Texture2D)(Resources.Load("texMenu1")));
        texMenu.active.background = ((Texture2D)(Resources.Load("texMenu1")));
        texBGPause = ((Texture)(Resources.Load("game-paused-bg", typeof(Texture))));
        texBGOver = ((Texture)(Resources.Load("game-over-bg", typeof(Texture))));
    }
    
    /// <summary>
    /// Escape pauses and calls AdManager once per pause. While paused, the method returns at once,
    /// so the death branch below runs a single time. That branch sets SelWeapon to 0 so
    /// changeWeapon hides every weapon, then pauses.
    /// </summary>
    public virtual void Update()
    {
        Transform cam = GameObject.Find("Main Camera").transform;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            isPause = true;
            if (isAdsPause)
            {
                AdManager.showUnityAd();
                isAdsPause = false;
            }
        }
        if(isPause == true)
            return;
        if (!SPlayerProperties.GunMachine.GetComponent<Animation>().isPlaying && SelWeapon == WEAPON_GUN)
        {
            Vector3 position = character.transform.position;
            position.y = character.transform.position.y;
            character.transform.position = position;
        }
        if (SPlayerProperties.playerHealth <= 0)
        {
            SelWeapon = 0;
            changeWeapon();
            isPause = true;
            AdManager.showUnityAd();
        }
    }
    
    /// <summary>
    /// Unity's immediate-mode GUI can call this several times per frame, and touch firing lives
    /// here too, so repeat shots are limited only by the animation isPlaying checks, the reload
    /// lock and DFireTime. Draw order sets layering: later textures cover earlier ones.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.skin = guiSkin;

        // Crosshair at half its texture size near the screen centre, hidden when dead or scoped.
        if (!(SPlayerProperties.playerHealth <= 0) && !isSnipper) GUI.DrawTexture(new Rect((SW / 2) - (targetPointer.width / 3.7f), (SH / 2) - (targetPointer.height / 3.4f), targetPointer.width / 2, targetPointer.height / 2), targetPointer);
        // Game-over panel: restart loads scene index 1 and menu loads index 0, each after starting
        // the Load spinner.
        if (SPlayerProperties.playerHealth <= 0)
        {
            GUI.DrawTexture(new Rect(SW * 0.2f, SH * .2f, SW * .6f, SH * .6f), texBGOver);

            if (GUI.Button(new Rect(SW * 0.25f, SH * .5f, (SW * .18f), SH * 0.11f), string.Empty, texRestart))
            {
                StartCoroutine(Load());
                Application.LoadLevel(1);
            }
            if (GUI.Button(new Rect(SW * 0.57f, SH * .5f, (SW * .18f), SH * 0.11f), string.Empty, texMenu))
            {
                StartCoroutine(Load());
                Application.LoadLevel(0);
            }
        }
        // The HUD and fire input exist only while not paused, so a paused game ignores touches.
        if (!isPause)
        {
            // Keeps the Apache(Clone) object's audio in step with the SoundOn preference; a value
            // other than "True" or "False" leaves it as it is.
            if (GameObject.Find("Apache(Clone)") && !GameObject.Find("Apache(Clone)").GetComponent<AudioSource>().enabled && PlayerPrefs.GetString("SoundOn") == "True") GameObject.Find("Apache(Clone)").GetComponent<AudioSource>().enabled = true;
            if ((PlayerPrefs.GetString("SoundOn") == "False") && GameObject.Find("Apache(Clone)")) GameObject.Find("Apache(Clone)").GetComponent<AudioSource>().enabled = false;
            if (isSnipper)
            {
                // GetComponent<Camera>() means this object must carry a Camera; the view is 10
                // degrees when scoped and 40 otherwise.
                GetComponent<Camera>().fieldOfView = 10;
                GUI.DrawTexture(new Rect(0, 0, SW, SH), snipper, ScaleMode.StretchToFill);
            }
            else GetComponent<Camera>().fieldOfView = 40;
            // Ignored during the reload lock; otherwise it flips the scope and always switches to
            // WEAPON_GUN, even when turning the scope off.
            if (GUI.Button(new Rect(SW - (SH * .146f), (SH * .401f), (SH * .128f), SH * 0.128f), string.Empty, texSnipper))
            {
                if (!(Time.time <= timeReload))
                {
                    isSnipper = !isSnipper;
                    SelWeapon = WEAPON_GUN;
                    changeWeapon();
                }
            }
            // Each touch overwrites istexFire, so the pressed image appears only when the last
            // touch in the list lies inside rectFire.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (rectFire.Contains(Input.GetTouch(i).position) && Input.touchCount > 0)
                {
                    istexFire = false;
                    // TT fires when rounds remain and no TT animation is playing; CameraJerk then
                    // applies its own half-second DFireTime check.
                    if (SelWeapon == WEAPON_TT && DtimeReload >= 0 && DplayerGunBurst > 0 && !SPlayerProperties.GunTT.GetComponent<Animation>().isPlaying) StartCoroutine(CameraJerk());
                    if (SelWeapon == WEAPON_GUN)
                    {
                        // Nothing fires during the reload lock; after it, a shot needs rounds and
                        // an idle GunMachine animation, and spawns a flame that lives 0.1 s.
                        if (Time.time > timeReload)
                        {
                            if (countReload >= 0 && playerGunBurst > 0 && !SPlayerProperties.GunMachine.GetComponent<Animation>().isPlaying)
                            {
                                GameObject flame;
                                flame = (GameObject)(Instantiate(gunFireFlame, gunFireFlamePos.transform.position, gunFireFlamePos.transform.rotation));
                                Destroy(flame, 0.1f);
                                StartCoroutine(CameraJerk());
                            }
                        }
                        // Empty magazine: the click sounds at most about once a second. At
                        // Time.time 12.3, DFireTime becomes 13, so the next click can sound 0.7 s
                        // later.
                        if (playerGunBurst <= 0)
                        {
                            if (!(Time.time <= DFireTime))
                            {
                                DFireTime = (int)(Time.time + 1);
                                if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(EmptyBurstSound, transform.position);
                            }
                        }
                    }
                    // RL uses the same DFireTime stamp, so rocket shots and the empty click share
                    // one cooldown; CameraJerk launches the rocket itself.
                    if (SelWeapon == WEAPON_RL)
                    {
                        if (counterRL <= 0)
                        {
                            if (!(Time.time <= DFireTime))
                            {
                                DFireTime = (int)(Time.time + 1);
                                if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(EmptyBurstSound, transform.position);
                            }
                        }
                        else
                        {
                            if (!(Time.time <= DFireTime))
                            {
                                DFireTime = (int)(Time.time + 1);
                                StartCoroutine(CameraJerk());
                            }
                        }
                    }
                }
                else istexFire = true;
            }
            // The pressed image is larger (0.236 of SH against 0.216) and shifted 5 px up and
            // left; resetting istexFire makes the next GUI call show the plain image unless a
            // touch sets it again.
            if (!istexFire)
            {
                istexFire = true;
                GUI.DrawTexture(new Rect(SW - (SH * .237f) - 5, (SH * .55f) - 5, (SH * .236f), SH * 0.236f), texFire1);
            }
            else GUI.DrawTexture(new Rect(SW - (SH * .237f), SH * .55f, SH * .216f, SH * .216f), texFire);

            // The RL button does nothing once counterRL reaches 0.
            if (GUI.Button(new Rect(SH * .02f, (SH * .133f), (SH * .27f), SH * .11f), string.Empty, texRL))
            {
                if (counterRL > 0)
                {
                    SelWeapon = WEAPON_RL;
                    changeWeapon();
                }
            }
            GUI.Label(new Rect(SH * .105f, (SH * .19f), (SH * .25f), SH * .25f), counterRL + "/10", guiSkin.customStyles[0]);

            if (GUI.Button(new Rect(SH * .02f, (SH * .302f), (SH * .27f), SH * .11f), string.Empty, texSecGun))
            {
                SelWeapon = WEAPON_GUN;
                changeWeapon();
            }
            // Shows magazine over reserve, e.g. 30/90 at start.
            GUI.Label(new Rect(SH * .08f, (SH * .36f), (SH * .25f), SH * .25f), playerGunBurst + "/" + countReload, guiSkin.customStyles[0]);

            if (GUI.Button(new Rect(SH * .02f, (SH * 0.472f), (SH * 0.27f), SH * 0.11f), string.Empty, texDifGun))
            {
                SelWeapon = WEAPON_TT;
                changeWeapon();
            }
            // TT shows its magazine count and, in the larger style 1, an infinity sign for its
            // reserve.
            GUI.Label(new Rect(SH * .105f, (SH * 0.53f), (SH * .25f), SH * .25f), DplayerGunBurst + "/", guiSkin.customStyles[0]);
            GUI.Label(new Rect(SH * 0.16f, (SH * .525f), (SH * .25f), SH * .25f), "∞", guiSkin.customStyles[1]);
        }
        float healthBarWidth;
        // A health of exactly 1000 counts as full and resets currentHealth to 100 on a 0..100
        // scale; any other value is read on a 0..1000 scale. With SH = 720, btnHealthWidth is 239,
        // so a full bar is about 202 px and 500 health gives about 101 px.
        if (SPlayerProperties.playerHealth == 1000)
        {
            currentHealth = 100;
            healthBarWidth = currentHealth / 100 * btnHealthWidth / 1.18f;
        }
        else
        {
            currentHealth = SPlayerProperties.playerHealth;
            healthBarWidth = currentHealth / 1000 * btnHealthWidth / 1.18f;
        }
        // Drawn before clockBG, so the frame texture is painted over the bar.
        GUI.DrawTexture(new Rect(SH * 0.059f, btnHealthY + btnHealthY * 1.8f, healthBarWidth, (btnHealthHeight - btnHealthHeight * 1.6f)), clockFG);
        GUI.DrawTexture(new Rect(btnHealthX, btnHealthY, btnHealthWidth, btnHealthHeight), clockBG);
        // Shown only while alive and unpaused. Unlike Escape, this clears isAdsPause without
        // calling AdManager, so an Escape press during the same pause makes no ad call either.
        if (!(SPlayerProperties.playerHealth <= 0) && !isPause && GUI.Button(new Rect(SW - (SH * 0.119f), SH * 0.02f, SH * 0.11f, SH * 0.11f), string.Empty, texPause))
        {
            isPause = true;
            if (isAdsPause)
            {
                isAdsPause = false;
            }
        }
        // Pause menu appears only while alive and while CharacterEnemyAI.isCheckPointsClear is
        // false. It silences the Apache(Clone) audio, which the HUD branch turns back on after
        // resume if SoundOn is "True".
        if (isPause && !(SPlayerProperties.playerHealth <= 0) && !CharacterEnemyAI.isCheckPointsClear)
        {
            print("is pause");
            if (GameObject.Find("Apache(Clone)")) GameObject.Find("Apache(Clone)").GetComponent<AudioSource>().enabled = false;
            guiSkin.horizontalSlider.fixedWidth = btnHealthWidth;
            guiSkin.horizontalSlider.fixedHeight = btnHealthHeight;
            guiSkin.horizontalSliderThumb.fixedWidth = btnHealthWidth * 0.1f;
            guiSkin.horizontalSliderThumb.fixedHeight = btnHealthHeight;
            GUI.DrawTexture(new Rect(SW * 0.2f, SH * .2f, SW * .6f, SH * .6f), texBGPause);
            // Resume re-arms isAdsPause so the next Escape pause calls AdManager again.
            if (GUI.Button(new Rect(SW * 0.375f, SH * 0.4f, SW * 0.24f, SH * 0.13f), string.Empty, texResume))
            {
                isPause = false;
                isAdsPause = true;
            }
            if (GUI.Button(new Rect(SW * 0.27f, SH * 0.57f, SW * 0.18f, SH * 0.11f), string.Empty, texRestart))
            {
                // isPause is static and survives LoadLevel, so it is cleared here before the new
                // scene starts.
                StartCoroutine(Load());
                isPause = false;
                Application.LoadLevel(1);
                isAdsPause = true;
            }
            if (GUI.Button(new Rect(SW * 0.55f, SH * 0.57f, SW * 0.18f, SH * 0.11f), string.Empty, texMenu))
            {
                StartCoroutine(Load());
                isPause = false;
                Application.LoadLevel(0);
                isAdsPause = true;
            }
        }
    }
    
    /// <summary>
    /// Fires one shot of the selected weapon: plays its animation and sound, spends ammo, starts
    /// checkHit, sets the character's height to this object's height plus a small offset, and
    /// reloads when the magazine empties. Only the RL branch yields, so for the other weapons the
    /// whole body runs at once when started.
    /// </summary>
    public virtual IEnumerator CameraJerk()
    {
        if (SelWeapon == WEAPON_GUN)
        {
            SPlayerProperties.GunMachine.GetComponent<Animation>().Play("Fire");
            if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(FireSound, transform.position);
            if (playerGunBurst > 0)
            {
                playerGunBurst--;
                StartCoroutine(checkHit());
                Vector3 position = character.transform.position;
                position.y = transform.position.y + .05f;
                character.transform.position = position;
            }
            // Auto-reload once the last round is spent, reserve remains and no lock is running.
            // With 1 round and 90 in reserve, this shot leaves 0 and ReloadWeapon makes it 30/60.
            if (!(Time.time <= timeReload) && playerGunBurst <= 0 && countReload > 0) ReloadWeapon();
        }
        if (SelWeapon == WEAPON_TT && !(Time.time <= DFireTime))
        {
            // The stamp is truncated: at Time.time 7.6 it becomes 8 and blocks until then, but at
            // 7.2 it becomes 7, which does not block the next shot.
            DFireTime = (int)(Time.time + 0.5f);
            if (DplayerGunBurst > 0)
            {
                SPlayerProperties.GunTT.GetComponent<Animation>().Play("TTFire");

                if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(TTFireSound, transform.position);
                StartCoroutine(checkHit());
                Vector3 position = character.transform.position;
                position.y = transform.position.y + .5f;
                character.transform.position = position;
                DplayerGunBurst = DplayerGunBurst - 1;
            }
            // TT reloads at once when empty, with no lock.
            if (DplayerGunBurst <= 0) ReloadWeapon();
        }
        if (SelWeapon == WEAPON_RL)
        {
            counterRL = counterRL - 1;
            prefebRLPartical.gameObject.SetActive(true);
            // The copy starts at the rlRocket model's pose and is pushed along this object's
            // forward axis. firedRocket is set before checkHit starts, and checkHit copies it on
            // its first step.
            firedRocket = (GameObject)Instantiate(rlRocket, rlRocket.transform.position, rlRocket.transform.rotation);
            firedRocket.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(new Vector3(0f, 0f, 5000f)));
            if (rlGunBurst > 0)
            {
                StartCoroutine(checkHit());
                if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(RLFireSound, transform.position);
                Vector3 position = character.transform.position;
                position.y = transform.position.y + .05f;
                character.transform.position = position;
                rlGunBurst = rlGunBurst - 1;
            }
            // With rlGunBurst at 1, this runs after every rocket: the model hides for one second
            // while the reload resets rlGunBurst. Because the yield comes first, the check below
            // runs after the model reappears, so on the last rocket it shows again and is then
            // hidden.
            if (rlGunBurst <= 0)
            {
                rlRocket.gameObject.SetActive(false);
                ReloadWeapon();
                yield return new WaitForSeconds(1);
                rlRocket.gameObject.SetActive(true);
            }
            if (counterRL == 0) rlRocket.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Refills the selected weapon. Only WEAPON_GUN sets a timed lock and draws from a reserve; TT
    /// refills from nothing, and RL just resets its one-shot count and hides its particle object.
    /// </summary>
    public virtual void ReloadWeapon()
    {

        if (SelWeapon == WEAPON_GUN)
        {
            if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(ReloadSound, transform.position);
            SPlayerProperties.GunMachine.GetComponent<Animation>().Play("Reload");
            // The truncated int gives a reload lock of 3 to 4 seconds, not exactly 4. Firing and the
            // sniper toggle check against it.
            timeReload = (int)(Time.time + 4);
            isReloadSec = true;
            // Always takes a full 30 from the reserve and gives a full 30, whatever was left, so a
            // reserve of 90 gives three reloads.
            countReload -= 30;
            playerGunBurst = 30;
        }
        if (SelWeapon == WEAPON_TT)
        {
            SPlayerProperties.GunTT.GetComponent<Animation>().Play("TTReload");
            DplayerGunBurst = 8;
        }
        if (SelWeapon == WEAPON_RL)
        {
            prefebRLPartical.gameObject.SetActive(false);
            rlGunBurst = 1;
        }
    }
    
    /// <summary>
    /// This casts from the centre of the main camera's view and spawns an effect by collider name
    /// or tag. The hit and the rocket are kept in locals, so a later shot cannot change what a
    /// delayed rocket explosion targets or destroys.
    /// </summary>
    public virtual IEnumerator checkHit()
    {
        RaycastHit hit;
        GameObject firedRocket = this.firedRocket;
        GameObject metalEffect;
        GameObject woodEffect;
        GameObject terrainEffect;
        GameObject explosion;
        // Ray through the viewport centre of Camera.main, which need not be the Camera on this
        // object.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        // A miss ends the coroutine with no effect.
        if (!Physics.Raycast(ray, out hit)) yield break;
        if (SelWeapon == WEAPON_GUN || SelWeapon == WEAPON_TT)
        {
            // Matched by object name, not tag; the enemy plays its hit animation and is destroyed
            // one second later.
            if (hit.collider.name == "Enemy1")
            {
                GameObject fireEffect;
                fireEffect = (GameObject)Instantiate(prefebFireEffect, hit.point, transform.rotation);
                Destroy(fireEffect, 0.25f);
                enemyPower = enemyPower - 1;
                hit.collider.gameObject.GetComponent<Animation>().Play("StandingGetHit");
                Destroy(hit.collider.gameObject, 1);
            }
            else if (hit.collider.tag == "Container")
            {
                metalEffect = (GameObject)Instantiate(prefebMetal, hit.point, transform.rotation);
                if (PlayerPrefs.GetString("SoundOn") == "True") AudioSource.PlayClipAtPoint(metalSound, transform.position);
                Destroy(metalEffect, 0.25f);
            }
            else if (hit.collider.tag == "Health")
            {
                // Shooting a Health object hides it and sets playerHealth to 1000, which OnGUI
                // treats as a full bar.
                hit.collider.gameObject.SetActive(false);
                SPlayerProperties.playerHealth = 1000;
            }
            else if (hit.collider.tag == "Tower" || hit.collider.tag == "HouseObject")
            {
                woodEffect = (GameObject)Instantiate(prefebWood, hit.point, transform.rotation);
                Destroy(woodEffect, 0.75f);
            }
            else if (hit.collider.tag == "Terrain" || hit.collider.tag == "Untagged")
            {
                terrainEffect = (GameObject)Instantiate(prefebTerrain, hit.point, transform.rotation);
                Destroy(terrainEffect, 0.75f);
            }
        }

        // SelWeapon is read before any yield, so switching weapons during the delay does not
        // change the branch.
        if (SelWeapon == WEAPON_RL)
        {
            if (hit.collider.name == "Enemy1" || hit.collider.tag == "MiniTank")
            {
                // The explosion waits half a second; the struck object is then destroyed outright.
                yield return new WaitForSeconds(.5f);
                explosion = (GameObject)Instantiate(prefabExplosion, hit.point, transform.rotation);
                Destroy(explosion, 2);
                Destroy(firedRocket, 1);
                Destroy(hit.collider.gameObject);
            }
            else if (hit.collider.tag == "Heli")
            {
                // A Heli hit destroys the object found by the name Apache(Clone), not the
                // collider's own object.
                yield return new WaitForSeconds(.5f);
                explosion = (GameObject)Instantiate(prefabExplosion, hit.point, transform.rotation);
                Destroy(explosion, 2);
                Destroy(firedRocket, 1);
                Destroy(GameObject.Find("Apache(Clone)"));
            }
            else if (hit.collider.tag == "Container")
            {
                // A Container hit waits a full second, and the explosion is offset 10 units along
                // world z from the hit point.
                yield return new WaitForSeconds(1);
                explosion = (GameObject)Instantiate(prefabExplosion, hit.point + new Vector3(0f, 0f, 10f), transform.rotation);
                Destroy(explosion, 2);
                Destroy(firedRocket, 1);
            }
            else if (hit.collider.tag == "Tower" || hit.collider.tag == "Untagged" || hit.collider.tag == "Terrain")
            {
                yield return new WaitForSeconds(.5f);
                explosion = (GameObject)Instantiate(prefabExplosion, hit.point, transform.rotation);
                Destroy(explosion, 2);
                Destroy(firedRocket, 1);
            }
        }
    }
    
    /// <summary>
    /// All weapons are hidden first, so at most one is shown: the selected one, also during the
    /// reload lock.
    /// </summary>
    public virtual void changeWeapon()
    {
        SPlayerProperties.GunTT.SetActive(false);
        SPlayerProperties.GunMachine.SetActive(false);
        SPlayerProperties.RL.SetActive(false);
        // isRL mirrors whether RL is the shown weapon.
        isRL = false;
        if (SelWeapon == WEAPON_RL)
        {
            isRL = true;
            SPlayerProperties.RL.SetActive(true);
        }
        if (SelWeapon == WEAPON_GUN)
        {
            // Stores 2 for WEAPON_GUN and 1 for TT under SelectedGun; RL stores nothing, so the
            // saved value keeps the last gun choice.
            PlayerPrefs.SetInt("SelectedGun", 2);
            PlayerPrefs.Save();
            SPlayerProperties.GunMachine.SetActive(true);
        }
        if (SelWeapon == WEAPON_TT)
        {
            PlayerPrefs.SetInt("SelectedGun", 1);
            PlayerPrefs.Save();
            SPlayerProperties.GunTT.SetActive(true);
        }
    }
    
    /// <summary>
    /// Starts the platform's large activity indicator, then yields once; nothing here stops the
    /// indicator.
    /// </summary>
    public virtual IEnumerator Load()
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
            Handheld.StartActivityIndicator();
        yield return new WaitForSeconds(0);
    }
}
