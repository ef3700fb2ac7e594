using UnityEngine;
using UnityEngine.Networking;

public abstract class Scoreboard : NetworkBehaviour {
    /*
    Toggles the existance of the scoreboard on the player who initiated this method.
    */
    public void Toggle(NetworkInstanceId id) {
        Rpc_Toggle(id);
    }

    [ClientRpc]
    private void Rpc_Toggle(NetworkInstanceId id) {
        // Every client gets this call, so only the client that owns the player object flips its
        // own canvas; others ignore it.
        GameObject player = ClientScene.FindLocalObject(id);
        if (player.GetComponent<NetworkIdentity>().isLocalPlayer) {
            GetComponent<UnityEngine.Canvas>().enabled = !GetComponent<UnityEngine.Canvas>().enabled;
        }
    }
}
