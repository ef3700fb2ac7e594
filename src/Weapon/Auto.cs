/*
 * Fires automatically: every call made while the key is held goes on to the single-bullet firing
 * logic.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public class Auto : SingleBullet
    {
        public override void Fire(bool key, bool keydown, bool keyup)
        {
            if (!key) return;
            base.Fire(key, keydown, keyup);
        }
    }
}
