// The start: plays the host's part. It builds one small level from the project's scripts, then
// reads standard input, one line a frame: the KeyCode names held (Mouse0 is the left button),
// Name=value for an axis and an optional *N that repeats the line for N frames.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Makes an empty object at a world position and, if given, parents it afterwards, so the
    /// children in this level are placed by absolute coordinates, for example the barrels at the
    /// turret's position plus (±0.3, -1, 0).
    /// </summary>
    static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Every solid thing in the level is built this way: a BoxCollider of the given full size
    /// centred on the object, so the floors, 60 by 1 by 60 at y -0.5, have their top face at y 0.
    /// </summary>
    static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var go = Obj(name, position);
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    static void Main()
    {
        // The floor of this world and of the other one, 1000 along X.
        Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
        Box("Floor (other world)", new Vector3(1000, -0.5f, 0), new Vector3(60, 1, 60));

        var player = Obj("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        var movement = player.AddComponent<PlayerMovement>();
        movement.runKey = KeyCode.LeftShift;
        movement.jumpKey = KeyCode.Space;
        movement.crouchKey = KeyCode.LeftControl;
        var health = player.AddComponent<HealthManager>();
        health.healthBar = new GameObject("Health Bar").AddComponent<Slider>();
        var interaction = player.AddComponent<PlayerInteractionScript>();
        interaction.range = 5;
        interaction.interactionText = new GameObject("Prompt").AddComponent<TextMeshProUGUI>();
        var changer = player.AddComponent<DimensionChangerScript>();
        changer.transitionEffect = new GameObject("Overlay").AddComponent<RawImage>();
        changer.transitionParticles = new GameObject("Transition Particles").AddComponent<ParticleSystem>();
        changer.globalVolume = new GameObject("Global Volume").AddComponent<Volume>();
        // The volume needs a profile that already holds both overrides, since VolumeProfile.TryGet
        // only finds components added here; both start inactive.
        changer.globalVolume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        changer.globalVolume.profile.Add<ColorAdjustments>().active = false;
        changer.globalVolume.profile.Add<FilmGrain>().active = false;
        var menu = player.AddComponent<MenuOpenScript>();
        menu.menu = new GameObject("Pause Menu");
        menu.menu.SetActive(false);

        // The camera is a child of the player with its eye at y 1.75, which is 0.75 above the
        // player's origin at y 1.
        var cam = Obj("Main Camera", new Vector3(0, 1.75f, 0), player.transform);
        cam.tag = "MainCamera";
        movement.playerCamera = cam.AddComponent<Camera>();
        cam.AddComponent<CameraShaker>();
        movement.weaponCamera = new GameObject("Weapon Camera").AddComponent<Camera>();

        // A prefab is an asset that gets no messages or physics; the rifle's hits and the turret's
        // explosions share it.
        var hitParticles = Engine.Prefab("Hit Particles");
        hitParticles.AddComponent<ParticleSystem>();
        var rifle = Obj("Rifle", new Vector3(0.3f, 1.5f, 0.5f), cam.transform).AddComponent<RifleScript>();
        rifle.trailPos1 = rifle.transform;
        rifle.hitParticles = hitParticles;
        rifle.shotTrail = Engine.Prefab("Shot Trail");
        rifle.shotTrail.AddComponent<LineRenderer>();
        rifle.shotTrail.AddComponent<WeaponTrailScript>();

        // A turret ahead; it engages a player within 15 units and in its barrels' view.
        var projectile = Engine.Prefab("Projectile");
        projectile.AddComponent<Rigidbody>();
        var projectileBox = projectile.AddComponent<BoxCollider>();
        projectileBox.isTrigger = true;
        projectileBox.size = new Vector3(0.2f, 0.2f, 0.2f);
        projectile.AddComponent<ProjectileScript>();
        // The player starts at (0, 1, 0), about 20.02 units from the turret at (0, 2, 20), which
        // is more than maxDistance 15.
        var turret = Box("Turret", new Vector3(0, 2, 20), Vector3.one).AddComponent<TurretScript>();
        turret.maxDistance = 15;
        turret.firerate = 0.5f;
        turret.projectile = projectile;
        turret.explodeParticles = hitParticles;
        turret.rotationOffset = new Vector3(-90, 0, 0);
        turret.rotator = Obj("Rotator", turret.transform.position, turret.transform).transform;
        turret.bulletSpawn1 = Obj("Barrel 1", turret.transform.position + new Vector3(0.3f, -1, 0), turret.rotator).transform;
        turret.bulletSpawn2 = Obj("Barrel 2", turret.transform.position + new Vector3(-0.3f, -1, 0), turret.rotator).transform;

        // A button to the player's right that opens a door beside it.
        var door = Box("Door", new Vector3(6, 1.5f, 0), new Vector3(0.2f, 3, 2)).AddComponent<DoorMoveScript>();
        door.moveAmount = 3;
        door.moveSpeed = 2;
        // From the camera at (0, 1.75, 0) the button at (3, 1.75, 0) is 3 units away, inside the
        // interaction range of 5.
        var button = Box("Button", new Vector3(3, 1.75f, 0), new Vector3(0.5f, 0.5f, 0.5f)).AddComponent<GenericButtonScript>();
        button.interactionMessage = "Otevřít dveře";
        // In this stub the clip's length is 4410 / 44100 = 0.1 seconds.
        button.Sound = AudioClip.Create("Click", 4410, 1, 44100, false);
        button.onActivatedEvent.AddListener(() => { Debug.Log("Button pressed"); door.StartMoving(); });

        // A laser to the left whose beam a mirror turns onto a receiver that opens a sliding door.
        Obj("Laser", new Vector3(-10, 1.5f, 5)).AddComponent<LaserScript>().transform.rotation = Quaternion.Euler(0, 90, 0);
        var mirror = Box("Mirror", new Vector3(-5, 1.5f, 5), new Vector3(0.1f, 2, 2));
        // The 45° turn makes the mirror's face normal (0.71, 0, -0.71); Vector3.Reflect turns (1,
        // 0, 0) off it into (0, 0, 1), along +Z towards the receiver at (-5, 1.5, 10).
        mirror.transform.rotation = Quaternion.Euler(0, 45, 0);
        mirror.tag = "Mirror";
        mirror.AddComponent<Rigidbody>().isKinematic = true;
        mirror.AddComponent<MirrorMove>().holdPoint = cam.transform;
        var sliding = Box("Sliding Door", new Vector3(-3, 1.5f, 12), new Vector3(2, 3, 0.2f)).AddComponent<dor>();
        sliding.moveAmount = 2;
        sliding.moveSpeed = 1;
        var receiver = Box("Receiver", new Vector3(-5, 1.5f, 10), Vector3.one).AddComponent<LaserReceiverScript>();
        receiver.onLaserReceived.AddListener(sliding.StartMoving);

        // Axis names can contain spaces, so they are matched as whole Name=value pairs before the
        // rest of the line is split on spaces.
        var axis = new Regex(@"(Vertical|Horizontal|Mouse X|Mouse Y|Mouse ScrollWheel)=(-?[\d.]+)");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Keys and axes last only for this line; anything not repeated on the next line is
            // released.
            Input.Clear();
            foreach (Match m in axis.Matches(line)) Input.SetAxis(m.Groups[1].Value, float.Parse(m.Groups[2].Value));
            int frames = 1;
            // Every axis pair is blanked out, so only key names and an optional *N token remain.
            // For example, "Space Vertical=1 *3" leaves Space and *3.
            var keys = axis.Replace(line, " ").Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(t =>
            {
                // A *N token with a valid number sets frames and is dropped. An unparsable one
                // sets frames to 0 and stays in the list, where the key parse then throws. The
                // query is lazy, so frames changes only when ToArray runs on the next line.
                if (t.StartsWith("*")) return !int.TryParse(t.Substring(1), out frames);
                return true;
            }).Select(t => Enum.TryParse(t, out KeyCode k) ? k : throw new ArgumentException("Unknown key: " + t));
            // GetKeyDown compares with the previous frame, so a key held over *N frames, or on
            // back-to-back lines, counts as one press. A line without the key must come between
            // two presses.
            Input.Hold(keys.ToArray());
            // The run can stop in the middle of a line once Application.Quit has been called.
            for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Step();
        }

        Console.WriteLine($"Player {player.transform.position} health {health.currentHealth} " +
            $"time scale {Time.timeScale} world {(changer.isInOwnReality ? "home" : "other")}");
    }
}
