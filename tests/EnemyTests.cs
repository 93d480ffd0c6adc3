/*
 * Drives each enemy in the GamePlay scene through scripted input and checks its behaviour and its
 * death. Each test loads the scene, starts the mission, and then aims with Turn or flies forward.
 * It then attacks with bullets or missiles and follows the kill: score reaches 100, Objective1
 * keeps four children, and the enemy or its remains are destroyed after a delay. Asserts sit
 * between waits because several states, such as the ShowupText popup, last only for a window of
 * game seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : Play
{
    /// <summary>
    /// Parent of the mission targets. DestroyTargets in LevelTests clears it to zero children, so
    /// four children here means exactly one target has left it.
    /// </summary>
    static Transform Objective => Obj("Objective1").transform;

    /// <summary>
    /// The sign of seconds only picks the direction. Turn(-0.9f) holds the horizontal axis at -1
    /// for 0.9 seconds and then centres it, so the plane stops turning.
    /// </summary>
    static void Turn(float seconds) => Do(seconds > 0 ? "axis Horizontal 1" : "axis Horizontal -1", "wait " + System.Math.Abs(seconds), "axis Horizontal 0");

    [Fact]
    public void J23_ShooterInRangeFacesFiresAndWalksThenDiesOnce()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 1");
        var shooter = Find<EnemyShooter>();
        Assert.DoesNotContain(Engine.roots, g => g.name == "EnemyBullet");
        // A short throttle burst brings the plane close enough for the shooter to react. The extra
        // second lets it turn and walk before the checks.
        Do("click PlaneController.PlaneForward 0.3", "wait 1.5", "click PlaneController.PlaneForward 0", "wait 1");
        var toPlayer = Obj("Player").transform.position - shooter.transform.position;
        // Scaling forward to the player's distance and comparing it with the real offset measures
        // the aim: facing straight at the player gives 0.
        Assert.InRange(Vector3.Distance(shooter.transform.forward * toPlayer.magnitude, toPlayer), 0, 0.1f);
        Assert.True(shooter.transform.position.z < 25);
        Assert.Contains(shooter.gunSound, Part<AudioSource>("Shooter").played);
        Do("wait 1");
        // An unupgraded player starts at 50 health (J13 takes 10 and reads 40), so any value below
        // 50 means the shooter's fire landed.
        Assert.True(GameManager.instance.playerHealth < 50);

        Do("press FireBullets", "wait 0.2");
        // The slider is read in the middle of the burst to show that the health bar tracks
        // enemyHealth as it falls.
        Assert.Equal(shooter.enemyHealth, Part<Slider>("ShooterHealth").value);
        Do("wait 0.6", "release FireBullets");
        Assert.Equal(100, Score);
        Assert.True(Shown("ShowupText"));
        Assert.False(Shown("ShooterCanvas"));
        Assert.True(shooter.anime.parameters.ContainsKey("Dead"));
        Assert.Contains(Engine.roots, g => g.name == "Blast");
        Assert.Null(shooter.transform.parent);
        Assert.Equal(4, Objective.childCount);
        Do("wait 2");
        // A destroyed Unity object converts to false, so this checks that the shooter is gone
        // about 2.8 seconds after the burst began.
        Assert.False(shooter);
        Assert.False(Shown("ShowupText"));
    }

    [Fact]
    public void J24_CarEngineFollowsSpeedAndAWreckedCarScoresOnce()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.02");
        var sound = Part<AudioSource>("Car");
        // Velocity is set directly. A speed of 20 must give pitch 1.6 with the engine sound
        // audible, and a speed of 1 must mute it and show the idle sound.
        Part<Rigidbody>("Car").velocity = new Vector3(0, 0, 20);
        Do("wait 0.02");
        Assert.Equal(1.6f, sound.pitch, 3);
        Assert.False(sound.mute || Shown("IdleAudio"));
        Part<Rigidbody>("Car").velocity = new Vector3(0, 0, 1);
        Do("wait 0.02");
        Assert.True(sound.mute && Shown("IdleAudio"));

        // Turning for 1.8 seconds points the missiles at the parked car group.
        Turn(1.8f);
        Do("click DragonWithBazooka.FireMissile", "wait 0.3");
        Assert.Contains(Engine.roots, g => g.name == "Blast");
        Assert.False(Part<bl_MiniMapItem>("CarGroup").enabled);
        Assert.True(Part<Animation>("Car").isPlaying);
        Assert.Equal("Burnt", Part<MeshRenderer>("Car").material.name);
        Assert.True(Part<BoxCollider>("Door").enabled && !Part<Rigidbody>("Door").isKinematic);
        Assert.Null(Obj("CarGroup").transform.parent);
        Assert.Equal(4, Objective.childCount);
        Assert.Equal(100, Score);
        Assert.True(Shown("ShowupText"));
        // The burnt car outlasts the 1.2-second popup but is gone 1.6 seconds after the blast.
        Do("wait 1.2");
        Assert.False(Shown("ShowupText"));
        Assert.NotNull(Obj("Car"));
        Do("wait 0.4");
        Assert.Null(Obj("Car"));
    }

    [Fact]
    public void J25_DragonChasesAttacksWithFireAndDiesByItsBar()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission");
        var dragon = Obj("Dragon").transform;
        var icon = Part<bl_MiniMapItem>("Dragon");
        Turn(3.6f);
        // A slow approach followed by 3 idle seconds lets the dragon close in to z above -22, with
        // no fire yet.
        Do("click PlaneController.PlaneForward 0.1", "wait 1", "click PlaneController.PlaneForward 0", "wait 3");
        Assert.True(dragon.position.z > -22);
        Assert.False(Shown("DragonFire"));
        Do("wait 3");
        Assert.True(Shown("DragonFire"));
        float health = GameManager.instance.playerHealth;
        Do("wait 1");
        // One second in the flames costs 10 to 15 health.
        Assert.InRange(health - GameManager.instance.playerHealth, 10, 15);

        Do("click DragonWithBazooka.FireMissile", "wait 0.2");
        // One missile volley leaves 0.8 of the bar, so 20 of 100 health. Four more volleys empty
        // it and kill the dragon.
        Assert.Equal(0.8f, Part<Image>("DragonHealth").fillAmount, 3);
        for (int i = 0; i < 4; i++) Do("click DragonWithBazooka.FireMissile", "wait 0.2");
        Assert.Equal(100, Score);
        Assert.False(icon.enabled);
        Assert.Null(Obj("Dragon"));
        Assert.Equal(4, Objective.childCount);
    }

    [Fact]
    public void J26_SharkPatrolsItsPathInALoopAndAnyHitKillsIt()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.02");
        var shark = Find<EnemyShark>();
        // The shark starts toward Waypoint21, reaches Waypoint14 as its target within 2.5 seconds,
        // and is back on Waypoint21 after 4.5 more seconds, so the path loops.
        Assert.Equal("Waypoint21", shark.target.name);
        Do("wait 2.5");
        Assert.Equal("Waypoint14", shark.target.name);
        Do("wait 4.5");
        Assert.Equal("Waypoint21", shark.target.name);

        Turn(-0.9f);
        Do("click DragonWithBazooka.FireMissile", "wait 0.4");
        Assert.Equal(100, Score);
        Assert.True(Shown("ShowupText"));
        Do("wait 1.25");
        Assert.False(Shown("ShowupText"));
        // The shark is still alive 1.65 seconds after the shot and gone 0.2 seconds later.
        Assert.True(shark);
        Do("wait 0.2");
        Assert.False(shark);
        Assert.Equal(4, Objective.childCount);
    }

    [Fact]
    public void J27_BarrelsFallFreeBurnAndGoAtThreeSeconds()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.02");
        Turn(0.9f);
        Do("click DragonWithBazooka.FireMissile", "wait 0.5");
        Assert.True(Shown("BarrelFire"));
        // Every barrel body is freed from kinematic and falling half a second after the hit.
        Assert.All(Find<Barrels>().GetComponentsInChildren<Rigidbody>(), r => Assert.True(!r.isKinematic && r.velocity.y < 0));
        Do("wait 2");
        Assert.NotNull(Obj("Barrels"));
        Do("wait 1");
        // The barrels outlast 2.5 seconds after the shot and are gone by 3.5 seconds.
        Assert.Null(Obj("Barrels"));
        Assert.Equal(4, Objective.childCount);
    }

    [Fact]
    public void J28_AMissileBlastsATrafficCarAndMovesItAway()
    {
        Load("GamePlay");
        // No mission is started here. Turning for 1.8 seconds to the left aims the missiles at the
        // traffic car.
        Turn(-1.8f);
        Do("click DragonWithBazooka.FireMissile", "wait 0.2");
        var car = Obj("TrafficCar");
        Assert.True(car.GetComponent<TSSimpleCar>().crashed);
        // A crashed traffic car is parked at (5000, 5000, 5000), and the explosion stays where the
        // car was hit.
        Assert.Equal(new Vector3(5000, 5000, 5000).ToString(), car.transform.position.ToString());
        Assert.Contains(Engine.roots, g => g.name == "Explosion" && Vector3.Distance(g.transform.position, new Vector3(-10, 20, 0)) < 0.1f);
    }
}
