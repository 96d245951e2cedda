/*
 * Plays missions end to end through the Play and Host helpers and checks the results. The first
 * test runs a survival game: the first wave attacks and is shot down, and the player's death pays
 * the reward and saves records. The second test passes an eliminate objective next to a friendly
 * escort. The third flies a recorded flight with a cut scene in it, then checks that the replay
 * retraces each frame's position. Each test resets state with Play.Fresh first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AiReplayTests
{
    // the player closes in behind an AI plane flying on, and fires
    static void ShootDown(GameControl game, Airplane enemy)
    {
        // With state 6 the enemy flies straight ahead. The player is put 200 m behind it with the
        // same heading and speed, inside the 800 m, 2° gun cone, and fires for up to 300 frames.
        enemy.ai_state = 6;
        game.player.transform.rotation = enemy.transform.rotation;
        game.player.transform.position = enemy.transform.position - 200 * enemy.transform.forward;
        game.player.GetComponent<Rigidbody>().velocity = enemy.GetComponent<Rigidbody>().velocity;
        game.UIGunDown();
        Play.Until(() => enemy.isDead, 300);
        game.UIGunUp();
        Play.Frames(1);
    }

    static Airplane[] Wave(GameControl game) => game.objectives[game.obj_index].enemy.Select(t => t.GetComponent<Airplane>()).ToArray();

    [Fact]
    public void SurvivalWavesAttackAndTheRunEndsWithItsReward()
    {
        Play.Fresh();
        MenuControl menu = Play.Menu();
        menu.ButtonSurvival(10);
        menu.ButtonScene(0);
        menu.ButtonStart();
        GameControl game = Play.Scene2();
        // The survival mission's objectives are preset, 7 and 6. Reaching 6 means the first wave,
        // of one chasing plane, is active.
        Play.Until(() => game.objectives[game.obj_index].type == 6);
        Airplane[] first = Wave(game);
        Assert.Single(first);
        Assert.True(first[0].gameObject.activeSelf);
        Assert.Equal(3, first[0].ai_state);
        // Airplane.Hit shows a blood-hit image once the attacker lands a shot.
        Play.Until(() => game.player.blood < game.player.fullblood, 1500);
        Assert.True(game.player.blood < game.player.fullblood);   // it attacks
        Assert.Contains(game.ui_BH, bh => bh.gameObject.activeSelf);

        ShootDown(game, first[0]);
        Assert.Equal(1, game.planeKills);
        // After the kill, the wave count advances and the objective returns to 7 until the next
        // wave, which has two planes.
        Assert.Equal(1, game.wave);
        Assert.Equal(7, game.objectives[game.obj_index].type);
        Play.Until(() => game.objectives[game.obj_index].type == 6);
        Assert.Equal(2, Wave(game).Length);

        long funds = GameData.gameSave.funds;
        // The player is left to die. Records and funds are checked after the run ends.
        Play.Until(() => game.gameState == 4, 6000);
        Assert.True(game.player.isDead);
        Assert.True(game.canvasSurvival.gameObject.activeSelf);
        Assert.Equal("400", game.textSuvivalReward.text);   // 1 kill: 1^1.3 x 400
        Assert.Equal(funds + 400, GameData.gameSave.funds);
        Assert.Equal(1, GameData.gameSave.maxSurvivalKills);
        Assert.Equal(1, GameData.gameSave.maxSurvivalWaves);
        Assert.Equal(1, GameData.gameSave.planeKills);
        // Reloading from storage shows that the total survival kills were written, not only held
        // in memory.
        GameData.LoadGame();
        Assert.Equal(1, GameData.gameSave.totalSurvivalKills);
    }

    [Fact]
    public void AnEliminateObjectivePassesWhenItsPlanesAreShotDown()
    {
        Play.Fresh();
        GameControl game = null;
        Play.WithMissions(m =>
        {
            Transform Plane(string tag, Vector3 at, bool active)
            {
                var plane = new GameObject(tag).AddComponent<Airplane>();
                plane.gameObject.AddComponent<Rigidbody>();
                plane.EAudio = plane.gameObject.AddComponent<AudioSource>();
                plane.tag = tag;
                plane.spec = new[] { 0.6f, 0.5f, 0.5f, 0.5f };
                plane.ai_state = 2;
                plane.transform.SetParent(m.transform, false);
                plane.transform.position = at;
                plane.gameObject.SetActive(active);
                return plane.transform;
            }
            // The two red targets start inactive, and the test expects the game to activate them
            // when objective 1 starts. The green friendly is active from the start.
            Transform[] enemies = { Plane("AirR", new Vector3(0, 1000, 2000), false), Plane("AirR", new Vector3(600, 1000, 2000), false) };
            m.objectives[1] = new Objective { type = 1, enemy = enemies, targets = enemies, friendly = new[] { Plane("AirG", new Vector3(-300, 1000, -200), true) } };
        }, () => game = Play.Mission(0, 3));
        Play.Until(() => game.obj_index == 1);
        Airplane[] enemies = Wave(game);
        Assert.All(enemies, e => Assert.True(e.gameObject.activeSelf));
        Assert.Equal(game.gameText.tarrDynamic[25], game.textObjective.text);
        Airplane friend = game.objectives[1].friendly[0].GetComponent<Airplane>();
        Play.Frames(600);
        // The player is always green, so a green friendly chasing it holds station 40 m right and
        // 80 m back, within 150 m.
        Assert.Equal(game.player.transform, friend.enemy);   // given the player as enemy, it keeps it company
        Assert.True((friend.transform.position - game.player.transform.position).magnitude < 150);
        Assert.Equal(game.player.fullblood, game.player.blood);

        ShootDown(game, enemies[0]);
        // The first kill alone does not pass the objective; both planes must fall.
        Assert.Equal(1, game.obj_index);
        ShootDown(game, enemies[1]);
        Assert.Equal(3, game.gameState);
        Assert.Equal(2, game.planeKills);
    }

    [Fact]
    public void TheReplayFliesTheSameFlightAgainPastACutSceneThatHidesThePlayer()
    {
        Play.Fresh();
        Play.WithMissions(m =>
        {
            // A cut scene of type 3 is inserted after the preset and reuses its start transform.
            // The flight must pass it both live and in replay.
            var cut = new Objective { type = 3, gearState = 1, countdown = 60, radius = 60, initTrans = m.objectives[0].initTrans };
            m.objectives = m.objectives.Take(1).Append(cut).Concat(m.objectives.Skip(1)).ToArray();
        }, Fly);
    }

    static void Fly()
    {
        GameControl game = Play.Mission(0, 0);
        var path = new Dictionary<long, Vector3>();
        // The finally block restores a neutral tilt, so later tests start level even if this loop
        // throws.
        Input.acceleration = new Vector3(0.3f, -0.6f, -0.8f);   // a climbing turn to the right
        try
        {
            // Positions are keyed by frame_i, so the replay is compared at matching frames.
            for (int i = 0; i < 200; i++) { Host.Frame(); path[game.frame_i] = game.player.transform.position; }
        }
        finally { Input.acceleration = new Vector3(0, -0.7071f, -0.7071f); }
        // The gear starts up from the preset, so this request lowers it, and the replay must end
        // with gearState 0.
        game.UIGear();
        for (int i = 0; i < 100; i++) { Host.Frame(); path[game.frame_i] = game.player.transform.position; }
        Assert.Equal(2, game.obj_index);   // past the cut scene
        Vector3 end = game.player.transform.position;
        game.MissionFailOut();

        void Check(GameControl replay)
        {
            Assert.NotEqual(0, replay.isReplay);
            Assert.True(replay.canvasReplay.gameObject.activeSelf);
            Assert.False(replay.canvasControl.gameObject.activeSelf);
            for (int i = 0; i < 300; i++)
            {
                Host.Frame();
                // Each replayed position must lie within 1 cm of the live one at the same frame.
                if (path.TryGetValue(replay.frame_i, out Vector3 at)) Assert.True((at - replay.player.transform.position).magnitude < 0.01f, "frame " + replay.frame_i);
            }
            Assert.Equal(0, replay.player.gearState);
            Assert.True((end - replay.player.transform.position).magnitude < 0.01f);
        }

        // The replay is checked twice: started from the ended flight, and again from the menu
        // after finishing.
        game.UIReplay();
        Check(Play.Scene2());
        Play.Scene2().UIFinish();
        MenuControl menu = Play.Menu();
        menu.LoadMission();
        Check(Play.Scene2());
    }
}
