/*
 * Runs one rope mission scene from load to completion or game over. On load it finds every rope,
 * shape, pickup and hazard in the scene, and each FixedUpdate it steps them all by hand, ending
 * each step with Physics2D.Simulate. Control goes from Awake (object discovery, three hearts, ads
 * and mission-start events) through the Start coroutine (camera and intro) into Update and
 * FixedUpdate. runSimulation is the shared gate: pause, rewarded videos, the intro and mission
 * completion each clear it. Step handles pickups, hazard hits through DecreaseHealth, and power-up
 * timers, and calls MissionComplete once no pets are left and the player is outside the wall's
 * bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;

public class MissionController : MonoBehaviour
{
    // Animation controllers
    public MissionStartAnimation missionStartAnimation;
    public MissionCompleteAnimation missionCompleteAnimation;

    /// <summary>
    /// World-space spawn point of the player. Both Start paths use it, and the editor draws it as a
    /// gizmo.
    /// </summary>
    public Vector2 playerPosition;
    public GameUIController gameUiController;

    public GameObject partyConfettiPrefab;
    public GameObject gameOverPopupPrefab;
    public GameObject pausePopupPrefab;
    public GameObject missionCompletePopupPrefab;
    public GameObject noMoneyLeftPopupPrefab;
    public GameObject newCharacterUnlockedPopupPrefab;
    
    private Van van;
    private MissionWall wall;
    
    /// <summary>
    /// Every rope gets its own copy of a single node list built from all Shape2D objects; see
    /// SetupRopesNodeLists.
    /// </summary>
    private Rope[] ropes;
    private Shape2D[] shape2Ds;

    /// <summary>
    /// Pets not yet picked. Picked entries are removed in Step, so after Awake this list's count
    /// and nPets fall together.
    /// </summary>
    private readonly List<Pet> pets = new List<Pet>();
    /// <summary>
    /// When this reaches zero, Step opens the exit, and it only checks for completion while this is
    /// zero.
    /// </summary>
    [NonSerialized]
    public int nPets;
    
    /// <summary>
    /// Stars not yet picked; entries are removed as they are collected.
    /// </summary>
    private readonly List<Star> stars = new List<Star>();
    /// <summary>
    /// Counts picked stars up from 0. It is also the index of the UI star slot for the next star,
    /// and reaching 3 starts party mode.
    /// </summary>
    [NonSerialized]
    public int nStars;

    /// <summary>
    /// Starts at 3. Each damaging hit removes one, 0 or below kills the player, and a refill never
    /// goes above 3.
    /// </summary>
    [NonSerialized]
    public int nHeart;

    private Player player;
    /// <summary>
    /// All three timers fall by deltaTime every Step and can go negative; a value of 0 or less
    /// means inactive. After a hit it is set to .25 so continuous contact costs one heart per
    /// quarter second instead of one per fixed step.
    /// </summary>
    private float playerImmunityTimer;
    /// <summary>
    /// Set to 10 seconds on shield pickup. While it is positive, saws and spikes take no hearts.
    /// </summary>
    private float bubbleShieldTimer;
    /// <summary>
    /// Set to 10 seconds on boot gun pickup; the boot fires only while it is positive.
    /// </summary>
    private float bootGunTimer;
    private MissionCamera missionCamera;

    /// <summary>
    /// Update and FixedUpdate do nothing while this is false.
    /// </summary>
    private bool runSimulation;
    /// <summary>
    /// Only DecreaseHealth sets this, and this class never clears it; retrying reloads the scene.
    /// </summary>
    private bool playerKilled;
    /// <summary>
    /// Limits the rewarded-video heart to one per mission. Once set, DecreaseHealth stops offering
    /// the button.
    /// </summary>
    private bool rewardedHeartGiven;
    
    /// <summary>
    /// Read once per rendered frame in Update and used by every Step until the next read.
    /// </summary>
    private PlayerController.PlayerInput input;
    
    // Dynamic Enviro Objects
    private readonly List<PathFollower> pathFollowers = new List<PathFollower>();
    private readonly List<Rotator> rotators = new List<Rotator>();
    private readonly List<ArrowShooter> arrowShooters = new List<ArrowShooter>();
    private readonly List<Arrow> arrows = new List<Arrow>();
    private readonly List<Saw> saws = new List<Saw>();
    private readonly List<Spike> spikes = new List<Spike>();
    private readonly List<Bouncer> bouncers = new List<Bouncer>();
    private readonly List<ElectricFence> electricFences = new List<ElectricFence>();
    private readonly List<Laser> lasers = new List<Laser>();
    private readonly List<BubbleShield> bubbleShields = new List<BubbleShield>();
    private readonly List<BreakableShape> breakableShapes = new List<BreakableShape>();
    private readonly List<BootGun> bootGuns = new List<BootGun>();
    private readonly List<BootBullet> bootBullets = new List<BootBullet>();
    private readonly List<Monster> monsters = new List<Monster>(); // does not attached to rope, our main character kills these dudes.
    /// <summary>
    /// Filled in Awake while the Pet objects still exist, because SendPet destroys them during
    /// play.
    /// </summary>
    private readonly List<int> petIds = new List<int>(3); // Just to save them after completion

    private Mission currentMission;
	
    /// <summary>
    /// Finds scene objects, then sets counters, then builds rope node lists, then wires UI.
    /// SetupRopesNodeLists must run after ropes and shape2Ds are filled.
    /// </summary>
    private void Awake()
    {
        currentMission = CustomSceneManager.CurrentMission;
        ropes = FindObjectsOfType<Rope>();
        shape2Ds = FindObjectsOfType<Shape2D>();
        
        pets.AddRange(FindObjectsOfType<Pet>());
        stars.AddRange(FindObjectsOfType<Star>());
        pathFollowers.AddRange(FindObjectsOfType<PathFollower>());
        rotators.AddRange(FindObjectsOfType<Rotator>());
        arrowShooters.AddRange(FindObjectsOfType<ArrowShooter>());
        saws.AddRange(FindObjectsOfType<Saw>());
        bouncers.AddRange(FindObjectsOfType<Bouncer>());
        spikes.AddRange(FindObjectsOfType<Spike>());
        electricFences.AddRange(FindObjectsOfType<ElectricFence>());
        lasers.AddRange(FindObjectsOfType<Laser>());
        bubbleShields.AddRange(FindObjectsOfType<BubbleShield>());
        breakableShapes.AddRange(FindObjectsOfType<BreakableShape>());
        bootGuns.AddRange(FindObjectsOfType<BootGun>());
        monsters.AddRange(FindObjectsOfType<Monster>());

        for (int i = 0; i < pets.Count; i++)
        {
            // Records every pet present at load, so MissionComplete awards all of them.
            petIds.Add((int)pets[i].petDataObject.id);
        }

        nPets = pets.Count;
        nStars = 0;
        // Fixed starting health; RefillHealth uses the same cap of 3.
        nHeart = 3;
        
        van = FindObjectOfType<Van>();
        player = FindObjectOfType<Player>();
        missionCamera = FindObjectOfType<MissionCamera>();
        wall = FindObjectOfType<MissionWall>();
        
        SetupRopesNodeLists(ropes, shape2Ds);

        gameUiController.pauseButton.onClick.AddListener(OnPauseButtonClicked);

        // Stays hidden until DecreaseHealth first offers it.
        gameUiController.rewardedHeartButton.gameObject.SetActive(false);
        gameUiController.rewardedHeartButton.onClick.AddListener(OnRewardedHealthButtonClicked);
        gameUiController.SetStarsInactive();
        
        HandleAds();
        
        FirebaseSDKManager.SendMissionStart(currentMission.Id);
        FacebookSDKManager.TrackMissionStart(currentMission.Id);
    }

    /// <summary>
    /// Shows an interstitial only when one is both due and loaded. If none is loaded, it requests
    /// one for later. If one is loaded but not due, it does nothing. It also makes sure a rewarded
    /// video is being loaded for the heart and experience offers.
    /// </summary>
    private void HandleAds()
    {
        if (AdmobSDKManager.Instance.IsInterTime() && AdmobSDKManager.Instance.HasInterstitial())
        {
            FirebaseSDKManager.SendMissionInter(currentMission.Id);
            AdmobSDKManager.Instance.ShowInterstitial();
        }
        else if (!AdmobSDKManager.Instance.HasInterstitial())
        {
            AdmobSDKManager.Instance.RequestInterstitial();
        }

        if (!AdmobSDKManager.Instance.HasRewardedVideo())
            AdmobSDKManager.Instance.RequestRewardedBasedVideo();
    }

    /// <summary>
    /// Pauses the simulation while the video plays, and the callback resumes it whatever the
    /// outcome. Only a watched video grants the heart, sets rewardedHeartGiven and unhooks this
    /// handler. The button is hidden and a new video requested either way.
    /// </summary>
    private void OnRewardedHealthButtonClicked()
    {
        runSimulation = false;

        FirebaseSDKManager.SendHeartRewarded(currentMission.Id);
        
        AdmobSDKManager.Instance.ShowRewardedVideo(watched =>
        {
            runSimulation = true;
            if (watched)
            {
                rewardedHeartGiven = true;
                RefillHealth();
                gameUiController.rewardedHeartButton.onClick.RemoveListener(OnRewardedHealthButtonClicked);
            }

            gameUiController.rewardedHeartButton.gameObject.SetActive(false);
            AdmobSDKManager.Instance.RequestRewardedBasedVideo();
        });
    }

    /// <summary>
    /// Stops the simulation and hides the game UI through the event. Resume undoes both and removes
    /// the popup. Main menu and shelter leave the scene without resuming.
    /// </summary>
    private void OnPauseButtonClicked()
    {
        runSimulation = false;

        DalEvent<GameUIEnterExitAnimation.EventShow, bool>.Fire(false);
        
        PausePopup popup = Instantiate(pausePopupPrefab).GetComponent<PausePopup>();
        
        popup.mainMenuButton.onClick.AddListener(CustomSceneManager.LoadMainMenu);
        popup.shelterButton.onClick.AddListener(CustomSceneManager.LoadShelter);
        popup.resumeButton.onClick.AddListener(() =>
        {
            popup.Remove();
            DalEvent<GameUIEnterExitAnimation.EventShow, bool>.Fire(true);
            runSimulation = true;
        });
    }

    /// <summary>
    /// The player block stays off during the intro so the player can be moved into the wall area,
    /// and it is turned back on just before the simulation starts. The camera is set up one frame
    /// after the first lines run.
    /// </summary>
    private IEnumerator Start()
    {
        wall.playerBlock.SetActive(false);
        wall.missionCompleteArrow.SetActive(false);
        yield return null;

        GameUISafeArea.GetSafeAreaScreenSpace(out var min, out var max);
        missionCamera.Setup(wall.WorldBounds, min, max);

        // The intro animation plays only when this mission differs from the last one loaded; a
        // replay skips straight to placement.
        if (CustomSceneManager.CurrentMission != CustomSceneManager.LastMission)
        {
            yield return missionStartAnimation.PlayStartAnimation(player, missionCamera.transform, playerPosition, van.ropeAnchorTransform.position);
        }
        else
        {
            player.transform.position = playerPosition;
            Vector2 ropeAnchorPos = van.ropeAnchorTransform.position;
            Vector2 ropeEndPos = ropeAnchorPos;
            // Lays the rope flat at the anchor's height, ending half a unit left of spawn. With
            // the anchor at (0,1) and spawn at (4,2), the rope runs from (0,1) to (3.5,1).
            ropeEndPos.x = playerPosition.x - .5f;
            player.rope.SetupRope(ropeAnchorPos, ropeEndPos);
            // Subtracting Vector2.left adds 0.1 on x, so a spawn at (4,2) moves the rope toward
            // (4.1,2).
            player.rope.ropeMover.MoveRope(playerPosition - Vector2.left * .1f);
        }

        wall.playerBlock.SetActive(true);
        runSimulation = true;
    }

    /// <summary>
    /// Builds the node list once from all shapes and gives each rope the result of Copy() rather
    /// than the same instance.
    /// </summary>
    private static void SetupRopesNodeLists(Rope[] ropes, Shape2D[] shape2Ds)
    {
        NodeList firstNodeList = NodeList.CreateNodeList(shape2Ds);
        foreach (var rope in ropes)
        {
            rope.nodeList = firstNodeList.Copy();
        }
    }

    private void Update()
    {
        // Checked only while running, so Escape cannot open a second pause popup over the first.
        if (runSimulation && Input.GetKeyDown(KeyCode.Escape))
        {
            OnPauseButtonClicked();
        }
        
        if (!runSimulation)
            return;

        // After death, input and camera follow stop, but the rope line below keeps being drawn.
        if (!playerKilled)
        {
            // Movement by Rope setting according to Input
            input = PlayerController.ReadInput();

            missionCamera.FollowPlayer(player.transform);
        }
        player.rope.UpdateLineRenderer(player.transform.position);
    }

    /// <summary>
    /// The whole mission advances only through Step at the fixed timestep.
    /// </summary>
    private void FixedUpdate()
    {
        if (!runSimulation)
            return;

        Step(Time.fixedDeltaTime);
    }

    /// <summary>
    /// Stops play and starts the van animation, then saves progress. Level and experience are
    /// captured before the reward so the popup can animate from the old values.
    /// </summary>
    private void MissionComplete()
    {
        wall.missionCompleteArrow.SetActive(false);
        DalEvent<GameUIEnterExitAnimation.EventShow, bool>.Fire(false);
        runSimulation = false;

        StartCoroutine(missionCompleteAnimation.PlayCompleteAnimation(player, missionCamera.transform, van.ropeAnchorTransform.position, van.vanRightMostTransform.position, van.playerPosTransform.position));

        int currentLevel = LevelSystem.Level;
        int currentExp = LevelSystem.Experience;

        MissionDataManager.CompleteMission(CustomSceneManager.CurrentMission.Id, nStars);
        // Even zero stars earns one share. With 2 stars and experiencePerStar 50, this adds
        // (2+1)*50 = 150.
        LevelSystem.Experience += (nStars + 1) * CustomSceneManager.CurrentMission.experiencePerStar;

        // Awards every pet recorded in Awake.
        foreach (int petId in petIds)
        {
            PetDataManager.AddPet(petId);
        }
        
        PetDataManager.SaveCollectedPets();
        DalDataManager.Save();
        // Passes the post-reward level so CheckNewCharacter can compare old and new.
        StartCoroutine(CMissionComplete(currentLevel, currentExp, LevelSystem.Level));
    }

    /// <summary>
    /// The popup animates from the pre-reward experience and level. The rewarded-experience button
    /// appears only if a rewarded video is already loaded. The new-character check waits until the
    /// popup animation finishes.
    /// </summary>
    private IEnumerator CMissionComplete(int currentLevel, int currentExp, int newLevel)
    {
        MissionCompletePopup.CompleteAnimParameters parameters = new MissionCompletePopup.CompleteAnimParameters
        {
            nStars = nStars,
            experiencePerStar = CustomSceneManager.CurrentMission.experiencePerStar,
            levelCurrentExp = currentExp,
            levelReqExp = LevelSystem.RequiredExperience(currentLevel),
            nextLevelReqExp = LevelSystem.RequiredExperience(currentLevel + 1),
            level = currentLevel
        };
        
        MissionCompletePopup mp = Instantiate(missionCompletePopupPrefab).GetComponent<MissionCompletePopup>();
        
        mp.continueButton.onClick.AddListener(() =>
        {
            List<Mission> missionList = MissionDataManager.RopeMissionList.GetMissions(CustomSceneManager.CurrentMission.type);
            Mission nextMission = missionList[0]; // Always the first one ( this is the next menu )
            CustomSceneManager.LoadMission(nextMission);
        });
        // Reloads the same mission.
        mp.restartButton.onClick.AddListener(() =>
        {
            Mission mission = CustomSceneManager.CurrentMission;
            CustomSceneManager.LoadMission(mission);
        });
        mp.mainMenuButton.onClick.AddListener(CustomSceneManager.LoadMainMenu);

        if (AdmobSDKManager.Instance.HasRewardedVideo())
        {
            mp.rewardedExpButton.gameObject.SetActive(true);
            mp.rewardedExpButton.onClick.AddListener(() =>
            {
                OnRewardedExpButtonClicked(mp);
            });
        }
        else
        {
            mp.rewardedExpButton.gameObject.SetActive(false);
        }
        
        yield return mp.PlayAnimation(parameters);
        CheckNewCharacter(currentLevel, newLevel);
    }

    /// <summary>
    /// Makes a newly unlocked character the current one and shows a popup that leads to the main
    /// menu.
    /// </summary>
    private void CheckNewCharacter(int oldLevel, int newLevel)
    {
        int newCharacterId;
        if (CharacterDataManager.IsNewCharacterUnlocked(oldLevel, newLevel, out newCharacterId))
        {
            CharacterDataManager.CharacterId = newCharacterId;
            NewCharacterUnlockedPopup p = Instantiate(newCharacterUnlockedPopupPrefab).GetComponent<NewCharacterUnlockedPopup>();
            p.mainMenuButton.onClick.AddListener(CustomSceneManager.LoadMainMenu);
        }
    }

    /// <summary>
    /// Hides the button first so it can't be pressed twice. On a watched video it builds popup
    /// parameters from the already-rewarded level and experience, then adds the same mission reward
    /// again. With 2 stars and 50 per star, that is another 150.
    /// </summary>
    private void OnRewardedExpButtonClicked(MissionCompletePopup mp)
    {
        FirebaseSDKManager.SendBonusExpRewarded(currentMission.Id);

        mp.rewardedExpButton.gameObject.SetActive(false);
        AdmobSDKManager.Instance.ShowRewardedVideo(watched =>
        {
            if (watched)
            {
                int newLevel = LevelSystem.Level;

                MissionCompletePopup.CompleteAnimParameters parameters = new MissionCompletePopup.CompleteAnimParameters
                {
                    nStars = nStars,
                    experiencePerStar = CustomSceneManager.CurrentMission.experiencePerStar,
                    levelCurrentExp = LevelSystem.Experience,
                    levelReqExp = LevelSystem.RequiredExperience(newLevel),
                    nextLevelReqExp = LevelSystem.RequiredExperience(newLevel+1),
                    level = newLevel
                };

                mp.PlayRewardedExpAnimation(parameters);

                // Added after the parameters are built, so the animation starts from the value
                // before this bonus.
                LevelSystem.Experience += (nStars + 1) * CustomSceneManager.CurrentMission.experiencePerStar;
            }
        });
    }
    
    /// <summary>
    /// Mission completion is checked first. Once no pets are left, leaving the wall's bounds ends
    /// the mission and skips the rest of the step, physics included.
    /// </summary>
    private void Step(float deltaTime)
    {
        if (nPets == 0)
        {
            if (!wall.WorldBounds.Contains(player.transform.position))
            {
                MissionComplete();
                return;
            }
        }

        // Consumes the input last read in Update.
        player.Step(input, deltaTime);

        playerImmunityTimer -= deltaTime;
        bubbleShieldTimer -= deltaTime;
        bootGunTimer -= deltaTime;
        
        // Check for Pet Picks
        for (int i = pets.Count - 1; i >= 0; i--)
        {
            // Backward loops in Step let RemoveAt run without skipping entries. ActivateExit runs
            // once, on the pick that brings the count to zero.
            if (pets[i].Picked)
            {
                SendPet(pets[i]);
                pets.RemoveAt(i);
                nPets--;

                if (nPets == 0)
                {
                    ActivateExit();
                }
            }
        }
        
        // Enviro Objects
        for (int i = pathFollowers.Count - 1; i >= 0; i--)
        {
            // A follower can become null when its object is destroyed, for example a shot monster.
            // Null followers are removed, and so are finished ones such as the one-time paths made
            // by SendPet.
            if (pathFollowers[i] != null)
            {
                pathFollowers[i].Step(deltaTime);
            }
            if (pathFollowers[i] == null || pathFollowers[i].completed)
            {
                pathFollowers.RemoveAt(i);
            }
        }
        
        for (int i = rotators.Count - 1; i >= 0; i--)
        {
            rotators[i].Step(deltaTime);
        }
        
        // When a shooter fires, a new arrow starts at its arrowPoint and travels along the
        // shooter's local up.
        foreach (ArrowShooter shooter in arrowShooters)
        {
            shooter.Step(deltaTime);
            if (shooter.Shoot)
            {
                Vector2 dir = shooter.transform.up;
                Arrow arrow = Instantiate(shooter.arrowPrefab).GetComponent<Arrow>();
                arrow.Setup(shooter.arrowPoint.position, dir);
                arrows.Add(arrow);
            }
        }

        for (int i = arrows.Count - 1; i >= 0; i--)
        {
            arrows[i].Step(deltaTime);
            // Arrow hits ignore immunity and the bubble shield, so each arrow costs a heart.
            if (!playerKilled && arrows[i].CollidingWithPlayer)
            {
                DecreaseHealth();
                if (playerKilled)
                {
                    // Moves the arrow to the character collider point nearest one dir step back
                    // from its last position.
                    Vector2 adjustedPos = player.GetClosestPointOnCharacterCollider(arrows[i].lastPos - arrows[i].dir);
                    arrows[i].transform.position = adjustedPos;
                    arrows[i].killedPlayer = true;
                    player.DetachCharacter(arrows[i].dir);
                    // On a kill, the detached character is parented to the arrow sprite and its
                    // collider disabled, so the body rides along with the arrow.
                    player.character.transform.parent = arrows[i].arrowSpriteTransform.transform;
                    player.character.GetComponent<Collider2D>().enabled = false;
                }
                else
                {
                    Vector2 adjustedPos = player.GetClosestPointOnCharacterCollider(arrows[i].lastPos - arrows[i].dir);
                    arrows[i].transform.position = adjustedPos;
                    // On a non-lethal hit, the arrow sprite is moved under the character before
                    // the arrow object is destroyed, so the sprite stays stuck in the character.
                    arrows[i].arrowSpriteTransform.parent = player.character.transform;
                    player.ApplyForce(arrows[i].dir * 200f, .25f);
                    Destroy(arrows[i].gameObject);
                    arrows.RemoveAt(i);
                }
                player.character.ActivateHitEffect(.2f);
            }
            else if (arrows[i].CollideWithGround)
            {
                // So our character will stay on the rope and there
                if (arrows[i].killedPlayer)
                {
                    // The killing arrow's sprite holds the character, so it is unparented first;
                    // otherwise the delayed Destroy would take the character with it.
                    arrows[i].arrowSpriteTransform.parent = null;
                }
                Destroy(arrows[i].gameObject, .5f);
                arrows.RemoveAt(i);
            }
        }

        // Saw knockback applies on every step of contact, even while immune or shielded; only
        // heart loss checks both timers.
        foreach (Saw saw in saws)
        {
            if (!playerKilled && saw.CollidingWithPlayer)
            {
                // Pushes the player away from the saw's centre: player at (3,0) and saw at (1,0)
                // give dir (1,0) and force (400,0).
                Vector2 dir = (player.transform.position - saw.transform.position).normalized;
                player.ApplyForce(dir.normalized * 400f, .25f);
                
                if (playerImmunityTimer <= 0 && bubbleShieldTimer <= 0)
                {
                    DecreaseHealth();
                    playerImmunityTimer = .25f;
                    player.character.ActivateHitEffect(.2f);

                    if (playerKilled)
                    {
                        player.DetachCharacterAsRigidBody(dir * 200, dir * 400);
                    }
                }
            }
        }

        // Fences are stepped even when not touched. Damage checks immunity but not the bubble
        // shield.
        foreach (ElectricFence electricFence in electricFences)
        {
            electricFence.Step(deltaTime);

            if (!playerKilled && playerImmunityTimer <= 0 && electricFence.CollidingWithPlayer)
            {
                DecreaseHealth();
                playerImmunityTimer = .25f;

                if (playerKilled)
                {
                    KillByElectricFence(electricFence);
                }
                else
                {
                    StartCoroutine(player.character.ElectricShake(.2f));
                    player.character.ActivateHitEffect(.2f);
                }
            }
        }
        
        // Same pattern as fences: stepped every time, immunity-gated, no shield check.
        foreach (Laser laser in lasers)
        {
            laser.Step(deltaTime);

            if (!playerKilled && playerImmunityTimer <= 0 && laser.CollidingWithPlayer)
            {
                DecreaseHealth();
                playerImmunityTimer = .25f;

                if (playerKilled)
                {
                    KillByLaser(laser);
                }
                else
                {
                    player.character.ActivateHitEffect(.2f);
                }
            }
        }

        // A shield blocks the heart loss but not the push, and the immunity timer is set either
        // way.
        foreach (Spike spike in spikes)
        {
            if (!playerKilled && playerImmunityTimer <= 0 && spike.CollidingWithPlayer)
            {
                if (bubbleShieldTimer <= 0)
                {
                    DecreaseHealth();
                    player.character.ActivateHitEffect(.2f);   
                }

                playerImmunityTimer = .25f;

                if (playerKilled)
                {
                    // A dead character is launched with the spike's push force and zero second
                    // force.
                    player.DetachCharacterAsRigidBody(spike.PushForce, Vector2.zero);
                }
                else
                {
                    player.ApplyForce(spike.PushForce, .25f);
                }
            }
        }

        // A bullet-hit monster is removed before any player contact is checked for it.
        for (int i = monsters.Count - 1; i >= 0; i--)
        {
            Monster monster = monsters[i];
            if (monster.collidingWithBullet)
            {
                Destroy(monster.gameObject);
                // Destroy is deferred to the end of the frame, so the monster's components can
                // still be read here.
                PathFollower pathFollower = monster.GetComponent<PathFollower>();
                pathFollower.completed = false;
                monsters.RemoveAt(i);
            } else if (!playerKilled && playerImmunityTimer <= 0 && monster.CollidingWithPlayer)
            {
                DecreaseHealth();
                playerImmunityTimer = .25f;

                if (playerKilled)
                {
                    player.DetachCharacterAsRigidBody(Vector2.zero, Vector2.zero);
                }
                else
                {
                    Vector2 dir = player.transform.position - monster.transform.position;
                    player.ApplyForce(dir.normalized * 400f, .25f);   
                }
                
                player.character.ActivateHitEffect(.2f);
            }
        }

        foreach (Bouncer bouncer in bouncers)
        {
            // Bouncers have no death or immunity check and push on every step of contact.
            if (bouncer.CollidingWithPlayer)
            {
                player.ApplyForce(bouncer.PushForce, .25f);
            }
        }

        // Check for Star Picks
        for (int i = stars.Count - 1; i >= 0; i--)
        {
            // Picked attribute changes by the star itself according to collisions
            if (stars[i].Picked)
            {
                // The index is passed before the increment, so the first star flies to UI slot 0.
                SendStar(stars[i], nStars);
                nStars++;
                if (nStars == 3)
                {
                    AllStarsCollected();
                }
                stars.RemoveAt(i);
            }
        }

        // Check for Shield Picks
        for (int i = bubbleShields.Count - 1; i >= 0; i--)
        {
            // A new shield can be picked up only while none is active, so at most one runs at a
            // time. Picking it moves the sprite onto the character, enables its collider and
            // starts a 10-second timer.
            if (bubbleShieldTimer <= 0f && !bubbleShields[i].attached && bubbleShields[i].Picked)
            {
                bubbleShields[i].shieldSpriteRenderer.transform.parent = player.characterTransform;
                bubbleShields[i].shieldSpriteRenderer.transform.localPosition = Vector3.zero;
                bubbleShields[i].shieldSpriteRenderer.transform.localRotation = Quaternion.identity;
                bubbleShields[i].shieldSpriteRenderer.transform.localScale = Vector3.one;
                bubbleShields[i].shieldCollider.enabled = true;
                bubbleShields[i].attached = true;
                bubbleShieldTimer = 10f;
            } else if (bubbleShields[i].attached)
            {
                if (bubbleShieldTimer <= 0f)
                {
                    // On expiry the sprite goes back under its pickup at full opacity with its
                    // collider off, then grows from scale 0 to 1 over half a second.
                    bubbleShields[i].shieldSpriteRenderer.transform.parent = bubbleShields[i].transform;
                    bubbleShields[i].shieldSpriteRenderer.transform.localPosition = Vector3.zero;
                    bubbleShields[i].shieldSpriteRenderer.transform.localRotation = Quaternion.identity;
                    bubbleShields[i].shieldSpriteRenderer.color = Color.white;
                    bubbleShields[i].shieldCollider.enabled = false;
                    bubbleShields[i].attached = false;
                    bubbleShields[i].shieldSpriteRenderer.transform.localScale = Vector3.zero;
                    bubbleShields[i].shieldSpriteRenderer.transform.DOScale(Vector3.one, .5f);
                }
                else if (bubbleShieldTimer < 1f)
                {
                    // Blinks during the last second: t = (sin(timer*20)+1)/2 stays in [0,1]. At
                    // timer 0.5, sin(10) ≈ -0.544 gives alpha ≈ 0.23.
                    float t = (Mathf.Sin(bubbleShieldTimer * 20f) + 1) / 2f;
                    bubbleShields[i].shieldSpriteRenderer.color = DalColor.ChangeAlpha(Color.white, t);
                }
            }
        }
        
        // Check for BootGun Picks
        foreach (BootGun bootGun in bootGuns)
        {
            // Same pattern as the shield: pickup only while no boot gun is active, 10 seconds of
            // firing, then the boot returns to its pickup.
            if (bootGunTimer <= 0f && !bootGun.attached && bootGun.Picked)
            {
                bootGun.bootTransform.parent = player.character.bootTransform;
                bootGun.bootTransform.localPosition = Vector3.zero;
                bootGun.bootTransform.transform.localRotation = Quaternion.identity;
                bootGun.attached = true;
                bootGunTimer = 10f;
            } else if (bootGun.attached)
            {
                if (bootGunTimer <= 0f)
                {
                    bootGun.bootTransform.parent = bootGun.transform;
                    bootGun.bootTransform.localPosition = Vector3.zero;
                    bootGun.bootTransform.transform.localRotation = Quaternion.identity;
                    bootGun.attached = false;
                }
                else
                {
                    bootGun.shootingTimer -= deltaTime;
                    if (bootGun.shootingTimer <= 0f)
                    {
                        // Adding the interval instead of resetting keeps the firing rhythm steady
                        // when the timer overshoots zero.
                        bootGun.shootingTimer += BootGun.ShootingInterval;
                        BootBullet bootBullet =
                            Instantiate(bootGun.bulletPrefab, bootGun.bootTransform.position, Quaternion.identity)
                                .GetComponent<BootBullet>();
                        // Bullets fly along the character's local down at 10 units per second.
                        bootBullet.rigBody2D.velocity = -player.character.transform.up * 10f;
                        bootBullets.Add(bootBullet);
                    }
                }
            }
        }

        // Bullets are only removed on ground contact.
        for (int i = bootBullets.Count - 1; i >= 0; i--)
        {
            if (bootBullets[i].CollidingWithGround)
            {
                Destroy(bootBullets[i].gameObject);
                bootBullets.RemoveAt(i);
            }
        }

        for (int i = breakableShapes.Count - 1; i >= 0; i--)
        {
            // The flag is cleared so one contact is counted once.
            if (breakableShapes[i].CollidingWithPlayer)
            {
                breakableShapes[i].CollidingWithPlayer = false;
                Vector2 normal = breakableShapes[i].collisionNormal;
                Vector2 playerForce = breakableShapes[i].playerVel;
                // dot is the player's speed into the surface, and only impacts above 3 do damage.
                // With normal (0,1) and playerVel (0,-5), dot is 5, so health drops by 5.
                float dot = -Vector2.Dot(normal, playerForce);
                if (dot > 3.0f)
                {
                    breakableShapes[i].health -= dot;
                    breakableShapes[i].Shake(breakableShapes[i].playerVel);
                    if (breakableShapes[i].health <= 0f)
                    {
                        Destroy(breakableShapes[i].gameObject, .25f);
                        breakableShapes.RemoveAt(i);
                    }
                }
            }
        }
        
        // Physics advances by hand once per Step, after all game logic.
        Physics2D.Simulate(deltaTime);
    }

    /// <summary>
    /// Each call takes one heart. If the rewarded heart is still unused, it offers the button for
    /// 10 seconds. At 0 hearts it marks the player dead, shows the dead face and opens the
    /// game-over popup; for example, 1 heart becomes 0 and the popup appears.
    /// </summary>
    private void DecreaseHealth()
    {
        nHeart--;
        gameUiController.SetHeartNumber(nHeart);
        if (nHeart <= 0)
        {
            playerKilled = true;
        }

        if (!rewardedHeartGiven)
        {
            gameUiController.ShowRewardedHeartButton(10f);
        }
        
        if (playerKilled)
        {
            player.character.ActivateDeadFace();
            
            GameOverPopup popup = Instantiate(gameOverPopupPrefab).GetComponent<GameOverPopup>();
            popup.restartButton.onClick.AddListener(RestartMission);
            popup.homeButton.onClick.AddListener(CustomSceneManager.LoadMainMenu);
        }
    }

    /// <summary>
    /// Adds one heart, capped at 3, and pulses the newest one: 1 heart becomes 2 and slot index 1
    /// beats.
    /// </summary>
    private void RefillHealth()
    {
        nHeart = Mathf.Min(nHeart + 1, 3);
        gameUiController.SetHeartNumber(nHeart);
        gameUiController.Beat(nHeart - 1);
    }

    /// <summary>
    /// Saves before reloading the same mission.
    /// </summary>
    private void RestartMission()
    {
        DalDataManager.Save();
        CustomSceneManager.LoadMission(CustomSceneManager.CurrentMission);
    }

    /// <summary>
    /// Confetti appears at the player and at each pet still waiting in the scene.
    /// </summary>
    private void AllStarsCollected()
    {
        Instantiate(partyConfettiPrefab).transform.position = player.transform.position;
        player.character.ActivatePartyMode();
        foreach (var pet in pets)
        {
            pet.ActivatePartyMode();
            Instantiate(partyConfettiPrefab).transform.position = pet.transform.position;
        }
    }

    /// <summary>
    /// Opens the wall so the player can leave, which Step treats as completion once no pets are
    /// left.
    /// </summary>
    private void ActivateExit()
    {
        wall.playerBlock.SetActive(false);
        wall.missionCompleteArrow.SetActive(true);
    }

    /// <summary>
    /// The long shake runs until the callback sees the fence is no longer Active. It then stops the
    /// shake and returns false.
    /// </summary>
    private void KillByElectricFence(ElectricFence fence)
    {
        Coroutine shake = StartCoroutine(player.character.ElectricShake(5f));
        player.character.ActivateHitEffect(.25f);
        player.DetachCharacterAsRigidBody(Vector2.zero, Vector2.zero);
        
        StartCoroutine(DalCoroutines.PlayUpdateLoop(this, () =>
        {
            if (!fence.Active)
            {
                StopCoroutine(shake);
                return false;
            }
            return true;
        }));
    }

    private void KillByLaser(Laser laser)
    {
        player.DetachCharacterAsRigidBody(Vector2.zero, Vector2.zero);
    }

    /// <summary>
    /// Moves the pet's sprite along the rope back to a free van slot, wobbling on the way, then
    /// destroys the Pet object.
    /// </summary>
    private void SendPet(Pet pet)
    {
        GameObject petSprite = pet.petSpriteRenderer.gameObject;
        petSprite.transform.parent = null;
        petSprite.transform.localScale = Vector3.one;
		// The sprite is inactive while components are added and configured, so the added
		// components' Awake and OnEnable run only on reactivation, after their fields are set.
		petSprite.SetActive(false);

        // Setup path
        Vector2[] wayPoints = new Vector2[player.rope.ropeData.PosCount + 1];
        // Rope points are copied in reverse, and then the last slot is overwritten by the van.
        // With PosCount 4 the path is sprite, pos3, pos2, pos1, van.
        int k = player.rope.ropeData.PosCount - 1;
        for (int i = 1; i < wayPoints.Length; i++)
        {
            wayPoints[i] = player.rope.ropeData.GetPos(k--);
        }

        wayPoints[0] = petSprite.transform.position;
        wayPoints[wayPoints.Length - 1] = van.GetEmptyAnimalPos();

        // Convert to pathFollower
        PathFollower pathFollower = petSprite.AddComponent<PathFollower>();
        pathFollower.movementType = PathFollower.MovementType.OneTime;
        pathFollower.wayPoints = wayPoints;
        pathFollower.local = false;
        pathFollower.speed = 10f;
        // Step moves and removes this follower like any other.
        pathFollowers.Add(pathFollower);
        
        var pathRenderer = petSprite.AddComponent<PathRendererDynamic>();
        pathRenderer.pathFollower = pathFollower;
		petSprite.SetActive(true);

        // Rotation animation
        DalInterpolation rotInter = new DalInterpolation(-10, 10, DalEasing.SmoothStart2Stop2);
        // Rocks the sprite between -10 and 10 degrees in 0.25-second ping-pong cycles. The
        // callback always returns true, and the coroutine runs on this controller.
        StartCoroutine(DalCoroutines.PlayAnimationLoopRepeat(.25f, (nTime, counter) =>
        {
            petSprite.transform.rotation = Quaternion.Euler(0f, 0f, rotInter.InterpolatePingPong(nTime, counter));
            return true;
        }));
        // The sprite survives because it was unparented above.
        Destroy(pet.gameObject);
    }

    /// <summary>
    /// Detaches the star's sprite and animates it to UI slot starIdx. When the animation ends, the
    /// sprite is destroyed and that slot pulses. The Star object itself is destroyed at once.
    /// </summary>
    private void SendStar(Star star, int starIdx)
    {
        // Sprite movement control is given to the animation ( do no change it until the animation has finished )
        Transform starSpriteTransform = star.starSpriteTransform;
        starSpriteTransform.parent = null;

        StartCoroutine(StarCollectedAnimation.PlaySendAnimation(starSpriteTransform, gameUiController.starImages[starIdx].rectTransform, () =>
        {
            Destroy(starSpriteTransform.gameObject);
            gameUiController.AnimateStarScale(starIdx);
        }));

        Destroy(star.gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(playerPosition, "gizmo_character", true);
    }
}
