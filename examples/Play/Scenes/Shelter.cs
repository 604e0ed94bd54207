// Scene builder for the Shelter: spawn points for every pet, the drum mini game, coins that fly to
// the money counter, the reward buttons and the prefabs the shelter instantiates.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Returns a new curve on each call, so the pet and its shadow get separate objects of the same
    /// shape. The value dips to -0.2 at 0.1, peaks at 1 at 0.5, is back to 0 at 0.9 and stays there
    /// until 1.
    /// </summary>
    static AnimationCurve JumpCurve() =>
        new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, -0.2f), new Keyframe(0.5f, 1), new Keyframe(0.9f, 0), new Keyframe(1, 0));

    /// <summary>
    /// TextMeshPro is the world-space text component, not the canvas one, so these labels sit in
    /// the scene beside sprites rather than on the canvas.
    /// </summary>
    static TextMeshPro Label(GameObject go, string text) => go.Add<TextMeshPro>(t => t.text = text);

    /// <summary>
    /// Builds every object first and creates the ShelterManager last, because its fields are filled
    /// with references to the objects and prefabs made above.
    /// </summary>
    static void Shelter()
    {
        Camera();
        var canvas = Canvas("ShelterCanvas").transform;

        var ui = Obj("ShelterUI", canvas).Add<ShelterUI>();
        ui.homeButton = Button(canvas, "HomeButton", 120, 1840, "HOME", 200, 120);
        ui.partyModeButton = Button(canvas, "PartyModeButton", 270, 150, "PARTY", 400, 150);
        // The button labelled BIG DRUM is stored in the field named slowTimeButton.
        ui.slowTimeButton = Button(canvas, "BigDrumButton", 810, 150, "BIG DRUM", 400, 150);
        // The money label starts empty and is handed both to MoneyUI and, further down, to the
        // coin particle controller as the transform the coins fly to.
        var money = Text(canvas, "MoneyLabel", 930, 1840, "");
        Obj("MoneyUI", canvas).Add<MoneyUI>(m => m.moneyText = money);
        var highScore = Text(canvas, "HighScoreText", 540, 1700, "");
        var partyBonus = Text(canvas, "PartyBonusText", 540, 1580, "PARTY MODE: x2 COINS").gameObject;

        // Makes one spawn point per pet data object, laid out in rows of five at the scene root. x
        // is -4 + 2 * (i % 5), so -4 to 4 in steps of 2, and each row of five sits 3 units below
        // the last, starting at y 5. For example i = 7 gives SpawnPoint8 at x 0, y 2.
        var spawnPoints = Enumerable.Range(0, PetDataManager.PetDataObjects.Count)
            .Select(i => Obj("SpawnPoint" + (i + 1), null, -4 + 2 * (i % 5), 5 - 3 * (i / 5)).Add<SpawnPoint>()).ToList();

        var drum = Obj("ShelterMiniGame", null, 0, -3.5f);
        var target = Obj("DrumTarget", drum.transform, 0, -1.5f);
        Sprite(target, "drum");
        var stick = Obj("Stick", drum.transform, 2.5f, -1);
        Sprite(stick, "drum_stick");
        var aim = Obj("Aim", drum.transform, 0, 1);
        Sprite(aim, "aim");
        var miniGame = drum.Add<ShelterMiniGame>(m =>
        {
            m.aimTransform = aim.transform;
            m.targetTransform = target.transform;
            m.targetLeft = Obj("TargetLeft", target.transform, -1.5f, 0).transform;
            m.targetRight = Obj("TargetRight", target.transform, 1.5f, 0).transform;
            m.movementLeft = Obj("MovementLeft", drum.transform, -3.5f, 1).transform;
            m.movementRight = Obj("MovementRight", drum.transform, 3.5f, 1).transform;
            m.stickRotationTransform = stick.transform;
            m.comboText = Label(Obj("ComboText", drum.transform, 0, -3), "");
            m.movementSpeeds = new[] { 2f, 3f, 4f, 5f, 6f };
        });

        var coins = Obj("CoinParticles");
        coins.Add<ParticleSystem>();
        var coinController = coins.Add<MoneyParticleController>(c => c.target = money.transform);

        var petPrefab = Prefab("ShelterPet", go =>
        {
            // The pet sprite starts as "none"; the ShelterPet gets this renderer through
            // petSpriteRenderer.
            var sprite = Sprite(Obj("PetSprite", go.transform), "none");
            var hat = Obj("Hat", go.transform, 0, 0.6f);
            Sprite(hat, "party_hat");
            // The party hat is built hidden; the ShelterPet receives it as its hat field.
            hat.SetActive(false);
            var shadow = Obj("Shadow", go.transform, 0, -0.5f);
            Sprite(shadow, "shadow");
            shadow.Add<ShelterPetShadow>(s => s.shadowCurve = JumpCurve());
            var buy = Obj("BuyButton", go.transform, 0, -1.1f);
            Sprite(buy, "buy_button");
            var bar = Obj("BuyBar", buy.transform);
            Sprite(bar, "buy_bar");
            go.Add<ShelterPet>(p =>
            {
                p.petSpriteRenderer = sprite;
                p.yPosCurve = JumpCurve();
                p.countText = Label(Obj("CountText", go.transform, 0.6f, 0.6f), "");
                p.hat = hat;
                p.shadowTransform = shadow.transform;
                // The Button component goes on the BuyButton sprite object under the pet, not
                // under the canvas. Its BuyBar child is passed on as buyButtonBarTransform.
                p.buyButton = buy.Add<Button>();
                p.buyButtonBarTransform = bar.transform;
                p.buyTextTransform = Label(Obj("BuyText", buy.transform), "BUY").transform;
            });
        });
        var lockedPrefab = Prefab("ShelterPetLocked", go =>
        {
            var sprite = Sprite(Obj("PetSprite", go.transform), "none");
            // A 0.2 grey tint darkens the locked pet's sprite, and a lock sprite sits on top of
            // it.
            sprite.color = new Color(0.2f, 0.2f, 0.2f);
            Sprite(Obj("Lock", go.transform), "lock");
            go.Add<ShelterPetLocked>(p => p.petSpriteRenderer = sprite);
        });
        var confetti = Prefab("FiestaConfetti", go =>
        {
            Sprite(go, "confetti");
            go.Add<ParticleSystem>();
        });
        // The text is on the prefab's root object itself. NewHighScoreEffect.Setup writes "x" and
        // the score into it and then destroys the object after lifeTime.
        var newHighScore = Prefab("NewHighScore", go => go.Add<NewHighScoreEffect>(e => e.scoreText = Label(go, "")));

        Obj("ShelterManager").Add<ShelterManager>(m =>
        {
            m.spawnPoints = spawnPoints;
            m.shelterPetPrefab = petPrefab;
            m.shelterPetLockedPrefab = lockedPrefab;
            m.shelterUi = ui;
            m.shelterMiniGame = miniGame;
            m.fiestaConfettiPrefab = confetti;
            m.newHighScorePrefab = newHighScore;
            // The rectangle spans x -5 to 5 and y -9 to 9, centred on the origin. The spawn grid's
            // x range of -4 to 4 lies inside it.
            m.cameraRect = new Rect(-5, -9, 10, 18);
            m.moneyParticleController = coinController;
            m.partyBonusText = partyBonus;
            m.highScoreText = highScore;
        });
    }
}
