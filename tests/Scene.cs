using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        Spawned.all.Clear();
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

    /// <summary>A prefab whose live copies are recorded in Spawned.</summary>
    protected static GameObject Prefab(string name)
    {
        var prefab = Engine.Prefab(name);
        prefab.AddComponent<Spawned>();
        return prefab;
    }

    /// <summary>A floor under the player, the player on it, the main camera (with CameraShaker) and the weapon camera.</summary>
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

    protected static void Seconds(float seconds)
    {
        Input.Hold();
        Engine.Step((int)System.Math.Round(seconds / Engine.frameTime));
    }

    /// <summary>Sets a private serialized field, as the inspector would.</summary>
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    protected static void NoErrors() => Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Error"));
}

/// <summary>Put on a prefab: records each live copy made of it and where it appeared.</summary>
public class Spawned : MonoBehaviour
{
    public static readonly List<Spawned> all = new List<Spawned>();
    public Vector3 origin;

    void Awake()
    {
        origin = transform.position;
        all.Add(this);
    }

    public static List<Spawned> Of(string prefab) => all.Where(s => s.gameObject.name == prefab + "(Clone)").ToList();
}
