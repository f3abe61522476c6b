using UnityEngine;
using UnityEngine.Events;

/***Holds the player's stats and the time in game***/
public class StatManager : MonoBehaviour
{
    /***Prefabs used by the fish***/
    public GameObject HealthBar;
    public GameObject hitText;
    public GameObject bloodParticles;
    /***Time in game***/
    public int day;
    public int week;
    public int round;
    /***Player stats***/
    public int health;
    public int score;
    public int coins;
    /***Tells every drop to be collected when the round is over***/
    public UnityEvent roundOver = new UnityEvent();

    /***Allows the stats to be changed from other scripts***/
    public void ChangeHealth(int amount)
    {
        health += amount;
    }

    public void ChangeScore(int amount)
    {
        score += amount;
    }

    public void ChangeCoin(int amount)
    {
        coins += amount;
    }

    /***Ends the round when the boss dies***/
    public void BossDie()
    {
        GameObject.Find("Spawner").GetComponent<FishSpawner>().fishSpawningActive = false;
        // The boss's coins are spawned just before this, so the round ends a moment later, once
        // they have started and listen for it.
        Invoke("EndRound", 0.1f);
    }

    /***Collects every drop***/
    private void EndRound()
    {
        roundOver.Invoke();
    }
}
