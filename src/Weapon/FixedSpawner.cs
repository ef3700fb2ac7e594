using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public class FixedSpawner : NetworkBehaviour
    {
        /// <summary>
        /// The nodes, as the scene sets them.
        /// </summary>
        [SerializeField] private List<SpawnerNode> nodes;

        public void Reset()
        {
            foreach (SpawnerNode node in nodes)
            {
                node.Spawn();
            }

        }
    }
}
