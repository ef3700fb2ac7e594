using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the example's own scene and drives it frame by frame, with the output captured.
/// </summary>
public abstract class GameTest
{
    private static readonly FieldInfo namePool = typeof(GameManager).GetField("possibleNames", BindingFlags.NonPublic | BindingFlags.Static);
    private static readonly string[] freshNames = (string[])((string[])namePool.GetValue(null)).Clone();

    protected Game game;
    protected StringWriter output;

    protected GameObject P1 { get { return game.Player1; } }
    protected GameObject P2 { get { return game.Player2; } }

    [SetUp]
    public void CaptureOutput()
    {
        output = new StringWriter();
        Console.SetOut(output);
    }

    [TearDown]
    public void RestoreOutput()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.That(output.ToString(), Does.Not.Contain("Exception"), "no script failed");
    }

    /// <summary>
    /// The lobby of a fresh process: the six names are back in the pool.
    /// </summary>
    protected void Begin(string mode = "ffa", bool client = false)
    {
        namePool.SetValue(null, freshNames.Clone());
        UnityEngine.Random.InitState(7);
        game = Game.Start(mode, client);
    }

    /// <summary>
    /// The host starts the match and both players spawn: player 1 at Spawn A facing player 2 at Spawn B.
    /// </summary>
    protected void StartMatch(string mode = "ffa")
    {
        Begin(mode);
        game.Line("click StartButton");
        Frames(260);
    }

    protected void Frames(int count, string input = "")
    {
        game.Line(count + " " + input);
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected int Count(string line)
    {
        return output.ToString().Split(line).Length - 1;
    }

    protected static bool Hidden(GameObject player)
    {
        return player.transform.localScale.magnitude == 0;
    }

    protected static void Damage(GameObject victim, float amount, GameObject attacker)
    {
        victim.GetComponent<Player.Attributes>().ApplyDamage(amount, attacker.GetComponent<Player.Attributes>());
    }

    protected static T Held<T>(GameObject player) where T : Weapon.Weapon
    {
        return Util.FindInChildren(player, "Hand").GetComponentInChildren<T>();
    }

    /// <summary>
    /// A copy of the player that no input channel is bound to, as another peer's player shows here.
    /// </summary>
    protected GameObject RemoteCopy(Vector3 position)
    {
        GameObject copy = UnityEngine.Object.Instantiate(game.PlayerPrefab);
        copy.transform.position = position;
        UnityEngine.Networking.NetworkServer.Spawn(copy);
        Frames(1);
        copy.GetComponent<Player.GameControls>().Enable();
        return copy;
    }
}
