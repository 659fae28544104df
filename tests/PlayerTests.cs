/*
 * Tests player-side behaviour: movement, mouse look, settings, world switching, interaction
 * prompts and buttons, pausing, carrying the mirror, and health with death. Each test builds its
 * objects with the Scene helpers and the local builders Changer, Interaction, Button, Mirror and
 * Health. It then advances time with Frame and Seconds while holding keys or setting axes, and
 * asserts on transforms, components, logs and the requested scene. Frame holds only the keys it is
 * given, so an empty Frame releases every key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Scene
{
    [Fact] // job 20
    public void PlayerWalksRunsJumpsAndCrouches()
    {
        // The player starts at y = 1 above a floor whose top is at y = 0 (centre 1 − 1.5 = −0.5,
        // height 1). The landing check below expects y to come back to that start height.
        var player = Player(new Vector3(0, 1, 0));
        Input.SetAxis("Vertical", 1);
        Seconds(1f);
        Assert.InRange(player.transform.position.z, 5.8f, 6.1f);
        Assert.True(player.movementCheck && player.characterController.isGrounded);
        Frame(KeyCode.LeftShift);
        Assert.InRange(player.transform.position.z, 6.1f, 6.3f);
        Input.SetAxis("Vertical", 0);
        Frame(KeyCode.Space);
        Seconds(0.3f);
        Assert.True(player.transform.position.y > 2f);
        Seconds(2f);
        Assert.Equal(1f, player.transform.position.y, 3);
        Input.SetAxis("Horizontal", 1);
        Frame(KeyCode.LeftControl);
        Frame(KeyCode.LeftControl);
        Assert.Equal(1f, player.characterController.height);
        Assert.Equal(3f, player.characterController.velocity.x, 2);
    }

    [Fact] // job 20
    public void MouseLookIsClampedFrozenWhilePausedAndTheWeaponCameraFollows()
    {
        var player = Player(new Vector3(0, 1, 0));
        // A −100 vertical swing in one frame must be clamped to a pitch of 45. The yaw of 20 is
        // Mouse X 10 times the sensitivity of 2 that the Scene constructor resets before each
        // test.
        Input.SetAxis("Mouse Y", -100);
        Input.SetAxis("Mouse X", 10);
        Frame();
        Assert.Equal(45f, player.playerCamera.transform.localRotation.eulerAngles.x, 3);
        Assert.Equal(20f, player.transform.rotation.eulerAngles.y, 3);
        Assert.Equal(player.playerCamera.transform.position, player.weaponCamera.transform.position);
        Assert.Equal(0f, Quaternion.Angle(player.playerCamera.transform.rotation, player.weaponCamera.transform.rotation));
        // Mouse X is still 10 here, yet the yaw must stay at 20, so look input is expected to stop
        // while the time scale is 0.
        Time.timeScale = 0;
        Frame();
        Assert.Equal(20f, player.transform.rotation.eulerAngles.y, 3);
    }

    [Fact] // job 21
    public void SettingsSetFullscreenAndTheLookSpeed()
    {
        var player = Player(new Vector3(0, 1, 0));
        var settings = new GameObject("Settings").AddComponent<SettingsController>();
        settings.SetFullscreen(false);
        Assert.False(Screen.fullScreen);
        // The sensitivity set here is expected to reach the player's lookSpeed, so one frame of
        // Mouse X 1 gives 1 × 5 = 5 degrees of yaw.
        settings.SetSensitivity(5);
        Input.SetAxis("Mouse X", 1);
        Frame();
        Assert.Equal(5f, player.lookSpeed);
        Assert.Equal(5f, player.transform.rotation.eulerAngles.y, 3);
    }

    /// <summary>
    /// Attaches DimensionChangerScript to the player with an overlay, particles and a global
    /// volume, and hands the volume back through out so tests can read its profile. Both overrides
    /// start inactive, so a switch that turns them on shows up.
    /// </summary>
    DimensionChangerScript Changer(PlayerMovement player, out Volume volume)
    {
        var changer = player.gameObject.AddComponent<DimensionChangerScript>();
        changer.transitionEffect = new GameObject("Overlay").AddComponent<RawImage>();
        changer.transitionParticles = new GameObject("Particles").AddComponent<ParticleSystem>();
        changer.globalVolume = volume = new GameObject("Volume").AddComponent<Volume>();
        volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        volume.profile.Add<ColorAdjustments>().active = false;
        volume.profile.Add<FilmGrain>().active = false;
        return changer;
    }

    [Fact] // job 7
    public void FSwitchesWorldsWithFlashParticlesAndGrading()
    {
        var player = Player(new Vector3(0, 1, 0));
        // This second floor, 1000 units along x, gives the other world ground under the player.
        // The first F is expected to move the player there and the second to bring it back to x =
        // 0.
        Box("Other floor", new Vector3(1000, -0.5f, 0), new Vector3(50, 1, 50));
        var changer = Changer(player, out var volume);
        volume.profile.TryGet(out ColorAdjustments grading);
        volume.profile.TryGet(out FilmGrain grain);
        Frame(KeyCode.F);
        Assert.Equal(1000f, player.transform.position.x, 3);
        Assert.Equal(1f, changer.transitionEffect.color.a);
        Assert.True(changer.transitionParticles.isPlaying && grading.active && grain.active && !changer.isInOwnReality);
        Seconds(1f);
        Assert.True(changer.transitionEffect.color.a < 0.01f);
        Frame(KeyCode.F);
        Assert.Equal(0f, player.transform.position.x, 3);
        Assert.True(!grading.active && !grain.active && changer.isInOwnReality);
    }

    [Fact]
    public void NoSwitchIntoAnOccupiedSpot()
    {
        var player = Player(new Vector3(0, 1, 0));
        // A unit box centred at (1000, 1, 0) fills the spot the player would land on. F must then
        // leave the player at x = 0, keep isInOwnReality true and leave the particles stopped.
        Box("Pillar", new Vector3(1000, 1, 0), Vector3.one);
        var changer = Changer(player, out var volume);
        Frame(KeyCode.F);
        Assert.Equal(0f, player.transform.position.x, 3);
        Assert.True(changer.isInOwnReality && !changer.transitionParticles.isPlaying);
    }

    PlayerInteractionScript Interaction(PlayerMovement player, float range = 5)
    {
        var interaction = player.gameObject.AddComponent<PlayerInteractionScript>();
        interaction.range = range;
        interaction.interactionText = new GameObject("Prompt").AddComponent<TextMeshProUGUI>();
        return interaction;
    }

    /// <summary>
    /// The clip is 4410 samples at 44100 Hz, a tenth of a second. Callers place the button at (0,
    /// 1.75, 3), level with the camera at 1 + 0.75 and straight ahead of it, so its 0.5-deep box
    /// has its near face 2.75 away.
    /// </summary>
    GenericButtonScript Button(Vector3 position)
    {
        var button = Box("Button", position, new Vector3(0.5f, 0.5f, 0.5f)).AddComponent<GenericButtonScript>();
        button.interactionMessage = "Press";
        button.Sound = AudioClip.Create("Click", 4410, 1, 44100, false);
        return button;
    }

    [Fact] // job 10
    public void ButtonUsedWithEPlaysItsSoundAndFiresItsEvent()
    {
        var player = Player(new Vector3(0, 1, 0));
        Interaction(player);
        var button = Button(new Vector3(0, 1.75f, 3));
        int fired = 0;
        button.onActivatedEvent.AddListener(() => fired++);
        Frame();
        Frame(KeyCode.E);
        Assert.Equal(1, fired);
        // The test adds no AudioSource, so the one read here comes from the button, and it must
        // have played only the button's Sound.
        Assert.Equal(new[] { button.Sound }, button.GetComponent<AudioSource>().played);
    }

    [Fact] // job 19
    public void PromptShowsTheInteractableInViewWithinRange()
    {
        var player = Player(new Vector3(0, 1, 0));
        var interaction = Interaction(player);
        Button(new Vector3(0, 1.75f, 3));
        Frame();
        Assert.Equal("Press", interaction.interactionText.text);
        interaction.range = 2;
        Frame();
        Assert.Equal("", interaction.interactionText.text);
        interaction.range = 5;
        // With range 2, the near face at 2.75 was out of reach. With range 5, this crate spans z
        // 1.5 to 2.5 between the camera and the button, and the prompt must still be empty because
        // the crate, not the button, is what the camera sees first.
        Box("Crate", new Vector3(0, 1.75f, 2), Vector3.one);
        Frame();
        Assert.Equal("", interaction.interactionText.text);
    }

    [Fact] // job 15
    public void EscapePausesAndResumes()
    {
        var pause = new GameObject("Pause").AddComponent<MenuOpenScript>();
        pause.menu = new GameObject("Menu");
        pause.menu.SetActive(false);
        Frame(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.menu.activeSelf && Cursor.visible && Cursor.lockState == CursorLockMode.None);
        // An empty frame releases Escape, so the next Frame(KeyCode.Escape) is a fresh press.
        Frame();
        Frame(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(!pause.menu.activeSelf && !Cursor.visible && Cursor.lockState == CursorLockMode.Locked);
    }

    MirrorMove Mirror(Transform holdPoint)
    {
        var mirror = Box("Mirror", new Vector3(0, 1.75f, 3), new Vector3(1, 1, 0.1f), "Mirror");
        mirror.AddComponent<Rigidbody>();
        var move = mirror.AddComponent<MirrorMove>();
        move.holdPoint = holdPoint;
        return move;
    }

    [Fact] // job 16
    public void MirrorIsCarriedTurnedAndDropped()
    {
        var player = Player(new Vector3(0, 1, 0));
        Interaction(player);
        var mirror = Mirror(player.playerCamera.transform);
        Frame();
        Frame(KeyCode.E);
        Assert.Same(player.playerCamera.transform, mirror.transform.parent);
        // Parenting keeps the world position: (0, 1.75, 3) relative to the camera at (0, 1.75, 0),
        // with no rotation, gives a local position of (0, 0, 3).
        Assert.Equal(new Vector3(0, 0, 3), mirror.transform.localPosition);
        Assert.Equal("Položit", mirror.GetInteractionMessage());
        // Each frame with R held turns the mirror 2° about z, and −2° with Shift also held. So 2 −
        // 2 − 2 ends at −2, which reads back as 358.
        Frame(KeyCode.R);
        Assert.Equal(2f, mirror.transform.localRotation.eulerAngles.z, 2);
        Frame(KeyCode.R, KeyCode.LeftShift);
        Frame(KeyCode.R, KeyCode.LeftShift);
        Assert.Equal(358f, mirror.transform.localRotation.eulerAngles.z, 2);
        Frame(KeyCode.E);
        Assert.Null(mirror.transform.parent);
        Assert.Equal("Zvednout", mirror.GetInteractionMessage());
        Frame();
        Frame(KeyCode.E);
        Frame(KeyCode.F);
        Assert.Null(mirror.transform.parent);
        Assert.False(mirror.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void MirrorWithoutHoldPointLogsAnErrorAndStays()
    {
        var mirror = Mirror(null);
        Frame();
        mirror.OnInteract();
        Assert.Contains(Debug.logs, l => l.StartsWith("Error: PickupItem"));
        Assert.Null(mirror.transform.parent);
        Assert.Equal(new Vector3(0, 1.75f, 3), mirror.transform.position);
    }

    /// <summary>
    /// The target is tagged "Player", the effect prefab "Effect" and, in the first health test, the
    /// bar "UI", so FindGameObjectWithTag("Untagged") can pick out the death-sound carrier. The
    /// death clip is 22050 samples at 44100 Hz, half a second long.
    /// </summary>
    HealthManager Health(out AudioClip sound)
    {
        var health = new GameObject("Target") { tag = "Player" }.AddComponent<HealthManager>();
        health.deathSound = sound = AudioClip.Create("Death", 22050, 1, 44100, false);
        health.deathEffect = Prefab("Death Effect");
        health.deathEffect.tag = "Effect";
        return health;
    }

    [Fact] // job 11
    public void HealthDropsWithDamageAndDeathPlaysEffectsThenLoadsTheScene()
    {
        var health = Health(out var sound);
        health.healthBar = new GameObject("Bar") { tag = "UI" }.AddComponent<Slider>();
        health.deathSceneName = "Death";
        Frame();
        health.TakeDamage(30);
        Assert.Equal((70f, 70f, 100f), (health.currentHealth, health.healthBar.value, health.healthBar.maxValue));
        Cursor.lockState = CursorLockMode.Locked;
        health.TakeDamage(100);
        Assert.Equal(0f, health.healthBar.value);
        health.TakeDamage(10);
        Assert.Equal(new[] { sound }, health.GetComponent<AudioSource>().played);
        Assert.Single(Spawned.Of("Death Effect"));
        // The scene request must come after 1.9 s and by 2.1 s, so death waits about two seconds
        // before loading.
        Seconds(1.9f);
        Assert.Null(SceneManager.requestedScene);
        Seconds(0.2f);
        Assert.Equal("Death", SceneManager.requestedScene);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
    }

    [Fact]
    public void HealthStaysWithinZeroAndMaxAndDestroyOnDeathKeepsTheSoundPlaying()
    {
        var health = Health(out var sound);
        health.destroyOnDeath = true;
        Frame();
        // Negative damage must not lift health past its maximum of 100, and 500 damage must floor
        // it at 0.
        health.TakeDamage(-50);
        Assert.Equal(100f, health.currentHealth);
        health.TakeDamage(500);
        Assert.Equal(0f, health.currentHealth);
        Frame();
        // Unity's == reports a destroyed object as null, so this checks the component is gone one
        // frame after death.
        Assert.True(health == null);
        var carrier = GameObject.FindGameObjectWithTag("Untagged");
        Assert.Equal("DeathSound", carrier.name);
        Assert.Equal(new[] { sound }, carrier.GetComponent<AudioSource>().played);
        // The carrier must be gone after 0.5 s, the length of the clip.
        Seconds(0.5f);
        Assert.True(carrier == null);
        var withScene = Health(out _);
        withScene.destroyOnDeath = true;
        withScene.deathSceneName = "Death";
        Frame();
        withScene.TakeDamage(500);
        Seconds(2.1f);
        Assert.Equal("Death", SceneManager.requestedScene);
        Assert.True(withScene == null);
    }
}
