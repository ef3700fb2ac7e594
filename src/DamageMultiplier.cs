using UnityEngine;
using UnityEngine.Networking;

public class DamageMultiplier : MonoBehaviour {
    // This gets added to a player to multiply the damage deal output.
    public float value = 1f;
}
