/*
 * The scenes, built in code in place of Unity's scene files: one builder per build index that
 * SceneChanger names. Fields are set before Awake, private [SerializeField] ones by name.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Position in the array is the build index: 0 Menu, 1 TestScene, 2 SimpleLevel, 3 KeyBindings.
    /// </summary>
    public static readonly Action[] Builders = { Menu, TestScene, SimpleLevel, KeyBindings };

    /// <summary>
    /// Set as the ground's layer and, as the bit 1 &lt;&lt; 8 = 256, as the player's groundMask, so
    /// the mask matches the ground.
    /// </summary>
    const int GroundLayer = 8;
    /// <summary>
    /// World height of the camera: the player stands at EyeHeight - 0.6 and the camera sits 0.6
    /// above it.
    /// </summary>
    const float EyeHeight = 1.6985125f;

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        // The parent is set while the new object is still at the origin, so the position given
        // afterwards is relative to that parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component, new()
    {
        // Builders run while SceneManager is not running, so the Wake inside AddComponent does
        // nothing and every field set here is in place before Awake, which comes once the whole
        // builder has returned.
        return Set(go.AddComponent<T>(), fields);
    }

    static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // The name is looked up on T only; one GetField does not find there, such as a private
            // field of a base class, gives null and SetValue then throws a NullReferenceException.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    static BoxCollider Box(GameObject go, float x, float y, float z) => Add<BoxCollider>(go, ("size", new Vector3(x, y, z)));

    static void Menu()
    {
        SceneChanger changer = Add<SceneChanger>(Make("SceneChanger"));
        Add<Button>(Make("TestScene")).onClick.AddListener(changer.TestScene);
        Add<Button>(Make("SimpleLevel")).onClick.AddListener(changer.SimpleLevel);
        Add<Button>(Make("KeyBindings")).onClick.AddListener(changer.KeyBindings);
    }

    static void KeyBindings()
    {
        Add<TMP_Text>(Make("Controls")).text = "W/A/S/D move, mouse look, Space jump, C crouch, left click fire, R reload, "
            + "E pick up, scroll switch weapon, 1 swap weapon, 2 draw grenade";
        Add<Button>(Make("Back")).onClick.AddListener(Add<SceneChanger>(Make("SceneChanger")).Back);
    }

    static void TestScene()
    {
        // The hand hangs under the camera that Player returns, a little right of, below and in
        // front of the eye.
        Transform hand = Make("Hand", Player(), 0.147f, -0.116f, 0.349f).transform;
        GameObject prompt = Make("PressEToPickUp");
        prompt.SetActive(false);
        Add<WeaponSwitcher>(hand.gameObject);
        Add<GunPick>(hand.gameObject, ("PressEToPickUp", prompt));
        // Two guns go in the hand and two spares lie on shelves at x = 2 and x = -2; names ending
        // in AK74 get the AK74 script, the others the M249 one.
        foreach (var (name, parent, side) in new[] { ("AK74", hand, 0f), ("M249", hand, 0f), ("Spare AK74", null, 2f), ("Spare M249", null, -2f) })
        {
            GameObject gun = Gun(name, parent, side, out ParticleSystem muzzle);
            if (name.EndsWith("AK74"))
            {
                Set(Add<AK74_Shooting>(gun, ("fireRate", 0.1f), ("range", 100f), ("damage", 10f), ("AmmoInMag", 30), ("AllBullets", 90),
                    ("ReloadnigTime", 2)), ("ShootingPos", muzzle.transform), ("MuzzleEffect", muzzle));
            }
            else
            {
                Set(Add<M249_shooting>(gun, ("fireRate", 0.17f), ("range", 30f), ("damage", 10f)), ("ShootingPos", muzzle.transform), ("MuzzleEffect", muzzle));
            }
        }
        Targets(false);
        Add<DecalDestroyer>(Make("Decal", null, 0f, 0.01f, 4f));

        // The spray at z = 3 faces +z, so the ray its particle casts reaches the fire's box, whose
        // near face is at z = 5.5; both systems are playing from the start.
        GameObject fire = Make("Fire", null, -4f, 1f, 6f);
        Box(fire, 1f, 2f, 1f);
        Add<ExtinguishableFire>(fire);
        Add<ParticleSystem>(fire).Play();
        GameObject spray = Make("Extinguisher", null, -4f, 1f, 3f);
        Add<ParticleCollision>(spray);
        Add<ParticleSystem>(spray).Play();
    }

    static void SimpleLevel()
    {
        Transform camera = Player();
        GameObject player = camera.parent.gameObject;
        GameObject canvas = Make("Canvas");
        TMP_Text ammo = Add<TMP_Text>(Make("AmmoText", canvas.transform));
        GameObject deathCamera = Make("DeathCamera", null, 0f, 10f, -10f);
        Add<Camera>(deathCamera);
        deathCamera.SetActive(false);
        Add<PlayerHealth>(player, ("HealthText", Add<TMP_Text>(Make("HealthText", canvas.transform))), ("health", 100f), ("cam", deathCamera.GetComponent<Camera>()));
        Add<PlayerManager>(Make("PlayerManager"), ("player", player));

        Transform hand = Make("Gun", camera, 0.147f, -0.116f, 0.349f).transform;
        Transform keeper = Make("GunKeeper", camera, 0.3f, -0.5f, 0f).transform;
        // The shell prefab leaves the scene at once; its Rigidbody, added afterwards, still goes
        // into every copy, because Instantiate copies each component.
        GameObject shell = Make("Shell").MakePrefab();
        Add<Rigidbody>(shell);
        AudioClip shot = new AudioClip { name = "Shot" };
        // Shared setup for the three guns: the caller's fields are set first, then the hand, ammo
        // text, range 50, muzzle and a two-key curve from near at 0 to far at 1, such as 25 to 5
        // for the Glock.
        T Pistol<T>(GameObject gun, ParticleSystem muzzle, float near, float far, params (string, object)[] fields) where T : Component, new()
        {
            return Set(Add<T>(gun, fields), ("Gun", hand), ("AmmoText", ammo), ("range", 50f), ("ShootingPos", muzzle.transform), ("MuzzleEffect", muzzle),
                ("DamageDropOffCurve", new AnimationCurve(new Keyframe(0f, near), new Keyframe(1f, far))));
        }

        GameObject glock = Gun("Glock", hand, 0f, out ParticleSystem glockMuzzle);
        Add<AudioSource>(glock);
        Pistol<Glock>(glock, glockMuzzle, 25f, 5f, ("damage", 10f), ("ReloadingTime", 1f), ("fireRate", 0.2f), ("BulletEjectionSpeed", 2f),
            ("DropMaxDistance", 20f), ("AmmoInMag", 12), ("BulletEjector", glockMuzzle.transform), ("BulletShellPrefab", shell),
            ("ShootingClip", shot), ("ReloadingClip", new AudioClip { name = "Reload" }));
        // The Shotgun lies on the shelf at x = 2 with no AudioSource; the mac10 below lies on the
        // one at x = -2.
        Pistol<Shotgun>(Gun("Shotgun", null, 2f, out ParticleSystem shotgunMuzzle), shotgunMuzzle, 50f, 10f, ("damage", 50f), ("ShootingRate", 0.5f),
            ("ReloadingTime", 1f), ("MaxDistance", 20f), ("AmmoInMag", 2), ("AllBullets", 10));
        GameObject mac = Gun("mac10", null, -2f, out ParticleSystem macMuzzle);
        Add<AudioSource>(mac);
        Pistol<mac10>(mac, macMuzzle, 15f, 3f, ("fireRate", 0.1f), ("ReloadnigTime", 1.5f), ("MaxDistance", 20f), ("BulletEjectionSpeed", 2f),
            ("BulletShellPrefab", shell), ("AmmoInMag", 30), ("AllBullets", 60), ("ShootingClip", shot), ("BulletEjector", macMuzzle.transform));

        GameObject grenade = Make("Grenade").MakePrefab();
        Box(grenade, 0.1f, 0.1f, 0.1f);
        Add<Rigidbody>(grenade, ("isKinematic", true), ("useGravity", false));
        GameObject explosion = Make("Explosion").MakePrefab();
        // Play on the prefab is copied with its fields, so each explosion Instantiate makes is
        // already playing.
        Add<ParticleSystem>(explosion).Play();
        Add<WeaponPick>(hand.gameObject, ("GunKeeper", keeper), ("Grenade", grenade), ("explosionEffect", explosion), ("numberOfGrenades", 3),
            ("GrenadeDelay", 2f), ("GrenadeThrowForce", 10f), ("GrenadeExplosionForce", 700f), ("GrenadeRadius", 5f), ("timeRate", 1f),
            ("distance", 3f), ("AmmoText", ammo));

        Targets(true);
        GameObject bullet = Make("EnemyBullet").MakePrefab();
        Add<Rigidbody>(bullet);
        Add<EnemyBullet>(bullet);
        // The enemy stands about 11.7 from the player's origin across the ground (6 across, 10
        // ahead), less than the 15 and 20 set below.
        GameObject enemy = Make("Enemy", null, 6f, 1f, 10f);
        Add<EnemyController>(enemy, ("detectionRadius", 20f), ("shootingRange", 15f), ("fireRate", 1f), ("damage", 10f), ("bulletSpeed", 500f),
            ("ShootingTransform", Make("ShootingTransform", enemy.transform, 0f, 0.5f, 0.5f).transform), ("Bullet", bullet));
    }

    // Ground, and the player standing on it; returns the main camera.
    static Transform Player()
    {
        GameObject ground = Make("Ground", null, 0f, -0.5f, 0f);
        ground.layer = GroundLayer;
        // A 100 by 100 slab one unit thick centred at y = -0.5, so its top is at y = 0.
        Box(ground, 100f, 1f, 100f);

        GameObject player = Make("Player", null, 0f, EyeHeight - 0.6f, 0f);
        Add<Rigidbody>(player);
        // The capsule height 2.197025 is twice the player's y of 1.0985125, the distance from the
        // ground's top to the player's origin.
        Add<CapsuleCollider>(player, ("height", 2.197025f));
        GameObject gfx = Make("GFX", player.transform);
        gfx.transform.localScale = new Vector3(1f, 1.2f, 1f);
        // GroundCheck sits 0.6 - EyeHeight below the player, which puts it at world y = 0, the
        // ground's top.
        Add<PlayerMovement>(player, ("groundCheck", Make("GroundCheck", player.transform, 0f, 0.6f - EyeHeight, 0f).transform), ("GFX", gfx),
            ("groundMask", (LayerMask)(1 << GroundLayer)), ("velocity", 10f), ("crouchSpeed", 5f), ("jumpSpeed", 5f));

        GameObject camera = Make("Main Camera", player.transform, 0f, 0.6f, 0f);
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        Add<PlayerLook>(camera, ("Player", player.transform), ("sensitivity", 150f));
        return camera.transform;
    }

    // A gun in the hand, or, with no hand, one lying on a shelf at eye height beside the player
    // to be picked up; side is its x offset. Its child ShootingPos carries the muzzle effect.
    static GameObject Gun(string name, Transform hand, float side, out ParticleSystem muzzle)
    {
        // A held gun sits at the hand's origin; a loose one at (side, EyeHeight, 2).
        GameObject gun = Make(name, hand, side, hand == null ? EyeHeight : 0f, hand == null ? 2f : 0f);
        gun.tag = "Weapon";
        Box(gun, 0.2f, 0.2f, 0.6f);
        // Only a loose gun is moved by physics; its box bottom at EyeHeight - 0.1 meets the top of
        // its shelf, which is centred 0.35 lower and 0.5 tall.
        Add<Rigidbody>(gun, ("isKinematic", hand != null));
        Add<Animator>(gun).enabled = hand != null;
        // The muzzle is 0.4 ahead of the gun's centre, just past the front of its 0.6-long box.
        muzzle = Add<ParticleSystem>(Make("ShootingPos", gun.transform, 0f, 0f, 0.4f));
        if (hand == null)
        {
            Box(Make("Shelf", null, side, EyeHeight - 0.35f, 2f), 1f, 0.5f, 1f);
        }
        return gun;
    }

    // Targets straight ahead in the line of fire; in SimpleLevel with Rigidbodies, near where a
    // grenade lands.
    static void Targets(bool bodies)
    {
        foreach (var (name, x, z) in new[] { ("Target", 0f, 8f), ("Target (1)", 0f, 12f), ("Target (2)", -2.5f, 7f) })
        {
            // Each 3-tall box is centred at y = 1.5, so it stands from the ground up to y = 3;
            // Target (1) stands behind Target on the same line x = 0.
            GameObject target = Make(name, null, x, 1.5f, z);
            Box(target, 1f, 3f, 1f);
            Add<Target>(target);
            if (bodies)
            {
                Add<Rigidbody>(target);
            }
        }
    }
}
