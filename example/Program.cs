using System;
using System.Linq;
using UnityEngine;

/***Does the engine's part: loads the scenes and plays one short session***/
public static class Program
{
    public static void Main()
    {
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        Engine.Load("MainMenu");
        Engine.Run(4f);
        Report("Main menu");

        Engine.Load("Game");
        GameObject.Find("Spawner").GetComponent<FishSpawner>().StartRound();
        GameObject gun = GameObject.Find("Gun");
        // One shot every two seconds, which is too slow to stop every fish.
        for (int shot = 0; shot < 15; shot++)
        {
            // A fish on screen that has started, so has its health (prefabs have none).
            Fish target = Engine.objects.Select(go => go.GetComponent<Fish>()).FirstOrDefault(fish => fish && fish.health > 0 && Math.Abs(fish.transform.position.x) < 8f);
            if (target)
            {
                gun.transform.position = target.transform.position;
                target.Damage(true, gun.GetComponent<GunInstance>().damage);
            }
            Engine.Run(1.7f);
            // Sweeps the gun over the resting drops so the pickup takes them.
            for (float x = -9f; x <= 9f; x++)
            {
                gun.transform.position = new Vector2(x, -4f);
                Engine.Run(1f / 60f);
            }
        }
        Report("Game");

        Boss boss = UnityEngine.Object.Instantiate(Scenes.crabBoss).GetComponent<Boss>();
        while (boss)
        {
            Engine.Run(0.25f);
            if (boss)
            {
                boss.ChangeHealth(-gun.GetComponent<GunInstance>().damage);
            }
        }
        Engine.Run(4f);
        Report("Crab boss");

        Engine.Load("Credits");
        Engine.Run(3f);
        Engine.Press(KeyCode.Escape);
        Engine.Run(0.1f);
        Console.WriteLine(GameObject.Find("Spawner").GetComponent<FishSpawner>().credits ? "Credits: still rolling" : "Credits: Escape, back in the main menu");
    }

    /***Prints the player's stats***/
    private static void Report(string part)
    {
        StatManager stats = GameObject.Find("Manager").GetComponent<StatManager>();
        Console.WriteLine(part + ": health " + stats.health + ", score " + stats.score + ", coins " + stats.coins);
    }
}
