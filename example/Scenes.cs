using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's three scenes, built as the editor would have saved them: the logo, the intro video
/// (a blank placeholder) and the game.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Name of the first scene. Register adds it under this name with the Logo builder.
    /// </summary>
    public const string First = "Logo";

    /// <summary>Switches the AI test bot on.</summary>
    public static bool Bot;

    /// <summary>
    /// Registers the layers and the three scene builders. Scenes are identified by name, so
    /// "StartScene" and "1_Video1" must match the names loaded elsewhere.
    /// </summary>
    public static void Register()
    {
        Player.AddLayer(EnemyLayer, "Enemy");
        Player.AddLayer(BallLayer, "Ball");
        Player.AddLayer(BorderLayer, "Border");
        Player.AddLayer(BonusLayer, "Bonus");
        // Drones pass through each other. Only ball-to-ball contacts are switched off.
        Physics2D.IgnoreLayerCollision(BallLayer, BallLayer);
        Player.AddScene(First, Logo);
        Player.AddScene("1_Video1", () => Obj("IntroVideo").AddComponent<IntroVideo>());
        Player.AddScene("StartScene", Game);
    }

    /// <summary>The intro video's placeholder: it plays for its length, then the game loads.</summary>
    public class IntroVideo : MonoBehaviour
    {
        /// <summary>
        /// Loads "StartScene" by name after one second. That name must match the one registered in
        /// Register.
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);
            SceneManager.LoadScene("StartScene");
        }
    }

    static void Logo()
    {
        var logo = Obj("Logo");
        // One clip of 2 s. The audio below has 88200 samples at 44100 Hz mono, which is also 2 s,
        // so sound and animation last the same time.
        var clips = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "LogoAnima", length = 2f } } };
        Add<LogoLoading>(logo, new
        {
            anima = Add<Animator>(logo, new { runtimeAnimatorController = clips }),
            audioS = Add<AudioSource>(logo, new { clip = AudioClip.Create("Logo", 88200, 1, 44100, false) })
        });
        Add<TextManager>(Obj("TextManager"));
        Add<LeaderboardManager>(Obj("LeaderboardManager"));
        Add<DailyRewardController>(Obj("DailyRewardController"));
    }

    /// <summary>
    /// Each name becomes a silent clip. Names ending in "Theme" get 44100 * 90 samples (90 s); all
    /// others get 22050 samples (0.5 s). "MenuDroneIDLE" does not end in "Theme", so it gets the
    /// short length.
    /// </summary>
    static readonly string[] Sounds =
    {
        "AchieveGot", "BonusBlackHole", "BonusCollector", "BonusDownBorder", "BonusDownBorderOff", "BonusDownBorderOn",
        "BonusDropDown", "BonusLazer", "BonusRandom", "BonusUp", "BorderHit", "BossDestroy", "ButtonBuy", "ButtonFullUpgrade",
        "ButtonPushCommon", "ButtonSelect", "ButtonSwipe", "ButtonUpgrade", "CapsuleOpen", "EnemyDestroy", "EnemyHit",
        "GameOver", "GunLaunch", "MenuDroneIn", "MenuDroneOut", "RewardClearField", "BossTheme", "MainTheme", "MenuDroneIDLE"
    };

    /// <summary>
    /// The position in this table is the skin index: DockItem i is built for balls[i]. Cost 0 marks
    /// the start drone. That drone reuses the shared StandardDrone prefab and has drop chance 0,
    /// while every other drone has drop chance 1.
    /// </summary>
    static readonly (BallType.Type type, string name, string description, int cost)[] Drones =
    {
        (BallType.Type.STANDART, "Standard", "The drone you start with", 0),
        (BallType.Type.SIZER, "Sizer", "Its special drone is of normal size", 150),
        (BallType.Type.NEIGHBOUR, "Neighbour", "Its special drone also hits the blocks beside", 200),
        (BallType.Type.SEPARATOR, "Separator", "Its special drone brings one more drone", 250),
        (BallType.Type.PAIRED, "Pair", "Flies in pairs", 200),
        (BallType.Type.TRIPPLE, "Triple", "Flies in threes", 300),
        (BallType.Type.PERFORATOR, "Perforator", "Its special drone passes through the first block", 250),
        (BallType.Type.HUNTER, "Hunter", "Its special drone hits all it touches twice", 300),
        (BallType.Type.LAZERVERT, "Vertical laser", "Its special drone fires up and down at each hit", 350),
        (BallType.Type.LAZERHOR, "Horizontal laser", "Its special drone fires left and right at each hit", 350),
        (BallType.Type.RANDOM, "Random", "Its special drone bounces off blocks at random", 150),
        (BallType.Type.SIZERXL, "Giant", "Its special drone is huge", 400),
        (BallType.Type.SIZERL, "Large", "A large drone", 100),
        (BallType.Type.SIZERS, "Small", "A small drone", 100),
        (BallType.Type.SIZEXS, "Tiny", "Its special drone is tiny", 150),
    };

    static readonly string[] Products = { "coins_100", "coins_300", "coins_700", "coins_1500", "coins_4000" };

    static void Game()
    {
        // ---- camera, input, light, managers ----
        var super = Add<SuperManager>(Obj("SuperManager"));
        var camera = Add<Camera>(Obj("Main Camera", null, 0, 0, 0, "MainCamera"));
        camera.transform.position = new Vector3(0, 0, -10);
        Add<EventSystem>(Obj("EventSystem"));
        var light = Add<Light>(Obj("Directional Light"));
        Add<AudioManager>(Obj("AudioManager"), new
        {
            Sounds = Sounds.Select(s => new AudioManager.Sound { Name = s, Clip = AudioClip.Create(s, s.EndsWith("Theme") ? 44100 * 90 : 22050, 1, 44100, false) }).ToArray()
        });
        var score = Add<ScoreManager>(Obj("ScoreManager"));
        Add<CostManager>(Obj("CostManager"));
        // The price array is indexed by i, so it must be at least as long as Products.
        for (int i = 0; i < Products.Length; i++) StoreCatalog.SetPrice(Products[i], new[] { 0.99m, 2.99m, 4.99m, 9.99m, 19.99m }[i], "USD");
        Add<IAPManager>(Obj("IAPManager"), new { ConsumableProducts = Products, NonConsumableProducts = new string[0] });
        Add<InAppPanelManager>(Obj("InAppPanelManager"), new { Data = new[] { 100, 300, 700, 1500, 4000 }.Select(r => new ProductData { Reward = r }).ToArray() });
        Add<FyberAds>(Obj("FyberAds"), new { AppIDAndroid = "app", SecurityTokenAndroid = "token" });
        Add<HamburgerImplementation>(Obj("Hamburger"), new
        {
            ShareLink = "https://play.example.com/share",
            RateLink = "https://play.example.com/rate",
            OtherGamesLink = "https://play.example.com/developer"
        });
        // A tuple with coins > 0 becomes a coin reward of that many coins. Coins 0 becomes a ball
        // reward with count 1. For coin rewards the ball slot is just enum value 0.
        Add<RewardController>(Obj("RewardController"), new
        {
            Rewards = new (int coins, BallType.Type ball)[]
            {
                (10, 0), (20, 0), (30, 0), (0, BallType.Type.SIZERS), (50, 0), (0, BallType.Type.PAIRED), (100, 0), (0, BallType.Type.TRIPPLE)
            }.Select(r => new RewardController.Reward
            {
                RewardType = r.coins > 0 ? RewardController.Reward.rewardtype.COINS : RewardController.Reward.rewardtype.BALL,
                BallType = r.ball, count = r.coins > 0 ? r.coins : 1
            }).ToArray(),
            CointSprites = Many(3, i => Sprite("Coins" + i))
        });

        // ---- drones, blocks, bonuses and bosses: the prefabs ----
        Transform DroneView(string name) => Prefab(name, BallLayer, go =>
        {
            // 0.7 matches GameController.NormalScale.
            go.transform.localScale = Vector3.one * 0.7f;
            Add<CircleCollider2D>(go, new { radius = 0.3f });
            Add<Animator>(go);
            Add<Drone>(go);
        });
        // Built once and shared by the cost-0 drone and Gun.standartDrones.
        var standard = DroneView("StandardDrone");
        var balls = Drones.Select(d => Set(ScriptableObject.CreateInstance<BallObject>(), new
        {
            Type = d.type, Cost = d.cost, StartBall = d.cost == 0, curName = d.name, curDescription = d.description,
            NeedToDrop = 3f, BallView = d.cost == 0 ? standard : DroneView("Drone" + d.type), RewardView = Sprite(d.name),
            DockView = Prefab("Dock" + d.type, 0, _ => { }), every = new[] { 10, 8, 6, 4 },
            DropChance = new[] { new BallObject.Dropping { level = 0, chance = d.cost == 0 ? 0 : 1 } }
        })).ToArray();
        Add<SkinContainer>(Obj("SkinContainer"), new { balls });

        var spark = Prefab("Spark", 0, go => Add<ParticleSystem>(go));
        // The 0.6 collider matches EnemyManager.sizeEnemy. The same "Explode" particle system is
        // both Enemy.ExplodeParticle and the one recoloured by particleColorChanger.
        Transform Block(ObjectType type) => Prefab(type.ToString(), EnemyLayer, go =>
        {
            Add<BoxCollider2D>(go, new { size = new Vector2(0.6f, 0.6f) });
            var particles = Add<ParticleSystem>(Obj("Explode", go.transform), new { duration = 0.5f });
            Add<Enemy>(go, new
            {
                Type = type, ExplodeParticle = particles, CommonTextColor = Color.white,
                pcc = Add<particleColorChanger>(Obj("Colors", go.transform), new { Particles = new[] { particles } })
            });
        }, "Enemy");
        // Pickups are triggers by default. The bomb is the only one built with a solid collider
        // and the only one given four "Ray" line renderers.
        Transform Pickup<T>(ObjectType type, object settings = null, bool trigger = true) where T : FieldObject => Prefab(type.ToString(), BonusLayer, go =>
        {
            Add<CircleCollider2D>(go, new { radius = 0.25f, isTrigger = trigger });
            if (type == ObjectType.BONUS_BOMB)
                for (int i = 0; i < 4; i++) Add<LineRenderer>(Obj("Ray" + i, go.transform));
            var bonus = Add<T>(go, settings);
            // Type is set from the argument after Add, so the component's Type always equals the
            // prefab's ObjectType.
            bonus.Type = type;
            // The "+1" pickup starts with its text hidden.
            if (bonus is BonusAdd add) add.text.gameObject.SetActive(false);
        }, "Bonus");
        // The bomb's rays look only at the enemy layer.
        var rays = new { Mask = (LayerMask)(1 << EnemyLayer) };

        var bossView = Prefab("BossView", 0, go =>
        {
            var parts = new[] { (0, 0), (1, 0), (2, 0), (1, 1) }.Select(p =>
            {
                // Parts sit on the enemy layer, so the enemy masks used by drones and rays also
                // reach them.
                var part = Obj("Part", go.transform, p.Item1 * 0.7f, p.Item2 * 0.7f, EnemyLayer, "Boss");
                Add<BoxCollider2D>(part, new { size = new Vector2(0.6f, 0.6f) });
                return Add<Boss>(part, new { Type = ObjectType.BOSS, Level = p.Item2 });
            }).ToArray();
            var explodes = Obj("Explodes", go.transform);
            for (int i = 0; i < 3; i++) Add<ParticleSystem>(Obj("Explode" + i, explodes.transform));
            Add<ExplodeController>(explodes);
            Add<BossFieldObject>(go, new { Type = ObjectType.BOSS, Parts = parts, Explodes = explodes.transform, HitColor = Color.red });
        });
        var bosses = Many(3, i => Set(ScriptableObject.CreateInstance<BossObject>(), new { Rows = 2, MaxWidth = 3, View = bossView, Parts = 4 }));

        Add<Pool>(Obj("Pool"), new
        {
            EnemiesPrefab = new[] { Block(ObjectType.ENEMY) },
            EnemiesCut = new[] { Block(ObjectType.ENEMY_CUT) },
            EnemiesTrian = new[] { Block(ObjectType.ENEMY_TRIAN) },
            EnemiesTrianInv = new[] { Block(ObjectType.ENEMY_TRIANINVERS) },
            BallPrefab = Prefab("Ball", BallLayer, go =>
            {
                // Zero gravity keeps drones on straight paths between bounces.
                Add<Rigidbody2D>(go, new { gravityScale = 0f });
                Add<Ball>(go, new { Mask = (LayerMask)(1 << EnemyLayer), SpeedMoving = 8f, bomb = Many(4, i => Add<LineRenderer>(Obj("Blast" + i, go.transform))) });
            }),
            bonusAddPrefab = Pickup<BonusAdd>(ObjectType.BONUS_ADD),
            bonusCoin = Pickup<BonusCoin>(ObjectType.BONUS_COIN),
            bonusLineUp = Pickup<BonusLineUp>(ObjectType.BONUS_LINEUP),
            bonusDownSide = Pickup<BonusDownSide>(ObjectType.BONUS_DOWNSIDE),
            bonusRandomaizerPrefab = Pickup<BonusMoveRandomizer>(ObjectType.BONUS_RANDOMAIZER),
            bonusBlackhole = Pickup<BonusBlackHole>(ObjectType.BONUS_BLACKHOLE),
            bonusCollector = Pickup<BonusCollector>(ObjectType.BONUS_COLLECTOR),
            bonusBomb = Pickup<BonusBomb>(ObjectType.BONUS_BOMB, rays, false),
            bonusHorizontal = Pickup<BonusLineDestroyer>(ObjectType.BONUS_HORIZONTAL, new { direction = BonusLineDestroyer.Dir.HORIZONTAL }),
            bonusVertical = Pickup<BonusLineDestroyer>(ObjectType.BONUS_VERTICAL, new { direction = BonusLineDestroyer.Dir.VERTICAL }),
            bonusDropDown = Prefab("BonusDropDown", 0, go => { Add<SpriteRenderer>(go); Add<BonusDropDown>(go); }),
            bossPrefab = bossView,
            bosses = new[] { bossView }
        });
        Add<BossController>(Obj("BossController"), new { BossSpawnNums = new[] { 4, 20, 50 }, Bosses = bosses });

        // ---- the board, its walls and the gun ----
        Add<EnemyManager>(Obj("EnemyManager"), new
        {
            StartY = Obj("StartY", null, 0, 3.5f).transform, sizeEnemy = new Vector2(0.6f, 0.6f), ChanceToSpawnDropDownBonus = 0.1f
        });
        // The bonus weights add up to 77. EnemyChanceCurve rises linearly from 0.6 at 0 to 0.9 at
        // 1.
        Add<Spawner>(Obj("Spawner"), new
        {
            bonusesProbably = new (ObjectType, float)[]
            {
                (ObjectType.BONUS_COIN, 15), (ObjectType.BONUS_RANDOMAIZER, 12), (ObjectType.BONUS_HORIZONTAL, 10), (ObjectType.BONUS_VERTICAL, 10),
                (ObjectType.BONUS_BOMB, 8), (ObjectType.BONUS_COLLECTOR, 6), (ObjectType.BONUS_BLACKHOLE, 6), (ObjectType.BONUS_DOWNSIDE, 5),
                (ObjectType.BONUS_LINEUP, 5)
            }.Select(b => new Spawner.BonusProbably { type = b.Item1, probability = b.Item2 }).ToArray(),
            EnemyChanceCurve = AnimationCurve.Linear(0, 0.6f, 1, 0.9f), ChanceToSpawnNormalBonus = 5f
        });
        var shine = Prefab("Shine", 0, go => Add<ParticleSystem>(go));
        // The side walls are 0.5 wide at ±2.75, so their inner faces are at ±2.5, outside the
        // gun's XposLimit of 2.2. "Bottom" is the only wall tagged "DownBorder".
        foreach (var (name, x, y, w, h, tag) in new[]
        {
            ("WallLeft", -2.75f, 0f, 0.5f, 12f, "Border"), ("WallRight", 2.75f, 0f, 0.5f, 12f, "Border"),
            ("WallTop", 0f, 4.8f, 6f, 0.5f, "Border"), ("Bottom", 0f, -3.75f, 6f, 0.5f, "DownBorder")
        })
        {
            var wall = Obj(name, null, x, y, BorderLayer, tag);
            Add<BoxCollider2D>(wall, new { size = new Vector2(w, h) });
            Add<SpriteRenderer>(wall);
            Add<BorderBlink>(wall);
            Add<BorderEffect>(wall, new { ShinePrefab = shine });
        }
        var border = Obj("BonusBorder", null, 0, -3.3f, BorderLayer, "Border");
        // The bonus border starts with its collider off and a clear renderer. Both are handed to
        // DownBorder.
        Add<BoxCollider2D>(border, new { size = new Vector2(5f, 0.1f), m_Enabled = false });
        var downBorder = Add<DownBorder>(border, new { mRenderer = Add<SpriteRenderer>(border, new { color = Color.clear }) });

        var gun = Obj("Gun", null, 0, -3.3f);
        // Each barrel gets a launch point and a trajectory drawer 0.35 above it. The trajectory
        // mask covers enemies and borders.
        Transform Barrel(string name, float x, out Transform launch)
        {
            var barrel = Obj(name, gun.transform, x, 0).transform;
            launch = Obj("LaunchPoint", barrel, 0, 0.35f).transform;
            Add<TrajectoryDrawer>(Obj("Trajectory", barrel, 0, 0.35f), new { Mask = (LayerMask)(1 << EnemyLayer | 1 << BorderLayer) });
            return barrel;
        }
        var gunComponent = Add<Gun>(gun, new
        {
            LaunchDelayStart = 5, AngleLimit = 80f, SpeedX = 2f, SpeedRotation = 10f, XposLimit = 2.2f,
            curve = AnimationCurve.Linear(0, 0, 1, 1), standartDrones = standard,
            gunObject = Barrel("GunObject", 0, out var launch1), LaunchPoint1 = launch1,
            leftGun = Barrel("LeftGun", -0.6f, out var launch2), LaunchPoint2 = launch2,
            rightGun = Barrel("RightGun", 0.6f, out var launch3), LaunchPoint3 = launch3,
            ballsAmount = Label("BallsAmount", gun.transform, 0, -0.45f)
        });
        var touch = Add<TouchController>(Obj("TouchController"), new { cam = camera, MaxPowerLength = 3f });
        // Icon finds "BonusBar" by name. The Obj("BonusBar") argument is evaluated before the
        // settings object that calls Icon, so the bar already exists. If Find failed, the icons
        // would be created with no parent.
        Add<BonusBar>(Obj("BonusBar", null, 0, -4.6f), new
        {
            FreezeLineMoving = Icon("Freeze", -1.5f), BallsHitEncrease = Icon("DoubleHit", -0.5f),
            TrajectoryPredicion = Icon("LongTrajectory", 0.5f), GunUpgrade = Icon("ThreeGuns", 1.5f)
        });

        // ---- the screens ----
        var hud = Obj("HUD").transform;
        var menu = Obj("Menu").transform;
        var menuDrone = Obj("MenuDrone", menu);
        var container = Obj("CommonContainer", menuDrone.transform).transform;
        var pauseButtons = new[] { MenuButton("Continue", container, 0, 1.5f) };
        var checkpoint = MenuButton("ControllPoint", container, 1.2f, 1.5f);
        var gameOverButtons = new[] { MenuButton("StartButton", container, -1.2f, 1.5f), MenuButton("SecondChance", container, 0, 1.5f), checkpoint };
        var rate = MenuButton("Rate", container, -1.2f, 0.5f);
        // These buttons are only created; no reference is kept.
        foreach (var (name, x, y) in new[] { ("Dock", 0f, 0.5f), ("MoreCoins", 1.2f, 0.5f), ("InfoButton", -1.2f, -0.5f), ("Share", 0f, -0.5f), ("OtherGames", 1.2f, -0.5f), ("Leaderboard", 0f, -1.5f), ("Achievements", 1.2f, -1.5f) })
            MenuButton(name, container, x, y);
        // ScreenText treats the menu as open exactly when Drone is active.
        var droneControl = Add<GUIDroneControll>(menuDrone, new
        {
            Drone = Inactive(Obj("Drone", menuDrone.transform)).transform, Shield = Inactive(Obj("Shield", menuDrone.transform)).transform,
            CommonContainer = container,
            PausePanel = pauseButtons, GameOverPanel = gameOverButtons,
            secondChance = gameOverButtons[1].GetComponent<Button>().mesh, checkpoint = checkpoint.GetComponent<Button>().mesh,
            Rating = rate.GetComponent<Button>().mesh, RatingText = Text("RatingText", rate.transform, 0, -0.3f)
        });
        var sound = Pressable("SoundToggle", menu, -2f, 3.6f, () => SuperManager.Instance.GUIManager.OnSoundToggleClick());
        Add<SoundDrone>(sound, new { MuteMark = Obj("MuteMark", sound.transform) });
        Add<MovieDrone>(Obj("MovieDrone", menu, 2f, 3.6f));

        var shop = Window<InformationPanel>("CoinShop", null, 0, 0);
        for (int i = 0; i < Products.Length; i++)
        {
            // Reflection finds public OnBuyClick0..OnBuyClick4. A missing method leaves buy null,
            // and the click then throws. Lots are placed at y = 2, 1, 0, -1, -2.
            var buy = typeof(GUIManager3D).GetMethod("OnBuyClick" + i);
            var lot = Pressable("BuyLot" + i, Content(shop), 0, 2 - i, () => buy.Invoke(SuperManager.Instance.GUIManager, null));
            Add<Lot>(lot, new { Id = i, Reward = Text("Reward", lot.transform, -1, 0), Cost = Text("Cost", lot.transform, 1, 0) });
        }
        var info = Window<InformationPanel>("Info", null, 0, 0);
        Text("About", Content(info), 0, 0, "Drag down to aim, release to launch the drones", true);
        var tutorial = Window<InformationPanel>("Tutorial", null, 0, 0);
        Text("Message", Content(tutorial), 0, 0.5f, "Collect drone parts and buy new drones in the dock", true);
        MenuButton("HideTutorWindow", Content(tutorial), 0, -1);

        var yourReward = Window<YourReward>("YourReward", null, 0, 1, c => new
        {
            What = Text("What", c, 0, 0.5f), HowMuch = Text("HowMuch", c, 0, 0), Sprite = Add<SpriteRenderer>(Obj("Sprite", c))
        });
        Window<YourFirstDrone>("YourFirstDrone", null, 0, 1, c =>
        {
            Text("Title", c, 0, 1, "Your first drone part!", true);
            return new { Name = Text("Name", c, 0, 0), Sprite = Add<SpriteRenderer>(Obj("Sprite", c)) };
        });
        var lastDetail = Window<LastDetailReward>("LastDetailReward", null, 0, 1, c => new
        {
            What = Text("What", c, 0, 0.5f), HowMuch = Text("HowMuch", c, 0, 0), sprite = Add<SpriteRenderer>(Obj("Sprite", c))
        });
        Pressable("WatchForDetail", Content(lastDetail), 0, -1, lastDetail.ShowReward);

        var bossReward = Obj("BossReward");
        var window = Obj("BossRewardWindow", bossReward.transform).transform;
        var bossWindow = Add<CapsulesWindow>(bossReward, new
        {
            infoPanel = window, yourReward,
            panel = Many(3, i => Add<SpriteRenderer>(Obj("Preview" + i, window, i - 1, 3))),
            TextKeysAmount = Text("Keys", window, -1.5f, 2), BuyCost = Text("KeysCost", window, 1.5f, 2),
            Keys = Many(3, i => Obj("Key" + i, window).transform), Keys2 = Many(3, i => Obj("AdKey" + i, window).transform),
            KeysForOpening = Many(9, i => Obj("KeyFor" + i, window).transform),
            ButtonBuy = Pressable("BuyKeys", window, 1.5f, -3, () => CapsulesWindow.Instance.BuyKeys()),
            ButtonWatch = Pressable("WatchForKeys", window, -1.5f, -3, () => CapsulesWindow.Instance.ShowReward())
        });
        // All key icons start hidden.
        foreach (var key in bossWindow.Keys.Concat(bossWindow.Keys2)) key.gameObject.SetActive(false);
        // A 3×3 grid. x = (i % 3 - 1) * 1.5 gives -1.5, 0, 1.5. y = 1 - (i / 3) * 1.3 with integer
        // division gives 1, -0.3, -1.6. For example, i = 5 lands at (1.5, -0.3).
        for (int i = 0; i < 9; i++) Capsule("Capsule" + i, window, (i % 3 - 1) * 1.5f, 1 - i / 3 * 1.3f, 0, i);

        var daily = Window<RewardObject>("DailyReward", null, 0, 0);
        // Seven days in rows of four. x = (i % 4 - 1.5) * 1.2 gives -1.8, -0.6, 0.6, 1.8, and the
        // rows are at y = 2 and 0.8.
        daily.Days = Many(7, i =>
        {
            var day = Obj("Day" + (i + 1), Content(daily), (i % 4 - 1.5f) * 1.2f, 2 - i / 4 * 1.2f);
            // "Done" must be created first and "Today" second: ScreenText reads them as child 0
            // and child 1.
            foreach (var mark in new[] { "Done", "Today" }) Obj(mark, day.transform).SetActive(false);
            Label("Label", day.transform, 0, 0).gameObject.SetActive(false);
            return Add<Day>(day, new { DayNum = i, RewardNum = new[] { 0, 1, 2, 3, 4, 5, 6 }[i] });
        });
        Capsule("DailyCapsule", Content(daily), 0, -1.5f, 1, 0);

        var achieveTypes = new[] { AchievmentType.Destroyer, AchievmentType.Cleaner, AchievmentType.Luxury, AchievmentType.Immortal, AchievmentType.Godfather };
        // Paired with achieveTypes by index, with three tiers each. GoogleId is type + "_" + tier
        // number, e.g. "Destroyer_1" for 10.
        var conditions = new[] { new[] { 10, 100, 1000 }, new[] { 1, 5, 20 }, new[] { 1, 3, 10 }, new[] { 1, 5, 20 }, new[] { 1, 3, 10 } };
        Add<AchievementManager>(Obj("AchievementManager"), new
        {
            AllAchievements = achieveTypes.Select((t, i) => new AchievementManager.Achievements
            {
                AchieveType = t,
                Achievment = conditions[i].Select((c, tier) => new AchievementManager.AchievementInfo { Condition = c, GoogleId = t + "_" + (tier + 1) }).ToArray()
            }).ToArray()
        });
        var achievements = Window<AchieveControlleer>("Achievements", null, 0, 0);
        achievements.achieves = achieveTypes.Select((t, i) =>
        {
            var row = Obj(t, Content(achievements), 0, 2 - i);
            var achieve = Add<Achieve>(row, new
            {
                AchieveType = t,
                AchieveObject = Set(ScriptableObject.CreateInstance<AchieveObject>(), new { RewardNum = new[] { 0, 1, 4 } })
            });
            Pressable("Claim" + t, row.transform, 2, 0, achieve.OnButtonGetRewardClick);
            return achieve;
        }).ToArray();
        var banner = Obj("AchievementBanner", null, 0, 2);
        var beauty = Obj("Beauty", banner.transform);
        Obj("Glow", beauty.transform);
        Add<SpriteRenderer>(Obj("Shine", beauty.transform));
        Add<AchieveBeauty>(beauty);
        beauty.SetActive(false);
        Add<RewardShowingBar>(banner, new { Beauty = beauty.GetComponent<AchieveBeauty>(), AchieveName = Label("Name", beauty.transform, 0, 0) });

        var dock = Obj("Dock");
        var dockTutor = Window<InformationPanel>("DockTutor", dock.transform, 0, 3);
        Text("Message", Content(dockTutor), 0, 0, "Two drones are yours: choose one", true);
        var dockManager = Add<SpaceDockManager>(dock, new { Tutor = dockTutor });
        Pressable("TutorOk", Content(dockTutor), 0, -0.5f, dockManager.OnTutorOkClick);
        // One dock item per drone, using the same index as balls and Drones.
        for (int i = 0; i < balls.Length; i++) DockItem(dock.transform, i, dockManager);

        var egg = Obj("Egg", hud, 0, 3);
        Obj("EggHolder", egg.transform);
        // The egg starts hidden.
        egg.SetActive(false);
        var best = Obj("Best", hud, 0, 2.5f);
        var bestText = Text("BestText", hud, -1.5f, 4.7f);
        Add<BestUpdate>(best, new { Best = bestText });
        var back = MenuButton("BackToMenu", hud, -2.3f, 4.6f);
        back.SetActive(false);
        var hand = Obj("HandTutor", hud, 0, -2);
        var blackBack = Add<Image>(Obj("BlackBack", hud));
        blackBack.gameObject.SetActive(false);
        Add<GUIManager3D>(Obj("GUI"), new
        {
            GameplayCam = camera, DirectionalLight = light, Drone = droneControl,
            PauseButton = MenuButton("PauseButton", hud, 2.3f, 4.6f), BackToMenuButton = back,
            BossDropPanel = bossWindow, InAppPAnel = shop, Info = info, Tutorial = tutorial,
            Star = Add<MenuMover>(Obj("Star", menu, 0, 3.6f)),
            FieldEmpty = Obj("FieldEmptyBanner", hud, 2, 4).transform, CheckPoint = Obj("CheckpointBanner", hud, 2, 4).transform,
            CostCheckpoint = Text("Cost", checkpoint.transform, 0, -0.3f), LevelCheckpoint = Text("Level", checkpoint.transform, 0, 0.3f),
            Best = best, Egg = egg, BlackBack = blackBack,
            MaterialsMenu = new[] { new Material("MenuBack") }, MaterialsGameplay = new[] { new Material("GameBack") },
            ScoreText = Text("ScoreText", hud, 0, 4.7f), CoinText = Text("CoinText", hud, 1.2f, 4.7f), BestText = bestText
        });

        // ---- what joins them ----
        var controller = Add<GameController>(Obj("GameController"), new
        {
            downBorder, Sparks = spark, HandTutor = hand,
            Mask = (LayerMask)(1 << EnemyLayer | 1 << BonusLayer), EnemyMask = (LayerMask)(1 << EnemyLayer),
            Gradients = new[] { new Enemy.gradients { odin = new Gradient(), dwa = new Gradient() } },
            NormalScale = Vector3.one * 0.7f, SmallScale = Vector3.one * 0.55f, LargeScale = Vector3.one
        });
        // Must come after Pool, BossController and GUI are built. GameObject.Find returns only
        // active objects, so a missing or inactive one would make GetComponent throw here.
        Set(super, new
        {
            GameController = controller, TouchController = touch, Gun = gunComponent, Pool = GameObject.Find("Pool").GetComponent<Pool>(),
            BossController = GameObject.Find("BossController").GetComponent<BossController>(), ScoreManager = score,
            GUIManager = GameObject.Find("GUI").GetComponent<GUIManager3D>()
        });
        // The AI component is always present; Bot only decides whether it starts enabled.
        Add<AI>(Obj("AI")).enabled = Bot;
    }

    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static GameObject Icon(string name, float x)
    {
        var icon = Obj(name, GameObject.Find("BonusBar")?.transform, x, 0);
        Add<SpriteRenderer>(icon);
        icon.SetActive(false);
        return icon;
    }

    /// <summary>A capsule: lid, body, reward picture and count, and its particles.</summary>
    static void Capsule(string name, Transform parent, float x, float y, int type, int cell)
    {
        CapsuleOpen capsule = null;
        var go = Pressable(name, parent, x, y, () => capsule.OnCapsuleClick());
        var lid = Obj("Lid", go.transform).transform;
        Obj("Body", go.transform);
        Add<SpriteRenderer>(Obj("Reward", go.transform)).gameObject.SetActive(false);
        Label("Count", go.transform, 0, -0.4f).gameObject.SetActive(false);
        capsule = Add<CapsuleOpen>(go, new { CapsuleType = type, CellNum = cell, Up = lid });
    }

    /// <summary>A dock page for one drone: its sliding page with texts and buttons, and the drone's holder.</summary>
    static void DockItem(Transform dock, int skin, SpaceDockManager manager)
    {
        var item = Obj("Item" + skin, dock);
        var page = Obj("Page", item.transform, 0, -1);
        // Content must stay the first child of Page: ScreenText checks page child 0 to decide
        // whether a dock page is shown.
        var content = Obj("Content", page.transform).transform;
        Add<SpriteRenderer>(page);
        Add<ItemInformationPanel>(page);
        Obj("DroneHolder", item.transform, 0, 1.5f);
        ItemController controller = null;
        GameObject ItemButton(string name, float x, Action<ItemController> click) =>
            Pressable(name, content, x, -1.5f, () => click(controller));
        var blackHole = ItemButton("AntiBlackHole", 1.2f, c => c.OnBlackHoleClick());
        Text("Cost", blackHole.transform, 0, 0);
        var buy = ItemButton("Buy", 0, c => c.OnBuyClick());
        var choose = ItemButton("Select", -0.6f, c => c.OnSelectClick());
        var upgrade = ItemButton("Upgrade", 0.6f, c => c.OnUpgradeClick());
        controller = Add<ItemController>(item, new
        {
            SkinNum = skin, BlackHoleButton = blackHole, ButtonBuyCost = buy, ButtonChoose = choose, ButtonUpgrade = upgrade,
            TextName = Text("Name", content, 0, 1), TextDescription = Text("Description", content, 0, 0.5f), TextEvery = Text("Every", content, 0, 0),
            TextBuyCost = Text("Cost", buy.transform, 0, 0), TextChoose = Text("Label", choose.transform, 0, 0), TextUpgrade = Text("Cost", upgrade.transform, 0, 0),
            LeftArrow = Pressable("LeftArrow", content, -2, 0, manager.MovePrev), RightArrow = Pressable("RightArrow", content, 2, 0, manager.MoveNext),
            BlackHole = Obj("BlackHole", content), ApplyArrow = Add<SpriteRenderer>(Obj("ApplyArrow", content))
        });
    }
}
