/*
 * A trigger volume for an area weapon. When a collider tagged Player that has Attributes on itself
 * or a parent enters, the weapon's copy on the server passes those Attributes to the weapon's hit
 * handler.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public class AreaImpactHitbox : NetworkBehaviour
    {
        [SerializeField] private AreaImpact weapon;

        private void OnTriggerEnter(Collider other)
        {
            if (weapon.isServer && other.CompareTag("Player") && other.GetComponentInParent<Player.Attributes>() != null)
            {
                weapon.DealWithHit(other.GetComponentInParent<Player.Attributes>());
            }
        }
    }
}
