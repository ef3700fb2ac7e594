/*
 * Fires once per press: only a call on the frame the key goes down reaches the base firing logic.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public class SemiAuto : SingleBullet
    {

        public override void Fire(bool key, bool keydown, bool keyup)
        {
            if (!keydown) return;
            base.Fire(key, keydown, keyup);
        }
    }
}
