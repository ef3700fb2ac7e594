using UnityEngine;
using UnityEngine.Networking;

public class DamageObject : NetworkBehaviour {
    /*
    This script is for objects that the player needs to avoid
    It simply does a certain amount of damage to a player each time the player passes through it
    */
    [SerializeField]
    private float damageOnTrigger;
    [SerializeField]
    private string damageName;

    private void OnTriggerEnter(Collider other) {
        // Only the server applies damage, so each pass is counted once.
        if (isServer) {
            if (other.CompareTag("Player")) {
                // Searches parents because the tagged collider may sit on a child of the player.
                other.GetComponentInParent<Player.Attributes>().ApplyDamage(damageOnTrigger, damageName);
            }
        }
    }
}
