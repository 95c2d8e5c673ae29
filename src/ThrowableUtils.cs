/*
 * Helpers for a throw at a fixed launch angle: aim point, launch speed and launch rotation.
 */
using UnityEngine;

public class ThrowableUtils
{
    public const float ANGLE_THROW = 45;

    /// <summary>
    /// Pushes the aim point away from the origin by the height difference, e.g. from (0,0,0) toward
    /// (3,4,0) it moves 4 more along the 3-4-5 direction to (5.4,7.2,0).
    /// </summary>
    private static Vector3 GetTargetThrow(Vector3 from, Vector3 mouseWorldPos)
    {
        var sign = mouseWorldPos.y >= from.y ? 1 : -1;
        return mouseWorldPos + sign * (mouseWorldPos - from).normalized * Mathf.Abs(mouseWorldPos.y - from.y);
    }

    /// <summary>
    /// Level-ground range formula v = sqrt(R·g / sin 2θ); at 45 degrees sin 2θ is 1, so a range of
    /// 10 with g = 9.81 needs about 9.9.
    /// </summary>
    public static float GetForceThrow(Vector3 from, Vector3 mouseWorldPos, float angle)
    {
        return Mathf.Sqrt(Vector3.Distance(from, GetTargetThrow(from, mouseWorldPos)) * -Physics.gravity.y /
                          Mathf.Sin(Mathf.Deg2Rad * angle * 2));
    }

    /// <summary>
    /// Вращение снаряда
    /// </summary>
    /// <param name="mouseWorldPos">Куда целимся</param>
    /// <param name="throwTransform">Трансформ снаряда</param>
    /// <param name="angle">Угол броска</param>
    /// <returns>Кватернион вращения снаряда</returns>
    public static Quaternion GetThrowRotation(Vector3 mouseWorldPos, Transform throwTransform, float angle)
    {
        // Keeps only the yaw toward the target, then sets pitch to the throw angle and keeps the
        // current roll.
        var angleChanged = Quaternion.LookRotation(mouseWorldPos - throwTransform.position);
        return Quaternion.Euler(angle, angleChanged.eulerAngles.y, throwTransform.eulerAngles.z);
    }
}
