// placeholder until Rendering.cs lands
namespace UnityEngine { public class MeshFilter : Component {} public class MeshRenderer : Component {} }
