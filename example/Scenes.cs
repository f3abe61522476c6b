/*
 * Builds each scene as a callback registered with SceneManager; Engine.Load runs it while loading
 * is set, so no script wakes until the build ends and Load wakes the active objects. Shared makes
 * what all three scenes hold: the audio manager, the stat manager with its prefabs, the fish
 * spawner and two fish deleters. Game and Credits call Shared and then add their own objects.
 * Prefabs are inactive objects, so their scripts get no Awake or Start until Instantiate copies
 * them. Fields the inspector would fill, private ones included, are written through Set.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/***Builds the game's scenes and prefabs with their inspector values, as the engine loads them***/
/***Art is left blank***/
public static class Scenes
{
    /***The crab boss prefab of the Game scene***/
    public static GameObject crabBoss;

    /***Registers each scene under its name***/
    public static void Register()
    {
        // The main menu is Shared alone, with menu true and credits false.
        SceneManager.Register("MainMenu", () => Shared(true, false));
        SceneManager.Register("Game", Game);
        SceneManager.Register("Credits", Credits);
    }

    /***Sets a field as the inspector would, private ones too***/
    public static void Set(object target, string field, object value)
    {
        // The field must be declared by the target's own type under exactly this name. A private
        // field of a base class, or any other name, makes GetField return null, and the call then
        // throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /***The audio manager, the stats with their prefabs, the spawner and the fish deleters***/
    private static StatManager Shared(bool menu, bool credits)
    {
        AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.mainGroup = new AudioMixerGroup { name = "Master" };
        audio.musicGroup = new AudioMixerGroup { name = "Music" };
        audio.weaponsGroup = new AudioMixerGroup { name = "Weapons" };
        // Each Sound's type is Weapon, Master or Music, which names its channel. Only SandWalk and
        // MenuMusic1 loop.
        audio.sounds = new[]
        {
            Sound("FishShot", "Weapon", false), Sound("ShieldShot", "Weapon", false), Sound("CoinPickup", "Master", false),
            Sound("CoinRub", "Master", false), Sound("SandWalk", "Master", true), Sound("BossLandThud", "Master", false),
            Sound("MenuMusic1", "Music", true)
        };
        StatManager stats = Make("Manager").AddComponent<StatManager>();
        stats.health = 10;
        stats.HealthBar = Prefab("FishHealthBar");
        Make("HealthBar", stats.HealthBar).AddComponent<Image>();
        stats.hitText = Prefab("HitText");
        stats.hitText.AddComponent<TextMeshProUGUI>();
        stats.hitText.AddComponent<Hitpoints>();
        stats.hitText.AddComponent<Destroy>().waitTime = 0.5f;
        stats.bloodParticles = Particles("BloodParticles");
        FishSpawner spawner = Make("Spawner").AddComponent<FishSpawner>();
        spawner.menu = menu;
        spawner.credits = credits;
        // The two fish differ only in name and drop. weight1 holds one number per entry of table1,
        // in the same order: 4 for Fish and 1 for HeartFish.
        spawner.table1 = new[] { Fish("Fish", Drop("Coin"), false), Fish("HeartFish", Drop("Heart"), false) };
        spawner.weight1 = new[] { 4, 1 };
        foreach (int side in new[] { -1, 1 })
        {
            // Large circles whose edges stand just past the screen, where fish spawn at x 9.7.
            GameObject deleter = Make("FishDeleter");
            deleter.tag = "FishDeleter";
            // The deleters stand at x -30.5 and 30.5 with radius 20, so their edges reach x -10.5
            // and 10.5.
            deleter.transform.position = new Vector2(side * 30.5f, 0);
            deleter.AddComponent<CircleCollider2D>().radius = 20f;
        }
        return stats;
    }

    private static void Game()
    {
        StatManager stats = Shared(false, false);
        stats.day = 2;
        GameObject healthBars = Make("HealthBars");
        // GameObject.Find only sees active objects. While BossBar is inactive, it and its
        // HealthBar and BossNameText children can only be reached through Transform.Find.
        GameObject bossBar = Make("BossBar", healthBars);
        bossBar.SetActive(false);
        Make("HealthBar", bossBar).AddComponent<Image>();
        Make("BossNameText", bossBar).AddComponent<TextMeshProUGUI>();
        GameObject gun = Make("Gun");
        Make("CrossHair", gun);
        // Pickup moves with the gun, because a child's world position is its parent's position
        // plus its own.
        Make("Pickup", gun).AddComponent<CircleCollider2D>();
        GunInstance gunInstance = gun.AddComponent<GunInstance>();
        gunInstance.gunName = "Pistol";
        gunInstance.baseDamage = 1;
        gunInstance.baseMaxAmmo = 12;
        gunInstance.baseShotDelay = 0.25f;
        gunInstance.baseReloadSpeed = 1f;
        DebugMenu debugMenu = Make("DebugMenu").AddComponent<DebugMenu>();
        debugMenu.FPS = Make("FPS", debugMenu.gameObject).AddComponent<TextMeshProUGUI>();

        // Instantiate(crabBoss) copies this position, so the boss appears at (0, 1.5).
        crabBoss = Prefab("CrabBoss");
        crabBoss.transform.position = new Vector2(0, 1.5f);
        GameObject arms = Make("Arms", crabBoss);
        // localPosition is set after Make because Make leaves a new child at world (0, 0). Set
        // here, Arms stands at world (0, 2.1), and the two arms at (-1.5, 2.1) and (1.5, 2.1).
        arms.transform.localPosition = new Vector2(0, 0.6f);
        Make("LeftArm", arms).AddComponent<Animator>().transform.localPosition = new Vector2(-1.5f, 0);
        Make("RightArm", arms).AddComponent<Animator>().transform.localPosition = new Vector2(1.5f, 0);
        Make("EggHatcher", crabBoss).transform.localPosition = new Vector2(0, 0.52f);
        Make("Brain", Make("Body", crabBoss)).AddComponent<SpriteRenderer>();
        Boss boss = crabBoss.AddComponent<Boss>();
        boss.maxHealth = 40;
        Set(boss, "bossName", "Crab");
        Set(boss, "healthPercentForNextStage", new[] { 66, 33 });
        Set(boss, "coinPrefab", Drop("Coin"));
        Set(boss, "hitTextPrefab", stats.hitText);
        Crab crab = crabBoss.AddComponent<Crab>();
        GameObject babyCrab = Fish("BabyCrab", null, true);
        // Among the fish, only the baby crab gets a Rigidbody2D. As a kinematic body it moves by
        // its velocity in the Engine's physics but gains no gravity.
        babyCrab.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Set(crab, "minion", babyCrab);
        Set(crab, "eggParticles", Particles("EggParticles"));
        Set(crab, "brainStages", new[] { new Sprite(), new Sprite(), new Sprite() });
    }

    private static void Credits()
    {
        Shared(true, true);
        GameObject credits = Make("Credits");
        CreditScroll scroll = credits.AddComponent<CreditScroll>();
        scroll.bottomText = Make("BottomText", credits);
        scroll.bottomText.transform.localPosition = new Vector2(0, -12);
        Set(scroll, "divider", 0.5f);
    }

    private static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        // SetParent keeps the world position, and a new object starts at the origin. A child of a
        // moved parent therefore gets a local position equal to minus the parent's position.
        go.transform.SetParent(parent ? parent.transform : null);
        return go;
    }

    /***An inactive object stands outside the scene as a prefab***/
    private static GameObject Prefab(string name)
    {
        GameObject go = Make(name);
        // Because the object is inactive, it is skipped when Load wakes the scene and by every
        // frame's loop; only the copies Instantiate makes run its scripts.
        go.SetActive(false);
        return go;
    }

    private static Sound Sound(string name, string type, bool loop)
    {
        return new Sound { name = name, type = type, clip = new AudioClip { name = name }, volume = 1f, pitch = 1f, loop = loop };
    }

    private static GameObject Particles(string name)
    {
        GameObject particles = Prefab(name);
        particles.AddComponent<Destroy>().waitTime = 1f;
        return particles;
    }

    /***A fish, a heart fish (named by its type) or a baby crab minion walking on the sand***/
    private static GameObject Fish(string type, GameObject drop, bool minion)
    {
        GameObject go = Prefab(type);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<CircleCollider2D>();
        Fish fish = go.AddComponent<Fish>();
        fish.type = type;
        fish.drop = drop;
        fish.baseMaxHealth = 3;
        fish.xpValue = 5;
        fish.maxDropCount = 3;
        fish.healthBarHeight = 0.8f;
        fish.isMinion = fish.isLandCreature = minion;
        Set(fish, "minMaxSpeed", new Vector2(1.5f, 2.5f));
        Set(fish, "minMaxScale", new Vector2(0.8f, 1.2f));
        // A minion gets -3.2 at both ends, a single value, where other fish get -3 to 3.
        Set(fish, "minMaxPosition", minion ? new Vector2(-3.2f, -3.2f) : new Vector2(-3f, 3f));
        return go;
    }

    /***A coin or a heart, tagged by its name; its collider starts disabled***/
    private static GameObject Drop(string tag)
    {
        GameObject go = Prefab(tag);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        // The body keeps its default Dynamic type, so the Engine's physics pulls a copied drop
        // down by 9.81 per second squared, times gravityScale.
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().enabled = false;
        Drops drops = go.AddComponent<Drops>();
        // Coin drops get (-8, 4.5); any other tag, here Heart, gets (8, 4.5).
        Set(drops, "movePosition", new Vector2(tag == "Coin" ? -8f : 8f, 4.5f));
        Set(drops, "sizePotential", new Vector2(0.8f, 1f));
        return go;
    }
}
