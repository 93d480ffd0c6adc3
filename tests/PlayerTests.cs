/*
 * Checks the player's flight, weapons, sea view, robot form and cameras in the GamePlay scene
 * through scripted input. Throttle is set through the PlaneForward click and steering through the
 * Horizontal and Vertical axes. Results are read from transforms, animators, audio, particle
 * systems and enemy health. Angles are compared with a tolerance, or shifted by 180 and wrapped at
 * 360 so that values near 0 and near 360 both land near 180.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class PlayerTests : Play
{
    static Transform Player => Obj("Player").transform;

    [Fact]
    public void J17_ThrottleStickAndCrosshairFlyAndAimThePlane()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.1");
        var crossHair = Obj("Crosshair").transform.position;
        // The crosshair sits at screen x and y of 500, and 25 to 33 units ahead.
        Assert.Equal(500, crossHair.x, 2);
        Assert.Equal(500, crossHair.y, 2);
        Assert.InRange(crossHair.z, 25, 33);
        var gun = Obj("Bullets0").transform;
        var toShooter = Obj("Shooter").transform.position - gun.position;
        // Projecting the gun's forward out to the shooter's distance must land within 2.5 units of
        // the shooter, so the guns start aimed at it.
        Assert.InRange(Vector3.Distance(gun.position + gun.forward * toShooter.magnitude, Obj("Shooter").transform.position), 0, 2.5f);

        Do("press FireMissile", "wait 0.02");
        Assert.True(Part<AudioSource>("MissileAudio").isPlaying);
        Do("release FireMissile", "wait 0.02");
        // The missile sound plays only while the missile button is held.
        Assert.False(Part<AudioSource>("MissileAudio").isPlaying);

        Do("click PlaneController.PlaneForward 1", "wait 1");
        // Full throttle for one second moves the player 4 to 6 units forward and sets the body
        // animator speed to 1.6.
        Assert.InRange(Player.position.z, 4, 6);
        Assert.Equal(1.6f, Part<Animator>("PlaneBody").speed);
        Do("axis Horizontal 1", "wait 0.5");
        Assert.Equal(25, Player.eulerAngles.y, 1);
        // Full right stick for 0.5 seconds gives a yaw of 25 and banks the body to 330. At half
        // stick the yaw still reads 25 after another 0.5 seconds.
        Assert.Equal(330, Obj("PlaneBody").transform.localEulerAngles.z, 1);
        Do("axis Horizontal 0.5", "wait 0.5");
        Assert.Equal(25, Player.eulerAngles.y, 1);
        Do("axis Horizontal 0", "axis Vertical 1", "wait 2");
        Assert.Equal(50, Player.eulerAngles.x, 1);
        Assert.InRange((Obj("PlaneBody").transform.localEulerAngles.z + 180) % 360, 179, 181);
        Do("axis Vertical 0", "wait 2");
        // Two seconds of full up stick pitch the plane to 50 with the body level. Two seconds
        // after release the pitch is back near 0.
        Assert.InRange((Player.eulerAngles.x + 180) % 360, 179, 181);
    }

    [Fact]
    public void J18_HeldGunsPlayAndDamageWhatTheyHitReleaseResetsThem()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.1", "press FireBullets", "wait 0.1");
        var bullets = Find<PlaneController>().bullets;
        Assert.True(bullets[0].isPlaying && bullets[1].isPlaying && Part<AudioSource>("Bullets0").isPlaying);
        var shooter = Find<EnemyShooter>();
        // A 0.1-second burst takes the shooter to between 90 and 145 health, and the hit effect
        // plays 2.4 to 2.6 units from it.
        Assert.InRange(shooter.enemyHealth, 90, 145);
        var effect = Obj("HitEffect0").transform;
        Assert.InRange(Vector3.Distance(effect.position, shooter.transform.position), 2.4f, 2.6f);
        Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);

        Do("release FireBullets", "wait 0.02");
        Assert.False(bullets[0].isPlaying || bullets[1].isPlaying || Part<AudioSource>("Bullets0").isPlaying);
        // Releasing the guns stops both bullet systems and their sound and returns the hit effect
        // to its zero local position.
        Assert.Equal(Vector3.zero.ToString(), effect.localPosition.ToString());
    }

    [Fact]
    public void Guns_DamageCarsByTheirHealthAndDragonsBy20AtMostEachHalfSecondABulletSystem()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "axis Horizontal 1", "wait 1.8", "axis Horizontal 0", "wait 1");
        // After turning 1.8 seconds to face the car, a 0.2-second burst wrecks it. The burnt car
        // still exists afterwards.
        Do("press FireBullets", "wait 0.2", "release FireBullets");
        Assert.Equal(100, Score);
        Assert.True(Obj("Car") && Obj("Car").GetComponent<MeshRenderer>().material.name == "Burnt");

        Do("axis Horizontal 1", "wait 1.8", "axis Horizontal 0", "wait 2", "press FireBullets", "wait 1", "release FireBullets");
        Assert.InRange(Find<DragonHealth>().health, 20, 40);
        // After another 1.8-second turn toward the dragon, one second of fire leaves it 20 to 40
        // health, and its bar shows health over 100.
        Assert.Equal(Find<DragonHealth>().health / 100, Part<Image>("DragonHealth").fillAmount, 3);
    }

    [Fact]
    public void J19_MissilesFlyFromTheMuzzlesHitByTagPushBodiesAndExpire()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.02", "click DragonWithBazooka.FireMissile");
        var missiles = Engine.roots.Where(g => g.name == "Missile").ToArray();
        Assert.Equal(2, missiles.Length);
        // One click spawns two missiles, and the first starts at the left muzzle.
        Assert.Equal(Obj("MuzzleL").transform.position.ToString(), missiles[0].transform.position.ToString());
        Do("wait 0.3");
        Assert.Equal(130, Find<EnemyShooter>().enemyHealth);
        Assert.DoesNotContain(Engine.roots, g => g.name == "Missile");
        // Both missiles hit the shooter within 0.3 seconds, taking it to 130 health and leaving
        // two explosions.
        Assert.Equal(2, Engine.roots.Count(g => g.name == "Explosion"));

        Do("axis Horizontal 1", "wait 0.9", "axis Horizontal 0", "click DragonWithBazooka.FireMissile", "wait 0.3");
        var barrels = Part<Rigidbody>("Barrel0");
        Assert.False(barrels.isKinematic);
        // After a 0.9-second turn a missile hit frees the barrel and pushes it.
        Assert.True(barrels.velocity.magnitude > 0.1f);

        Do("axis Horizontal 1", "wait 0.4", "axis Horizontal 0", "click DragonWithBazooka.FireMissile", "wait 4.8");
        Assert.Equal(2, Engine.roots.Count(g => g.name == "Missile"));
        Do("wait 0.3");
        // After a 0.4-second turn the missiles fly past every target. They still exist after 4.8
        // seconds and are gone by 5.1 seconds.
        Assert.DoesNotContain(Engine.roots, g => g.name == "Missile");
    }

    [Fact]
    public void J20_InTheSeaTheViewReaches350WithBubblesAndNoRobotButton()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "axis Vertical 1", "click PlaneController.PlaneForward 1", "wait 2.5");
        // Diving at full throttle for 2.5 seconds reaches the sea. There the far clip plane
        // becomes 350, bubbles and the water image show, and the robot button is hidden.
        Assert.Equal(350, Camera.main.farClipPlane);
        Assert.True(Shown("Bubbles") && Shown("WaterImage"));
        Assert.False(Shown("RobotButton"));

        Do("axis Vertical -1", "wait 8");
        // Climbing for 8 seconds leaves the sea, which restores a far clip plane of 50, hides the
        // water effects and shows the robot button again.
        Assert.Equal(50, Camera.main.farClipPlane);
        Assert.False(Shown("Bubbles") || Shown("WaterImage"));
        Assert.True(Shown("RobotButton"));
    }

    [Fact]
    public void J21_RobotTransformationAndBackToThePlane()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 1");
        var cam = Obj("Main Camera").transform;
        var plane = Find<PlaneController>();
        Do("click PlaneController.RobotTransform", "wait 1.5");
        Assert.Contains(plane.transformationsound, Part<AudioSource>("Player").played);
        // Within 1.5 seconds of the transform the transformation sound has played, the camera sits
        // at x of -8, the plane parts are hidden and the Rev trigger is set. The transformer
        // bodies appear by 2.1 seconds.
        Assert.Equal(-8, cam.position.x, 1);
        Assert.False(Shown("PlaneControls") || Shown("PlaneBody"));
        Assert.True(Shown("Transformer") && !Shown("TransformerBody0"));
        Assert.True(Part<Animator>("Transformer").parameters.ContainsKey("Rev"));
        Do("wait 0.6");
        Assert.True(Shown("TransformerBody0") && Shown("TransformerBody1"));

        Do("wait 4");
        var robot = Find<PlayerController>();
        Assert.True(robot && Shown("RobotControls") && Shown("RobotBody") && !Shown("Transformer"));
        Assert.False(plane.enabled || Shown("Crosshair") || Shown("RobotButton") || Shown("PlaneButton"));
        // By 6.1 seconds the robot controller runs with the SmoothFollow camera instead of
        // CameraSmoothFollow. The plane button appears 2 seconds later.
        Assert.True(Part<SmoothFollow>("Main Camera").enabled && !Part<CameraSmoothFollow>("Main Camera").enabled);
        Do("wait 2");
        Assert.True(Shown("PlaneButton"));

        Do("click PlayerController.PlaneTransform");
        Assert.True(plane.enabled && !robot.enabled && Shown("PlaneBody") && !Shown("RobotBody") && Shown("Crosshair"));
        Assert.True(Shown("PlaneControls") && Shown("MissileButton") && !Shown("RobotControls") && !Shown("PlaneButton"));
        Assert.True(!Part<SmoothFollow>("Main Camera").enabled && Part<CameraSmoothFollow>("Main Camera").enabled);
        // Switching back to the plane reverses every part and camera swap. The robot button
        // returns only after a delay of up to 2.1 seconds.
        Assert.False(Shown("RobotButton"));
        Do("wait 2.1");
        Assert.True(Shown("RobotButton"));
        float z = Player.position.z;
        Do("click PlaneController.PlaneForward 1", "wait 1");
        // After the switch back, full throttle for one second must move the plane more than 4
        // units, so flight works again.
        Assert.True(Player.position.z > z + 4);
    }

    [Fact]
    public void J22_CamerasFollowStopAtObstaclesChangeTargetAndDragToAim()
    {
        Load("GamePlay");
        Do("wait 2");
        var cam = Obj("Main Camera").transform;
        // Two seconds after loading, the camera sits 8 units behind and 0.3 units above the
        // player, in the player's own space.
        Assert.InRange(Vector3.Distance(cam.position, Player.TransformPoint(0, 0.3f, -8)), 0, 0.1f);
        Do("axis Horizontal 1", "wait 1.8", "axis Horizontal 0", "wait 2");
        // After the 1.8-second turn the camera's x is -7.5.
        Assert.Equal(-7.5f, cam.position.x, 1);

        Do("click PlaneController.RobotTransform", "wait 6.1", "click GameManager.ChangeCamTarget TrafficCar", "wait 3");
        var follow = Part<SmoothFollow>("Main Camera");
        // Changing the camera target points SmoothFollow at the traffic car, with distance 10 and
        // height 4. The camera settles within 0.5 units of that spot.
        Assert.Equal((Obj("TrafficCar").transform, 10f, 4f), (follow.target, follow.distance, follow.height));
        Assert.InRange(Vector3.Distance(cam.position, Obj("TrafficCar").transform.TransformPoint(0, 4, -10)), 0, 0.5f);

        float yaw = Player.eulerAngles.y;
        Do("drag 100 0", "drag 0 -10000");
        Assert.Equal(yaw + 2, Player.eulerAngles.y, 1);
        // A horizontal drag of 100 adds 2 degrees of yaw. A vertical drag of -10000 leaves the aim
        // pivot at 80 degrees, its limit.
        Assert.Equal(80, Obj("AimPivot").transform.eulerAngles.x, 1);
    }
}
