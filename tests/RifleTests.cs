using UnityEngine;
using Xunit;

public class RifleTests : Scene
{
    [Fact]
    public void ClickFiresOncePerCooldownAndKicksTheCamera()
    {
        var player = Player(new Vector3(0, 1, 0));
        var rifle = Obj("Rifle", new Vector3(0.3f, 1.5f, 0.5f), player.playerCamera.transform).AddComponent<RifleScript>();
        rifle.trailPos1 = rifle.transform;
        rifle.shotTrail = Engine.Prefab("Trail");
        rifle.shotTrail.AddComponent<WeaponTrailScript>();
        rifle.shotTrail.AddComponent<LineRenderer>();
        rifle.hitParticles = Engine.Prefab("Hit");
        var target = Box("Target", new Vector3(0, 1.75f, 6), new Vector3(2, 2, 1)).AddComponent<OnShooReEventRouter>();
        int shots = 0;
        target.onShotEvent.AddListener(() => shots++);

        Frame(KeyCode.Mouse0);
        Assert.Equal(1, shots);
        Assert.True(player.playerCamera.transform.localPosition.y > 0.85f);
        Frame();
        Frame(KeyCode.Mouse0);
        Assert.Equal(1, shots);
        NoErrors();
    }
}
