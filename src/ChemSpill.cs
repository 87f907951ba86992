/*
 * Kills any player standing still in the spill: it fizzles, then the level controller ends the
 * run.
 */
using UnityEngine;

public class ChemSpill : MonoBehaviour
{

    private void OnTriggerStay(Collider collider)
    {
        PlayerController player = collider.gameObject.GetComponentInParent<PlayerController>();
        if (player != null && !player.IsMoving)
        {
            player.Fizzle();
            FindObjectOfType<LevelController>().OnPlayerDied();
        }
    }
}
