/*
 * Holds the shared state and pickup behaviour for weapons. Subclasses toggle the firing, delaying
 * and reloading SyncVars from Fire and Reload. Pickup stops any despawn countdown and has every
 * client attach the weapon to a named child of the holder with physics turned off. Drop restores
 * physics and detaches the weapon. If the weapon has ever been picked up, Drop also starts a
 * countdown that destroys it over the network after DespawnTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public abstract class Weapon : NetworkBehaviour
    {
        [SerializeField] private WeaponAnimationTag animationTag;

        [SyncVar] private bool firing = false;
        [SyncVar] private bool delaying = false;
        [SyncVar] private bool reloading = false;

        private bool pickedUp;
        /// <summary>
        /// Set on pickup and cleared nowhere, so a weapon that has never been held does not despawn
        /// when it is dropped.
        /// </summary>
        private bool firstTimePickedUp;
        /// <summary>
        /// Handle of the running despawn countdown, kept so that Pickup can stop it.
        /// </summary>
        private Coroutine despawn;

        [SerializeField] private Rigidbody rB;
        [SerializeField] private float DespawnTime;

        public abstract void Fire(bool key, bool keydown, bool keyup);
        public abstract void Reload();
        public abstract bool CanReload();

        public int GetAnimationTag()
        {
            return (int)animationTag;
        }

        public bool IsDelaying()
        {
            return delaying;
        }
        public void SetDelaying(bool b)
        {
            delaying = b;
        }
        public bool IsFiring()
        {
            return firing;
        }
        public void SetFiring(bool b)
        {
            firing = b;
        }
        public bool IsReloading()
        {
            return reloading;
        }
        public void SetReloading(bool b)
        {
            reloading = b;
        }
        public bool IsPickedUp()
        {
            return pickedUp;
        }
        public void SetPickedUp(bool b)
        {
            pickedUp = b;
        }
        public void Drop()
        {
            rB.isKinematic = false;
            rB.detectCollisions = true;
            pickedUp = false;
            transform.parent = null;
            if (firstTimePickedUp)
                despawn = StartCoroutine(CountdownToDespawn());

            Rpc_Drop();
        }
        [ClientRpc]
        private void Rpc_Drop()
        {
            rB.isKinematic = false;
            rB.detectCollisions = true;
            pickedUp = false;
            transform.parent = null;
        }
        public void Pickup(NetworkInstanceId id, string name)
        {
            if (despawn != null) StopCoroutine(despawn);
            Rpc_Pickup(id, name);
        }
        [ClientRpc]
        private void Rpc_Pickup(NetworkInstanceId id, string name)
        {
            //Find transform to attach object to
            Transform t = Util.FindInChildren(ClientScene.FindLocalObject(id), name).transform;
            // Falls back to the object's own Rigidbody when none is assigned.
            if (rB == null) rB = GetComponent<Rigidbody>();
            //Make it appear like it is being held
            rB.velocity = Vector3.zero;
            // With the body kinematic and collisions off, the weapon follows its holder's
            // transform instead of the physics simulation.
            rB.isKinematic = true;
            rB.detectCollisions = false;
            firstTimePickedUp = true;
            pickedUp = true;
            transform.parent = t;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        private IEnumerator CountdownToDespawn()
        {
            float _time = 0.0f;
            // Elapsed frame time is added up each frame, so with a DespawnTime of 10 the weapon is
            // destroyed on the first frame after 10 seconds.
            while (_time < DespawnTime)
            {
                _time += Time.deltaTime;
                yield return null;
            }
            NetworkServer.Destroy(gameObject);
        }
    }
}
