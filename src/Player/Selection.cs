/*
 * Remembers the last weapon-tagged trigger the player entered, so Shooting can ask which weapon is
 * within reach.
 */
using UnityEngine;

namespace Player
{
	public class Selection : MonoBehaviour 
	{

		private GameObject weapon;

		private void OnTriggerEnter(Collider other) 
		{
			if (other.CompareTag ("Weapon")) {
				weapon = other.gameObject;
			}
		}

		private void OnTriggerExit(Collider other) 
		{
			// Leaving an earlier weapon does not clear a later one that has replaced it.
			if (other.gameObject.Equals (weapon)) {
				weapon = null;
			}
		}

		public Weapon.Weapon GetWeapon() 
		{
			if (weapon == null) {
				return null;
			}

			// The Weapon component may sit on a parent of the tagged collider.
			return weapon.GetComponentInParent<Weapon.Weapon> ();
		}

		public void Reset() 
		{
			weapon = null;
		}


	}

}
