/*
 * Tests the weapons: the rifle's shot, cooldown, trail and bob, the regular and dimensional
 * turrets, the drone, the projectile and the fading shot trail. The builders Rifle, Projectile and
 * Turret fill in serialized fields and prefabs. Tests read results back through Spawned copies and
 * their recorded origins, and through the clips each AudioSource played.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : Scene
{
    static RifleScript Rifle(PlayerMovement player)
    {
        // The rifle sits under the player camera at world position (0.3, 1.5, 0.5) and serves as
        // its own trail start, so the trail's first point must equal its position.
        var rifle = Obj("Rifle", new Vector3(0.3f, 1.5f, 0.5f), player.playerCamera.transform).AddComponent<RifleScript>();
        rifle.trailPos1 = rifle.transform;
        rifle.shotTrail = Prefab("Trail");
        rifle.shotTrail.AddComponent<WeaponTrailScript>();
        rifle.shotTrail.AddComponent<LineRenderer>();
        rifle.hitParticles = Prefab("Hit");
        rifle.vystrel = AudioClip.Create("Shot", 4410, 1, 44100, false);
        return rifle;
    }

    [Fact] // jobs 24 and 18
    public void ClickFiresOncePerCooldownAndKicksTheCamera()
    {
        var player = Player(new Vector3(0, 1, 0));
        var rifle = Rifle(player);
        // The target is 1 deep and centred at z = 6, so the trail must end at its near face, 5.5.
        // The camera's local y rising above 0.85 from 0.75 shows the kick.
        var target = Box("Target", new Vector3(0, 1.75f, 6), new Vector3(2, 2, 1)).AddComponent<OnShooReEventRouter>();
        int shots = 0;
        target.onShotEvent.AddListener(() => shots++);

        Frame(KeyCode.Mouse0);
        Assert.Equal(1, shots);
        Assert.True(player.playerCamera.transform.localPosition.y > 0.85f);
        Assert.Equal(new[] { rifle.vystrel }, rifle.GetComponent<AudioSource>().played);
        var trail = Spawned.Of("Trail").Single().GetComponent<LineRenderer>();
        Assert.Equal(5.5f, trail.GetPosition(1).z, 3);
        Assert.Equal(rifle.transform.position, trail.GetPosition(0));
        // An empty frame releases the mouse, so the next click is a fresh press; it must still not
        // fire, being inside the cooldown.
        Frame();
        Frame(KeyCode.Mouse0);
        Assert.Equal(1, shots);
        Seconds(1f);
        Assert.True(Spawned.Of("Hit").Single() == null);
        NoErrors();
    }

    [Fact]
    public void MissTrailEndsAheadOfTheCameraAndTheGunBobsOnlyWhileMoving()
    {
        var player = Player(new Vector3(0, 1, 0));
        var rifle = Rifle(player);
        rifle.wobbleSpeed = 10;
        rifle.wobbleSize = 0.1f;
        Frame(KeyCode.Mouse0);
        var cam = player.playerCamera.transform;
        Assert.Equal(cam.position + cam.forward * 1000, Spawned.Of("Trail").Single().GetComponent<LineRenderer>().GetPosition(1));
        Seconds(1f);
        // Clamp(low, MinValue, y) keeps the lower of low and y, and Clamp(high, y, MaxValue) the
        // higher, so low and high track the bob's extremes over 50 walking frames.
        float rest = rifle.transform.localPosition.y, low = rest, high = rest;
        Input.SetAxis("Vertical", 1);
        for (int i = 0; i < 50; i++)
        {
            Frame();
            low = Mathf.Clamp(low, float.MinValue, rifle.transform.localPosition.y);
            high = Mathf.Clamp(high, rifle.transform.localPosition.y, float.MaxValue);
        }
        Assert.True(high - low > 0.02f);
        Input.SetAxis("Vertical", 0);
        Seconds(2f);
        Assert.Equal(rest, rifle.transform.localPosition.y, 3);
    }

    static GameObject Projectile()
    {
        var projectile = Prefab("Projectile");
        projectile.AddComponent<Rigidbody>();
        var box = projectile.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.2f, 0.2f, 0.2f);
        projectile.AddComponent<ProjectileScript>();
        return projectile;
    }

    /// <summary>A turret over the player, its barrels below its rotator; TurretScript or TurretDimensionalScript.</summary>
    static T Turret<T>(Vector3 position) where T : MonoBehaviour
    {
        // The component is handled as dynamic because both turret types are set up through the
        // same field names and share no type here. The barrels sit 0.3 to each side of the rotator
        // and 1 below it.
        var go = Box("Turret", position, Vector3.one);
        dynamic turret = go.AddComponent<T>();
        turret.maxDistance = 20f;
        turret.rotationOffset = new Vector3(-90, 0, 0);
        turret.projectile = Projectile();
        turret.explodeParticles = Prefab("Explosion");
        turret.rotator = Obj("Rotator", position, go.transform).transform;
        turret.bulletSpawn1 = Obj("Barrel 1", position + new Vector3(0.3f, -1, 0), turret.rotator).transform;
        turret.bulletSpawn2 = Obj("Barrel 2", position + new Vector3(-0.3f, -1, 0), turret.rotator).transform;
        return (T)turret;
    }

    [Fact] // job 25
    public void TurretAimsFiresFromAlternateBarrelsShakesTheCameraAndBreaks()
    {
        var player = Player(new Vector3(0, 1, 0));
        var turret = Turret<TurretScript>(new Vector3(0, 5, 5));
        turret.shootSound = AudioClip.Create("Shot", 4410, 1, 44100, false);
        float shake = 0;
        for (int i = 0; i < 100; i++)
        {
            Frame();
            // Clamp(d, shake, 1) keeps the running maximum of the camera's distance from its rest
            // position (0, 0.75, 0), capped at 1.
            shake = Mathf.Clamp(Vector3.Distance(player.playerCamera.transform.localPosition, new Vector3(0, 0.75f, 0)), shake, 1);
        }
        var shots = Spawned.Of("Projectile");
        Assert.True(shots.Count >= 2);
        // Opposite signs on x for the last two origins show alternating barrels; at ±0.3 the
        // product is about −0.09.
        Assert.True(shots[^1].origin.x * shots[^2].origin.x < -0.04f);
        // The barrels hang below the rotator, so −up is the firing direction and must point at the
        // player.
        Assert.True(Vector3.Dot(-turret.rotator.up, (player.transform.position - turret.rotator.position).normalized) > 0.8f);
        Assert.Equal(shots.Count, turret.GetComponent<AudioSource>().played.Count);
        Assert.True(shake > 0.05f);
        turret.health = 1;
        // With health 1, the first shot must leave the turret working, and the second must break
        // it.
        turret.onShot(Vector3.zero);
        Assert.True(turret.GetComponent<BoxCollider>().enabled);
        turret.onShot(Vector3.zero);
        Frame();
        Assert.False(turret.GetComponent<BoxCollider>().enabled);
        Assert.True(turret.rotator == null);
        Assert.Single(Spawned.Of("Explosion"));
    }

    [Fact]
    public void TurretHoldsFireWithAWallBetween()
    {
        Player(new Vector3(0, 1, 0));
        var turret = Turret<TurretScript>(new Vector3(0, 5, 5));
        Box("Wall", new Vector3(0, 3, 2.5f), new Vector3(4, 4, 0.2f), "Wall");
        Seconds(2f);
        Assert.Empty(Spawned.Of("Projectile"));
        Assert.Equal(Quaternion.identity, turret.rotator.rotation);
    }

    [Fact] // job 26
    public void DimensionalTurretWorksAtItsOffsetInTheOtherWorld()
    {
        var player = Player(new Vector3(1000, 1, 0));
        // Shots must appear within 1.1 of (1000, 5, 5), the turret's position plus 1000 on x. The
        // barrel offsets of 0.3 sideways and 1 down are √1.09 ≈ 1.04 from that point.
        Turret<TurretDimensionalScript>(new Vector3(0, 5, 5)).dimensionOffset = new Vector3(1, 0, 0);
        Seconds(0.5f);
        var shots = Spawned.Of("Projectile");
        Assert.True(shots.Count >= 2);
        Assert.True(shots.All(s => Vector3.Distance(s.origin, new Vector3(1000, 5, 5)) < 1.1f));
        Assert.Contains("Hit player", Debug.logs);
    }

    [Fact] // job 29
    public void DroneApproachesTurnsFiresBothBarrelsAndBreaks()
    {
        Player(new Vector3(0, 1, 0));
        var drone = Box("Drone", new Vector3(0, 1, 8), Vector3.one).AddComponent<dron>();
        // Multiplying by a −90° yaw makes the drone's right axis point along (0.2, 0, −1), about
        // 11.3° off the direction to the player. The later check requires that gap to close to
        // under 3°.
        drone.transform.rotation = Quaternion.LookRotation(new Vector3(0.2f, 0, -1)) * Quaternion.Euler(0, -90, 0);
        drone.projectile = Projectile();
        drone.explodeParticles = Prefab("Explosion");
        drone.bulletSpawn1 = Obj("Barrel 1", new Vector3(1, 1, 8), drone.transform).transform;
        drone.bulletSpawn2 = Obj("Barrel 2", new Vector3(-1, 1, 8), drone.transform).transform;
        var start = drone.transform.rotation;
        Frame();
        Assert.True(drone.transform.position.z < 8 && drone.transform.position.y == 1);
        Assert.True(Quaternion.Angle(start, drone.transform.rotation) > 1);
        Assert.Equal(2, Spawned.Of("Projectile").Count);
        Seconds(0.5f);
        Assert.Equal(4, Spawned.Of("Projectile").Count);
        var toPlayer = new Vector3(-drone.transform.position.x, 0, -drone.transform.position.z);
        Assert.True(Vector3.Angle(drone.transform.right, toPlayer) < 3);
        drone.health = 0;
        drone.onShot(Vector3.zero);
        Frame();
        Assert.False(drone.GetComponent<BoxCollider>().enabled);
        Assert.Equal(0, drone.transform.childCount);
        Assert.Single(Spawned.Of("Explosion"));
    }

    [Fact]
    public void DroneBacksOffAndHoldsFireBehindAWallOrWithThePlayerBehindIt()
    {
        Player(new Vector3(0, 1, 0));
        var blocked = Box("Drone", new Vector3(0, 1, 8), Vector3.one).AddComponent<dron>();
        blocked.projectile = Projectile();
        blocked.bulletSpawn1 = Obj("Barrel", new Vector3(1, 1, 8), blocked.transform).transform;
        Box("Wall", new Vector3(0, 1, 4), new Vector3(4, 4, 0.2f), "Wall");
        // The close drone starts 1 unit from the player and must back off past x = −1.05 in one
        // frame. The walled drone must neither fire nor turn.
        var close = Box("Close drone", new Vector3(-1, 1, 0), Vector3.one).AddComponent<dron>();
        Frame();
        Assert.Empty(Spawned.Of("Projectile"));
        Assert.Equal(Quaternion.identity, blocked.transform.rotation);
        Assert.True(close.transform.position.x < -1.05f);
    }

    [Fact] // job 22
    public void ProjectileDamagesThePlayerItEnters()
    {
        var health = Player(new Vector3(0, 1, 0)).gameObject.AddComponent<HealthManager>();
        // Starting 3 ahead and moving at 10 units per second, the projectile reaches the player
        // within 0.4 s and must take 5 health.
        var shot = Object.Instantiate(Projectile(), new Vector3(0, 1, 3), Quaternion.identity);
        shot.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -10);
        Seconds(0.4f);
        Assert.Equal(95f, health.currentHealth);
        Assert.True(shot == null);
    }

    [Fact]
    public void ProjectileIsGoneOnAnyTriggerOrAfterElevenSeconds()
    {
        Box("Crate", new Vector3(0, 0, 3), Vector3.one);
        var projectile = Projectile();
        var hitting = Object.Instantiate(projectile, Vector3.zero, Quaternion.identity);
        hitting.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        var idle = Object.Instantiate(projectile, new Vector3(10, 0, 0), Quaternion.identity);
        Seconds(0.4f);
        Assert.True(hitting == null);
        // Elapsed times of 10.9 s and 11.1 s bracket the idle projectile's lifetime at about 11 s.
        Seconds(10.5f);
        Assert.True(idle != null);
        Seconds(0.2f);
        Assert.True(idle == null);
        NoErrors();
    }

    [Fact] // job 28
    public void ShotTrailFadesAndIsGone()
    {
        var trail = new GameObject("Trail");
        var line = trail.AddComponent<LineRenderer>();
        trail.AddComponent<WeaponTrailScript>();
        Frame();
        Assert.InRange(line.startWidth, 0.1f, 0.149f);
        Assert.Equal(line.startWidth, line.endWidth);
        Seconds(0.6f);
        Assert.True(trail == null);
    }
}
