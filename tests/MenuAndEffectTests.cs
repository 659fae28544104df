/*
 * Drives menu, time-scale, post-processing, dropdown, slide-show, camera-shake and gizmo scripts
 * through the stub engine and asserts on what they leave behind. Each test builds its objects in
 * code and sets fields directly or through Set. It then advances time with Frame, Seconds or
 * Engine.Step and checks components, Time values, Debug.logs, Gizmos.drawn or the request flags on
 * SceneManager and Application.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndEffectTests : Scene
{
    [Fact] // job 1
    public void ScrollChangesTimeScaleAndQuitRestoresIt()
    {
        var label = new GameObject("Label");
        var text = label.AddComponent<TextMeshProUGUI>();
        label.AddComponent<AdjustTimeScale>();
        // A scroll of -1 is one step down: time scale 1 becomes 0.9, and the fixed step follows
        // it, 0.02 × 0.9 = 0.018.
        Input.SetAxis("Mouse ScrollWheel", -1);
        Frame();
        Assert.Equal(0.9f, Time.timeScale, 4);
        Assert.Equal(0.018f, Time.fixedDeltaTime, 5);
        Assert.Equal("Time Scale : 0.9", text.text);
        // Quitting has to put both values back to their defaults of 1 and 0.02.
        Application.Quit();
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void TimeScaleStopsAtItsFloorAndCeiling()
    {
        new GameObject("Label").AddComponent<AdjustTimeScale>();
        Input.SetAxis("Mouse ScrollWheel", -1);
        // Twenty steps down would pass zero, so ending near 0.1 shows the floor holds; the twenty
        // steps up then have to stop near 1.
        Engine.Step(20);
        Assert.InRange(Time.timeScale, 0.09f, 0.11f);
        Input.SetAxis("Mouse ScrollWheel", 1);
        Engine.Step(20);
        Assert.InRange(Time.timeScale, 0.99f, 1.01f);
    }

    [Fact] // job 2
    public void BloomOffTurnsTheVolumesBloomOff()
    {
        var volume = new GameObject("Volume").AddComponent<Volume>();
        volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        var bloom = volume.profile.Add<Bloom>();
        new GameObject("Post").AddComponent<BloomOff>().volume = volume;
        Frame();
        Assert.False(bloom.active);
        NoErrors();
    }

    [Fact]
    public void BloomOffLogsAnErrorWithoutVolumeOrBloom()
    {
        new GameObject("No volume").AddComponent<BloomOff>();
        var volume = new GameObject("Volume").AddComponent<Volume>();
        volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        new GameObject("No bloom").AddComponent<BloomOff>().volume = volume;
        Frame();
        // Both failure cases, no volume at all and a profile without Bloom, log the same message,
        // so it must appear exactly twice.
        Assert.Equal(2, Debug.logs.Count(l => l == "Error: No Bloom found in the assigned Volume profile!"));
    }

    [Fact] // job 9
    public void DropdownSampleShowsTheValuesOrAsksForASelection()
    {
        var sample = new GameObject("Sample").AddComponent<DropdownSample>();
        var text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        var plain = new GameObject("Plain").AddComponent<TMP_Dropdown>();
        var withPlaceholder = new GameObject("Placeholder").AddComponent<TMP_Dropdown>();
        Set(sample, "text", text);
        Set(sample, "dropdownWithoutPlaceholder", plain);
        Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        plain.value = 2;
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);
        // A value of -1 on the dropdown with a placeholder counts as no selection and replaces the
        // listed values with an error.
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
    }

    [Fact] // job 14
    public void MainMenuLoadsTheSceneAndQuits()
    {
        var menu = new GameObject("Menu").AddComponent<MenuController>();
        menu.sceneIndex = 3;
        menu.StartGame();
        // The requested scene is recorded as the index in text form.
        Assert.Equal("3", SceneManager.requestedScene);
        menu.ExitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact] // job 23
    public void NewRampAssetHoldsItsDefaults()
    {
        var ramp = ScriptableObject.CreateInstance<RampAsset>();
        Assert.False(ramp.up);
        Assert.NotNull(ramp.gradient);
        Assert.Equal(16, ramp.size);
        Assert.True(ramp.overwriteExisting);
    }

    [Fact] // job 32
    public void SpaceFadesToTheNextSlideUpToTheFifth()
    {
        var intro = new GameObject("Intro").AddComponent<zmenascenyscript>();
        intro.ObrazekSceny = new GameObject("Picture").AddComponent<RawImage>();
        intro.Nadpis = new GameObject("Caption").AddComponent<TextMeshProUGUI>();
        intro.Textury = Enumerable.Range(0, 5).Select(i => new Texture { name = "T" + i }).ToList();
        intro.Texty = Enumerable.Range(0, 5).Select(i => "Slide " + i).ToList();
        Frame();
        Assert.Equal(("T0", "Slide 0"), (intro.ObrazekSceny.texture.name, intro.Nadpis.text));
        Frame(KeyCode.Space);
        // Halfway through the fade the picture's alpha lies between 0.3 and 0.7, and the caption
        // still shows the old slide.
        Seconds(0.5f);
        Assert.InRange(intro.ObrazekSceny.color.a, 0.3f, 0.7f);
        Assert.Equal("Slide 0", intro.Nadpis.text);
        // By 1.5 seconds after the key the next texture and caption are in place, and a second
        // later the caption is fully opaque again.
        Seconds(1f);
        Assert.Equal(("T1", "Slide 1"), (intro.ObrazekSceny.texture.name, intro.Nadpis.text));
        Seconds(1f);
        Assert.Equal(1f, intro.Nadpis.color.a);
        // Six more presses, each given 2.1 seconds to finish, would run past the last of the five
        // slides, so the show must stay on the fifth, fully opaque.
        for (int i = 0; i < 6; i++)
        {
            Frame(KeyCode.Space);
            Seconds(2.1f);
        }
        Assert.Equal(("T4", "Slide 4", 1f), (intro.ObrazekSceny.texture.name, intro.Nadpis.text, intro.ObrazekSceny.color.a));
        NoErrors();
    }

    [Fact] // job 6
    public void CameraShakerKeepsOneInstanceShakesAndEasesBack()
    {
        var player = Player(new Vector3(0, 1, 0));
        var shaker = CameraShaker.Singleton;
        var second = new GameObject("Second camera");
        // A second CameraShaker has to be gone after one frame, leaving the player's shaker as
        // Singleton.
        second.AddComponent<CameraShaker>();
        Frame();
        Assert.Same(shaker, CameraShaker.Singleton);
        Assert.Null(second.GetComponent<CameraShaker>());
        // The player camera's resting local position, the point every shake is measured from.
        var rest = new Vector3(0, 0.75f, 0);
        var cam = player.playerCamera.transform;
        shaker.ShakeOnce(0.5f);
        Assert.NotEqual(rest, cam.localPosition);
        Assert.InRange(Vector3.Distance(rest, cam.localPosition), 0f, 0.71f);
        shaker.ShakeForTime(0.5f, 10f, 0.1f);
        Seconds(1f);
        shaker.StopAllShaking();
        Seconds(2f);
        // After StopAllShaking and two more seconds the camera has to be back within a thousandth
        // of a unit of rest.
        Assert.True(Vector3.Distance(rest, cam.localPosition) < 0.001f);
    }

    [Fact] // job 33
    public void GizmosDrawTheRangesInTheirColours()
    {
        var bomb = new GameObject("Bomb").AddComponent<BombScript>();
        var turret = Obj("Turret", new Vector3(0, 5, 0)).AddComponent<TurretDimensionalScript>();
        turret.dimensionOffset = new Vector3(1, 0, 0);
        var drone = new GameObject("Drone").AddComponent<dron>();
        drone.bulletSpawn1 = Obj("Barrel", new Vector3(0.5f, 0, 0)).transform;
        Engine.DrawGizmos();
        // Each tuple is shape, colour, centre and radius. Radii are read from the scripts' own
        // fields, so changing a default range does not break these checks.
        var drawn = Gizmos.drawn.Select(d => (d.shape, d.color, d.position, d.radius)).ToList();
        Assert.Contains(("WireSphere", Color.red, Vector3.zero, bomb.triggerDistance), drawn);
        Assert.Contains(("WireSphere", Color.yellow, Vector3.zero, bomb.explosionRange), drawn);
        Assert.Contains(("WireSphere", Color.white, new Vector3(1000, 5, 0), 5f), drawn);
        Assert.Contains(("WireSphere", Color.yellow, Vector3.zero, drone.stopDistance), drawn);
        Assert.Contains(("WireSphere", Color.red, Vector3.zero, drone.retreatDistance), drawn);
        Assert.Contains(("WireSphere", Color.green, Vector3.zero, drone.visionDistance), drawn);
        Assert.Contains(("Sphere", Color.cyan, new Vector3(0.5f, 0, 0), 0.1f), drawn);
        Assert.Equal(2, Gizmos.drawn.Count(d => d.shape == "Ray" && d.color.Equals(Color.cyan) && d.ray.magnitude > 4.99f));
    }
}
