/*
 * Shows the free-for-all standings as three parallel text columns, names, kills and deaths, built
 * on the server and sent to every client in one RPC; a separate call sets the kills-to-win label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class FFAScoreboard : Scoreboard {
    private string names;
    private string kills;
    private string deaths;

    [SerializeField]
    private Text scoreToWin_Text;
    [SerializeField]
    private Text names_Txt;
    [SerializeField]
    private Text kills_Txt;
    [SerializeField]
    private Text deaths_Txt;

    /* 
    Initializes scoreboard text such as score to win
    */
    public void InitializeScoreboard(string killsToWin)
    {
        scoreToWin_Text.text = "Kills to Win:  " + killsToWin;
    }

    /*
    Updates names, kills, and deaths on scoreboard.
    */
    public void UpdateScoreboard(List<GameObject> n, Dictionary<string,int> k, Dictionary<string,int> d) {
        names = "";
        kills = "";
        deaths = "";
        // Row order follows the client list, so line i of each column is the same player; k and d
        // must hold every listed name or the lookup throws.
        foreach (GameObject c in n) {
            names += c.name + "\n";
            kills += k[c.name].ToString() + "\n";
            deaths += d[c.name].ToString() + "\n";
        }
        Rpc_Update(names, kills, deaths);
    }

    [ClientRpc]
    private void Rpc_Update(string n, string k, string d) {
        names_Txt.text = n;
        kills_Txt.text = k;
        deaths_Txt.text = d;
    }
}
