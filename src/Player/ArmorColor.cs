/*
 * Tints the renderer's material with a random colour at start; AssignColor can later overwrite it
 * with a team colour.
 */
using UnityEngine;
namespace Player
{
    public class ArmorColor : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            Color c = new Color(Random.value, Random.value, Random.value);
            GetComponent<Renderer>().material.color = c;
        }

        public void AssignColor(Color c)
        {
            GetComponent<Renderer>().material.color = c;
        }
    }
}
