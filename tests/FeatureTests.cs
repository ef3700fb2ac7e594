/*
 * Exercises each game feature end to end through the GameTest helpers. A test first opens a seeded
 * lobby or a started match. It then advances the scene with Frames, which sends a frame count and
 * an input line to the game, and reads back UI text, transforms and captured console output. Text
 * after a bar in an input line drives player 2, as the shotgun pickup shows. Many timing checks
 * bracket a change between two frame counts, so they pin only its window and not its exact frame.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Networking;
using Weapon;

/// <summary>
/// One test for each feature of the game, played as the example plays it.
/// </summary>
public class FeatureTests : GameTest
{
    [Test]
    public void Lobby()
    {
        // A client lobby shows no start button, and even a direct LoadGame call followed by 120
        // frames spawns no level.
        Begin(client: true);
        Assert.That(Text("Header"), Is.EqualTo("Waiting for host"));
        Assert.That(GameObject.Find("StartButton"), Is.Null);
        Object.FindObjectOfType<SetupGame>().LoadGame();
        Frames(120);
        Assert.That(GameObject.Find("SpawnPoints"), Is.Null);

        // Begin again replaces the game with a fresh host lobby, whose start button loads the
        // level within one frame.
        Begin();
        Assert.That(Text("Header"), Is.EqualTo("You are the host"));
        game.Line("click StartButton");
        Frames(1);
        Assert.That(GameObject.Find("SpawnPoints"), Is.Not.Null);
    }

    [Test]
    public void MatchStart()
    {
        Begin();
        game.Line("click StartButton");
        // At 98 frames after the click the lobby is gone and the level and manager exist, but
        // player 1 still has its default name; two frames later, 100 in all, both players carry
        // distinct names from the pool.
        Frames(98);
        Assert.That(GameObject.Find("LobbyCanvas"), Is.Null);
        Assert.That(GameObject.Find("SpawnPoints"), Is.Not.Null);
        Assert.That(GameObject.Find("FFAManager"), Is.Not.Null);
        Assert.That(P1.name, Is.EqualTo("Player 1"));
        Frames(2);
        Assert.That(P1.name, Is.Not.EqualTo(P2.name).And.Not.EqualTo("Player 1"));
        Assert.That(Text("Names"), Is.EqualTo(P1.name + "\n" + P2.name + "\n"));
        Assert.That(Text("Kills"), Is.EqualTo("0\n0\n"));
        Assert.That(Text("Deaths"), Is.EqualTo("0\n0\n"));
        Assert.That(Text("EventText"), Does.Contain(P1.name + " connected.").And.Contain(P2.name + " connected."));
        // At 100 frames player 1 is still hidden; 151 frames later, 251 since the click, both are
        // shown and player 1 is at Spawn A with z = -10, which is why StartMatch waits 260 frames.
        Assert.That(Hidden(P1), Is.True);
        Frames(151);
        Assert.That(Hidden(P1) || Hidden(P2), Is.False);
        Assert.That(P1.transform.position.z, Is.EqualTo(-10).Within(0.01));

        GameManager manager = Object.FindObjectOfType<GameManager>();
        GameObject joined = null;
        // Joins players 3 to 7 on a worker thread with a five second limit each; Begin refills a
        // pool of six names, so once players 1 to 6 have taken them the seventh gets a name built
        // from its netId.
        for (int count = 3; count <= 7; count++)
        {
            joined = RemoteCopy(Vector3.zero);
            Assert.That(System.Threading.Tasks.Task.Run(() => manager.AddClientReference(joined)).Wait(5000), Is.True, "a join never hangs");
        }
        Assert.That(joined.name, Is.EqualTo("Player " + joined.GetComponent<NetworkIdentity>().netId.Value));
    }

    [Test]
    public void SpawnAndRespawn()
    {
        StartMatch();
        // Player 1 is moved near Spawn B so that player 2's respawn can be expected at Spawn A, z
        // = -10.
        P1.transform.position = new Vector3(0, 0, 8);
        Damage(P2, 200, P1);
        // Death hides player 2 (scale zero) and stops its rigidbody; it is still hidden at 141
        // frames and shown by 151, so the respawn delay lies in that window, and it comes back
        // with a pistol and full health.
        Frames(1);
        Assert.That(Hidden(P2), Is.True);
        Assert.That(P2.GetComponent<Rigidbody>().velocity.magnitude, Is.Zero);
        Frames(140);
        Assert.That(Hidden(P2), Is.True);
        Frames(10);
        Assert.That(Hidden(P2), Is.False);
        Assert.That((P2.transform.position - new Vector3(0, 0, -10)).magnitude, Is.LessThan(0.01));
        Assert.That(Held<SemiAuto>(P2), Is.Not.Null);
        Damage(P2, 100, P1);
        Frames(1);
        Assert.That(Hidden(P2), Is.False, "full health after the respawn");
    }

    [Test]
    public void FreeForAll()
    {
        StartMatch();
        // Each pass kills player 2 once and waits 160 frames, past the respawn window; after the
        // third kill the win line appears once and every kill and death resets to zero.
        for (int kill = 1; kill <= 3; kill++)
        {
            Assert.That(Text("Kills"), Is.EqualTo((kill - 1) + "\n0\n"));
            Damage(P2, 200, P1);
            Frames(160);
        }
        Assert.That(Count(P1.name + " wins!"), Is.EqualTo(1));
        Assert.That(Text("Kills"), Is.EqualTo("0\n0\n"));
        Assert.That(Text("Deaths"), Is.EqualTo("0\n0\n"));
    }

    [Test]
    public void TeamDeathmatch()
    {
        StartMatch("tdm");
        Assert.That(Text("RedNames"), Is.EqualTo(P1.name + "\n"));
        Assert.That(Text("BlueNames"), Is.EqualTo(P2.name + "\n"));
        // In team deathmatch player 1 goes to red and player 2 to blue, and each body colour
        // follows the team.
        Assert.That(Util.FindInChildren(P1, "Body").GetComponent<Renderer>().material.color, Is.EqualTo(Color.red));
        Assert.That(Util.FindInChildren(P2, "Body").GetComponent<Renderer>().material.color, Is.EqualTo(Color.blue));
        // Player 1 dealing 200 to itself stays visible, since the attacker is on its own team.
        Damage(P1, 200, P1);
        Frames(1);
        Assert.That(Hidden(P1), Is.False, "damage from a team mate is ignored");
        for (int kill = 1; kill <= 3; kill++)
        {
            Damage(P2, 200, P1);
            Frames(160);
        }
        // Three red kills end the round with one RED TEAM WINS line and reset the team lists.
        Assert.That(Count("RED TEAM WINS"), Is.EqualTo(1));
        Assert.That(Text("RedKills"), Is.EqualTo("0\n"));
        Assert.That(Text("BlueDeaths"), Is.EqualTo("0\n"));
    }

    [Test]
    public void ScoreboardToggle()
    {
        StartMatch();
        // The scoreboard canvas starts off; a Backtab line turns it on and it stays on while
        // Backtab is held for three frames.
        Canvas board = GameObject.Find("Scoreboard").GetComponent<Canvas>();
        Assert.That(board.enabled, Is.False);
        game.Line("Backtab");
        Assert.That(board.enabled, Is.True);
        Frames(3, "Backtab");
        Assert.That(board.enabled, Is.True);
        Frames(1);
        game.Line("| Backtab");
        Assert.That(board.enabled, Is.False);
    }

    [Test]
    public void EventLog()
    {
        Begin();
        game.Line("click StartButton");
        // After 100 frames the connection entries are at full alpha; 50 frames later the first
        // entry has faded to alpha cc.
        Frames(100);
        string joined = Text("EventText");
        Assert.That(joined, Does.Contain("<color=#ffffffff>" + P1.name + " connected.</color>"));
        Frames(50);
        Assert.That(Text("EventText"), Does.StartWith("<color=#ffffffcc>" + P1.name + " connected.</color>"), "entries fade");
        Damage(P2, 200, P1);
        // The kill entry is appended at the end at once, without waiting a frame.
        Assert.That(Text("EventText"), Does.EndWith("<color=#ffffffff>" + P1.name + " killed " + P2.name + "</color>\n"));
        // Destroying player 2 and waiting one frame logs a disconnect; one more entry then pushes
        // the log past capacity and drops player 1's connection, and 300 frames with no new
        // entries fade every entry out.
        Object.Destroy(P2);
        Frames(1);
        Damage(P1, 200, P1);
        Assert.That(Text("EventText"), Does.Contain("A player disconnected."));
        Object.FindObjectOfType<global::EventLog>().AddEvent("sixth");
        Assert.That(Text("EventText"), Does.Not.Contain(P1.name + " connected.").And.EndWith("sixth</color>\n"), "the oldest goes at capacity");
        Frames(300);
        Assert.That(Text("EventText"), Is.Empty);
    }

    [Test]
    public void Movement()
    {
        StartMatch();
        Rigidbody body = P1.GetComponent<Rigidbody>();
        // Fifty frames of forward input bring the speed to 5 and carry player 1 from z = -10 to
        // about -5.5; ten idle frames then stop it.
        Frames(50, "Vertical=1");
        Assert.That(body.velocity.z, Is.EqualTo(5).Within(0.05));
        Assert.That(P1.transform.position.z, Is.EqualTo(-5.5).Within(0.5));
        Frames(10);
        Assert.That(body.velocity.magnitude, Is.LessThan(0.1));
        // Fifty frames of rotation turn player 1 to face +x, so the next forward input moves along
        // x.
        Frames(50, "Rotate_X=1 Rotate_Y=1");
        Assert.That((P1.transform.forward - Vector3.right).magnitude, Is.LessThan(0.01));
        Assert.That(P1.GetComponent<Animator>().GetFloat("rotation"), Is.GreaterThan(0));
        Frames(50, "Vertical=1");
        Assert.That(body.velocity.x, Is.EqualTo(5).Within(0.05));
        // A jump lifts the player within ten frames; a second jump in mid-air adds no upward
        // speed, while sideways input still steers without the horizontal speed passing 5.
        game.Line("Jump");
        Frames(10);
        float rising = body.velocity.y;
        Assert.That(P1.transform.position.y, Is.GreaterThan(0.1));
        game.Line("Jump");
        Frames(1);
        Assert.That(body.velocity.y, Is.LessThan(rising), "no jump in the air");
        Frames(20, "Horizontal=-1");
        Assert.That(body.velocity.z, Is.GreaterThan(1), "steering in the air");
        Assert.That(new Vector3(body.velocity.x, 0, body.velocity.z).magnitude, Is.LessThanOrEqualTo(5.01));
    }

    [Test]
    public void PickupAndDrop()
    {
        StartMatch();
        SemiAuto pistol = Held<SemiAuto>(P1);
        // Thirty-two frames forward bring player 1 to the SMG; Interact swaps it in and unparents
        // the pistol, which settles at y = 0.1 within 60 frames.
        Frames(32, "Vertical=1");
        game.Line("Interact");
        SMG smg = Held<SMG>(P1);
        Assert.That(smg, Is.Not.Null);
        Assert.That(pistol.transform.parent, Is.Null);
        Frames(60);
        Assert.That(pistol.transform.position.y, Is.EqualTo(0.1).Within(0.01), "the dropped pistol lies on the floor");
        // The dropped SMG is picked up again after 30 frames and survives, while the pistol, on
        // the floor for 320 frames by the check, is gone.
        game.Line("Drop");
        Frames(30);
        Assert.That(smg.transform.parent, Is.Null);
        game.Line("Interact");
        Assert.That(Held<SMG>(P1), Is.EqualTo(smg));
        Frames(230);
        Assert.That(smg == null, Is.False, "picked up again before it despawned");
        Assert.That(pistol == null, Is.True, "despawned after DespawnTime");
    }

    [Test]
    public void HitScanFire()
    {
        StartMatch();
        // A single Fire draws a two-point trail ending at z = 9.8; holding Fire for 30 frames
        // still lands one shot, and the trail is cleared by then.
        game.Line("Fire");
        LineRenderer trail = Held<SemiAuto>(P1).GetComponent<LineRenderer>();
        Assert.That(trail.positionCount, Is.EqualTo(2));
        Assert.That(trail.GetPosition(1).z, Is.EqualTo(9.8).Within(0.01));
        Frames(30, "Fire");
        Assert.That(Count("was Damaged 40 points by " + P1.name), Is.EqualTo(1), "one shot a press, twice the damage on the head");
        Assert.That(trail.positionCount, Is.Zero);

        // With the SMG in hand and player 2 moved to z = -3, the captured output is cleared so
        // that Count sees only the 15 frames of held fire, which land three 16-point hits.
        Frames(32, "Vertical=1");
        game.Line("Interact");
        P2.transform.position = new Vector3(0, 0, -3);
        Frames(2);
        output.GetStringBuilder().Clear();
        Frames(15, "Fire");
        Assert.That(Count("was Damaged 16 points"), Is.EqualTo(3), "the SMG fires while held");
    }

    [Test]
    public void Shotgun()
    {
        StartMatch();
        // Player 2 picks up the shotgun; a remote copy beside player 1 puts two players in the
        // area hitbox, which turns on at the Fire line itself.
        Frames(32, "| Vertical=1");
        game.Line("| Interact");
        Shotgun shotgun = Held<Shotgun>(P2);
        Assert.That(shotgun, Is.Not.Null);
        P1.transform.position = new Vector3(0, 0, 4);
        GameObject other = RemoteCopy(new Vector3(-1, 0, 4.5f));
        GameObject hitbox = shotgun.GetComponentInChildren<AreaImpactHitbox>(true).gameObject;
        game.Line("| Fire");
        Assert.That(hitbox.activeSelf, Is.True);
        // One frame later four damage lines name player 2; ten frames on the hitbox is off again.
        Frames(1);
        Assert.That(Count("by " + P2.name), Is.EqualTo(4), "body and head of each player in the hitbox");
        Frames(10);
        Assert.That(hitbox.activeSelf, Is.False);
        // With both targets moved to z = -5, 30 frames of held fire add no hits; after 20 more the
        // clip is not yet reloading, and 60 idle frames later it is.
        P1.transform.position = other.transform.position = new Vector3(0, 0, -5);
        Frames(30, "| Fire");
        Assert.That(Count("by " + P2.name), Is.EqualTo(4), "a delay between shots");
        Frames(20, "| Fire");
        Assert.That(shotgun.IsReloading(), Is.False);
        Frames(60);
        Assert.That(shotgun.IsReloading(), Is.True, "an empty clip reloads");
    }

    [Test]
    public void DamageAndDeath()
    {
        StartMatch();
        // Walking from (5, 0, -2) for 75 frames crosses lava once for 30 points; 70 more leave
        // player 1 alive, and one more point kills it and credits player 2 in the second row.
        P1.transform.position = new Vector3(5, 0, -2);
        Frames(75, "Vertical=1");
        Assert.That(P1.transform.position.z, Is.GreaterThan(1.5));
        Assert.That(Count("Damaged 30 points by Lava"), Is.EqualTo(1));
        Damage(P1, 70, P2);
        Frames(1);
        Assert.That(Hidden(P1), Is.False, "exactly zero health is alive");
        Damage(P1, 1, P2);
        Frames(1);
        Assert.That(Hidden(P1), Is.True);
        Assert.That(Text("Kills"), Is.EqualTo("0\n1\n"));
    }

    [Test]
    public void WeaponSpawnPoints()
    {
        StartMatch();
        // Taking the SMG hides the node's canvas; the node still has a single child after 991
        // frames and holds a new SMG by 1011.
        GameObject node = GameObject.Find("SMGNode");
        Canvas canvas = node.GetComponentInChildren<Canvas>();
        Assert.That(canvas.enabled, Is.True);
        Frames(32, "Vertical=1");
        game.Line("Interact");
        Frames(1);
        Assert.That(canvas.enabled, Is.False);
        Frames(990);
        Assert.That(node.transform.childCount, Is.EqualTo(1));
        Frames(20);
        Assert.That(node.GetComponentInChildren<SMG>(), Is.Not.Null, "again pickupTimeLimit after it was taken");
        Assert.That(canvas.enabled, Is.True);

        // A weapon picked up and dropped at once is replaced between 490 and 510 frames after the
        // drop.
        game.Line("Interact");
        game.Line("Drop");
        Frames(490);
        Assert.That(node.transform.childCount, Is.EqualTo(1));
        Frames(20);
        Assert.That(node.GetComponentInChildren<SMG>(), Is.Not.Null, "again despawnTimeLimit after it was gone");

        // Reset after the SMG is taken again refills the SMG node at once and leaves the pistol
        // node with two children.
        game.Line("Interact");
        Object.FindObjectOfType<FixedSpawner>().Reset();
        Assert.That(node.GetComponentInChildren<SMG>(), Is.Not.Null);
        Assert.That(GameObject.Find("PistolNode").transform.childCount, Is.EqualTo(2));
    }

    [Test]
    public void NetworkSync()
    {
        StartMatch();
        GameObject remote = RemoteCopy(new Vector3(3, 0, 3));
        Frames(20, "Vertical=1");
        Animator animator = P1.GetComponent<Animator>();
        NetworkWriter writer = new NetworkWriter();
        // Player 1's animator parameters pass through the array writer and reader before delivery,
        // so the check covers the wire format as well as the RPC.
        CustomNetworkSync.MyAnimatorParameter[] sent = animator.parameters
            .Select(p => new CustomNetworkSync.MyAnimatorParameter(p.name, p.type.ToString()) { _bool = animator.GetBool(p.name), _float = animator.GetFloat(p.name), _int = animator.GetInteger(p.name) }).ToArray();
        Unity.GeneratedNetworkCode._WriteArrayMyAnimatorParameter_None(writer, sent);
        CustomNetworkSync.MyAnimatorParameter[] received = Unity.GeneratedNetworkCode._ReadArrayMyAnimatorParameter_None(new NetworkReader(writer.ToArray()));
        Deliver(remote, "Rpc_SyncAnimator", received);
        Deliver(remote, "Rpc_SyncTransform", P1.transform.localPosition, P1.transform.localRotation, P1.GetComponent<Rigidbody>().velocity);
        Assert.That(remote.GetComponent<Animator>().GetBool("moving"), Is.True);
        Assert.That(remote.GetComponent<Animator>().GetFloat("forward"), Is.EqualTo(1));
        Assert.That(remote.transform.position.z, Is.EqualTo(P1.transform.position.z));
        Assert.That(remote.GetComponent<Rigidbody>().velocity.z, Is.GreaterThan(4));

        // An RPC delivered to player 1 itself must leave its position alone.
        Deliver(P1, "Rpc_SyncTransform", Vector3.zero, Quaternion.identity, Vector3.zero);
        Assert.That(P1.transform.position.z, Is.Not.Zero, "the sender ignores its own echo");

        CustomNetworkSync sync = P1.GetComponent<CustomNetworkSync>();
        // The non-public paused field is read by reflection; PauseSync(1) keeps it set for 49
        // frames and clears it on the 50th.
        System.Reflection.FieldInfo paused = typeof(CustomNetworkSync).GetField("paused", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        sync.PauseSync(1);
        Frames(49);
        Assert.That(paused.GetValue(sync), Is.True);
        Frames(1);
        Assert.That(paused.GetValue(sync), Is.False);
    }

    private static void Deliver(GameObject to, string rpc, params object[] arguments)
    {
        // Calls a non-public instance method of the target's CustomNetworkSync by name, as if the
        // RPC had arrived; the arguments must match its parameters in order and type, or Invoke
        // throws.
        typeof(CustomNetworkSync).GetMethod(rpc, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(to.GetComponent<CustomNetworkSync>(), arguments);
    }

    [Test]
    public void LocalAndRemoteCopies()
    {
        StartMatch();
        // A remote copy has its camera and movement off and carries a name tag, while player 1
        // carries none.
        GameObject remote = RemoteCopy(new Vector3(0, 0, -5));
        Assert.That(Util.FindInChildren(remote, "Camera").GetComponent<Camera>().enabled, Is.False);
        Assert.That(remote.GetComponent<Player.Movement>().enabled, Is.False);
        Assert.That(P1.GetComponentsInChildren<MyBillboard>(), Is.Empty);
        Transform tag = remote.GetComponentInChildren<MyBillboard>().transform;
        // Raising player 2's camera depth makes it the camera the tag turns to; the check aims at
        // a point 1.75 above player 2.
        Util.FindInChildren(P2, "Camera").GetComponent<Camera>().depth = 1;
        Frames(1);
        Assert.That((tag.forward - (P2.transform.position - tag.position + new Vector3(0, 1.75f, 0)).normalized).magnitude, Is.LessThan(0.01));
        Color armor = Util.FindInChildren(remote, "Body").GetComponent<Renderer>().material.color;
        Assert.That(armor.a, Is.EqualTo(1));
        Assert.That(armor, Is.Not.EqualTo(Util.FindInChildren(P1, "Body").GetComponent<Renderer>().material.color));
    }

    [Test]
    public void SceneLoad()
    {
        // Clicking LobbyButton reloads the lobby: the old SetupGame is destroyed at once, and the
        // header stays empty until the new one gets a netId on the 50th frame.
        Begin();
        SetupGame before = Object.FindObjectOfType<SetupGame>();
        game.Line("click LobbyButton");
        SetupGame after = Object.FindObjectOfType<SetupGame>();
        Assert.That(before == null, Is.True);
        Assert.That(Text("Header"), Is.Empty);
        Assert.That(Count("spawn dam u"), Is.EqualTo(2), "the destroyed lobby's bandaid no longer answers");
        Frames(49);
        Assert.That(after.netId.Value, Is.Zero);
        Frames(1);
        Assert.That(after.netId.Value, Is.Not.Zero);
        Assert.That(Text("Header"), Is.EqualTo("You are the host"));
    }

    [Test]
    public void Utilities()
    {
        // RotationClamp wraps 370 to 10 and -190 to 170, and leaves 180 as 180.
        Assert.That(Util.RotationClamp(370), Is.EqualTo(10));
        Assert.That(Util.RotationClamp(-190), Is.EqualTo(170));
        Assert.That(Util.RotationClamp(180), Is.EqualTo(180));
        Begin();
        // FindInChildren, also used as an extension, finds a direct child and returns the object
        // itself when its own name matches.
        Assert.That(P1.FindInChildren("Hand").transform.parent, Is.SameAs(P1.transform));
        Assert.That(P1.FindInChildren("Player 1"), Is.SameAs(P1));
    }
}
