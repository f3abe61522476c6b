/***Hadles all fish spawning including distractions, menu fish spawning and credits fish spawning***/
/***Not very well made but fully functional***/
using UnityEngine;
using System;
using System.Collections;

public class FishSpawner : MonoBehaviour
{
    /***Used for balancing***/
    public float roundSpeed = 10f;

    /***Base Variables used for the spawning fish***/
    /***variables set to public purely for debugging inspector purposes***/
    public ArrayList[] tables;
    public ArrayList[] weights;
    public GameObject[] currentTable;
    public int[] currentWeight;
    public GameObject[] table1;
    public GameObject[] table2;
    public int[] weight1;
    public int[] weight2;
    public GameObject coin;
    public StatManager statManager;
    public int spawnedFishCount;
    public bool fishPicked, fishSpawningActive, menu, credits;

    /***Variables used to calculate the weights for the fish***/
    private int tempWeight, totalWeight, totalSubtractableWeight, fishNumber;

    /***Sets up starting values on start***/
    void Start()
    {
        if (menu)
        {
            StartRound();
        }
    }

    /***Sets up the weights and calculates them***/
    public void StartRound()
    {
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        spawnedFishCount = 0;
        currentTable = table1;
        currentWeight = weight1;
        fishSpawningActive = true;
        fishPicked = false;
        totalWeight = 0;

        /***Calculates weight***/
        tempWeight = currentWeight.Length;
        while (tempWeight > 0)
        {
            // totalWeight is the sum of every weight in the current table.
            totalWeight += currentWeight[tempWeight - 1];
            tempWeight--;
        }

        /***Used to set up menu fishes - they are the same as regualr spawning but there is no delay between them***/
        if (menu)
        {
            SpawnFish();
        }
        else
        {
            Invoke("SpawnFish", 2f);
        }
    }

    /***Handles spawning of fish***/
    void SpawnFish()
    {
        /***Selects weighted fish - its complex but just uses weighted probability to pick the fish***/
        totalSubtractableWeight = totalWeight;
        fishPicked = false;
        fishNumber = 0;
        while (fishNumber != currentTable.Length && !fishPicked) // Loops until fish is picked from weight calculations
        {
            // Each fish is tried against its share of the weight still left, so every fish is
            // picked in proportion to its weight. The last one is picked with certainty once the
            // others are used up.
            if (UnityEngine.Random.Range(0f, 1f) <= (float)currentWeight[fishNumber] / totalSubtractableWeight)
            {
                fishPicked = true;
                // When spawning is inactive, a pick is still made but nothing is scheduled, so the
                // spawn loop stops.
                if (fishSpawningActive)
                {
                    Instantiate(currentTable[fishNumber]);
                    if (menu)
                    {
                        // The menu uses a fixed delay of 6·e^-1.74, which is about 1.05 seconds.
                        Invoke("SpawnFish", (6f * Mathf.Exp(-1.74f)));
                    }
                    else
                    {
                        // The delay drops off exponentially with day and week. On day 0 of week 0
                        // the centre is 8 seconds, with plus or minus 20 percent jitter.
                        float delayRange = (8f * Mathf.Exp(-0.31f * statManager.day)) * (1f * Mathf.Exp(-0.18f * statManager.week));
                        Invoke("SpawnFish", UnityEngine.Random.Range(delayRange - (delayRange / 5), delayRange + (delayRange / 5)));
                    }
                }
            }
            else
            {
                fishNumber++;
                totalSubtractableWeight -= currentWeight[fishNumber - 1];
            }
        }
    }
}
