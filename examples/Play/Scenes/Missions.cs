// Scene builders for the missions named in the mission data. Every mission shares one layout: the
// van's rope anchor above the wall, the player hanging below it, pets and stars straight down the
// rope's line and the exit at the wall's top, under the anchor, closed by a solid block until the
// last pet is rescued; each mission adds its own parts to the sides and down the rope.
using System;
using System.Linq;
using System.Reflection;
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Looked up once, by name, when the class is first used; only the character object is put on
    /// this layer.
    /// </summary>
    static readonly int PlayerLayer = LayerMask.NameToLayer("Player");
    /// <summary>
    /// Obstacle and Player layers together, given to arrows and lasers.
    /// </summary>
    static readonly int ObstacleMask = LayerMask.GetMask("Obstacle", "Player");

    // A private [SerializeField] field, as the scene file sets it.
    static void Field(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Builds the shared layout first, then the parts of the named mission; a name other than
    /// Mission1 to Mission4 gets the shared layout only. The HUD is built before the controller so
    /// it can be handed over as gameUiController.
    /// </summary>
    static void Mission(string name)
    {
        // The camera starts at (0, 8), at the z of -10 that Camera gives it.
        var cam = Camera(0, 8);
        cam.gameObject.Add<MissionCamera>(m => m.cam = cam);
        var hud = MissionHud();

        // Built first, so that its Start hides the exit arrow before the arrow's own Start runs.
        Obj("MissionController").Add<MissionController>(m =>
        {
            // The animations are components on the controller's own object.
            m.missionStartAnimation = m.gameObject.Add<MissionStartAnimation>();
            // The last mission's complete animation is the recording one, framed from the wall's bottom.
            m.missionCompleteAnimation = name != "Mission4" ? m.gameObject.Add<MissionCompleteAnimation>()
                : m.gameObject.Add<MissionCompleteAnimationRecording>(a => a.cameraButtom = Obj("CameraBottom", null, 0, -8).transform);
            // The same point the Player object is built at below.
            m.playerPosition = new Vector2(0, 12.5f);
            m.gameUiController = hud;
            // These prefabs are built afresh every time a mission scene is built.
            m.partyConfettiPrefab = Prefab("PartyConfetti", go => { Sprite(go, "confetti"); go.Add<ParticleSystem>(); });
            m.gameOverPopupPrefab = GameOverPopupPrefab();
            m.pausePopupPrefab = PausePopupPrefab();
            m.missionCompletePopupPrefab = MissionCompletePopupPrefab();
            m.newCharacterUnlockedPopupPrefab = NewCharacterPopupPrefab();
        });

        var wall = Obj("MissionWall");
        // Gate at local y 15.8 with a 10 by 0.4 collider, so it spans x -5 to 5 and y 15.6 to 16,
        // the full width and top edge of missionBounds.
        var gate = Obj("ExitGate", wall.transform, 0, 15.8f);
        Sprite(gate, "exit_gate");
        // Not a trigger, unlike the pickups below.
        gate.Add<BoxCollider2D>(c => c.size = new Vector2(10, 0.4f));
        // The arrow sits 1.3 below the gate.
        var arrow = Obj("ExitArrow", wall.transform, 0, 14.5f);
        Sprite(arrow, "exit_arrow");
        arrow.Add<MissionCompleteArrow>();
        wall.Add<MissionWall>(w =>
        {
            // x runs from -5 to 5 and y from -8 to 16.
            Field(w, "missionBounds", new Rect(-5, -8, 10, 24));
            w.playerBlock = gate;
            w.missionCompleteArrow = arrow;
        });

        // The van at y 18.5 sits above the bounds' top edge at 16.
        var van = Obj("Van", null, 0, 18.5f);
        Sprite(van, "van");
        van.Add<Van>(v =>
        {
            // World positions: anchor (0, 17.5), PlayerPos (2, 18.5), VanRightMost (3, 18.5).
            v.ropeAnchorTransform = Obj("RopeAnchor", van.transform, 0, -1).transform;
            v.playerPosTransform = Obj("PlayerPos", van.transform, 2, 0).transform;
            v.vanRightMostTransform = Obj("VanRightMost", van.transform, 3, 0).transform;
            // Three slots at x -1.5, -0.5 and 0.5, each at y 18.8.
            Field(v, "animalPositions", Enumerable.Range(0, 3).Select(i => Obj("AnimalPos" + (i + 1), van.transform, -1.5f + i, 0.3f).transform).ToArray());
        });

        Player(0, 12.5f);

        // Only the first two entries are used, so the list needs at least two.
        var pets = PetDataManager.PetDataObjects;
        // Down the rope's line from the player at 12.5: Star1 at 10, Pet1 at 8, Star2 at 6, Star3
        // at 2, Pet2 at -2.
        var pet1 = Pet("Pet1", 0, 8, pets[0]);
        var pet2 = Pet("Pet2", 0, -2, pets[1]);
        Star("Star1", 0, 10);
        Star("Star2", 0, 6);
        Star("Star3", 0, 2);

        switch (name)
        {
            case "Mission1": PetPark(pet1, pet2); break;
            case "Mission2": HazardAlley(); break;
            case "Mission3": DangerZone(); break;
            case "Mission4": PowerUp(); break;
        }
    }

    /// <summary>
    /// Unit square centred on the origin, corners in counter-clockwise order.
    /// </summary>
    static readonly Vector2[] Square = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

    /// <summary>
    /// Scales each corner: Box(2, 2) gives (-1, -1), (1, -1), (1, 1), (-1, 1).
    /// </summary>
    static Vector2[] Box(float w, float h) => Square.Select(p => new Vector2(p.x * w, p.y * h)).ToArray();

    // Scenery and moving parts; the rope wraps around the rock when the player swings right under it.
    static void PetPark(Pet helped, Pet tracked)
    {
        // A 2 by 2 rock centred at (2.5, 15), spanning x 1.5 to 3.5 and y 14 to 16.
        Shape("Rock", 2.5f, 15, Box(2, 2));
        var windmill = Obj("Windmill", null, -3.5f, 13);
        Sprite(windmill, "windmill");
        windmill.Add<Rotator>(r => r.speed = 45);
        // The patrol platform has two waypoints 2 apart in x, the loop platform four making a 2 by
        // 2 square, and the one-time log two, 4 apart downward.
        Platform("PatrolPlatform", -3, 5, PathFollower.MovementType.Patrol, new Vector2(0, 0), new Vector2(2, 0));
        Platform("LoopPlatform", 2, -2, PathFollower.MovementType.Loop, new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2));
        Platform("OneTimeLog", 3.5f, 10, PathFollower.MovementType.OneTime, new Vector2(0, 0), new Vector2(0, -4));

        // Help text at y 9, just above the helped pet, Pet1 at 8; HelpText gets both the pet and
        // its transform.
        var help = Obj("HelpText", null, 0, 9);
        help.Add<HelpText>(h =>
        {
            h.pet = helped;
            h.petTransform = helped.transform;
        });
        Label(help, "SWING DOWN TO THE PET!");

        var tracker = Obj("PetTrackingArrow");
        var pointer = Obj("Arrow", tracker.transform);
        Sprite(pointer, "tracking_arrow");
        // The arrow tracks Pet2, the lower pet, at radius 1.
        tracker.Add<PetTrackingArrow>(t =>
        {
            t.target = tracked.petSpriteRenderer.transform; // the sprite flies on to the van when the pet is rescued
            t.arrow = pointer;
            t.radius = 1;
        });

        for (int i = 0; i < 2; i++)
        {
            // Cloud1 at (-3, 15) and Cloud2 at (3, 13), both at speed 0.5.
            var cloud = Obj("Cloud" + (i + 1), null, -3 + 6 * i, 15 - 2 * i);
            Sprite(cloud, "cloud");
            cloud.Add<CloudMover>(c => c.speed = 0.5f);
        }
        var mountains = Obj("Mountains", null, 0, 0);
        // Two mountains at (-3, -6) and (3, -6), children of Mountains at the origin, become the
        // layer's transforms at strength 0.5.
        mountains.Add<ParallaxLayer>(l =>
        {
            l.strength = 0.5f;
            l.transforms = Enumerable.Range(0, 2).Select(i =>
            {
                var m = Obj("Mountain" + (i + 1), mountains.transform, -3 + 6 * i, -6);
                Sprite(m, "mountain");
                return m.transform;
            }).ToArray();
        });
    }

    // Hazards: a saw on the left, a spike on the right and an electric fence below the last pet.
    static void HazardAlley()
    {
        // Saw and spike sit 2.8 either side of the rope's line at y 13.2, just above the player at
        // 12.5; the spike is turned 90 degrees.
        Saw(-2.8f, 13.2f);
        Spike(2.8f, 13.2f, 90);
        // A non-periodic fence from (-1, -4.5) to (1, -4.5), 2.5 below Pet2.
        Fence("ElectricFence", -1, -4.5f, 1, -4.5f, false);
    }

    // Arrows shot to the left and a laser to the right, from beside the rope's line to stoppers at the
    // wall's sides; a periodic fence just below the player and a monster crossing the rope's line.
    static void DangerZone()
    {
        // At 90 degrees the shooter's local up points to world -x, so its arrow point 0.6 up lands
        // at (-1.5, 13).
        ArrowShooter(-0.9f, 13, 90);
        // A 0.4 by 1.5 stopper spanning x -4.9 to -4.5, inside the bounds' left edge at -5.
        Shape("ArrowStopper", -4.7f, 13, Box(0.4f, 1.5f));
        // At -90 degrees local up points to world +x, so the laser's start point 0.5 up lands at
        // (1.4, 13).
        Laser(0.9f, 13, -90);
        // Spans x 4.6 to 5.0, reaching the bounds' right edge.
        Shape("LaserStopper", 4.8f, 13, Box(0.4f, 1.5f));
        // A periodic fence at y 11, 1.5 below the player's start.
        Fence("PeriodicFence", -1, 11, 1, 11, true);
        // The monster starts at (-3, 6), Star2's height, with waypoints (0, 0) and (6, 0).
        Monster(-3, 6, new Vector2(0, 0), new Vector2(6, 0));
    }

    // Power-ups: down the rope's line a bubble shield, a boot gun, a monster crossing and, below the
    // last pet, a bouncer; a saw on the left and, lower, a spike on the right, both harmless under the
    // shield; a breakable crate on the right.
    static void PowerUp()
    {
        // Shield at 11.2 and boot gun at 10.4 lie between the player's start at 12.5 and Star1 at
        // 10.
        BubbleShield(0, 11.2f);
        BootGun(0, 10.4f);
        Monster(-3, 6, new Vector2(0, 0), new Vector2(6, 0));
        Saw(-2.8f, 13.2f);
        // This spike sits lower than HazardAlley's, at (2.5, 9.5).
        Spike(2.5f, 9.5f, 90);
        // The crate sits at (2.5, 13.2), near where HazardAlley puts its spike.
        Breakable(2.5f, 13.2f);
        // Bouncer at y -5, 3 below Pet2, not turned.
        Bouncer(0, -5, 0);
    }

    /// <summary>
    /// Every platform moves at speed 1.5 and gets a PathRenderer next to its PathFollower.
    /// </summary>
    static void Platform(string name, float x, float y, PathFollower.MovementType type, params Vector2[] wayPoints)
    {
        var go = Obj(name, null, x, y);
        Sprite(go, "platform");
        go.Add<PathFollower>(f =>
        {
            f.wayPoints = wayPoints;
            f.movementType = type;
            f.speed = 1.5f;
        });
        go.Add<PathRenderer>();
    }

    // ---- hazards and power-ups ----

    static GameObject Turned(string name, float x, float y, float angle)
    {
        var go = Obj(name, null, x, y);
        // Rotation about z, in degrees; with no parent this is also the world rotation.
        go.transform.rotation = Quaternion.Euler(0, 0, angle);
        return go;
    }

    static void Saw(float x, float y)
    {
        var saw = Obj("Saw", null, x, y);
        // The trigger sits on the parent and Rotator turns only the blade child, so the collider
        // does not spin.
        saw.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.6f; });
        var blade = Obj("SawBlade", saw.transform);
        Sprite(blade, "saw");
        blade.Add<Rotator>(r => r.speed = 360);
        saw.Add<Saw>();
    }

    static void Spike(float x, float y, float angle)
    {
        var spike = Turned("Spike", x, y, angle);
        // A 1 by 0.4 trigger that turns with the spike.
        spike.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(1, 0.4f); });
        Sprite(spike, "spike");
        spike.Add<Spike>();
    }

    static void Fence(string name, float x1, float y1, float x2, float y2, bool periodic)
    {
        var fence = Obj(name);
        fence.Add<ElectricFence>(f =>
        {
            // The fence object sits at the origin, so the nodes' local positions are also their
            // world ones.
            f.node1 = Obj("Node1", fence.transform, x1, y1).transform;
            f.node2 = Obj("Node2", fence.transform, x2, y2).transform;
            // Only the Player layer is in the fence's mask.
            f.playerMask = LayerMask.GetMask("Player");
            f.lineRenderer = fence.Add<LineRenderer>();
            f.periodic = periodic;
            // Active and inactive periods both last 1.
            f.activePeriodDuration = 1;
            f.inactivePeriodDuration = 1;
            f.electricColor = Color.yellow;
            f.periodicElectricColor = Color.blue;
        });
    }

    static void ArrowShooter(float x, float y, float angle)
    {
        // Each shooter builds its own Arrow prefab; the dust child starts inactive.
        var arrowPrefab = Prefab("Arrow", go =>
        {
            var dust = Obj("Dust", go.transform);
            Sprite(dust, "dust");
            dust.SetActive(false);
            var sprite = Obj("ArrowSprite", go.transform);
            Sprite(sprite, "arrow");
            go.Add<Arrow>(a =>
            {
                a.mask = ObstacleMask;
                a.dustParticle = dust;
                a.arrowSpriteTransform = sprite.transform;
            });
        });
        var shooter = Turned("ArrowShooter", x, y, angle);
        var body = Obj("ShooterSprite", shooter.transform);
        Sprite(body, "arrow_shooter");
        shooter.Add<ArrowShooter>(s =>
        {
            s.arrowPrefab = arrowPrefab;
            s.arrowPoint = Obj("ArrowPoint", shooter.transform, 0, 0.6f).transform;
            s.spriteTransform = body.transform;
            s.shootPeriod = 1;
        });
    }

    static void Laser(float x, float y, float angle)
    {
        var laser = Turned("Laser", x, y, angle);
        Sprite(laser, "laser");
        laser.Add<Laser>(l =>
        {
            // Two line positions, one segment, set before the rest of Laser is filled in.
            l.lineRenderer = laser.Add<LineRenderer>(r => r.positionCount = 2);
            l.parSystem = Obj("LaserSparks", laser.transform).Add<ParticleSystem>();
            l.mask = ObstacleMask;
            l.laserStartPoint = Obj("LaserStart", laser.transform, 0, 0.5f).transform;
        });
    }

    static void Monster(float x, float y, params Vector2[] path)
    {
        var monster = Obj("Monster", null, x, y);
        monster.layer = LayerMask.NameToLayer("Monster");
        // The first collider is a trigger of radius 0.5.
        monster.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.5f; });
        // AddComponent rather than Add, so a second, solid collider of the same radius is added;
        // Add would return the trigger again.
        monster.AddComponent<CircleCollider2D>().radius = 0.5f;
        Sprite(monster, "monster");
        monster.Add<PathFollower>(f =>
        {
            f.wayPoints = path;
            f.movementType = PathFollower.MovementType.Patrol;
            f.speed = 2;
        });
        monster.Add<PathRenderer>();
        monster.Add<Monster>();
    }

    static void Bouncer(float x, float y, float angle)
    {
        var bouncer = Turned("Bouncer", x, y, angle);
        bouncer.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(1.2f, 0.4f); });
        Sprite(bouncer, "bouncer");
        bouncer.Add<Bouncer>(b => b.arrowSpriteTransforms = Enumerable.Range(0, 3).Select(i =>
        {
            // Three arrows at local x -0.4, 0 and 0.4, 0.3 above the bouncer's centre.
            var a = Obj("BouncerArrow" + (i + 1), bouncer.transform, -0.4f + 0.4f * i, 0.3f);
            Sprite(a, "bouncer_arrow");
            return a.transform;
        }).ToArray());
    }

    static void BubbleShield(float x, float y)
    {
        var pickup = Obj("BubbleShield", null, x, y);
        pickup.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.5f; });
        // The shield child gets its own trigger of radius 0.8, larger than the pickup's 0.5; it
        // starts disabled.
        var shield = Obj("Shield", pickup.transform);
        pickup.Add<BubbleShield>(b =>
        {
            b.shieldSpriteRenderer = Sprite(shield, "bubble");
            b.shieldCollider = shield.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.8f; c.enabled = false; });
        });
    }

    static void BootGun(float x, float y)
    {
        // Bullet prefab: a solid 0.1-radius collider and a Rigidbody2D with gravity scale 0,
        // handed to BootBullet.
        var bullet = Prefab("BootBullet", go =>
        {
            Sprite(go, "bullet");
            go.Add<CircleCollider2D>(c => c.radius = 0.1f);
            // The Rigidbody2D is added while BootBullet is being set and kept as its rigBody2D.
            go.Add<BootBullet>(b => b.rigBody2D = go.Add<Rigidbody2D>(r => r.gravityScale = 0));
        });
        var gun = Obj("BootGun", null, x, y);
        // Pickup trigger of radius 0.5; the boot sprite is a separate child whose transform
        // BootGun gets.
        gun.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.5f; });
        var boot = Obj("GunBoot", gun.transform);
        Sprite(boot, "boot_gun");
        gun.Add<BootGun>(b =>
        {
            b.bootTransform = boot.transform;
            b.bulletPrefab = bullet;
        });
    }

    static void Breakable(float x, float y)
    {
        var crate = Obj("BreakableCrate", null, x, y);
        Sprite(crate, "crate");
        // The collider is the unit square, matching a 1 by 1 crate.
        crate.Add<PolygonCollider2D>(c => c.points = Box(1, 1));
        crate.Add<BreakableShape>(b => b.particleSystem = Obj("CrateDebris", crate.transform).Add<ParticleSystem>());
    }

    // ---- the player and the things on the rope's line ----

    static void Player(float x, float y)
    {
        var player = Obj("Player", null, x, y);
        var character = Obj("Character", player.transform);
        // The Character child is put on the Player layer; the Player root is not assigned a layer
        // here.
        character.layer = PlayerLayer;
        // A 0.6 by 1 capsule; the boot sits 1 below the character's centre.
        var capsule = character.Add<CapsuleCollider2D>(c => c.size = new Vector2(0.6f, 1));
        var sprite = Sprite(Obj("CharacterSprite", character.transform), "none");
        var boot = Obj("Boot", character.transform, 0, -1);
        var playerCharacter = character.Add<PlayerCharacter>(c =>
        {
            c.characterSpriteRenderer = sprite;
            c.bootTransform = boot.transform;
            c.hitColor = Color.red;
        });
        // The rope is a separate root object; Player reaches it only through its rope field.
        var ropeObject = Obj("Rope");
        var rope = ropeObject.Add<Rope>(r =>
        {
            r.lineRenderer = ropeObject.Add<LineRenderer>();
            r.ropeWidth = 0.1f;
            r.ropeZ = 1;
        });
        player.Add<Player>(p =>
        {
            // Gravity scale 0 on the root's Rigidbody2D.
            p.playerRigidBody2D = player.Add<Rigidbody2D>(b => b.gravityScale = 0);
            p.rope = rope;
            p.character = playerCharacter;
            p.characterTransform = character.transform;
            p.characterCollider = capsule;
            // Jets at local (-0.3, -0.4) and (0.3, -0.4) under the character.
            p.leftParticleSystem = Obj("JetLeft", character.transform, -0.3f, -0.4f).Add<ParticleSystem>();
            p.rightParticleSystem = Obj("JetRight", character.transform, 0.3f, -0.4f).Add<ParticleSystem>();
        });
    }

    static Pet Pet(string name, float x, float y, PetDataObject data)
    {
        var pet = Obj(name, null, x, y);
        // Pet trigger of radius 0.5; the hat child starts hidden.
        pet.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.5f; });
        var sprite = Sprite(Obj("PetSprite", pet.transform), "none");
        var hat = Obj("Hat", pet.transform, 0, 0.6f);
        var hatSprite = Sprite(hat, "none");
        hat.SetActive(false);
        return pet.Add<Pet>(p =>
        {
            p.petDataObject = data;
            p.petSpriteRenderer = sprite;
            p.hatSpriteRenderer = hatSprite;
            p.duration = 1;
            p.yPosCurve = JumpCurve();
        });
    }

    static void Star(string name, float x, float y)
    {
        var star = Obj(name, null, x, y);
        // Star trigger of radius 0.4; the sprite child's transform goes to Star.
        star.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 0.4f; });
        var sprite = Obj("StarSprite", star.transform);
        Sprite(sprite, "star");
        star.Add<Star>(s => s.starSpriteTransform = sprite.transform);
    }

    /// <summary>An obstacle the rope wraps around; its corner normals come from the game's Triangulator.</summary>
    static GameObject Shape(string name, float x, float y, params Vector2[] points)
    {
        var go = Obj(name, null, x, y);
        // Triangulate fills the normals array, one per point; normalized copies are stored, and
        // the collider uses the same points.
        var normals = new Vector2[points.Length];
        new Triangulator(points).Triangulate(normals);
        go.Add<Shape2D>(s =>
        {
            s.localPoints = points;
            s.normals = normals.Select(n => n.normalized).ToArray();
        });
        go.Add<PolygonCollider2D>(c => c.points = points);
        Sprite(go, "rock");
        return go;
    }

    // ---- the HUD and the popups ----

    static GameUIController MissionHud()
    {
        var canvas = Canvas("GameUI");
        var root = canvas.transform;
        var top = Ui("TopBar", root, 540, 1820, 1080, 200);
        // TopBarOut sits 300 pixels higher, at y 2120, above the 1920-pixel screen, as the
        // animation's start reference.
        var topOut = Ui("TopBarOut", root, 540, 2120, 1080, 200);
        top.gameObject.Add<GameUIEnterExitAnimation>(a => a.startReference = topOut);
        var heartButton = Button(root, "RewardedHeartButton", 540, 1620, "+1 HEART (VIDEO)", 400, 120);
        var ui = canvas.gameObject.Add<GameUIController>(g =>
        {
            g.rewardedHeartButton = heartButton;
            // The timer bar sits under the heart button, 70 pixels below it.
            g.rewardedHeartTimerImage = Image(Ui("RewardedHeartTimer", heartButton.transform, 540, 1550, 400, 20), "timer_bar");
            g.activeStar = UnityEngine.Sprite.Placeholder("star_on");
            g.inactiveStar = UnityEngine.Sprite.Placeholder("star_off");
            g.activeHeart = UnityEngine.Sprite.Placeholder("heart_on");
            g.inactiveHeart = UnityEngine.Sprite.Placeholder("heart_off");
            // Stars at x 420, 540 and 660, hearts at x 70, 180 and 290, all at y 1820 with Ui's
            // default 100 by 100 size.
            g.starImages = Enumerable.Range(0, 3).Select(i => Image(Ui("StarImage" + (i + 1), top, 420 + 120 * i, 1820), "star_off")).ToArray();
            g.heartImages = Enumerable.Range(0, 3).Select(i => Image(Ui("Heart" + (i + 1), top, 70 + 110 * i, 1820), "heart_on")).ToArray();
            g.pauseButton = Button(top, "PauseButton", 1000, 1820, "II", 120, 120);
        });
        canvas.gameObject.Add<GameUISafeArea>(s =>
        {
            // Unsafe bands: 200 pixels at the top, 300 at the bottom and 100 at each side.
            s.topUnsafeTransform = Ui("TopUnsafe", root, 540, 1820, 1080, 200);
            s.bottomUnsafeTransform = Ui("BottomUnsafe", root, 540, 150, 1080, 300);
            s.leftUnsafeTransform = Ui("LeftUnsafe", root, 50, 960, 100, 1920);
            s.rightUnsafeTransform = Ui("RightUnsafe", root, 1030, 960, 100, 1920);
        });
        // The controls cover the same 1080 by 300 band as the bottom unsafe area.
        var controls = Ui("Controls", root, 540, 150, 1080, 300);
        // Each control has a "control" background and an icon named by its lower-cased name, such
        // as "leftbutton".
        ControllerButton Control(string buttonName, float x, float y)
        {
            var rt = Ui(buttonName, controls, x, y, 200, 120);
            Image(rt, "control");
            return rt.gameObject.Add<ControllerButton>(b => b.buttonIcon = Image(Ui(buttonName + "Icon", rt, x, y, 80, 80), buttonName.ToLower()));
        }
        controls.gameObject.Add<PlayerController>(p =>
        {
            // Left and right at x 140 and 380; pull above push at x 940, y 220 and 80.
            p.leftButton = Control("LeftButton", 140, 150);
            p.rightButton = Control("RightButton", 380, 150);
            p.pullButton = Control("PullButton", 940, 220);
            p.pushButton = Control("PushButton", 940, 80);
        });
        return ui;
    }

    /// <summary>
    /// Every popup prefab is a ui prefab with a Canvas and a full-screen image, black at 80%
    /// opacity, added before its own parts.
    /// </summary>
    static GameObject Popup(string name, Action<GameObject> build) => Prefab(name, go =>
    {
        go.Add<Canvas>();
        Image((RectTransform)go.transform, "popup").color = new Color(0, 0, 0, 0.8f);
        build(go);
    }, true);

    static GameObject GameOverPopupPrefab() => Popup("GameOverPopup", go => go.Add<GameOverPopup>(p =>
    {
        // The background is the image Popup put on the root.
        p.backgroundImage = go.GetComponent<Image>();
        p.fadeInTexts = new[] { Text(go.transform, "GameOverText", 540, 1200, "GAME OVER") };
        p.restartButton = Button(go.transform, "RestartButton", 540, 900, "RESTART");
        p.homeButton = Button(go.transform, "HomeButton", 540, 700, "HOME");
    }));

    static GameObject PausePopupPrefab() => Popup("PausePopup", go =>
    {
        // The pause popup also carries a DalPopup component.
        go.Add<DalPopup>();
        go.Add<PausePopup>(p =>
        {
            p.missionNameText = Text(go.transform, "MissionNameText", 540, 1300, "");
            p.resumeButton = Button(go.transform, "ResumeButton", 540, 1000, "RESUME");
            p.mainMenuButton = Button(go.transform, "MainMenuButton", 540, 800, "MAIN MENU");
            p.shelterButton = Button(go.transform, "ShelterButton", 540, 600, "SHELTER");
        });
    });

    static GameObject MissionCompletePopupPrefab() => Popup("MissionCompletePopup", go => go.Add<MissionCompletePopup>(p =>
    {
        var t = go.transform;
        p.missionNameText = Text(t, "MissionNameText", 540, 1500, "");
        // The complete image starts at y 2100, above the screen, and its end position is at 1650.
        p.completeImageTransform = Image(Ui("CompleteImage", t, 540, 2100, 600, 150), "mission_complete").rectTransform;
        p.completeImageEndPosTransform = Ui("CompleteImageEnd", t, 540, 1650, 600, 150);
        p.levelBarImage = Image(Ui("LevelBar", t, 540, 1150, 700, 40), "level_bar");
        p.levelNoText = Text(t, "LevelNoText", 540, 1220, "");
        p.starImages = Enumerable.Range(0, 3).Select(i => Image(Ui("StarImage" + (i + 1), t, 540, 2100, 120, 120), "star_on")).ToArray(); // off screen until earned
        // Star end positions at x 400, 540 and 680, y 1350.
        p.starEndPositions = Enumerable.Range(0, 3).Select(i => Ui("StarEnd" + (i + 1), t, 400 + 140 * i, 1350, 120, 120)).ToArray();
        p.continueButton = Button(t, "ContinueButton", 540, 900, "CONTINUE");
        p.restartButton = Button(t, "RestartButton", 300, 700, "RESTART");
        p.mainMenuButton = Button(t, "MainMenuButton", 780, 700, "MAIN MENU");
        p.rewardedExpButton = Button(t, "RewardedExpButton", 540, 500, "BONUS XP (VIDEO)");
    }));

    static GameObject NewCharacterPopupPrefab() => Popup("NewCharacterUnlockedPopup", go => go.Add<NewCharacterUnlockedPopup>(p =>
    {
        // This text is not kept on the popup component.
        Text(go.transform, "NewCharacterText", 540, 1200, "NEW CHARACTER UNLOCKED!");
        p.mainMenuButton = Button(go.transform, "MainMenuButton", 540, 900, "MAIN MENU");
    }));
}
