using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public abstract class GameManager : NetworkBehaviour {
    /*
    GameManager deals with everything in the game that isn't directly connected to the player.
    Such as spawn points and gamemode logic, as well as respawning players.
    It even takes care of adding random names to incoming clients
    */
	private Transform spawnPointObj;
	private Transform[] spawnPoints;
    /// <summary>
    /// Static, so names marked taken stay taken for every manager in the process.
    /// </summary>
    private static string[] possibleNames = {"Chip Lee", "Boob Titson", "Dwayne 5000", "Al The Rat", "Jimmy Neutron", "Bungee Dad"};
    protected List<GameObject> clients;
	protected Dictionary<string,int> kills;
	protected Dictionary<string,int> deaths;
	[SerializeField, Range(0,15)]
	private int respawnTimer;
	private EventLog log;

    protected virtual void OnStart() {
        log = FindObjectOfType<EventLog>();
        clients = new List<GameObject>();
        kills = new Dictionary<string, int>();
        deaths = new Dictionary<string, int>();
        spawnPointObj = GameObject.Find("SpawnPoints").transform;
        spawnPoints = new Transform[spawnPointObj.transform.childCount];
        for (int i = 0; i < spawnPoints.Length; i++) {
            spawnPoints[i] = spawnPointObj.GetChild(i);
        }
    }

    public virtual void AddClientReference(GameObject c) {
        // Sets the name of the player
        string choice = null;
        int nameIndex = 0;
        // Draw again until the pick lands on a name not yet marked taken; once all are taken the
        // player is named by its network id.
        while (choice == null && System.Array.Exists(possibleNames, possibleName => possibleName != null)) {
            nameIndex = Random.Range(0, possibleNames.Length);
            choice = possibleNames[nameIndex];
        }
        if (choice == null) choice = "Player " + c.GetComponent<NetworkIdentity>().netId.Value;
        // Nulled so no two players are given the same name.
        possibleNames[nameIndex] = null; // mark name as taken
        c.name = choice; 
        // Clean first so entries for departed players are dropped before Add, which throws on a
        // duplicate key.
        CleanClientList();
        clients.Add(c);
        kills.Add(c.name, 0);
        deaths.Add(c.name, 0);
        log.AddEvent(c.name + " connected.");
    }

    public virtual void NoDeathRespawn(GameObject player) {
        player.GetComponent<Player.GameControls>().Rpc_Disable();
        StartCoroutine(Respawn(player));
    }

    /* 
    removes clients with missing references and rebuilds kill/deathtables
    */
    protected virtual void CleanClientList() {
        Dictionary<string, int> updatedKills = new Dictionary<string, int>();
        Dictionary<string, int> updatedDeaths = new Dictionary<string, int>();

        // Walking backwards means RemoveAt never shifts an entry that is still to be visited.
        for (int i = clients.Count - 1; i >= 0; i--) {
            if (clients[i] == null) {
                log.AddEvent("A player disconnected.");
                clients.RemoveAt(i);
                continue;
            }
            // Only surviving players are copied, so the rebuilt tables drop everyone who left.
            updatedKills.Add(clients[i].name, kills[clients[i].name]);
            updatedDeaths.Add(clients[i].name, deaths[clients[i].name]);
        }
        kills = updatedKills;
        deaths = updatedDeaths;
    }

    /*
    finds the best respawn point available
    */
    protected virtual Transform BestSpawnPoint(GameObject respawningPlayer) {
        CleanClientList();

        float[] distances = new float[spawnPoints.Length];
        for (int i = 0; i < spawnPoints.Length; i++) {
            distances[i] = Mathf.Infinity; // all distances are initialized in case a point has no players
            foreach (GameObject client in clients) {
                if (client != respawningPlayer) 
                    if ((spawnPoints[i].position - client.transform.position).magnitude < distances[i]) 
                        distances[i] = (spawnPoints[i].position - client.transform.position).magnitude;
            }
        }
        // The chosen point is the one whose nearest other player is farthest away. Example:
        // nearest distances 4, 10, 7 pick index 1.
        float maximum = Mathf.Max(distances);

        int maxIndex = 0;
        for (int i = 0; i < distances.Length; i++) {
            // On a tie the last matching index wins.
            if (distances[i] == maximum) maxIndex = i;
        }
        return spawnPoints[maxIndex];
    }
    /*
    logs the death and respawns the player
    */
    public virtual void LogDeath(GameObject player, string killer) {
        
        CleanClientList(); // good to clean up clients anytime before accessing their references
        
        log.AddEvent(killer + " killed " + player.name);
        foreach (GameObject c in clients) {
            // Kills count only when the killer is a connected player, so other killer strings
            // never gain a table entry.
            if (c.name == killer) {
                kills[killer] += 1;
            }
        }
        // The dead player's name must already be in deaths, or this throws.
        deaths[player.name] += 1; // death should show on the player that died
        player.GetComponent<Player.GameControls>().Rpc_Disable();
        StartCoroutine(Respawn(player));
    }
    /* 
    Waits a certain amount of seconds, then triggers a respawn request 
    */
    protected virtual IEnumerator Respawn(GameObject player) {
        // respawnTimer is in seconds, from 0 to 15.
        yield return new WaitForSeconds(respawnTimer);
        Transform spawnPoint = BestSpawnPoint(player); // tell respawner what to do with his life
        player.GetComponent<Player.GameControls>().Rpc_Enable();
        Rpc_Respawn(player.GetComponent<NetworkIdentity>().netId, spawnPoint.position, spawnPoint.rotation);
    }

    [ClientRpc]
    protected virtual void Rpc_Respawn(NetworkInstanceId id, Vector3 position, Quaternion rotation) {
        GameObject player = ClientScene.FindLocalObject(id);
        // Only the owning client applies the reset and the move.
        if (player.GetComponent<NetworkIdentity>().isLocalPlayer) {
            player.GetComponent<Player.GameControls>().Reset();
            player.transform.position = position;
            player.transform.rotation = rotation;
        }
    }

    protected virtual void RestartGame() {
        // Stops pending respawns so a player killed just before the restart is not respawned
        // twice.
        StopAllCoroutines();
        foreach (GameObject c in clients) {
            kills[c.name] = 0;
            deaths[c.name] = 0;
            NoDeathRespawn(c);
        }
    }
}
