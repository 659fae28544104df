using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes as the host does; each test starts from a reset engine, since its state is static.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        Engine.Reset();
        PlayerPreferencesHandler.sensitivity = 2f;
    }

    protected static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    protected static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        var go = Obj(name, position);
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>A floor under y 0, the player standing on it, the main camera (with CameraShaker) and the weapon camera.</summary>
    protected static PlayerMovement Player(Vector3 position)
    {
        Box("Floor", position + new Vector3(0, -1.5f, 0), new Vector3(50, 1, 50));
        var player = Obj("Player", position);
        player.tag = "Player";
        var movement = player.AddComponent<PlayerMovement>();
        movement.runKey = KeyCode.LeftShift;
        movement.jumpKey = KeyCode.Space;
        movement.crouchKey = KeyCode.LeftControl;
        var cam = Obj("Main Camera", position + new Vector3(0, 0.75f, 0), player.transform);
        cam.tag = "MainCamera";
        movement.playerCamera = cam.AddComponent<Camera>();
        cam.AddComponent<CameraShaker>();
        movement.weaponCamera = Obj("Weapon Camera", Vector3.zero).AddComponent<Camera>();
        return movement;
    }

    protected static void Frame(params KeyCode[] held)
    {
        Input.Hold(held);
        Engine.Step();
    }

    protected static void NoErrors() => Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Error"));
}
