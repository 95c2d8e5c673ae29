using UnityEngine;

/// <summary>
/// A piece others are built on: floor, ceiling or stairs. Its id and health are kept in the save
/// records, so a piece that is bitten away or left unsupported is removed through SaveLoadManager.
/// </summary>
public class Floor : MonoBehaviour
{
    /// <summary>
    /// Health a bitten floor loses per second: a full floor lasts 20 s of biting.
    /// </summary>
    private const float BiteDamagePerSecond = 5f;

    public int id;
    public float health = 100f;

    /// <summary>
    /// Set by the shark while it bites this floor.
    /// </summary>
    public bool attacked;

    /// <summary>
    /// Walls that keep the player on the raft during the tutorial, one per edge.
    /// </summary>
    public BoxCollider[] tutorialLimites;

    private void Update()
    {
        if (!attacked)
        {
            return;
        }

        health -= BiteDamagePerSecond * Time.deltaTime;
        if (health <= 0f)
        {
            // Removing the floor takes its SharkAttackPoint with it, which ends the attack.
            health = 0f;
            attacked = false;
            SaveLoadManager.Instance.RemoveBuildable(gameObject);
        }
    }

    /// <summary>
    /// A ceiling stays while a column, wall, door, window or floor touches it, or more than two
    /// other ceilings do (the rule CheckFreeSpace places ceilings by); else it falls. Pieces built
    /// on the ceiling itself don't hold it up.
    /// </summary>
    public void CheckSupport()
    {
        int supports = 0;
        int ceils = 0;
        foreach (Collider hit in Physics.OverlapBox(transform.position, new Vector3(1.01f, 0.05f, 1.01f)))
        {
            if (hit.transform.IsChildOf(transform))
            {
                continue;
            }

            switch (hit.name)
            {
                case "Column(Clone)":
                case "Wall(Clone)":
                case "Door(Clone)":
                case "Window(Clone)":
                case "Floor(Clone)":
                    supports++;
                    break;
                case "Ceil(Clone)":
                    ceils++;
                    break;
            }
        }

        if (supports == 0 && ceils <= 2)
        {
            SaveLoadManager.Instance.RemoveBuildable(gameObject);
        }
    }

    /// <summary>
    /// Switches off each tutorial limit that lies on another floor, so the player can walk on to
    /// the neighbouring floor; limits on open edges are left as they are.
    /// </summary>
    public void TestIntersectOtherFloor()
    {
        foreach (BoxCollider limit in tutorialLimites)
        {
            Transform t = limit.transform;
            Vector3 halfExtents = Vector3.Scale(limit.size, t.lossyScale) * 0.5f;
            foreach (Collider hit in Physics.OverlapBox(t.TransformPoint(limit.center), halfExtents, t.rotation))
            {
                Floor other = hit.GetComponent<Floor>();
                if (other != null && other != this)
                {
                    limit.enabled = false;
                    break;
                }
            }
        }
    }
}
