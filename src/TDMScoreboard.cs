/*
 * Shows team deathmatch standings as six text columns, names, kills and deaths for red and for
 * blue, built on the server from the player list and score tables and sent to every client in one
 * RPC. InitializeScoreboard only sets the kills-to-win label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class TDMScoreboard : Scoreboard {
    private string red_names;
    private string red_kills;
    private string red_deaths;
    private string blue_names;
    private string blue_kills;
    private string blue_deaths;
    
    [SerializeField]
    private Text scoreToWin_Text;

    [SerializeField]
    private Text red_names_Txt;
    [SerializeField]
    private Text red_kills_Txt;
    [SerializeField]
    private Text red_deaths_Txt;

    [SerializeField]
    private Text blue_names_Txt;
    [SerializeField]
    private Text blue_kills_Txt;
    [SerializeField]
    private Text blue_deaths_Txt;

    /* 
    Initializes scoreboard text such as score to win
    */
    public void InitializeScoreboard(string killsToWin)
    {
        scoreToWin_Text.text = "Kills to Win:  " + killsToWin;
    }

    /*
    Updates red and blue team player names, kills, and deaths.
    */
    public void UpdateScoreboard(List<GameObject> n, Dictionary<string,int> k, Dictionary<string,int> d, int redKills, int blueKills) {
        red_names = "";
        red_kills = "";
        red_deaths = "";
        blue_names = "";
        blue_kills = "";
        blue_deaths = "";
        // Each player goes to its own team's columns in client-list order, so row i matches across
        // that team's three columns; a player whose team is neither red nor blue appears in
        // neither. k and d must contain every listed name or the lookup throws.
        foreach (GameObject c in n) {
            Team t = c.GetComponent<Player.Attributes>().GetTeam();
            if (t == Team.RED) {
                red_names += c.name + "\n";
                red_kills += k[c.name].ToString() + "\n";
                red_deaths += d[c.name].ToString() + "\n";
            } else if (t == Team.BLUE) {
                blue_names += c.name + "\n";
                blue_kills += k[c.name].ToString() + "\n";
                blue_deaths += d[c.name].ToString() + "\n";
            }
        }
        Rpc_Update(red_names, red_kills, red_deaths, blue_names, blue_kills, blue_deaths);
    }

    [ClientRpc]
    private void Rpc_Update(string r_n, string r_k, string r_d, string b_n, string b_k, string b_d) {
        red_names_Txt.text = r_n;
        red_kills_Txt.text = r_k;
        red_deaths_Txt.text = r_d;
        blue_names_Txt.text = b_n;
        blue_kills_Txt.text = b_k;
        blue_deaths_Txt.text = b_d;
    }
}
