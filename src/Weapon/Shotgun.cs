/*
 * An area-impact weapon that copies its reloading state into an animator bool every frame.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    public class Shotgun : AreaImpact
    {
        [SerializeField] private Animator animator;

        void Update()
        {
            animator.SetBool("reloading", IsReloading());
        }

    }
}
