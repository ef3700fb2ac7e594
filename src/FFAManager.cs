using UnityEngine;
using UnityEngine.Networking;

public class FFAManager : GameManager {
    /*
    The Free-For-All gamemode, players dont have teams. First one to y kills wins
    Don't lose all your self-respect trying to play this mode.
    */

    private FFAScoreboard scoreboard;

    [SerializeField]
    private int killsToWin;

    private void Start() {
        OnStart();
        scoreboard = FindObjectOfType<FFAScoreboard>(); // can see the scoreboard now
        scoreboard.InitializeScoreboard(killsToWin.ToString()); // init score to win
    }

    public override void AddClientReference(GameObject c) {
        base.AddClientReference(c);
        // The board is refreshed after every change to clients, kills or deaths.
        scoreboard.UpdateScoreboard(clients, kills, deaths);
    }

    protected override void CleanClientList() {
        base.CleanClientList();
        scoreboard.UpdateScoreboard(clients, kills, deaths);
    }

    public override void LogDeath(GameObject player, string killer) {
        base.LogDeath(player, killer);
        // The key check skips killer strings that are not a connected player's name, so they can
        // never win.
        if (kills.ContainsKey(killer) && kills[killer] >= killsToWin) {
            Debug.Log(killer + " wins!");
            RestartGame();
        }
        // This also runs after a restart, so the board shows the zeroed scores.
        scoreboard.UpdateScoreboard(clients, kills, deaths);
    }

    protected override void RestartGame() {
        base.RestartGame();
        scoreboard.UpdateScoreboard(clients, kills, deaths);
    }
}
