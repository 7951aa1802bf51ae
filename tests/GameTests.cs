/*
 * Drives the game scene through scripted frames and input to check its menu, hosting, player
 * movement and aim, firing, bullets, mobs, waves, HUD, sky and flare behaviour. Each test builds
 * its scene through the field initializer and then steps time with Frames, so every timing below
 * is counted in frames of 1/60 s. Host is the shared setup for tests that need a spawned local
 * player, and Near, Texts and MobTags turn scene state into values to assert on. Tests that need
 * the server without a player click Start Server after one frame instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's state is static: one test at a time, each on a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance of the test class for each test, so each test gets its own
    /// GameScene.
    /// </summary>
    readonly GameScene scene = new GameScene();

    /// <summary>
    /// Each frame advances 1/60 s, so Frames(60) is one second of game time.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(1 / 60f);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Vectors count as equal within 0.01 in distance, which absorbs float drift from many
        // small frame steps.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }

    /// <summary>
    /// The first frame runs the menu's first-frame setup before Play is clicked; the second lets
    /// the hosted player spawn. Single throws unless exactly one PlayerManager exists.
    /// </summary>
    PlayerManager Host()
    {
        Frames(1);
        scene.menu.onPlayClick();
        Frames(1);
        return Object.FindObjectsOfType<PlayerManager>().Single();
    }

    static string[] Texts(GUISystem hud)
    {
        // The order is player HP, target name, target current HP, target max HP, which the HUD
        // test's expected arrays follow.
        return new[] { hud.playerHpText, hud.targetNameText, hud.targetCurrentHp, hud.targetMaxHp }.Select(t => t.text).ToArray();
    }

    static string[] MobTags()
    {
        return Object.FindObjectsOfType<MobController>().Select(m => m.tag).ToArray();
    }

    [Fact]
    public void OptionsPanelHidesInTheFirstFrameAndEachClickTogglesIt()
    {
        // The panel starts active, is hidden by the first frame, and each click shows its effect
        // after one frame.
        Assert.True(scene.optionsInterface.activeSelf);
        Frames(1);
        Assert.False(scene.optionsInterface.activeSelf);
        scene.menu.onOptionsClick();
        Frames(1);
        Assert.True(scene.optionsInterface.activeSelf);
        scene.menu.onOptionsClick();
        Frames(1);
        Assert.False(scene.optionsInterface.activeSelf);
    }

    [Fact]
    public void PlayHostsAndSpawnsTheLocalPlayer()
    {
        var player = Host();
        Assert.True(NetworkServer.active && NetworkClient.active);
        // Hosting uses port 7777 and gives the first player ID 1, full HP of 100 and weapon status
        // (1, 1, 1).
        Assert.Equal(7777, NetworkManager.singleton.networkPort);
        Assert.Contains(scene.startPositions, t => t.position == player.transform.position);
        Assert.Equal("playerID 1", player.name);
        Assert.Equal(100f, player.getCurrentHP);
        int d = 0, r = 0, s = 0;
        player.getWeaponStatus(ref d, ref r, ref s);
        Assert.Equal((1, 1, 1), (d, r, s));
        Assert.True(player.playerCamera.enabled && player.playerUICamera.enabled);
        Assert.True(player.GetComponentInChildren<playerLook>().enabled && player.GetComponentInChildren<gunController>().enabled);
        Assert.True(player.clientGUI.activeSelf && player.onWeaponGUI.activeSelf);
        // The local player's own body renderer is off and the spectate camera is disabled while
        // the player cameras run.
        Assert.False(player.playerBody.enabled);
        Assert.False(scene.spectateCamera.GetComponent<Camera>().enabled);
    }

    [Fact]
    public void ConnectStartsAClientTowardTheTypedAddress()
    {
        Frames(1);
        scene.ipText.text = "127.0.0.1";
        scene.menu.onConnectClick();
        // No frame runs after the click, so the address, port and client are already set by the
        // click handler itself.
        Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
        Assert.Equal(7777, NetworkManager.singleton.networkPort);
        Assert.True(NetworkClient.active);
        Assert.False(NetworkServer.active);
    }

    [Fact]
    public void StartServerRunsTheRoundsWithNoPlayer()
    {
        Frames(1);
        scene.menu.onStartServerClick();
        Frames(3);
        Assert.True(NetworkServer.active);
        Assert.False(NetworkClient.active);
        Assert.Empty(Object.FindObjectsOfType<PlayerManager>());
        Assert.Equal(1, scene.gameState.round);
        // Three frames are enough for round 1 to start and put its first mob at the spawner.
        Near(scene.spawner.transform.position, Assert.Single(Object.FindObjectsOfType<MobController>()).transform.position);
    }

    [Fact]
    public void QuitLogsAndEndsTheStart()
    {
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        // The finally block puts the console back even if Run throws. The script clicks Quit and
        // runs one frame, and the single trimmed output line must be the quit message.
        try { Program.Run(new StringReader("click Quit\nframes 1\n")); }
        finally { Console.SetOut(stdout); }
        Assert.Equal("Aplicaçao terminada!", output.ToString().Trim());
    }

    [Fact]
    public void WalkMovesTheLocalPlayerAlongItsFacingAtItsSpeed()
    {
        var player = Host();
        // A second player made from the prefab must not move, showing input drives only the local
        // player.
        var remote = Object.Instantiate(scene.playerPrefab, new Vector3(0, 0, -5), Quaternion.identity);
        float Walked()
        {
            // This frame is left out of the measurement, so the distance covers exactly 60 frames,
            // one second of walking.
            Frames(1);
            var from = player.transform.position;
            Frames(60);
            return Vector3.Distance(from, player.transform.position);
        }
        Input.SetAxis("Vertical", 1);
        // Walking covers 6 units a second, straight ahead with x unchanged.
        Assert.Equal(6, Walked(), 2);
        Assert.Equal(0, player.transform.position.x, 3);
        Input.SetKey(KeyCode.LeftShift, true);
        // Holding LeftShift raises it to 9, 1.5 times the walk.
        Assert.Equal(9, Walked(), 2);
        Input.SetKey(KeyCode.Mouse1, true);
        // Aiming with Mouse1 while still sprinting gives 4.5.
        Assert.Equal(4.5, Walked(), 2);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        float z = player.transform.position.z;
        Assert.Equal(4.5, Walked(), 2);
        // Horizontal alone strafes at the same 4.5 with z unchanged.
        Assert.Equal(z, player.transform.position.z, 3);
        Near(new Vector3(0, 0, -5), remote.transform.position);
    }

    [Fact]
    public void JumpFollowsTheCurveAndLandsSoItCanJumpAgain()
    {
        var player = Host();
        for (int jump = 0; jump < 2; jump++)
        {
            Input.SetKey(KeyCode.Space, true);
            Frames(1);
            // After one frame the height is 10/60, one frame's climb at 10 units a second.
            Assert.Equal(10 / 60f, player.transform.position.y, 3);
            Frames(19);
            Input.SetKey(KeyCode.Space, false);
            Assert.True(player.transform.position.y > 1);
            Frames(60);
            // Sixty more frames bring it back to exactly 0, and the second pass shows the landing
            // lets it jump again.
            Assert.Equal(0, player.transform.position.y);
        }
    }

    [Fact]
    public void LookTurnsThePlayerAndPitchesTheCameraWithinStraightUpAndDown()
    {
        Frames(1);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        scene.menu.onPlayClick();
        Frames(1);
        // Play locks the cursor; before it the cursor is free.
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        var player = Object.FindObjectsOfType<PlayerManager>().Single();
        Input.SetAxis("Mouse X", 1);
        Frames(36);
        Input.SetAxis("Mouse X", 0);
        // Mouse X at 1 for 36 frames turns the facing from forward to right, 90 degrees.
        Near(Vector3.right, player.transform.forward);
        Input.SetAxis("Vertical", 1);
        Frames(30);
        // Walking 30 frames (half a second at 6 units a second) then moves 3 units along x, the
        // new facing.
        Assert.Equal(3, player.transform.position.x, 1);
        Input.SetAxis("Mouse Y", 1);
        Frames(60);
        Near(Vector3.up, player.playerCamera.transform.forward);
        Input.SetAxis("Mouse Y", -1);
        Frames(120);
        // After pitching straight up, 120 frames of Mouse Y at -1 end with the camera looking
        // straight down.
        Near(new Vector3(0, -1, 0), player.playerCamera.transform.forward);
    }

    [Fact]
    public void AimEasesTheGunAndZoomAndBackOnRelease()
    {
        var player = Host();
        var gun = player.GetComponentInChildren<gunController>();
        Input.SetKey(KeyCode.Mouse1, true);
        Frames(1);
        // One frame of aiming already narrows the field of view below 60, with the UI camera kept
        // equal.
        Assert.True(player.playerCamera.fieldOfView < 60);
        Assert.Equal(player.playerCamera.fieldOfView, player.playerUICamera.fieldOfView);
        Frames(400);
        Assert.Equal(gun.aimMarker.position, gun.transform.position);
        // After 400 frames the gun sits on the aim marker at field of view 30; releasing eases
        // back to the side marker and 60.
        Assert.Equal(30, player.playerUICamera.fieldOfView, 2);
        Input.SetKey(KeyCode.Mouse1, false);
        Frames(400);
        Assert.Equal(gun.sideMarker.position, gun.transform.position);
        Assert.Equal(60, player.playerUICamera.fieldOfView, 2);
    }

    [Fact]
    public void FireSpawnsAFlareAndABulletAtTheBarrelThenWaitsTheChargeTime()
    {
        var player = Host();
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        player.weaponD = 2;
        // A weaponD of 2 only takes effect once setWeaponValues reapplies the weapon values.
        player.GetComponentInChildren<gunController>().setWeaponValues();
        Frames(1);
        Input.SetKey(KeyCode.Mouse0, true);
        Frames(1);
        var bullet = Assert.Single(Object.FindObjectsOfType<baseProjectileBehavior>());
        Assert.Single(Object.FindObjectsOfType<flareBehavior>());
        Near(player.GetCurrentGunBarrel().position, bullet.transform.position);
        Near(player.GetCurrentGunBarrel().forward, bullet.transform.forward);
        // The bullet starts at the barrel, points along it and records the shooter's player ID 1.
        Assert.Equal(1, bullet.shootByPlayerID);
        // 0.5 base + 2 + 1 - 2 * 1 = 1.5 s
        Frames(85);
        // Held fire plus 85 frames is 86 frames, under the 90 frames of a 1.5 s charge, so no
        // second shot yet.
        Assert.Single(Object.FindObjectsOfType<baseProjectileBehavior>());
        Frames(10);
        // At 96 frames the charge has passed and the held button fires again.
        Assert.Equal(2, Object.FindObjectsOfType<baseProjectileBehavior>().Length);
    }

    [Fact]
    public void DamageShowsOnTheHudAndDeathRespawnsAtAStartPosition()
    {
        var player = Host();
        var hud = player.GetComponentInChildren<GUISystem>();
        player.TakeDmg(30);
        Frames(1);
        // 100 - 30 leaves 70 on the HUD.
        Assert.Equal("70", hud.playerHpText.text);
        player.transform.position = new Vector3(3, 0, 3);
        player.TakeDmg(80);
        Frames(1);
        // The 80 damage exceeds the 70 left, so the player dies once, returns to 100 and moves
        // from (3, 0, 3) to a start position.
        Assert.Equal(1, player.playerDeaths);
        Assert.Equal("100", hud.playerHpText.text);
        Assert.Contains(scene.startPositions, t => t.position == player.transform.position);
    }

    [Fact]
    public void HostSyncsThePlayersPositionAndRotations()
    {
        var player = Host();
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 1);
        Frames(10);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Frames(1);
        // Reads private fields by reflection; GetField returns null for a missing name, and the
        // GetValue call would then throw.
        object Synced(string name) => typeof(PlayerManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        // The frame after input stops lets the synced values catch up with the player's position
        // and rotations.
        Near(player.transform.position, (Vector3)Synced("playerPosition"));
        Near(player.transform.forward, (Quaternion)Synced("playerRotation") * Vector3.forward);
        Near(player.playerCamera.transform.forward, (Quaternion)Synced("playerCameraRotation") * Vector3.forward);
    }

    [Fact]
    public void BulletFliesSpinningAlongItsForwardUntilMaxRange()
    {
        scene.bulletPrefab.GetComponent<baseProjectileBehavior>().maxRange = 2;
        Frames(1);
        scene.menu.onStartServerClick();
        var bullet = Object.Instantiate(scene.bulletPrefab, new Vector3(0, 1, 0), Quaternion.Euler(0, 90, 0));
        Frames(6);
        // Six frames move the bullet 1 unit along +x, 10 units a second, facing unchanged.
        Near(new Vector3(1, 1, 0), bullet.transform.position);
        Near(Vector3.right, bullet.transform.forward);
        // Without roll, right would be (0, 0, -1) for a +x facing; being away from it shows the
        // bullet spins around its forward.
        Assert.True(Vector3.Distance(new Vector3(0, 0, -1), bullet.transform.right) > 0.1f);
        Frames(10);
        // Ten more frames would bring it to about 2.7 units, past its maxRange of 2, so it is
        // gone.
        Assert.Empty(Object.FindObjectsOfType<baseProjectileBehavior>());
    }

    [Fact]
    public void BulletDamagesAMobOnceStopsAtTheRockAndPassesThePlayer()
    {
        Frames(1);
        scene.menu.onStartServerClick();
        Frames(3);
        var mob = Assert.Single(Object.FindObjectsOfType<MobController>());
        GameObject Shoot(Vector3 from) => Object.Instantiate(scene.bulletPrefab, from, Quaternion.identity);
        Shoot(new Vector3(0, 1.5f, 15));
        Shoot(new Vector3(10, 1.3f, 7));
        var player = new GameObject("player") { tag = "Player" };
        player.transform.position = new Vector3(-10, 1, 10);
        player.AddComponent<SphereCollider>();
        var pastPlayer = Shoot(new Vector3(-10, 1, 7));
        Frames(40);
        // The mob starts at 50; ending at 25 means one hit landed, not one per frame of contact.
        Assert.Equal(25, mob.getMobHp);
        Assert.Equal(pastPlayer, Assert.Single(Object.FindObjectsOfType<baseProjectileBehavior>()).gameObject);
        // The bullet passing the player's sphere at z 10 is the only survivor and keeps flying
        // past it; 40 frames at 10 units a second take it from z 7 to about 13.7.
        Assert.True(pastPlayer.transform.position.z > 11);
    }

    [Fact]
    public void MobLosesEachHitAndOnlyTheServerDestroysItAtZero()
    {
        Frames(1);
        var mob = Object.Instantiate(scene.spawner._object[0], Vector3.zero, Quaternion.identity).GetComponent<MobController>();
        // Two hits, 20 then 30, bring 50 to 0, but with no server running the mob stays.
        Assert.Equal(50, mob.getMobHp);
        mob.TakeDamage(20);
        mob.TakeDamage(30);
        Frames(2);
        Assert.Equal(0, mob.getMobHp);
        Assert.Contains(mob, Object.FindObjectsOfType<MobController>());
        scene.menu.onStartServerClick();
        Frames(1);
        // Once the server starts, one frame is enough to destroy the mob at zero HP.
        Assert.DoesNotContain(mob, Object.FindObjectsOfType<MobController>());
    }

    [Fact]
    public void WavesSpawnOneMobPerPrefabAndTwiceAsManyNextRound()
    {
        Frames(1);
        scene.menu.onStartServerClick();
        Frames(3);
        // Round 1 spawns its first mob by frame 3 and its second 70 frames later, one per prefab
        // in order.
        Assert.Equal(new[] { "specie" }, MobTags());
        Frames(70);
        Assert.Equal(new[] { "specie", "giant" }, MobTags());
        foreach (var mob in Object.FindObjectsOfType<MobController>())
        {
            Near(scene.spawner.transform.position, mob.transform.position);
            mob.TakeDamage(1000);
        }
        // the round is ready a spawInterval after its last mob, then the pause runs
        Frames(120);
        // 120 frames after both are killed the round number has not yet advanced; 90 frames later
        // it is 2.
        Assert.Equal(1, scene.gameState.round);
        Frames(90);
        Assert.Equal(2, scene.gameState.round);
        Frames(300);
        // After 300 more frames the next round has spawned both prefabs again, four mobs in all.
        Assert.Equal(new[] { "specie", "giant", "specie", "giant" }, MobTags());
    }

    [Fact]
    public void HudShowsTheMobInSightDashesForOtherCollidersAndKeepsOnNothing()
    {
        var player = Host();
        var hud = player.GetComponentInChildren<GUISystem>();
        Frames(3);
        // Facing the start direction, the sight ray finds the mob and the HUD shows its name and
        // HP of 50 of 50.
        Assert.Equal(new[] { "100", "specie", "50", "50" }, Texts(hud));
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        Frames(1);
        // Facing away finds nothing, and the texts keep the last target.
        Assert.Equal(new[] { "100", "specie", "50", "50" }, Texts(hud));
        player.transform.rotation = Quaternion.Euler(0, 45, 0);
        Frames(1);
        // At 45 degrees the texts become dashes.
        Assert.Equal(new[] { "100", "-----", "-----", "-----" }, Texts(hud));
    }

    [Fact]
    public void SkyBlendsItsBordersAndEasesTowardANewMapEachPeriod()
    {
        float[] Heights() => scene.sky.mesh.vertices.Select(v => v.y).ToArray();
        float Blend(float x) => 3 * x * x - 2 * x * x * x;
        Frames(1);
        var h = Heights();
        // The 25 vertices form a 5 by 5 grid; these indices are its outer rows and columns, each
        // within plus or minus 20.
        Assert.All(new[] { 0, 1, 2, 3, 4, 5, 9, 10, 14, 15, 19, 20, 21, 22, 23, 24 }, k => Assert.InRange(h[k], -20, 20));
        for (int i = 1; i < 4; i++)
            for (int j = 1; j < 4; j++)
            {
                float across = Blend(1 - j / 5f) * h[i * 5] + Blend(j / 5f) * h[i * 5 + 4];
                float down = Blend(1 - i / 5f) * h[j] + Blend(i / 5f) * h[20 + j];
                // Each inner vertex averages two smoothstep blends, across its row and down its
                // column. For i = j = 1, Blend(0.2) = 0.104 and Blend(0.8) = 0.896, so across is
                // 0.896 h[5] + 0.104 h[9].
                Assert.Equal((across + down) / 2, h[i * 5 + j], 3);
            }
        float[] Steps()
        {
            var before = Heights();
            Frames(1);
            return Heights().Zip(before, (a, b) => (float)Math.Round(a - b, 3)).ToArray();
        }
        var step = Steps();
        Assert.Contains(step, s => s != 0);
        // Two frames in a row change every height by the same step, a constant rate toward the
        // current target.
        Assert.Equal(step, Steps());
        Frames(60);
        // Sixty frames later the step differs, the motion now heading toward a new map.
        Assert.NotEqual(step, Steps());
    }

    [Fact]
    public void FlareIsDestroyedOnceItsParticlesDie()
    {
        Frames(1);
        Object.Instantiate(scene.flarePrefab, Vector3.zero, Quaternion.identity);
        Frames(5);
        Assert.Single(Object.FindObjectsOfType<flareBehavior>());
        Frames(3);
        // The flare is still there after 5 frames and gone by 8.
        Assert.Empty(Object.FindObjectsOfType<flareBehavior>());
    }
}
