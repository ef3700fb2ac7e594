/*
 * Spawns weapons on the server. Start spawns a weapon parented at this node, and Update shows the
 * canvas on the server and on clients only while that weapon still rests here. Once the weapon is
 * destroyed or carried away, a timer runs. A replacement spawns after despawnTimeLimit if the
 * weapon was destroyed, or after pickupTimeLimit if it was taken. Spawn creates the network object
 * and tells clients to parent their copy to the node.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace Weapon
{
    public class SpawnerNode : NetworkBehaviour
    {
        [SerializeField] private GameObject weaponToSpawn;

        private GameObject instance;

        private float activeTime;
        [SerializeField] private float despawnTimeLimit;
        [SerializeField] private float pickupTimeLimit;

        [SerializeField] private Canvas canvas;

        // Use this for initialization
        void Start()
        {
            if (isServer)
                Spawn();
        }

        [ClientRpc]
        void Rpc_Canvas(bool b)
        {
            if (isServer) return;
            canvas.enabled = b;
        }

	    // Update is called once per frame
	    void Update ()
        {
            if (!isServer)
                return;
            //If the weapon is still waiting on this node
            if (instance != null && instance.transform.parent == transform)
            {
                Rpc_Canvas(true);
                canvas.enabled = true;
            }
            else
            {
                Rpc_Canvas(false);
                canvas.enabled = false;
            }

            // The timer advances only while the node is empty, and Spawn resets it to zero.
            if (instance == null || instance.transform.parent != transform)
                activeTime += Time.deltaTime;

            if (instance == null && activeTime > despawnTimeLimit)
                Spawn();

            if (instance != null && instance.transform.parent != transform && activeTime > pickupTimeLimit)
                Spawn();
        }

        public void Spawn()
        {
            // A weapon still resting on the node is never replaced.
            if (instance != null && instance.transform.parent == transform)
                return;

            activeTime = 0.0f;
            //Spawn weapon
            instance = Instantiate(weaponToSpawn);
            instance.transform.SetParent(transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            NetworkServer.Spawn(instance);
            // Clients find their copy by network id and repeat the parenting done here on the
            // server.
            Rpc_SpawnWeapon(instance.GetComponent<NetworkIdentity>().netId);
        }

        [ClientRpc]
        private void Rpc_SpawnWeapon(NetworkInstanceId id)
        {
            if (isServer) return;
            instance = ClientScene.FindLocalObject(id);
            instance.transform.SetParent(transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
        }
    }
}
