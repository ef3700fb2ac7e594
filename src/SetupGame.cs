/*
 * Drives the move from lobby to game, led by the host. Start labels the screen by role and hides
 * the start button on clients, and LoadGame returns at once on clients. On the host, LoadGame
 * clears the startup objects on every machine and creates the local-only prefabs on each one. It
 * then spawns the networked level and game-mode prefabs, and two seconds later tells each
 * GameControls it finds to begin playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Player;

public class SetupGame : NetworkBehaviour
{
    [SerializeField] private Text header;
    [SerializeField] private Button butt;
    [SerializeField] private List<GameObject> deleteAtStart;
    [SerializeField] private List<GameObject> locals;
    [SerializeField] private List<GameObject> gameModeNetworked;
    [SerializeField] private List<GameObject> levelNetworked;

    private float numnum;

    void Start()
    {
        if (isServer)
        {
            header.text = "You are the host";
        }
        else
        {
            header.text = "Waiting for host";
            butt.gameObject.SetActive(false);
        }
    }

    public void LoadGame()
    {
        if (!isServer)
        {
            return;
        }

        foreach (GameObject g in deleteAtStart)
        {
            Destroy(g);
        }
        // Clients clear the same objects through this RPC, and the host receives it as well.
        Rpc_DeleteStartup();
        
        foreach (GameObject g in locals)
        {
            Instantiate(g);
        }
        Rpc_LoadLocal();

        foreach (GameObject g in levelNetworked)
        {
            GameObject item = Instantiate(g);
            // Copies the prefab's name so the instance does not keep the (Clone) suffix that
            // Instantiate adds.
            item.name = g.name;
            NetworkServer.Spawn(item);
        }

        foreach (GameObject g in gameModeNetworked)
        {
            GameObject item = Instantiate(g);
            item.name = g.name;
            NetworkServer.Spawn(item);
        }

       // StartGame runs only on the server, two seconds after the spawns.
       Invoke("StartGame", 2);
    }

    void StartGame()
    {
        foreach (Player.GameControls c in GameObject.FindObjectsOfType<Player.GameControls>())
        {
            c.BeginPlaying();
        }
    }

    [ClientRpc]
    private void Rpc_DeleteStartup()
    {
        foreach (GameObject g in deleteAtStart)
        {
            Destroy(g);
        }
    }

    [ClientRpc]
    private void Rpc_LoadLocal()
    {
        // The host already created these objects in LoadGame, so it skips them here to avoid a
        // second set.
        if (isServer)
        {
            return;
        }
        foreach (GameObject g in locals)
        {
            Instantiate(g);
        }
    }
}
