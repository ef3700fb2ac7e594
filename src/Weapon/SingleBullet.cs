/*
 * A hitscan weapon: each shot spends one round, casts a ray from the owning player's camera with
 * random spread, draws a two-point trail, and damages any Player-tagged hit scaled by its
 * DamageMultiplier. The firing flag blocks further shots until Fire_End runs fireRate seconds
 * later. Fire_End clears the trail and starts a reload if the clip is empty, and Reload_End
 * refills the clip after reloadTime.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace Weapon
{
    public abstract class SingleBullet : Weapon
    {
        [SerializeField] private float damage;
        [SerializeField] private float fireRate;
        [SerializeField] private float reloadTime;
        [SerializeField] private float range;
        [SerializeField] private int clipSize;
        private int clipCurrent;
        [SerializeField, Range(0.0f, 1.0f)] private float inaccuracyModifier;
        [SerializeField] private LineRenderer lR;
        [SerializeField] private Transform muzzle;

        // Use this for initialization
        void Start()
        {
            clipCurrent = clipSize;
        }

        public override void Fire(bool key, bool keydown, bool keyup)
        {
            if (IsFiring() || (IsReloading() && clipCurrent == 0) || clipCurrent == 0)
                return;
            // Rounds remain at this point, so a running reload is abandoned and its scheduled
            // Reload_End is cancelled, which leaves the clip at its current count.
            if (IsReloading() && clipSize > 0) { SetReloading(false); CancelInvoke("Reload_End"); }
            --clipCurrent;

            //Find root of object (player)
            Transform root = transform;
            // Walks up to the top-most transform, taken as the player, whose camera aims the shot
            // and whose Attributes are passed as the attacker.
            while (root.parent != null)
                root = root.parent;
            Camera camera = root.GetComponentInChildren<Camera>();//Find camera

            //Apply inaccuracy to vector
            Vector3 vec = camera.transform.TransformDirection(new Vector3(
                (1 - (2 * Random.value)) * inaccuracyModifier,
                (1 - (2 * Random.value)) * inaccuracyModifier,
                1.0f));

            // In camera space, x and y are each drawn uniformly from -modifier to +modifier while
            // z stays at 1. With a modifier of 0.1, a shot strays at most about 5.7 degrees on
            // each axis.
            Ray ray = new Ray(camera.transform.position, vec);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, range))
            {
                lR.positionCount = 2;
                lR.SetPosition(0, muzzle.transform.position);
                lR.SetPosition(1, hit.point);
                Rpc_BulletTrail(hit.point);

                if (hit.transform.CompareTag("Player"))
                {
                    float dealt = damage;
                    DamageMultiplier m = hit.transform.GetComponent<DamageMultiplier>();
                    if (m != null)
                        dealt *= m.value;
                    // For example, 20 damage on a part with multiplier 2 deals 40 to the
                    // Attributes found on the hit object or its parents.
                    hit.transform.GetComponentInParent<Player.Attributes>().ApplyDamage(dealt, root.GetComponent<Player.Attributes>());
                }
            }
            else
            {
                lR.positionCount = 2;
                lR.SetPosition(0, muzzle.transform.position);
                lR.SetPosition(1, ray.GetPoint(range));
            }

            SetFiring(true);
            Invoke("Fire_End", fireRate);
        }

        [ClientRpc]
        private void Rpc_BulletTrail(Vector3 end)
        {
            if (isServer) return;
            lR.positionCount = 2;
            lR.SetPosition(0, muzzle.transform.position);
            lR.SetPosition(1, end);
        }

        [ClientRpc]
        private void Rpc_EndBulletTrail()
        {
            if (isServer) return;
            lR.positionCount = 0;
        }

        private void Fire_End()
        {
            SetFiring(false);
            lR.positionCount = 0;
            Rpc_EndBulletTrail();
            if (clipCurrent == 0) Reload();
        }

        public override void Reload()
        {
            if (IsFiring() || IsReloading())
                return;
            SetReloading(true);
            Invoke("Reload_End", reloadTime);
        }

        private void Reload_End()
        {
            SetReloading(false);
            clipCurrent = clipSize;
        }

        public override bool CanReload()
        {
            // Returns true whenever the weapon is not firing and the clip is not full; Reload
            // itself still refuses while a reload is already running.
            return !IsFiring() && clipCurrent != clipSize;
        }
    }
}
