/*
 * Tests the puzzle pieces: the homing bomb and its defusal, breakable props, the laser and its
 * receiver, the line helper, doors, the elevator and its door, a pressed button, a walk-in zone
 * and a particle spawner. Each test builds objects with the Scene helpers and advances time with
 * Seconds or Frame. It then checks positions, listener counts, and prefab copies counted through
 * Spawned.
 */
using UnityEngine;
using Xunit;

public class PuzzleTests : Scene
{
    [Fact] // job 3
    public void BombHomesInCountsDownAndDamagesThePlayer()
    {
        var health = Player(new Vector3(0, 1, 0)).gameObject.AddComponent<HealthManager>();
        var bomb = Box("Bomb", new Vector3(9, 1, 0), Vector3.one).AddComponent<BombScript>();
        bomb.gameObject.AddComponent<Rigidbody>();
        bomb.spawnParticlePrefab = Prefab("Spawn");
        bomb.deathParticlePrefab = Prefab("Death");
        Seconds(0.3f);
        Assert.True(bomb.transform.position.x < 9);
        // Elapsed times are 0.3 s, 2.8 s and 3.8 s. The Death copy and the 25 points of damage
        // must land between 2.8 and 3.8 s, after three Spawn copies.
        Seconds(2.5f);
        Assert.Equal(3, Spawned.Of("Spawn").Count);
        Assert.Empty(Spawned.Of("Death"));
        Seconds(1f);
        Assert.Single(Spawned.Of("Death"));
        Assert.Equal(75f, health.currentHealth);
        Assert.True(bomb == null);
    }

    [Fact] // jobs 4 and 18
    public void ShotRouterDefusesTheBomb()
    {
        Player(new Vector3(50, 1, 0));
        var bomb = Box("Bomb", Vector3.zero, Vector3.one).AddComponent<BombScript>();
        bomb.gameObject.AddComponent<Rigidbody>();
        bomb.mirrorSelf = Obj("Mirror self", new Vector3(0, 2, 0)).transform;
        bomb.defusedVariant = Prefab("Defused");
        bomb.defusedVariant.AddComponent<Rigidbody>();
        // The router's onShot is expected to raise onShotEvent, wired here to Defuse. The defused
        // copy must appear above mirrorSelf at y = 2, rising at 5 and spinning, and no error may
        // be logged.
        var router = bomb.gameObject.AddComponent<OnShooReEventRouter>();
        router.onShotEvent.AddListener(bomb.Defuse);
        Frame();
        router.onShot(Vector3.zero);
        Frame();
        var defused = Spawned.Of("Defused")[0].GetComponent<Rigidbody>();
        Assert.True(defused.transform.position.y > 2);
        Assert.Equal(5f, defused.velocity.y, 3);
        Assert.True(defused.angularVelocity.magnitude > 0);
        Assert.True(bomb == null);
        NoErrors();
    }

    /// <summary>
    /// Child order matters because tests reach the children by index: 0 is "Intact", and 1 is
    /// "Pieces", holding one inactive "Piece".
    /// </summary>
    static BreakablePropScript Prop()
    {
        var prop = Box("Prop", Vector3.zero, Vector3.one).AddComponent<BreakablePropScript>();
        Obj("Intact", Vector3.zero, prop.transform);
        var pieces = Obj("Pieces", Vector3.zero, prop.transform);
        Obj("Piece", Vector3.zero, pieces.transform).SetActive(false);
        return prop;
    }

    [Fact] // job 5
    public void ShotPropBreaksIntoPiecesAndIsRemoved()
    {
        var prop = Prop();
        prop.onShot(Vector3.zero);
        Assert.False(prop.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(prop.GetComponent<Collider>().enabled);
        Assert.True(prop.transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        // The broken prop must still exist at 9.9 s and be gone by 10.1 s.
        Seconds(9.9f);
        Assert.True(prop != null);
        Seconds(0.2f);
        Assert.True(prop == null);
    }

    [Fact]
    public void PropThatDoesNotReceiveIgnoresShotsButBreaksWhenRerouted()
    {
        var prop = Prop();
        prop.receive = false;
        prop.UseParticles = true;
        prop.breakParticles = Prefab("Dust");
        // With receive off, a direct onShot must leave the collider on. ShootRerouted still breaks
        // the prop, and the Dust copy must sit at the hit point as a child of the prop and be gone
        // by 5.1 s while the prop remains.
        prop.onShot(Vector3.zero);
        Assert.True(prop.GetComponent<Collider>().enabled);
        prop.ShootRerouted(Obj("Hit", new Vector3(0, 1, 0)).transform);
        Assert.False(prop.transform.GetChild(0).gameObject.activeSelf || prop.GetComponent<Collider>().enabled);
        var dust = Spawned.Of("Dust")[0];
        Assert.Equal((new Vector3(0, 1, 0), prop.transform), (dust.transform.position, dust.transform.parent));
        Seconds(5.1f);
        Assert.True(dust == null && prop != null);
    }

    [Fact] // job 12
    public void LaserReflectsOffTheMirrorOntoTheReceiver()
    {
        var laser = Obj("Laser", new Vector3(0, 1, 0)).AddComponent<LaserScript>();
        // A yaw of 90 points the beam along +x. The mirror is 0.1 thick and turned 45°, so its
        // near face crosses the beam at 5 − 0.05 / cos 45° ≈ 4.93. The reflection runs along +z to
        // the receiver's near face at 5 − 0.5 = 4.5.
        laser.transform.rotation = Quaternion.Euler(0, 90, 0);
        laser.laserEndEffect = new GameObject("End");
        var mirror = Box("Mirror", new Vector3(5, 1, 0), new Vector3(0.1f, 2, 2), "Mirror");
        mirror.transform.rotation = Quaternion.Euler(0, 45, 0);
        var receiver = Box("Receiver", new Vector3(5, 1, 5), Vector3.one).AddComponent<LaserReceiverScript>();
        int received = 0;
        receiver.onLaserReceived.AddListener(() => received++);
        Frame();
        var line = laser.GetComponent<LineRenderer>();
        Assert.Equal(3, line.positionCount);
        Assert.Equal(new Vector3(0, 1, 0), line.GetPosition(0));
        Assert.True(Vector3.Distance(new Vector3(4.93f, 1, 0), line.GetPosition(1)) < 0.01f);
        Assert.True(Vector3.Distance(new Vector3(4.93f, 1, 4.5f), line.GetPosition(2)) < 0.01f);
        Assert.Equal(line.GetPosition(2), laser.laserEndEffect.transform.position);
        Assert.Equal(1, received);
    }

    [Fact]
    public void LaserEndsAtMaxDistanceOnAMissAndStopsBouncingBetweenMirrors()
    {
        var laser = Obj("Laser", new Vector3(0, 1, 0)).AddComponent<LaserScript>();
        // With no rotation the beam runs along +z, and on a miss it ends 50 units out.
        Frame();
        var line = laser.GetComponent<LineRenderer>();
        Assert.Equal(2, line.positionCount);
        Assert.Equal(new Vector3(0, 1, 50), line.GetPosition(1));
        // Two mirrors facing each other at z = ±5 would bounce the beam forever. The line must
        // stop at 11 points: the start plus ten more.
        Box("Mirror A", new Vector3(0, 1, 5), new Vector3(2, 2, 0.1f), "Mirror");
        Box("Mirror B", new Vector3(0, 1, -5), new Vector3(2, 2, 0.1f), "Mirror");
        Frame();
        Assert.Equal(11, line.positionCount);
    }

    [Fact] // job 13
    public void LineRendererScriptSetsBothPoints()
    {
        var script = new GameObject("Line").AddComponent<LineRendererScript>();
        script.pos1 = new Vector3(1, 2, 3);
        script.pos2 = new Vector3(4, 5, 6);
        Frame();
        var line = script.GetComponent<LineRenderer>();
        Assert.Equal((script.pos1, script.pos2), (line.GetPosition(0), line.GetPosition(1)));
    }

    [Fact] // job 8
    public void DoorsAndElevatorMoveByTheirAmountOnceStarted()
    {
        var door = new GameObject("Door").AddComponent<DoorMoveScript>();
        var sliding = new GameObject("Sliding").AddComponent<dor>();
        var elevator = new GameObject("Elevator").AddComponent<VytahScript>();
        (door.moveAmount, door.moveSpeed) = (2, 1);
        (sliding.moveAmount, sliding.moveSpeed) = (2, -1);
        (elevator.moveAmount, elevator.moveSpeed) = (2, 2);
        // During this second none of the three has been started, so all must stay at the origin.
        // After StartMoving each must cover its moveAmount of 2 within 3 s: the door along +z, the
        // sliding door along −x given its negative speed, and the elevator along +y.
        Seconds(1f);
        Assert.Equal(Vector3.zero, door.transform.position + sliding.transform.position + elevator.transform.position);
        door.StartMoving();
        sliding.StartMoving();
        elevator.StartMoving();
        Seconds(3f);
        Assert.InRange(door.transform.position.z, 2f, 2.03f);
        Assert.InRange(sliding.transform.position.x, -2.03f, -2f);
        Assert.InRange(elevator.transform.position.y, 2f, 2.05f);
    }

    [Fact] // job 27
    public void ElevatorDoorSwingsOpenAndShutExactly()
    {
        var door = new GameObject("Door").AddComponent<VytahoveDvere>();
        Frame();
        door.Otevrit();
        Frame();
        // After one frame the door must be partway, between 1° and 89°, so it turns over time
        // rather than jumping.
        Assert.InRange(Quaternion.Angle(Quaternion.identity, door.transform.rotation), 1f, 89f);
        Seconds(5f);
        Assert.Equal(Quaternion.Euler(0, 0, -90), door.transform.rotation);
        door.PrepnoutStav();
        Seconds(5f);
        Assert.Equal(Quaternion.identity, door.transform.rotation);
        door.PrepnoutStav();
        Seconds(5f);
        door.Zavrit();
        Seconds(5f);
        Assert.Equal(Quaternion.identity, door.transform.rotation);
    }

    [Fact] // job 17
    public void PressedButtonMovesDownAndBackIgnoringPressesMeanwhile()
    {
        var parent = Obj("Panel", new Vector3(0, 5, 0));
        // Panel and button share a world position, so the button starts at local zero. The second
        // OnActivated comes while the button is still away from its start and must not change its
        // return to zero by 4.2 s.
        var button = Obj("Button", new Vector3(0, 5, 0), parent.transform).AddComponent<MoveButton>();
        Frame();
        button.OnActivated();
        Seconds(1f);
        Assert.InRange(button.transform.localPosition.y, -5.2f, -4.8f);
        button.OnActivated();
        Seconds(3.2f);
        Assert.Equal(Vector3.zero, button.transform.localPosition);
        Seconds(1f);
        Assert.Equal(Vector3.zero, button.transform.localPosition);
    }

    [Fact] // job 31
    public void WalkInZoneFiresForThePlayerOnly()
    {
        Player(new Vector3(0, 1, 0));
        var zone = Box("Zone", new Vector3(0, 1, 3), new Vector3(2, 2, 1));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        int entered = 0;
        zone.AddComponent<walkIn>().onActivatedEvent.AddListener(() => entered++);
        var crate = Box("Crate", new Vector3(0, 1, 6), new Vector3(0.5f, 0.5f, 0.5f));
        // The crate crosses the zone at 10 units per second within 0.5 s and must not fire it.
        // Only the player walking forward, reaching z = 3 within a second, counts.
        crate.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, -10);
        Seconds(0.5f);
        Assert.Equal(0, entered);
        Input.SetAxis("Vertical", 1);
        Seconds(1f);
        Assert.Equal(1, entered);
    }

    [Fact] // job 30
    public void SpawnerMakesParticlesEachIntervalUntilStopped()
    {
        var spawner = new GameObject("Spawner").AddComponent<spawnParticles>();
        spawner.spawnInterval = 0.1f;
        spawner.particlePrefab = Prefab("Sparks").AddComponent<ParticleSystem>();
        // An interval of 0.1 over 0.5 s gives 5 copies, and after StopSpawning the count must stay
        // at 5.
        Seconds(0.5f);
        Assert.Equal(5, Spawned.Of("Sparks").Count);
        spawner.StopSpawning();
        Seconds(1f);
        Assert.Equal(5, Spawned.Of("Sparks").Count);
    }
}
