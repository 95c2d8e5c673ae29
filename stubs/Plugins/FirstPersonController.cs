// Stand-in for the project's modified Standard Assets FirstPersonController
// (UnityStandardAssets.Characters.FirstPerson): walks by the Horizontal/Vertical axes, turns by Mouse X
// (body yaw) and Mouse Y (the child camera's pitch), is stopped by a solid collider it would walk into (or on into) above
// its step height, and knows whether the raft is just below it.
using System.Linq;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        const float Sensitivity = 2f;
        public float m_WalkSpeed = 5f;
        public bool onRaft;
        public bool LookToHook;
        public bool followLookToHook;
        public bool lookToCork;

        void Update()
        {
            var forward = transform.forward; forward.y = 0f; forward.Normalize();
            var right = transform.right; right.y = 0f; right.Normalize();
            var move = new Vector2(InputManager.GetAxis("Horizontal"), InputManager.GetAxis("Vertical"));
            if (move.sqrMagnitude > 1f) move.Normalize();
            var step = (forward * move.y + right * move.x) * m_WalkSpeed * Time.deltaTime;
            if (step != Vector3.zero && !Blocked(step)) transform.position += step;

            float yaw = InputManager.GetAxis("Mouse X") * Sensitivity, pitch = InputManager.GetAxis("Mouse Y") * Sensitivity;
            if (yaw != 0f) transform.Rotate(0f, yaw, 0f, Space.World);
            var cam = GetComponentInChildren<Camera>();
            if (pitch != 0f && cam != null)
            {
                float x = Mathf.Asin(Mathf.Clamp(-(cam.transform.localRotation * Vector3.forward).y, -1f, 1f)) * Mathf.Rad2Deg;
                cam.transform.localRotation = Quaternion.Euler(Mathf.Clamp(x - pitch, -90f, 90f), 0f, 0f);
            }

            onRaft = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 1.5f, LayerMask.GetMask("Raft"));
        }

        bool Blocked(Vector3 step)
        {
            var body = GetComponent<CharacterController>();
            if (body == null) return false;
            Bounds now = body.bounds, next = new Bounds(now.center + step, now.size);
            return Physics.Live().Any(c => !c.isTrigger && !c.transform.IsChildOf(transform) && c.bounds.max.y > now.min.y + body.stepOffset
                && !Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer) && c.bounds.Intersects(next) && Vector3.Dot(step, c.bounds.center - now.center) > 0f);
        }
    }
}
