/*
 * Handles the player's weapon over the network. Each public action sends a Command, and the
 * server-side copy acts on the weapon it holds. ClientRpcs then copy the current weapon reference
 * to every client by its network id. Update drives the animation flags from that reference on each
 * instance, which is why clients need it as well.
 */
using UnityEngine;
using UnityEngine.Networking;

using Weapon;

namespace Player
{
	public class Shooting : NetworkBehaviour 
	{
		[SerializeField] private Selection selection;
		[SerializeField] private Animations animations;

		[SerializeField] private Transform firingHand;
		[SerializeField] private bool startsWithGun;
		[SerializeField] private GameObject startingWeapon;

		private Weapon.Weapon weapon; // Current weapon.

		void Update() 
		{
			if (weapon != null) 
			{
				// The early return keeps the unarmed defaults below from overwriting these flags.
				animations.SetPickup (true);
				animations.SetWeapon (weapon.GetAnimationTag());
				animations.SetFiring (weapon.IsFiring());
				animations.SetReloading (weapon.IsReloading());
				return;
			}

			animations.SetPickup (false);
			animations.SetWeapon ((int)WeaponAnimationTag.None);

		}
			
		// Pull trigger on current weapon.
		public void PullTrigger(bool key, bool keydown, bool keyup) 
		{
			Cmd_PullTrigger (key, keydown, keyup);
		}

		[Command] void Cmd_PullTrigger(bool key, bool keydown, bool keyup) 
		{
			// Shoot weapon.
			if (weapon != null) 
			{
				weapon.Fire (key, keydown, keyup);
			}

		}

		// Reload current weapon.
		public void Reload() 
		{
			Cmd_Reload ();
		}

		[Command] void Cmd_Reload() 
		{
			if (weapon != null && weapon.CanReload()) 
			{
				weapon.Reload ();
			}
		}

		// Pickup a weapon.
		public void Pickup()
		{
			Cmd_Pickup ();
		}

		[Command] void Cmd_Pickup() 
		{
			Weapon.Weapon temp = selection.GetWeapon ();

			// Return if no weapon selected.
			if (temp == null)
				return;

			// Current weapon must not be picked up by another player.
			if (!temp.IsPickedUp ()) 
			{
				// Drop current weapon if present.
				if (weapon != null) 
				{
					// The old weapon is dropped before the reference is replaced, since afterwards
					// nothing here points to it.
					weapon.Drop ();
				}

				weapon = temp;
				weapon.Pickup (GetComponent<NetworkIdentity> ().netId, firingHand.name);
				Rpc_Pickup (weapon.GetComponent<NetworkIdentity> ().netId);

			}
		}

		[ClientRpc] void Rpc_Pickup(NetworkInstanceId id) 
		{
			weapon = ClientScene.FindLocalObject (id).GetComponent<Weapon.Weapon> ();
		}

		public void StartWithWeapon() 
		{
			Cmd_StartWithWeapon ();
		}

		[Command] void Cmd_StartWithWeapon() 
		{
			Debug.Log ("cmd startweapon");
			GameObject temp = Instantiate (startingWeapon);
			// Spawning before Pickup gives the weapon the network id that Rpc_Pickup sends to
			// clients.
			NetworkServer.Spawn (temp);

			Weapon.Weapon tempWeapon = temp.GetComponent<Weapon.Weapon>();

			if (tempWeapon == null) {
				Debug.Log ("wow");
				return;
			}

			weapon = tempWeapon;

			weapon.Pickup (GetComponent<NetworkIdentity> ().netId, firingHand.name);

			// Zeroes the weapon's offset and rotation relative to its current parent.
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localRotation = Quaternion.identity;

			Rpc_Pickup (weapon.GetComponent<NetworkIdentity> ().netId);
		}

		// Drop current weapon.
		public void Drop()
		{
			Cmd_Drop ();
		}

		[Command] void Cmd_Drop() 
		{
			if (weapon != null) 
			{
				weapon.Drop ();
				weapon = null;
			}

			// This is sent even when nothing was held, so clients clear any stale reference.
			Rpc_Drop();

		}

		[ClientRpc] void Rpc_Drop() 
		{
			if (weapon != null) 
			{
				weapon = null;
			}
		}

		public void Reset() 
		{
			// Drop goes first so the current weapon is released before a fresh starting weapon is
			// requested.
			Drop ();
			StartWithWeapon ();
		}

	}
}
