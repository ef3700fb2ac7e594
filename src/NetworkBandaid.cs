using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Sometimes the init of spawned objects seems to be lacking,
/// so the server spawns the scene objects again after a scene load.
/// </summary>
public class NetworkBandaid : NetworkBehaviour
{
    private void Awake()
    {
        // Removed again in OnDestroy, so a destroyed bandaid no longer answers later scene loads.
        SceneManager.sceneLoaded += OnLoad;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnLoad;
    }

    private void OnLoad(Scene scene, LoadSceneMode l)
    {
        if (isServer)
        {
            
            print("spawn dam u");
            // The one-second delay gives the new scene time to finish before the spawn pass.
            Invoke("SpawnObjects", 1);
        }
    }

    void SpawnObjects()
    {
        NetworkServer.SpawnObjects();
    }
}
