/*
 * Builds each scene's objects in code when the engine loads that scene by name through
 * Engine.scenes. A builder makes objects with Obj and attaches components with Add. Add then sets
 * their fields in a callback that runs straight after attaching, so every object a field points at
 * must already exist or be made inside that callback. GamePlay and FreeKillMode share one builder.
 * In GamePlay, the child order under Player and which camera and robot scripts start enabled match
 * what PlayerController.PlaneTransform switches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;

/// <summary>
/// Builds the scenes that the game loads, as the engine would load them: objects, components and
/// every field that the scripts use. Art is a named placeholder. Layers: 0 the targets, 2 what
/// rays ignore, 4 the water, 8 the player.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenuScene;
        Engine.scenes["GamePlay"] = GamePlayScene;
        Engine.scenes["FreeKillMode"] = GamePlayScene;
    }

    static void MainMenuScene()
    {
        var canvas = Obj("Canvas").transform;
        var menu = Obj("Menu", canvas);
        Add<AudioSource>(menu);
        var loading = Obj("LoadingDialog", canvas, active: false).transform;
        Add<MainMenu>(menu, m =>
        {
            m.LoadingDailog = loading;
            m.startBtnSound = Clip("StartSound");
            // The loading bar starts empty at fill 0, while Bar's default is a full bar of 1.
            m.loadingSlider = Bar("LoadingBar", loading, 0);
        });
        // These buttons get no input name, so each carries a Button and nothing else.
        foreach (var name in new[] { "PlayButton", "GunsButton", "RemoveAdsButton", "RestoreButton", "MoreGamesButton", "RateUsButton" })
            Btn(name, canvas);

        var panel = Obj("GunPanel", canvas, active: false);
        Add<AudioSource>(panel);
        var guns = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Gun n gets gunNumb n, is locked unless n is 1, and costs n: Gun1 is open at price 1,
            // and Gun3 is locked at price 3.
            int numb = i + 1;
            guns[i] = Obj("Gun" + numb, panel.transform, active: false);
            Add<GunAttributes>(guns[i], g => { g.gunNumb = numb; g.locked = numb != 1; g.price = numb; });
        }
        Add<GunSelection>(panel, s =>
        {
            s.guns = guns;
            s.leftButton = Btn("LeftButton", panel.transform).GetComponent<Button>();
            // The left arrow starts disabled, and the screen command lists it as not interactable.
            s.leftButton.interactable = false;
            s.rightButton = Btn("RightButton", panel.transform).GetComponent<Button>();
            s.buyBtn = Btn("BuyButton", panel.transform).GetComponent<Button>();
            s.selectButton = Btn("SelectButton", panel.transform).GetComponent<Button>();
            Btn("BackButton", panel.transform);
            s.priceText = Label("Price", panel.transform);
            s.errorSound = Clip("Error");
            s.LoadingDailog = Obj("GunLoadingDialog", panel.transform, active: false).transform;
        });
    }

    static void GamePlayScene()
    {
        // Prefabs is inactive, so the missile, bullet and effect templates under it stay out of
        // the running scene while scripts are handed references to them.
        var prefabs = Obj("Prefabs", active: false).transform;
        var blast = Effect("Blast", prefabs);
        var explosion = Effect("Explosion", prefabs);
        // The missile and the enemy bullet sit on layer 2; the missile's collider is solid and the
        // bullet's is a trigger.
        var missile = Obj("Missile", prefabs, layer: 2);
        Add<Rigidbody>(missile).useGravity = false;
        Sphere<BoxCollider>(missile, 0.3f);
        Add<MissileMover>(missile, m => { m.Lifetime = 5; m.collisionEffect = explosion; });
        var bullet = Obj("EnemyBullet", prefabs, layer: 2);
        Add<Rigidbody>(bullet).useGravity = false;
        Sphere<BoxCollider>(bullet, 0.05f, true);
        // An enemy bullet lives 3 at speed 40 and deals 5 damage; the missile lives 5 and carries
        // the Explosion template as its collision effect.
        Add<MoverBullet>(bullet, m => { m.Lifetime = 3; m.Speed = 40; m.damage = 5; });

        var canvas = Obj("Canvas").transform;
        var healthBar = Bar("HealthBar", canvas);
        var timeBar = Bar("TimeBar", canvas);
        var coins = Label("Coins", canvas);
        // The crosshair is made without Obj, as a bare object with a RectTransform parented to the
        // canvas.
        var crossHair = new GameObject("Crosshair");
        crossHair.AddComponent<RectTransform>().parent = canvas;
        var planeControls = Obj("PlaneControls", canvas);
        var throttle = Add<Slider>(Obj("Throttle", planeControls.transform));
        // A Btn with an input name gets an Image and a ButtonHandler. This fire button and the
        // robot's fire button share the input name FireBullets.
        var fireBullets = Btn("FireBulletsButton", planeControls.transform, input: "FireBullets");
        var missileButton = Btn("MissileButton", planeControls.transform, input: "FireMissile");
        var robotButton = Btn("RobotButton", canvas);
        // The plane button starts hidden and the robot controls inactive, so the scene opens in
        // plane mode with the plane controls showing.
        var planeButton = Btn("PlaneButton", canvas, false);
        var robotControls = Obj("RobotControls", canvas, active: false);
        var aimArea = Obj("AimArea", robotControls.transform);
        var robotFire = Btn("RobotFireButton", robotControls.transform, input: "FireBullets");
        var waterImage = Obj("WaterImage", canvas, active: false);
        Add<Image>(waterImage);
        var story = Dialog("StoryDialog", canvas);
        var storyText = Label("StoryText", story);
        Btn("StoryOK", story);
        var help = Dialog("HelpDialog", canvas);
        Label("HelpText", help, "Fly with the stick and throttle, shoot with the fire buttons.");
        var missionDialog = Dialog("MissionDialog", canvas);
        var missionText = Label("MissionText", missionDialog);
        var missionButtons = Obj("MissionButtons", missionDialog, active: false);
        Btn("StartButton", missionButtons.transform);
        Btn("CancelButton", missionButtons.transform);
        var pause = Dialog("PauseDialog", canvas);
        var win = Dialog("WinDialog", canvas);
        var lose = Dialog("LoseDialog", canvas);
        var moreTime = Dialog("MoreTimeDialog", canvas);
        var moreHealth = Dialog("MoreHealthDialog", canvas);
        var loading = Dialog("LoadingDialog", canvas);
        var music = Add<AudioSource>(Obj("Music"));
        var pauseAudio = Add<AudioSource>(Obj("PauseAudio"));

        var spawnPoints = Obj("SpawnPoints").transform;
        // SpawnPoints sits at the origin, so these local positions are also world positions: (0,
        // 20, 0) and (5, 20, -5).
        Obj("Spawn0", spawnPoints, 0, 20, 0);
        Obj("Spawn1", spawnPoints, 5, 20, -5);
        // SeaBound and Water share position, size, trigger flag and layer 4, and differ only in
        // tag.
        var seaBound = Obj("SeaBound", null, 0, -90, 0, tag: "seabound", layer: 4);
        Sphere<BoxCollider>(seaBound, 100, true);
        Sphere<BoxCollider>(Obj("Water", null, 0, -90, 0, tag: "water", layer: 4), 100, true);

        // The Player tag is what MissionStartPoint checks with CompareTag when something enters
        // its trigger.
        var player = Obj("Player", null, 0, 20, 0, tag: "Player", layer: 8);
        var body = Add<Rigidbody>(player);
        body.useGravity = false;
        Sphere<CapsuleCollider>(player, 1.5f).direction = 2;
        Add<Animator>(player);
        Add<AudioSource>(player);
        Add<CamStats>(player, c => { c.distance = 8; c.height = 0.3f; c.rotationDamping = 3; c.heightDamping = 5; });
        // RobotBody must stay child 0 and PlaneBody child 1, because
        // PlayerController.PlaneTransform hides child 0 and shows child 1 by index.
        Obj("RobotBody", player.transform, active: false);
        var planeBody = Obj("PlaneBody", player.transform);
        Add<Animator>(planeBody);
        var bullets = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            // The two guns sit side by side: Bullets0 at x -0.6 and Bullets1 at x 0.6, both 1
            // ahead.
            var b = Obj("Bullets" + i, player.transform, i == 0 ? -0.6f : 0.6f, 0, 1);
            bullets[i] = Add<ParticleSystem>(b);
            Add<AudioSource>(b);
            var hit = Effect("HitEffect" + i, b.transform);
            // Unlike the other Effect objects, the hit effect does not play on awake.
            hit.GetComponent<ParticleSystem>().playOnAwake = false;
            Add<BulletScript>(b, s => { s.damage = 5; s.hitEffect = hit.transform; });
        }
        var muzzles = new[] { Obj("MuzzleL", player.transform, -1, 0, 3).transform, Obj("MuzzleR", player.transform, 1, 0, 3).transform };
        var aimPivot = Obj("AimPivot", player.transform).transform;
        var flyAudio = Add<AudioSource>(Obj("FlyAudio", player.transform));
        var fireAudio = Add<AudioSource>(Obj("MissileAudio", player.transform));
        var bubbles = Effect("Bubbles", player.transform);
        bubbles.SetActive(false);
        var transformer = Obj("Transformer", active: false);
        Add<Animator>(transformer);
        Obj("TransformerBody0", transformer.transform);
        Obj("TransformerBody1", transformer.transform);

        var cam = Obj("Main Camera", null, 0, 21, -8, tag: "MainCamera");
        Add<Camera>(cam).farClipPlane = 50;
        // CameraSmoothFollow starts on and SmoothFollow off, the same state PlaneTransform sets
        // when returning to the plane.
        Add<CameraSmoothFollow>(cam).target = player.transform;
        Add<SmoothFollow>(cam, f => { f.enabled = false; f.target = player.transform; });
        var rotateCam = Add<RotateCam>(cam, r => r.target = player.transform);

        Add<PlaneController>(player, p =>
        {
            p.dragonAnimator = planeBody.GetComponent<Animator>();
            p.planeBody = planeBody.transform;
            p.planeBtn = planeButton;
            p.robotBtn = robotButton;
            p.robotModeBtn = robotButton;
            p.robotControlles = robotControls;
            p.planeControlles = planeControls;
            p.crossHair = crossHair;
            p.mainCam = cam.transform;
            p.bullets = bullets;
            p.missile = missile;
            p.planeSlider = throttle;
            p.transformer = transformer;
            p.disableControlles = new[] { planeControls, missileButton };
            p.fireButton = robotFire;
            p.missileButton = missileButton;
            p.fireAudio = fireAudio;
            p.flyAudio = flyAudio;
            p.waterImage = waterImage;
            p.waterBubbles = bubbles;
            p.camScript = rotateCam;
            p.transformationsound = Clip("Transformation");
        });
        // The robot-mode scripts start disabled; PlaneTransform disables them again when leaving
        // robot mode.
        Add<PlayerController>(player, c => { c.enabled = false; c.crossHair = crossHair; });
        Add<ThirdPersonUserControl>(player).enabled = false;
        Add<ThirdPersonCharacter>(player).enabled = false;
        Add<DragonWithBazooka>(player, d => { d.muzzle = muzzles; d.bazooka = missile; });
        // Horizontal drags turn the whole player, and vertical drags turn the AimPivot child.
        Add<TouchAim>(aimArea, t => { t.objectToRotateH = player.transform; t.objectToRotateV = aimPivot; });

        var missionStartPoints = Obj("MissionStartPoints");
        // The trigger of radius 2 sits at (0, 20, 3.55), just ahead of the player's start at (0,
        // 20, 0); missionNumb keeps its default of 0.
        var startPoint = Obj("MissionStart1", missionStartPoints.transform, 0, 20, 3.55f, layer: 2);
        Sphere<BoxCollider>(startPoint, 2, true);
        Add<MissionStartPoint>(startPoint, s => s.missionDesc = "Enemies have taken the coast. Destroy the soldier, the car, the dragon, the shark and the fuel barrels.");
        // Objective1 starts inactive and holds the shooter, car, dragon, shark and barrels; it is
        // the only entry in GameManager's objectives.
        var objective = Obj("Objective1", active: false).transform;
        // One inactive "+100" label on the main canvas is shared by the shooter, car, dragon and
        // shark.
        var showupText = Label("ShowupText", canvas, "+100", false).gameObject;

        var shooter = Obj("Shooter", objective, 0, 20, 25, tag: "Enemy");
        Sphere<CapsuleCollider>(shooter, 2.5f);
        Add<Animator>(shooter);
        Add<AudioSource>(shooter);
        var shooterCanvas = Obj("ShooterCanvas", shooter.transform, 0, 3, 0);
        Add<EnemyShooter>(shooter, e =>
        {
            e.isMoveable = true;
            // The bullet spawns sit 0.8 to either side of the shooter and 3 ahead of it.
            e.bulletSpawnLocation = new[] { Obj("SpawnL", shooter.transform, -0.8f, 0, 3).transform, Obj("SpawnR", shooter.transform, 0.8f, 0, 3).transform };
            e.target = player.transform;
            e.bullet = bullet;
            e.fireRate = 1;
            e.fireRateSound = 1;
            e.maxRange = 400;
            e.gunSound = Clip("Gun");
            // The shooter's health slider starts at 150, on its own canvas 3 above the shooter.
            e.healthSlider = Add<Slider>(Obj("ShooterHealth", shooterCanvas.transform), s => s.value = 150);
            e.mainCanvas = shooterCanvas;
            e.blast = blast;
            e.ShowupText = showupText;
        });

        // The car hangs under a group at (20, 20, 0) that carries the minimap item.
        var carParent = Obj("CarGroup", objective, 20, 20, 0);
        Add<bl_MiniMapItem>(carParent);
        var car = Obj("Car", carParent.transform, tag: "car");
        Sphere<BoxCollider>(car, 2.5f);
        var carBody = Add<Rigidbody>(car, r => { r.isKinematic = true; r.useGravity = false; });
        Add<Animation>(car);
        var door = Obj("Door", car.transform, 1.5f, 0, 0);
        Sphere<BoxCollider>(door, 0.5f).enabled = false;
        Add<Rigidbody>(door).isKinematic = true;
        Add<CarDamage>(car, c =>
        {
            c.ShowupText = showupText;
            c.blast = blast;
            // The car's renderer starts with the CarPaint material, and Burnt is held in
            // destoryedMaterial.
            c.carMesh = new[] { Add<MeshRenderer>(car, m => m.material = new Material { name = "CarPaint" }) };
            c.destoryedMaterial = new Material { name = "Burnt" };
        });
        Add<AudioSource>(car);
        var idle = Obj("IdleAudio", car.transform);
        Add<AudioSource>(idle);
        Add<CarSound>(car, s => { s.idleAudio = idle; s.rb = carBody; });

        var dragon = Obj("Dragon", objective, 0, 20, -22, tag: "AIDragon");
        Sphere<BoxCollider>(dragon, 2.5f);
        // The dragon's Animator maps the name attack to the method name EnableFire, and fly to
        // DisableFire.
        Add<Animator>(dragon).events = new() { ["attack"] = new[] { "EnableFire" }, ["fly"] = new[] { "DisableFire" } };
        var dragonAudio = Add<AudioSource>(dragon);
        Add<bl_MiniMapItem>(dragon);
        // The fire is an inactive child 1 ahead of the dragon; its BulletScript is marked as
        // dragon fire.
        var fire = Obj("DragonFire", dragon.transform, 0, 0, 1, active: false);
        Add<ParticleSystem>(fire).playOnAwake = true;
        Add<BulletScript>(fire, b => { b.damage = 5; b.isDragon = true; });
        Add<DragonAI>(dragon, d => { d.target = player; d.DragonFire = fire; });
        Add<DragonHealth>(dragon, h => { h.health = 100; h.healthbar = Bar("DragonHealth", dragon.transform); h.ShowupText = showupText; });

        var path = Obj("SharkPath").transform;
        // Waypoint14 sits at (-14, 20, 14) and Waypoint21 at (-21, 20, 21). The shark starts at
        // (-17.5, 20, 17.5), halfway between them.
        foreach (var d in new[] { 14, 21 })
            Sphere<BoxCollider>(Obj("Waypoint" + d, path, -d, 20, d, tag: "waypoint", layer: 2), 0.5f, true);
        var shark = Obj("Shark", objective, -17.5f, 20, 17.5f, tag: "EvilShark");
        Sphere<BoxCollider>(shark, 1.5f);
        Add<Rigidbody>(shark).isKinematic = true;
        Add<Animator>(shark);
        Add<EnemyShark>(shark, s => { s.path = path; s.startingPoint = 1; s.AddText = showupText; });

        var barrels = Obj("Barrels", objective, 14, 20, 14, tag: "barrels");
        Sphere<BoxCollider>(barrels, 2.5f);
        Add<Rigidbody>(barrels).isKinematic = true;
        // The three barrels sit at local x -1, 0 and 1, all kinematic.
        for (int i = 0; i < 3; i++)
            Add<Rigidbody>(Obj("Barrel" + i, barrels.transform, i - 1, 0, 0)).isKinematic = true;
        var barrelFire = Effect("BarrelFire", barrels.transform);
        barrelFire.SetActive(false);
        Add<Barrels>(barrels).InsideFire = barrelFire;

        // The traffic car stands outside the objective and is active from the start. Its CamStats
        // put the camera 10 back and 4 up, against 8 and 0.3 for the player.
        var traffic = Obj("TrafficCar", null, -10, 20, 0, tag: "TrafficCar");
        Sphere<BoxCollider>(traffic, 2.5f);
        Add<Rigidbody>(traffic).isKinematic = true;
        Add<TSSimpleCar>(traffic);
        Add<CamStats>(traffic, c => { c.distance = 10; c.height = 4; c.rotationDamping = 3; c.heightDamping = 5; });
        Add<EnableExpolosion>(Obj("BlastPoint", traffic.transform)).Explosion = explosion;

        // The same object also carries Timer and UIManager1. Its AudioSource and the Tick clip are
        // shared by GameManager and the story text's TextMove.
        var manager = Obj("GameManager");
        var source = Add<AudioSource>(manager);
        var tick = Clip("Tick");
        Add<TextMove>(storyText.gameObject, t =>
        {
            t.storyTextBox = storyText;
            t.textContent = "The coast has fallen. Fly out, find the mission point and take it back.";
            t.source = source;
            t.tick = tick;
        });
        Add<GameManager>(manager, g =>
        {
            g.spawnPoints = spawnPoints;
            g.player = player.transform;
            g.playerHealth = 50;
            g.playerHealthSlider = healthBar;
            g.mainCam = cam.transform;
            // GameManager gets both control sets and both mode buttons to switch off, and
            // separately the fire buttons and the two bullet emitters.
            g.disableControlles = new[] { planeControls, robotControls, robotButton, planeButton };
            g.missionDailog = missionDialog.gameObject;
            g.missionText = missionText;
            g.timerObj = timeBar.gameObject;
            g.missionStartPoints = missionStartPoints;
            g.blast = blast;
            g.objectives = new[] { objective.gameObject };
            g.disableFireControlles = new[] { fireBullets, missileButton };
            g.disableShoot = new[] { bullets[0].gameObject, bullets[1].gameObject };
            g.source = source;
            g.tick = tick;
            g.hitPlayer = Clip("HitPlayer");
            g.Buttons = missionButtons;
        });
        Add<Timer>(manager).timeBar = timeBar;
        Add<UIManager1>(manager, u =>
        {
            (u.LoadingDailog, u.pauseDailog, u.gameLoseDailog, u.gameWinDailog) = (loading, pause, lose, win);
            (u.helpDailog, u.storyDailog, u.moreTimeDailog, u.moreHealthDailog) = (help, story, moreTime, moreHealth);
            // The upgrade buttons and three inactive level markers per upgrade all live in the
            // pause dialog.
            u.upgradeBtnShoot = Btn("GunUpgrade", pause);
            u.upgradeBtnHealth = Btn("HealthUpgrade", pause);
            u.gunLevels = new GameObject[3];
            u.healthLevels = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                u.gunLevels[i] = Obj("GunLevel" + (i + 1), pause, active: false);
                u.healthLevels[i] = Obj("HealthLevel" + (i + 1), pause, active: false);
            }
            (u.gameWin, u.gameLose, u.buyUpgrade, u.notEnoughMoney) = (Clip("Win"), Clip("Lose"), Clip("Upgrade"), Clip("NoMoney"));
            // The music, flight, missile and dragon audio are the sources UIManager1 is given to
            // stop.
            u.stopAudios = new[] { music, flyAudio, fireAudio, dragonAudio };
            u.coinsText = coins;
            u.pauseAudio = pauseAudio;
            u.Dragon = dragon;
            u.levelCash = Label("LevelCash", win);
            (u.HealthBar, u.timeBar, u.player) = (healthBar.gameObject, timeBar.gameObject, player);
        });
    }

    /// <summary>
    /// The position is local: with a parent, x, y and z are relative to it; without one, they are
    /// world coordinates. SetActive comes last, so active false leaves the new object switched off.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Attaches T, runs the optional setter on it at once and returns it. One field can therefore
    /// be set inline, as in Add&lt;Rigidbody&gt;(missile).useGravity = false.
    /// </summary>
    static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Works for any Collider type, box and capsule here, setting radius and the trigger flag
    /// through Add.
    /// </summary>
    static T Sphere<T>(GameObject g, float radius, bool trigger = false) where T : Collider, new()
        => Add<T>(g, c => { c.radius = radius; c.isTrigger = trigger; });

    /// <summary>
    /// Makes a particle-effect object that plays on awake; callers that want it idle clear the flag
    /// or deactivate the object.
    /// </summary>
    static GameObject Effect(string name, Transform parent)
    {
        var g = Obj(name, parent);
        Add<ParticleSystem>(g).playOnAwake = true;
        return g;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
        => Add<Text>(Obj(name, parent, active: active), t => t.text = text);

    static Image Bar(string name, Transform parent, float fill = 1)
        => Add<Image>(Obj(name, parent), i => i.fillAmount = fill);

    /// <summary>
    /// Every button gets a Button. Only one with an input name also gets an Image and a
    /// ButtonHandler, whose SetUpState releases that name in CrossPlatformInputManager.
    /// </summary>
    static GameObject Btn(string name, Transform parent, bool active = true, string input = null)
    {
        var g = Obj(name, parent, active: active);
        Add<Button>(g);
        if (input == null) return g;
        Add<Image>(g);
        Add<ButtonHandler>(g).Name = input;
        return g;
    }

    static Transform Dialog(string name, Transform parent) => Obj(name, parent, active: false).transform;

    /// <summary>
    /// Makes a clip that carries only a name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
}
