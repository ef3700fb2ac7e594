/*
 * Loads the scene named by the argument, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class UIFunctions : MonoBehaviour
{
    public void SceneGo(string x)
    {
        SceneManager.LoadScene(x);
    }
}
