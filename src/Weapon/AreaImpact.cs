using UnityEngine;
using UnityEngine.Networking;

namespace Weapon
{
    /// <summary>
    /// Really basic shotgun
    /// </summary>
    public class AreaImpact : Weapon
    {
        [SerializeField] private float damage;
        [SerializeField] private float fireRate;
        [SerializeField] private float delayBetweenShots;
        [SerializeField] private float reloadTime;
        [SerializeField] private int clipSize;
        
        private int clipCurrent;

        [SerializeField] private AreaImpactHitbox hitbox;
        private void Start()
        {
            // Starts each weapon instance with a full clip.
            clipCurrent = clipSize;
            hitbox.gameObject.SetActive(false);
        }

        public override void Fire(bool key, bool keydown, bool keyup)
        {
            //If we're not firing and not delaying and not (reloading and out of ammo) and not out of ammo, fire
            if (!IsFiring() && !IsDelaying() && !(IsReloading() && clipCurrent == 0) && !(clipCurrent == 0))
            {
                // Firing with ammo left cancels a reload in progress and keeps the current clip
                // count.
                if (IsReloading() && clipSize > 0)
                    {
                        SetReloading(false);
                        CancelInvoke("Reload_End");
                    }
                clipCurrent--;
                // The hitbox stays active for fireRate seconds, and every player entering it
                // during that time takes damage.
                hitbox.gameObject.SetActive(true);
                SetFiring(true);
                Invoke("Fire_End", fireRate);
            }
        }

        /// <summary>
        /// The cycle runs fire, then delay, then an automatic reload once the clip is empty.
        /// </summary>
        private void Fire_End()
        {
            hitbox.gameObject.SetActive(false);
            SetFiring(false);
            SetDelaying(true);
            Invoke("Delay_End", delayBetweenShots);
        }

        private void Delay_End()
        {
            SetDelaying(false);
            if (clipCurrent == 0)
            {
                Reload();
            }
        }


        public override void Reload()
        {
            //If we're not firing and not delaying, and not reloading
            if (!IsFiring() && !IsDelaying() && !IsReloading())
            {
                SetReloading(true);
                Invoke("Reload_End", reloadTime);
            }
        }

        private void Reload_End()
        {
            SetReloading(false);
            clipCurrent = clipSize;
        }

        /// <summary>
        /// A full clip cannot be reloaded. Being in the middle of a reload does not block this
        /// check.
        /// </summary>
        public override bool CanReload()
        {
            //if not firing and not delaying, and we don't have a full clip
            return !IsFiring() && !IsDelaying() && !(clipCurrent == clipSize);
        }

        public void DealWithHit(Player.Attributes hit)
        {
            Debug.Log("shotting someone with my shotgun pew pew");
            // The attacker is the Attributes component on the weapon's root object and is passed
            // to the damage call as the source.
            Transform parent = transform;
            while (parent.parent != null) //Find root hierarchy
            {
                parent = parent.parent;
            }
            hit.ApplyDamage(damage, parent.GetComponent<Player.Attributes>());
        }
    }
}
