/*
 * Exercises the example game's scripts through a headless Engine: each test reloads a scene with
 * Load, advances time with Engine.Run in fixed steps, and then checks objects found by name or by
 * component. The helpers share one path: Load resets Engine and seeds Random so that the range
 * checks stay repeatable, All<T> gathers components from active objects, and Spawn and LandBoss
 * instantiate a prefab and advance time so that its first frames have run. Engine.objects and
 * AudioManager.instance are static state shared by every test, so the assembly attribute runs the
 * tests one at a time.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/***One test for each job the scripts offer, then the rules the jobs rest on***/
public class JobTests
{
    /***Loads a scene of the example afresh, with Random seeded***/
    private static StatManager Load(string scene)
    {
        // Reset comes first and the fixed seed second, so every random delay, speed and drop count
        // below follows the same sequence on each run; the InRange bounds are sized around that.
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        Engine.Load(scene);
        // Every scene is expected to hold an object named "Manager", and tests that ignore the
        // stats still call Load for the fresh scene.
        return GameObject.Find("Manager").GetComponent<StatManager>();
    }

    private static List<T> All<T>() where T : Component
    {
        // The final Where uses Unity's bool conversion on the component, which drops objects that
        // lack T or whose component has been destroyed.
        return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c).ToList();
    }

    private static AudioSource Source(string name)
    {
        return AudioManager.instance.sounds.First(s => s.name == name).source;
    }

    private static FishSpawner Spawner()
    {
        return GameObject.Find("Spawner").GetComponent<FishSpawner>();
    }

    private static Fish Spawn(GameObject prefab)
    {
        Fish fish = UnityEngine.Object.Instantiate(prefab).GetComponent<Fish>();
        // A single 1/60 s frame lets the new fish run its first update before the caller reads
        // maxHealth, scale or position.
        Engine.Run(1f / 60f);
        return fish;
    }

    private static Boss LandBoss()
    {
        Boss boss = UnityEngine.Object.Instantiate(Scenes.crabBoss).GetComponent<Boss>();
        // Two tenths of a second gives the boss time to land, so BossFight can already expect the
        // landing thud to be playing.
        Engine.Run(0.2f);
        return boss;
    }

    [Fact]
    public void SoundChannels()
    {
        Load("Game");
        AudioManager audio = AudioManager.instance;
        Sound fishShot = audio.sounds.First(s => s.name == "FishShot");
        Sound music = audio.sounds.First(s => s.name == "MenuMusic1");
        Assert.Contains(fishShot, audio.weapons);
        // Sounds are routed by list membership: weapon sounds go to weaponsGroup, the single music
        // track goes to musicGroup, and anything else, such as CoinRub, goes to mainGroup.
        Assert.Same(audio.weaponsGroup, fishShot.source.outputAudioMixerGroup);
        Assert.Equal(new[] { music }, audio.music);
        Assert.Same(audio.musicGroup, music.source.outputAudioMixerGroup);
        Assert.Same(audio.mainGroup, Source("CoinRub").outputAudioMixerGroup);
        // No two sounds may share an AudioSource, or playing or stopping one would cut off
        // another.
        Assert.Equal(audio.sounds.Length, audio.sounds.Select(s => s.source).Distinct().Count());
        Assert.Same(music.clip, music.source.clip);
        Assert.True(music.source.loop);
        Assert.Equal((music.volume, music.pitch), (music.source.volume, music.source.pitch));
        audio.PlaySound("MenuMusic1");
        Assert.True(music.source.isPlaying);
        audio.StopSound("MenuMusic1");
        Assert.False(music.source.isPlaying);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // An unknown name only writes a message to the console, so Console.Out is captured around
        // the call and restored before the assert, even though the assert reads the captured text.
        Console.SetOut(log);
        audio.PlaySound("Trumpet");
        Console.SetOut(console);
        Assert.Contains("\"Trumpet\" does not exist", log.ToString());
        SceneManager.LoadScene("Credits");
        Engine.Run(2f / 60f);
        // After the scene change the same manager must still be the instance, and exactly one must
        // exist, so loading a scene neither replaces it nor duplicates it.
        Assert.Same(audio, AudioManager.instance);
        Assert.Same(audio, All<AudioManager>().Single());
    }

    [Fact]
    public void RoundSpawning()
    {
        StatManager stats = Load("Game");
        // From day 30 the delay is under a frame, so a fish spawns every frame.
        stats.day = 30;
        FishSpawner spawner = Spawner();
        // Weights {1, 3} give the second table entry, HeartFish, three chances in four. About 60
        // fish spawn in one second at one per frame, so roughly 45 are expected, and the 38 to 52
        // range leaves room for the seeded draws.
        spawner.weight1 = new[] { 1, 3 };
        spawner.StartRound();
        // The round waits about two seconds before its first fish, so none exist at 1.9 s and they
        // appear within the next 1.1 s.
        Engine.Run(1.9f);
        Assert.Empty(All<Fish>());
        Engine.Run(1.1f);
        List<Fish> fish = All<Fish>();
        Assert.InRange(fish.Count, 55, 62);
        Assert.InRange(fish.Count(f => f.type == "HeartFish"), 38, 52);
        spawner.fishSpawningActive = false;
        // Two frames are allowed for a spawn already under way to finish; after that the count
        // must stay fixed.
        Engine.Run(2f / 60f);
        int count = All<Fish>().Count;
        Engine.Run(0.1f);
        Assert.Equal(count, All<Fish>().Count);
    }

    [Fact]
    public void MenuFish()
    {
        Load("MainMenu");
        // The menu spawner puts out its first fish within one second and a second fish by 1.1 s.
        // Both have maxHealth 0.
        Engine.Run(1f);
        Assert.Single(All<Fish>());
        Engine.Run(0.1f);
        Assert.Equal(2, All<Fish>().Count);
        Assert.All(All<Fish>(), fish => Assert.Equal(0f, fish.maxHealth));
    }

    [Fact]
    public void CreditsFish()
    {
        Load("Credits");
        Engine.Run(0.1f);
        Fish fish = All<Fish>().Single();
        Vector3 start = fish.transform.position;
        Assert.InRange(start.y, -15f, 3.3f);
        Engine.Run(0.5f);
        // Across half a second the credits fish rises exactly 0.2 units while its x still changes.
        Assert.Equal(start.y + 0.2f, fish.transform.position.y, 3);
        Assert.NotEqual(start.x, fish.transform.position.x);
    }

    [Fact]
    public void FishLife()
    {
        StatManager stats = Load("Game");
        stats.day = 8;
        stats.week = 6;
        stats.round = 6;
        Fish fish = Spawn(Spawner().table1[0]);
        // On day 8, week 6, round 6 the first table fish is expected to have 4 health.
        Assert.Equal(4f, fish.maxHealth);
        Assert.InRange(Math.Abs(fish.transform.localScale.x), 0.8f, 1.2f);
        float x = fish.transform.position.x;
        Engine.Run(1f);
        // Speeds of 1.5 to 2.5 times 3 on day 8 of week 6.
        Assert.InRange(Math.Abs(fish.transform.position.x - x), 4.4f, 7.6f);
        Engine.Run(4f);
        Assert.False(fish);
        // After five seconds the fish has swum off screen; an escaping fish costs one point of the
        // starting health of 10.
        Assert.Equal(9, stats.health);

        Fish babyCrab = Spawn(Engine.objects.First(go => go.name == "BabyCrab"));
        Assert.True(Source("SandWalk").isPlaying);
        Assert.False(babyCrab.isMoving);
        // The baby crab ignores damage until it starts moving, so health stays full even after a
        // 99-point hit.
        babyCrab.Damage(true, 99f);
        Assert.Equal(babyCrab.maxHealth, babyCrab.health);
        Engine.Run(1.8f);
        Assert.True(babyCrab.isMoving);
        babyCrab.Damage(true, 99f);
        // Killing the moving crab stops the SandWalk loop that its spawn started.
        Assert.False(Source("SandWalk").isPlaying);
    }

    [Fact]
    public void ShootingAFish()
    {
        StatManager stats = Load("Game");
        Fish fish = Spawn(Spawner().table1[0]);
        fish.Damage(true, 1f);
        Hitpoints hit = All<Hitpoints>().Single();
        // The popup number is ten times the damage: 1 damage shows "10", as 10 damage on the boss
        // shows "100" further on.
        Assert.Equal("10", hit.number);
        Assert.True(Source("FishShot").isPlaying);
        Assert.Single(Engine.objects, go => go.name == "BloodParticles(Clone)");
        // The hit tints the sprite's red channel to 0.6, and by 0.1 s later it is back to 1.
        Assert.Equal(0.6f, fish.GetComponent<SpriteRenderer>().color.r);
        Image bar = fish.healthBarFill.GetComponent<Image>();
        Engine.Run(0.1f);
        Assert.Equal("10", hit.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(1f, fish.GetComponent<SpriteRenderer>().color.r);
        // Of the 4 health, 3 remain, so the bar should reach about 0.75 once it has eased toward
        // the new value.
        Assert.InRange(bar.fillAmount, 0.68f, 0.9f);
        fish.Damage(true, 5f);
        Engine.Run(1f / 60f);
        Assert.False(fish);
        Assert.False(bar);
        Assert.InRange(All<Drops>().Count, 1, 3);
        Assert.All(All<Drops>(), drop => Assert.NotEqual(0f, drop.GetComponent<Rigidbody2D>().velocity.x));
        // Each kill adds 5 to the score, and the bar's object goes with the fish.
        Assert.Equal(5, stats.score);
        // Two bullets in one frame kill the fish once.
        Fish twice = Spawn(Spawner().table1[0]);
        int alive = Spawner().spawnedFishCount;
        twice.Damage(true, 5f);
        twice.Damage(true, 5f);
        Engine.Run(1f / 60f);
        Assert.Equal(10, stats.score);
        // Both lethal hits land before the frame runs, yet the score rises by 5 only once and
        // spawnedFishCount drops by exactly one.
        Assert.Equal(alive - 1, Spawner().spawnedFishCount);
    }

    [Fact]
    public void DropsAreCollected()
    {
        StatManager stats = Load("Game");
        GameObject gun = GameObject.Find("Gun");
        // The gun is moved far away so the falling coin is not collected before it comes to rest.
        gun.transform.position = new Vector2(-20f, 0f);
        GameObject coinPrefab = Spawner().table1[0].GetComponent<Fish>().drop;
        Drops coin = UnityEngine.Object.Instantiate(coinPrefab).GetComponent<Drops>();
        Engine.Run(4f);
        Vector3 rest = coin.transform.position;
        // A coin that falls for four seconds settles near y = -4 and then stays still, firing its
        // CoinStop trigger.
        Assert.InRange(rest.y, -4.55f, -3.45f);
        Engine.Run(0.5f);
        Assert.Equal(rest.y, coin.transform.position.y);
        Assert.Contains("CoinStop", coin.animator.triggers);
        gun.transform.position = rest;
        Engine.Run(1f);
        Assert.False(coin);
        Assert.True(Source("CoinRub").isPlaying);
        Assert.True(Source("CoinPickup").isPlaying);
        Assert.Equal(1, stats.coins);

        UnityEngine.Object.Instantiate(Spawner().table1[1].GetComponent<Fish>().drop);
        Engine.Run(2.5f);
        // The second table fish drops a heart, and picking it up raises health from 10 to 11.
        Assert.Equal(11, stats.health);
        UnityEngine.Object.Instantiate(coinPrefab);
        Engine.Run(0.5f);
        // Ending the round gathers every drop still lying on the floor, which is how the second
        // coin raises coins to 2 while the gun stays at the first coin's resting spot.
        stats.roundOver.Invoke();
        Engine.Run(2.5f);
        Assert.Empty(All<Drops>());
        Assert.Equal(2, stats.coins);
    }

    [Fact]
    public void BossFight()
    {
        StatManager stats = Load("Game");
        Spawner().fishSpawningActive = true;
        Boss boss = LandBoss();
        GameObject bossBar = GameObject.Find("HealthBars").transform.Find("BossBar").gameObject;
        Image bar = bossBar.transform.Find("HealthBar").GetComponent<Image>();
        Assert.True(bossBar.activeSelf);
        Assert.Equal(1f, bar.fillAmount);
        Assert.Equal("Crab", bossBar.transform.Find("BossNameText").GetComponent<TextMeshProUGUI>().text);
        Assert.True(Source("BossLandThud").isPlaying);
        int deaths = 0, roundsOver = 0;
        boss.death.AddListener(() => deaths++);
        stats.roundOver.AddListener(() => roundsOver++);
        boss.SetDamageMultiplier(2f);
        // Health starts at 40, and a multiplier of 2 turns -5 into -10: 40 - 10 = 30, and 30 / 40
        // gives the 0.75 fill.
        boss.ChangeHealth(-5f);
        Assert.Equal(30f, boss.health);
        Assert.Equal(0.75f, bar.fillAmount);
        Assert.Equal("100", All<Hitpoints>().Single().number);
        boss.ChangeHealth(-100f);
        // A second lethal hit leaves health clamped at 0, and death and roundOver each fire only
        // once.
        boss.ChangeHealth(-100f);
        Assert.Equal(0f, boss.health);
        Engine.Run(2.2f);
        Assert.False(boss);
        Assert.False(bossBar.activeSelf);
        Assert.Equal((1, 1), (deaths, roundsOver));
        // The dead boss drops 100 coins and turns spawning off.
        Assert.Equal(100, All<Drops>().Count(drop => drop.CompareTag("Coin")));
        Assert.False(Spawner().fishSpawningActive);
    }

    [Fact]
    public void CrabBoss()
    {
        Load("Game");
        Boss boss = LandBoss();
        Transform arms = boss.transform.Find("Arms");
        Transform hatcher = boss.transform.Find("EggHatcher");
        boss.transform.position = new Vector2(2f, 1.5f);
        Engine.Run(1.9f);
        // With the boss placed at (2, 1.5), the arms sit at 0.5 after 1.9 s and at 0.6 by 2.7 s,
        // while the egg hatcher moves to 0.46.
        Assert.Equal(0.5f, arms.localPosition.y, 3);
        Engine.Run(0.8f);
        Assert.Equal(0.6f, arms.localPosition.y, 3);
        Assert.Equal(0.46f, hatcher.localPosition.y, 3);
        Engine.Run(3.4f);
        Assert.InRange(All<Fish>().Count(fish => fish.isMinion), 2, 3);
        Assert.Equal(0f, hatcher.localPosition.x);
        boss.transform.position = new Vector2(0f, 1.5f);

        SpriteRenderer brain = boss.transform.Find("Body").Find("Brain").GetComponent<SpriteRenderer>();
        // Two hits of 14 cross the first two health thresholds, and the brain sprite changes
        // between the stages.
        boss.ChangeHealth(-14f);
        Sprite firstStage = brain.sprite;
        boss.ChangeHealth(-14f);
        Assert.NotNull(firstStage);
        Assert.NotSame(firstStage, brain.sprite);
        Assert.Contains("Throw", arms.Find("LeftArm").GetComponent<Animator>().triggers);
        // From the second stage every hatch has a crab picked to throw.
        Fish held = null, flung = null;
        // The loop runs up to 900 frames, fifteen seconds, and ends as soon as any minion turns
        // Dynamic. A held crab is recognised by having a parent, and the test expects the thrown
        // crab to be that same one.
        for (int frame = 0; frame < 900 && flung == null; frame++)
        {
            Engine.Run(1f / 60f);
            List<Fish> babyCrabs = All<Fish>().Where(fish => fish.isMinion).ToList();
            held ??= babyCrabs.FirstOrDefault(fish => fish.transform.parent != null);
            flung = babyCrabs.FirstOrDefault(fish => fish.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic);
        }
        Assert.NotNull(held);
        Assert.Same(held, flung);
        Rigidbody2D body = flung.GetComponent<Rigidbody2D>();
        float outward = Math.Sign(flung.transform.position.x);
        // The throw points away from the center: 4.5 units a second along the sign of x, upward,
        // and spinning at -500 in the same sign.
        Assert.Equal(4.5f * outward, body.velocity.x);
        Assert.True(body.velocity.y > 0);
        Assert.Equal(-500f * outward, body.angularVelocity);

        boss.ChangeHealth(-100f);
        Engine.Run(2.1f);
        // Killing the boss removes all of its baby crabs within 2.1 s.
        Assert.DoesNotContain(All<Fish>(), fish => fish.isMinion);
    }

    [Fact]
    public void CreditsRoll()
    {
        Load("Credits");
        Engine.Run(0.1f);
        Assert.True(Source("MenuMusic1").isPlaying);
        Transform credits = GameObject.Find("Credits").transform;
        float y = credits.position.y;
        Engine.Run(1f);
        // The credits scroll at two units a second.
        Assert.Equal(y + 2f, credits.position.y, 3);
        Engine.Press(KeyCode.Escape);
        Engine.Run(1f / 60f);
        Assert.False(Source("MenuMusic1").isPlaying);
        Assert.Null(GameObject.Find("Credits"));
        // Escape stops the menu music, unloads the credits and leaves the spawner in menu mode.
        Assert.True(Spawner().menu && !Spawner().credits);
    }

    [Fact]
    public void FpsCounter()
    {
        Load("Game");
        Engine.Run(1f / 60f);
        // One 1/60 s frame is expected to show 59, not 60.
        Assert.Equal("FPS: 59", GameObject.Find("FPS").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void TimedDestroy()
    {
        StatManager stats = Load("Game");
        GameObject blood = UnityEngine.Object.Instantiate(stats.bloodParticles);
        // Blood particles must last longer than 0.95 s and be gone by 1.05 s.
        Engine.Run(0.95f);
        Assert.True(blood);
        Engine.Run(0.1f);
        Assert.False(blood);
    }

    [Fact]
    public void GunStats()
    {
        Load("Game");
        GunInstance gun = GameObject.Find("Gun").GetComponent<GunInstance>();
        Assert.Equal((1f, 12, 12), (gun.damage, gun.maxAmmo, gun.ammo));
        // A fresh gun's working values equal its base values.
        Assert.Equal((gun.baseShotDelay, gun.baseSpread, gun.baseReloadSpeed), (gun.shotDelay, gun.spread, gun.reloadSpeed));
    }

    [Fact]
    public void SpawnerSkipsWeightZeroAndWaitsByDayAndWeek()
    {
        StatManager stats = Load("Game");
        stats.day = 0;
        FishSpawner spawner = Spawner();
        // Weights {0, 1} mean the first table entry can never be picked. Setting every speed to
        // zero keeps each fish on screen so it stays counted.
        spawner.weight1 = new[] { 0, 1 };
        // Still fish, so they stay to be counted.
        spawner.table1.ToList().ForEach(fish => Scenes.Set(fish.GetComponent<Fish>(), "minMaxSpeed", new Vector2(0, 0)));
        spawner.StartRound();
        Engine.Run(2.05f);
        Assert.Single(All<Fish>());
        // Day 0 of week 0: the next fish comes 8 s later, give or take a fifth.
        Engine.Run(6.3f);
        Assert.Single(All<Fish>());
        Engine.Run(3.3f);
        Assert.Equal(2, All<Fish>().Count);
        Assert.All(All<Fish>(), fish => Assert.Equal("HeartFish", fish.type));
    }

    [Fact]
    public void FishShotDeadOrHeartFishEscapingCostsNoHealth()
    {
        StatManager stats = Load("Game");
        stats.day = 8;
        Fish heartFish = Spawn(Spawner().table1[1]);
        Engine.Run(8f);
        Assert.False(heartFish);
        Fish fish = Spawn(Spawner().table1[0]);
        fish.Damage(true, 10f);
        // A lethal hit clears the health bar at once, before the next frame runs.
        Assert.Null(fish.healthBarInstance);
        Engine.Run(1f / 60f);
        Assert.False(fish);
        // An escaping HeartFish and a fish shot dead both leave health at 10.
        Assert.Equal(10, stats.health);
    }

    [Fact]
    public void DropIsNotPickedUpBeforeItsFirstSecond()
    {
        StatManager stats = Load("Game");
        Drops coin = UnityEngine.Object.Instantiate(Spawner().table1[0].GetComponent<Fish>().drop).GetComponent<Drops>();
        GameObject.Find("Gun").transform.position = coin.transform.position;
        // A coin under the gun is not picked up during its first 0.9 s but is picked up by 1.1 s.
        Engine.Run(0.9f);
        Assert.False(Source("CoinRub").isPlaying);
        Engine.Run(0.2f);
        Assert.True(Source("CoinRub").isPlaying);
    }

    [Fact]
    public void BossStagesMultiplierAndShield()
    {
        Load("Game");
        Boss boss = LandBoss();
        int stages = 0;
        boss.nextStage.AddListener(() => stages++);
        // Thresholds at 66 and 33 percent of 40.
        foreach ((float hit, int stage) in new[] { (-1f, 0), (-14f, 1), (-14f, 2), (-1f, 2) })
        {
            boss.ChangeHealth(hit);
            Assert.Equal(stage, stages);
        }
        Assert.False(Source("ShieldShot").isPlaying);
        boss.SetDamageMultiplier(0f);
        boss.ChangeHealth(-5f);
        // A zero multiplier leaves health at 10 and plays the shield sound in place of damage.
        Assert.Equal(10f, boss.health);
        Assert.True(Source("ShieldShot").isPlaying);
    }

    [Fact]
    public void CreditsEndAtHeightEight()
    {
        Load("Credits");
        Engine.Run(0.1f);
        CreditScroll scroll = GameObject.Find("Credits").GetComponent<CreditScroll>();
        // Two units a second: 1/30 a frame.
        scroll.bottomText.transform.position = new Vector2(0f, 7.95f);
        Engine.Run(1f / 60f);
        Assert.True(Source("MenuMusic1").isPlaying);
        Engine.Run(1f / 60f);
        Assert.False(Source("MenuMusic1").isPlaying);
        Assert.Null(GameObject.Find("Credits"));
    }
}
