/*
 * Runs team deathmatch on top of GameManager: each joining player goes to the smaller team, each
 * counted kill raises the killer's team total, and the first team to reach killsToWin triggers a
 * restart. Team sizes and totals live here, and each change is followed by a scoreboard refresh
 * with the current lists and totals.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TDMManager : GameManager {
    /*
    The Team Deathmatch Mode, there are two teams red and blue that are all trying to get y kills as a team.
    Don't lose all your self-respect trying to play this mode.
    */

    [SerializeField]
    private TDMScoreboard scoreboard;
    [SerializeField]
    private int killsToWin;

    private int redKills;
    private int blueKills;

    private int redTeamPlayerCount;
    private int blueTeamPlayerCount;

    private void Start() {
        OnStart();
        scoreboard.InitializeScoreboard(killsToWin.ToString()); // init score to win
    }

    public override void AddClientReference(GameObject c) {
        base.AddClientReference(c);
        // Ties go to red, so with 2 and 2 the new player joins red, and with 3 red and 2 blue the
        // next one joins blue.
        Team t = (redTeamPlayerCount <= blueTeamPlayerCount ? Team.RED : Team.BLUE);
        c.GetComponent<Player.Attributes>().AssignTeam(t);
        if (t == Team.RED) {
            redTeamPlayerCount++;
        } else if (t == Team.BLUE) {
            blueTeamPlayerCount++;
        }
        scoreboard.UpdateScoreboard(clients, kills, deaths, redKills, blueKills);
    }

    protected override void CleanClientList() {
        base.CleanClientList();
        // Counts are rebuilt from the surviving clients, so disconnects free up team slots; the
        // base AddClientReference runs this before the new player is added.
        redTeamPlayerCount = 0;
        blueTeamPlayerCount = 0;
        foreach (GameObject c in clients) {
            Team t = c.GetComponent<Player.Attributes>().GetTeam();
            if (t == Team.RED) {
                redTeamPlayerCount++;
            } else if (t == Team.BLUE) {
                blueTeamPlayerCount++;
            }
        }
        scoreboard.UpdateScoreboard(clients, kills, deaths, redKills, blueKills);
    }

    public override void LogDeath(GameObject player, string killer) {
        base.LogDeath(player, killer);
        // Only a killer that is a connected player adds to a team total; Find looks the killer up
        // by its object name.
        if (kills.ContainsKey(killer)) {
            Team t = GameObject.Find(killer).GetComponent<Player.Attributes>().GetTeam();
            if (t == Team.RED) {
                redKills += 1;
            } else if (t == Team.BLUE) {
                blueKills += 1;
            }
        }
        if (redKills >= killsToWin) {
            Debug.Log("RED TEAM WINS");
            RestartGame();
        }
        if (blueKills >= killsToWin) {
            Debug.Log("BLUE TEAM WINS");
            RestartGame();
        }
        scoreboard.UpdateScoreboard(clients, kills, deaths, redKills, blueKills);
    }

    protected override void RestartGame() {
        base.RestartGame();
        redKills = 0;
        blueKills = 0;
        scoreboard.UpdateScoreboard(clients, kills, deaths, redKills, blueKills);
    }
}
