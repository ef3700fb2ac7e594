/*
 * Splits a networked player's parts by ownership. On every copy but the local player's, the listed
 * behaviours are switched off, and on the local player's own copy the listed objects are destroyed
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DeleteComponents : NetworkBehaviour
{
    [SerializeField] private List<GameObject> hiddenLocalObjects;
    [SerializeField] private List<Behaviour> components;
    void Start ()
    {
        if (!isLocalPlayer)
        {
            foreach (Behaviour b in components)
            {
                b.enabled = false;
            }
        }
        else
        {
            foreach (GameObject g in hiddenLocalObjects)
            {
                Destroy(g);
            }
        }
    }
}
