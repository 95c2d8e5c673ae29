/*
 * Keeps a fixed-size array of inactive prefab clones and switches on the first free one.
 */
using UnityEngine;

public class Pool : MonoBehaviour
{
    public int numOfPickables;
    public GameObject pickable;
    private GameObject[] pickables;
    // Start is called before the first frame update
    void Start()
    {
        pickables = new GameObject[numOfPickables];
    }

    private void InstantiatePickables()
    {
        // Slots stay null until this fills them; ActivatePickable needs it first.
        for (int i = 0; i < numOfPickables; i++)
        {
            pickables[i] = Instantiate(pickable);
            pickables[i].SetActive(false);
        }
    }

    private void ActivatePickable()
    {
        foreach (GameObject pickable in pickables)
        {
            if (!pickable.activeInHierarchy)
            {
                pickable.SetActive(true);
                pickable.GetComponent<Pickable>().Activate();
                // Stops after one clone; if every clone is active, nothing happens.
                break;
            }
        }
    }
}
