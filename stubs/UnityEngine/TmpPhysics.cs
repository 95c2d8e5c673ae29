// placeholder until Physics.cs lands
namespace UnityEngine {
public static class Physics { internal static void Step(float dt){} internal static void Reset(){} }
public class Collider : Component {} public class BoxCollider : Collider {} public class SphereCollider : Collider {} public class CapsuleCollider : Collider {}
public class Rigidbody : Component {}
}
