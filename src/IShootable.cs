using UnityEngine;

/// <summary>
/// Something the rifle can hit; origin is where the shot came from.
/// </summary>
public interface IShootable
{
    void onShot(Vector3 origin);
}
