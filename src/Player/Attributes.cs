/*
 * Tracks a player's health, death flag and team. Damage from a teammate is ignored unless the team
 * is NULL. When health falls below zero, the player is marked dead, the held weapon is dropped
 * through Shooting, and the killer's name is reported to the GameManager. Reset restores full
 * health both locally and through a server command, and AssignTeam colours every ArmorColor child.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace Player
{
    public class Attributes : NetworkBehaviour
    {
        [SerializeField] private float maxHealth;
        /// <summary>
        /// As a SyncVar, this value set on the server is copied to clients.
        /// </summary>
        [SyncVar] private float currentHealth;

        private Team team;

        private bool dead;

        // Use this for initialization
        private void Start()
        {
            currentHealth = maxHealth;
        }

        public void ApplyDamage(float amount, Attributes attacker)
        {
            if (dead)
                return;
            Debug.Log(gameObject.name + " was Damaged " + amount + " points by " + attacker.gameObject.name);

            //If on the same team (and is not "teamless")
            if (team != Team.NULL && team == attacker.GetTeam()) return;

            currentHealth -= amount;
            // The test is strictly below zero, so a player left at exactly 0 stays alive: 10
            // health minus 10 damage gives 0 and no death.
            if (currentHealth < 0.0f)
            {
                Debug.Log("DYING BRO");
                Die(attacker.name);
            }
        }

        public void ApplyDamage(float amount, string attacker)
        {
            Debug.Log("Damaged " + amount + " points by " + attacker);
            currentHealth -= amount;
            // This overload has only the attacker's name, so there is no team comparison. The dead
            // flag keeps Die from running a second time.
            if (currentHealth < 0.0f && !dead)
                Die(attacker);
        }

        public void Die(string killer)
        {
            dead = true;
            GetComponent<Shooting>().Drop();
            FindObjectOfType<GameManager>().LogDeath(gameObject, killer);
        }

        public void Reset()
        {
            dead = false;
            currentHealth = maxHealth;
            // The same reset is sent to the server, so the synced health is restored there too.
            Cmd_ResetHealth();
        }

        [Command]
        private void Cmd_ResetHealth()
        {
            dead = false;
            currentHealth = maxHealth;
        }

        public void AssignTeam(Team v)
        {
            team = v;
            Color c;
            switch (team)
            {
                case Team.RED:
                    c = Color.red;
                    break;
                case Team.BLUE:
                    c = Color.blue;
                    break;
                // NULL and any other value are coloured black.
                default:
                    c = Color.black;
                    break;
            }
            foreach (ArmorColor armorColor in GetComponentsInChildren<ArmorColor>())
                armorColor.AssignColor(c);
        }

        public Team GetTeam()
        {
            return team;
        }
    }
}
