/*
 * Static helpers: a float tolerance test, 2D and 3D vector conversions, and scene-wide checks for
 * moving players or boxes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Util
{
    public delegate void Fn();
    public delegate void Fn<T>(T val);
    
    public static bool ApproxEqual(float a, float b, float epsilon)
    {
        // The range b±epsilon is inclusive; with b=1 and epsilon=0.1, 1.05 counts as equal and 1.2
        // does not.
        if (a >= b - epsilon && a <= b + epsilon)
        {
            return true;
        }

        return false;
    }

    public static Vector2 Vector3ToVector2(Vector3 vec)
    {
        return new Vector2(vec.x, vec.y);
    }

    public static Vector3 Vector2ToVector3(Vector2 vec)
    {
        // The new z is 0.
        return new Vector3(vec.x, vec.y);
    }

    public static bool AnyPlayerMoving()
    {
        // Searches all loaded active objects on each call, so the cost grows with the scene.
        foreach (PlayerController player in GameObject.FindObjectsOfType<PlayerController>())
        {
            if (player.IsMoving) return true;
        }
        return false;
    }
    
    public static bool AnyBoxMoving()
    {
        foreach (BoxController box in GameObject.FindObjectsOfType<BoxController>())
        {
            if (box.IsMoving) return true;
        }
        return false;
    }

    public static bool AnythingMoving()
    {
        return AnyBoxMoving() || AnyPlayerMoving();
    }
}
