/*
 * Passes the player's movement, rotation, weapon and action state to an Animator's parameters.
 * Every setter does nothing when no animator is assigned, and Reset returns the movement and
 * weapon-holding parameters to idle.
 */
using UnityEngine;
namespace Player
{
    public class Animations : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        public void SetMovement(float horz, float vert)
        {
            if (animator == null) return;
            // Inputs whose absolute values add up to less than 0.05 count as standing still. For
            // example, (0.03, -0.01) sums to 0.04, so only "moving" is cleared and the last right
            // and forward values stay as they were.
            if (Mathf.Abs(horz) + Mathf.Abs(vert) < 0.05f)
                animator.SetBool("moving", false);
            else
            {
                animator.SetBool("moving", true);
                animator.SetFloat("right", horz);
                animator.SetFloat("forward", vert);
            }
        }

        public void UpdateRotation (float rate)
        {
            if (animator == null) return;
            // Rate is added to the current rotation and the result is clamped to 0..1, so 0.9 plus
            // 0.3 stays at 1 and 0.1 minus 0.3 stays at 0.
            float rotation = Mathf.Clamp01(animator.GetFloat("rotation") + rate);
            animator.SetFloat("rotation", rotation);
        }

        public void SetPickup(bool value)
        {
            if (animator == null) return;
            animator.SetBool("holdingWeapon", value);
        }

        public void SetWeapon(int value)
        {
            if (animator == null) return;
            animator.SetInteger("weaponID", value);
        }

        public void SetFiring(bool value)
        {
            if (animator == null) return;
            animator.SetBool("firing", value);
        }

        public void SetReloading(bool value)
        {
            if (animator == null) return;
            animator.SetBool("reloading", value);
        }

        public void Reset()
        {
            if (animator == null) return;
            animator.SetBool("moving", false);
            animator.SetFloat("right", 0.0f);
            animator.SetFloat("forward", 0.0f);
            animator.SetBool("holdingWeapon", false);
        }
    }
}
