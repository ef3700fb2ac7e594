using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public class FixedSpawner : NetworkBehaviour
    {
        /// <summary>
        /// This list is never assigned here, so Reset needs it set from elsewhere first.
        /// </summary>
        private List<SpawnerNode> nodes;

        public void Reset()
        {
            foreach (SpawnerNode node in nodes)
            {
                node.Spawn();
            }

        }
    }
}
