/*
 * Damages the player on trigger contact and plays an FMOD sound at the thorns' position.
 */
using FMODUnity;
using FMOD.Studio;
using PROJECT.Scripts;
using Sirenix.OdinInspector;
using UnityEngine;
   
public class Thorns : MonoBehaviour
{
    [EventRef]
    public string FMODEvent_ouch;
    EventInstance FMODEventInstance_ouch;

	void Awake()
	{
            FMODEventInstance_ouch = RuntimeManager.CreateInstance(FMODEvent_ouch);
	}
   private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Each entry subtracts 0.1 from current health; staying inside the trigger does not
            // repeat it.
            CyneVik.Utils.SimpleSingleton<Player>.Instance.Stats.currentHealth -= 0.1f;
            PlayPlayerOuch();
        }
    }

    public void PlayPlayerOuch()
	{
        RuntimeManager.PlayOneShot(FMODEvent_ouch, transform.position);
    }
}
