/*
 * At Start, calls SetActive(true) on each GameObject in the Inspector list, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnStartEnableAllInList : MonoBehaviour
{
    public List<GameObject> gameobjects_enabled_in_start;
    private void Start()
    {
        foreach (var item in gameobjects_enabled_in_start)
        {
            item.SetActive(true);
        }
    }
}
