/*
 * Sets its own animator's "reloading" flag from the inherited reload state every frame.
 */
using UnityEngine;

namespace Weapon
{
    public class SMG : Auto
    {
        [SerializeField] private Animator animator;

        private void Update()
        {
            animator.SetBool("reloading", IsReloading());
        }
    }
}
