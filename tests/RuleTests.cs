/*
 * Checks the rules beneath the features with the same GameTest helpers, often calling weapon and
 * manager methods directly rather than sending input lines. Fire counts come from the Shots
 * helper, which keeps firing until a call leaves the weapon not firing.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Networking;
using Weapon;

/// <summary>
/// The rules that the features rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Test]
    public void RespawnIsFarthestFromTheOthersNotFromItself()
    {
        StartMatch();
        // With player 1 at x = -9 and player 2 at x = 9, player 2 respawns at x = 10 facing -x,
        // the point farthest from player 1 even though it lies next to where player 2 died.
        P1.transform.position = new Vector3(-9, 0, 0);
        P2.transform.position = new Vector3(9, 0, 0);
        Damage(P2, 200, P1);
        Frames(151);
        Assert.That((P2.transform.position - new Vector3(10, 0, 0)).magnitude, Is.LessThan(0.01));
        Assert.That((P2.transform.forward + Vector3.right).magnitude, Is.LessThan(0.01));
    }

    [Test]
    public void TeamsBalanceAndTeamMatesCannotHurtEachOther()
    {
        StartMatch("tdm");
        // With one player per team, the third joins red; player 1's blow leaves it standing, while
        // player 2's kills it and shows in the blue kills and in the second red deaths row.
        GameObject third = RemoteCopy(new Vector3(-9, 0, 0));
        Object.FindObjectOfType<TDMManager>().AddClientReference(third);
        Assert.That(Text("RedNames"), Is.EqualTo(P1.name + "\n" + third.name + "\n"));
        Assert.That(Util.FindInChildren(third, "Body").GetComponent<Renderer>().material.color, Is.EqualTo(Color.red));
        Damage(third, 200, P1);
        Frames(1);
        Assert.That(Hidden(third), Is.False, "a team mate's damage is ignored");
        Damage(third, 200, P2);
        Frames(1);
        Assert.That(Hidden(third), Is.True);
        Assert.That(Text("BlueKills"), Is.EqualTo("1\n"));
        Assert.That(Text("RedDeaths"), Is.EqualTo("0\n1\n"));
    }

    [Test]
    public void OnlyAConnectedPlayerIsCreditedWithAKill()
    {
        StartMatch();
        // Three lava deaths count against player 2 and name Lava in the log, but credit no kill
        // and produce no win.
        for (int death = 0; death < 3; death++)
        {
            P2.GetComponent<Player.Attributes>().ApplyDamage(200, "Lava");
            Frames(160);
        }
        Assert.That(Text("Kills"), Is.EqualTo("0\n0\n"));
        Assert.That(Text("Deaths"), Is.EqualTo("0\n3\n"));
        Assert.That(Text("EventText"), Does.Contain("Lava killed " + P2.name));
        Assert.That(Count("wins!"), Is.Zero);
    }

    private int Shots(Weapon.Weapon weapon, int framesBetween)
    {
        // Fires once per pass and returns how many calls fired before one left the weapon not
        // firing, waiting framesBetween frames after each shot.
        for (int shots = 0; ; shots++)
        {
            weapon.Fire(true, true, false);
            if (!weapon.IsFiring()) return shots;
            Frames(framesBetween);
        }
    }

    [Test]
    public void SingleBulletClipReloadAndFireRate()
    {
        StartMatch();
        // Player 2 is moved far off. Two Fire calls in the same frame fire once, and the seven
        // that follow empty a clip of eight.
        P2.transform.position = new Vector3(0, 0, -30);
        SemiAuto pistol = Held<SemiAuto>(P1);
        pistol.Fire(true, true, false);
        pistol.Fire(true, true, false);
        Frames(16);
        Assert.That(Shots(pistol, 16), Is.EqualTo(7), "no second shot within fireRate");
        Assert.That(pistol.IsReloading(), Is.True, "an empty clip reloads by itself");
        // 76 frames finish the reload; then one shot and Reload refill the clip to eight.
        Frames(76);
        Assert.That(pistol.IsReloading(), Is.False);
        Assert.That(pistol.CanReload(), Is.False, "a full clip");
        pistol.Fire(true, true, false);
        Frames(16);
        game.Line("Reload");
        Frames(76);
        Assert.That(Shots(pistol, 16), Is.EqualTo(8), "Reload refills a partial clip");

        // One shot, Reload, then another shot cancels the reload, so after 90 frames two rounds
        // are gone and six remain.
        Frames(76);
        pistol.Fire(true, true, false);
        Frames(16);
        game.Line("Reload");
        pistol.Fire(true, true, false);
        Assert.That(pistol.IsReloading(), Is.False, "firing cancels a partial reload");
        Frames(90);
        Assert.That(Shots(pistol, 16), Is.EqualTo(6));
    }

    [Test]
    public void AreaImpactFireDelayAndReload()
    {
        StartMatch();
        Frames(32, "| Vertical=1");
        game.Line("| Interact");
        // Player 1 is moved out of range. The first shotgun shot starts a delay in which Fire does
        // nothing; after it one more shot empties a two-round clip and starts a reload.
        P1.transform.position = new Vector3(0, 0, -30);
        Shotgun shotgun = Held<Shotgun>(P2);
        shotgun.Fire(true, true, false);
        Frames(10);
        Assert.That(shotgun.IsFiring(), Is.False);
        Assert.That(shotgun.IsDelaying(), Is.True);
        shotgun.Fire(true, true, false);
        Assert.That(shotgun.IsFiring(), Is.False, "no shot during the delay");
        Frames(40);
        Assert.That(Shots(shotgun, 50), Is.EqualTo(1));
        Assert.That(shotgun.IsReloading(), Is.True, "an empty clip reloads after the delay");
        Assert.That(shotgun.CanReload(), Is.True);
        // After 100 frames of reloading, one shot and Reload start a partial reload, which the
        // next shot cancels; 50 frames later the emptied clip reloads again.
        Frames(100);
        shotgun.Fire(true, true, false);
        Frames(50);
        game.Line("| Reload");
        Assert.That(shotgun.IsReloading(), Is.True);
        shotgun.Fire(true, true, false);
        Assert.That(shotgun.IsFiring() && !shotgun.IsReloading(), Is.True, "firing cancels a partial reload");
        Frames(50);
        Assert.That(shotgun.IsReloading(), Is.True);
    }

    [Test]
    public void AnimatorParametersRoundTrip()
    {
        CustomNetworkSync.MyAnimatorParameter[] sent =
        {
            new CustomNetworkSync.MyAnimatorParameter("moving", "Bool") { _bool = false },
            new CustomNetworkSync.MyAnimatorParameter("forward", "Float") { _float = -0.75f },
            new CustomNetworkSync.MyAnimatorParameter("weaponID", "Int") { _int = -1 },
        };
        NetworkWriter writer = new NetworkWriter();
        // A filled array, an empty one and null are written back to back and read in order: the
        // filled one returns equal, and both the empty and the null one read back as empty.
        Unity.GeneratedNetworkCode._WriteArrayMyAnimatorParameter_None(writer, sent);
        Unity.GeneratedNetworkCode._WriteArrayMyAnimatorParameter_None(writer, new CustomNetworkSync.MyAnimatorParameter[0]);
        Unity.GeneratedNetworkCode._WriteArrayMyAnimatorParameter_None(writer, null);
        NetworkReader reader = new NetworkReader(writer.ToArray());
        Assert.That(Unity.GeneratedNetworkCode._ReadArrayMyAnimatorParameter_None(reader), Is.EqualTo(sent));
        Assert.That(Unity.GeneratedNetworkCode._ReadArrayMyAnimatorParameter_None(reader), Is.Empty);
        Assert.That(Unity.GeneratedNetworkCode._ReadArrayMyAnimatorParameter_None(reader), Is.Empty);
    }
}
