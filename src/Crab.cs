using UnityEngine;
using System;

/***Crab boss***/
public class Crab : MonoBehaviour
{
    /***Sets up references***/
    private Boss boss;
    private Animator animatorMain;
    private Animator[] animatorArms;

    /***Sets up pefabs***/
    [SerializeField]
    private GameObject minion;
    [SerializeField]
    private GameObject eggParticles;

    /***Sets up game objects in hand***/
    private GameObject arms;
    private GameObject hatcher;
    private GameObject minionThrow;
    private GameObject brain;
    private GameObject[] individualArms;
    private GameObject[] babyCrabs;
    [SerializeField]
    private Sprite[] brainStages;

    /***Sets up variables to be used***/
    private bool moveArms = true;
    private float hatcherDelay = 0.8f;
    private float armBobDelay = 0.8f;
    private int side;
    private Vector2 minMaxEggSpawn = new Vector2(2, 4);
    private int pickupCrabChance = 6;

    /***Imports references and sets up variables***/
    private void Start()
    {
        minionThrow = null;
        // The array starts with one empty slot, because SpawnBabyCrab only grows it when the last
        // slot is already full.
        babyCrabs = new GameObject[1]; // Start array with one space
        boss = gameObject.GetComponent<Boss>();
        arms = gameObject.transform.Find("Arms").gameObject;
        individualArms = new GameObject[2];
        animatorArms = new Animator[2];
        individualArms[0] = arms.transform.Find("LeftArm").gameObject;
        individualArms[1] = arms.transform.Find("RightArm").gameObject;
        hatcher = gameObject.transform.Find("EggHatcher").gameObject;
        brain = gameObject.transform.Find("Body").Find("Brain").gameObject;
        animatorArms[0] = individualArms[0].GetComponent<Animator>();
        animatorArms[1] = individualArms[1].GetComponent<Animator>();
        // Arm bobbing starts after two seconds, and the hatcher starts after one.
        Invoke("EnableArmsMovement", 2f);
        Invoke("GrowHatcher", 1f);

        // Listeners are added in Start, after Boss.Awake has made the events; the Boss's own Start
        // runs at some point near this.
        boss.death.AddListener(OnDeath);
        boss.nextStage.AddListener(NextStage);
    }

    /***Checks to see if a baby crab is thrown***/
    private void Update()
    {
        if (minionThrow != null)
        {
            if (minionThrow.GetComponent<Fish>().isMoving)
            {
                // The 1.1 margin means a carried crab has to walk past a hand before the throw on
                // that side starts.
                float leftHandPosition = individualArms[0].transform.position.x - 1.1f;
                float rightHandPosition = individualArms[1].transform.position.x + 1.1f;
                if (minionThrow.transform.position.x < leftHandPosition)
                {
                    // Stopping the crab here makes sure the throw starts only once for this crab.
                    minionThrow.GetComponent<Fish>().isMoving = false;
                    side = 0;
                    ThrowMinion();
                }
                else if (minionThrow.transform.position.x > rightHandPosition)
                {
                    minionThrow.GetComponent<Fish>().isMoving = false;
                    side = 1;
                    ThrowMinion();
                }
            }
        }
    }

    /***Throws the baby crab***/
    private void ThrowMinion()
    {
        minionThrow.GetComponent<SpriteRenderer>().sortingOrder = 23;
        moveArms = false;
        animatorArms[side].SetTrigger("Throw");
        // Timings are in 60ths of a second. The crab attaches at frame 25, and the arms bob again
        // at frame 90, which is 1.5 seconds.
        Invoke("AttachMinionToHand", 25f / 60f);
        Invoke("EnableArmsMovement", 90f / 60f);
    }

    /***Parents baby crab to hand***/
    private void AttachMinionToHand()
    {
        float leftHandPosition = individualArms[0].transform.position.x;
        float rightHandPosition = individualArms[1].transform.position.x;
        if (minionThrow)
        {
            // The crab is only attached if it is still outside the hands, and it may have been
            // destroyed by now.
            if (minionThrow.transform.position.x < leftHandPosition || minionThrow.transform.position.x > rightHandPosition)
            {
                minionThrow.transform.SetParent(individualArms[side].transform);
                Invoke("DetachMinionFromHand", 0.75f);
            }
        }
    }

    /***Detaches baby crab from hand***/
    private void DetachMinionFromHand()
    {
        if (minionThrow)
        {
            minionThrow.transform.SetParent(null);
            Rigidbody2D rb = minionThrow.GetComponent<Rigidbody2D>();
            rb.bodyType = RigidbodyType2D.Dynamic;
            // side 0 gives -1 and side 1 gives +1, so the crab flies outward at 4.5 to the left or
            // right, and upward at 3.
            rb.velocity = new Vector3((4.5f * ((side * 2) - 1)), 3, 0);
            // The spin direction is opposite to the throw direction, at 500 degrees per second.
            rb.angularVelocity = ((side * 2) - 1) * -500;
            minionThrow = null;
        }
    }

    /***Enables the serway like motion in the hands***/
    private void EnableArmsMovement()
    {
        moveArms = true;
        // The arms are reset to a known height so each new bob cycle starts from the same place.
        arms.transform.localPosition = new Vector2(0, 0.6f);
        MoveArmsDown();
    }

    /***Move the hands up serveral times to create the sway movement***/
    private void MoveArmsUp()
    {
        if (moveArms)
        {
            // Up and down steps are both 0.1, so the bob stays within one step.
            arms.transform.position = new Vector2(arms.transform.position.x, (arms.transform.position.y + 0.1f));
            // MoveArmsUp and MoveArmsDown call each other in turn, and setting moveArms to false
            // breaks the loop.
            Invoke("MoveArmsDown", armBobDelay);
        }
    }

    /***Moves the hands down serveral time to create the swa movement***/
    private void MoveArmsDown()
    {
        if (moveArms)
        {
            arms.transform.position = new Vector2(arms.transform.position.x, (arms.transform.position.y - 0.1f));
            Invoke("MoveArmsUp", armBobDelay);
        }
    }

    /***Sets up animations and behaviours for the baby crab hatcher***/
    private void GrowHatcher()
    {
        // The hatcher sinks 0.02 per tick until its local y reaches 0.41. Then it snaps back and
        // hatches a batch.
        if (hatcher.transform.localPosition.y > 0.41f)
        {
            hatcher.transform.position = new Vector2(hatcher.transform.position.x, (hatcher.transform.position.y - 0.02f));
        }
        else
        {
            hatcher.transform.localPosition = new Vector2(hatcher.transform.localPosition.x, 0.52f);
            GameObject eggBreak = Instantiate(eggParticles);
            eggBreak.transform.position = new Vector2(transform.position.x, transform.position.y - 0.5f);
            eggBreak.transform.localScale = new Vector2(1, 1);
            // The count is rolled once a hatch, and the cast to int drops the fraction, so the top
            // of the range is all but never reached.
            int eggCount = (int)UnityEngine.Random.Range(minMaxEggSpawn.x, minMaxEggSpawn.y);
            for (int i = 0; i < eggCount; i++)
            {
                Invoke("SpawnBabyCrab", UnityEngine.Random.Range(0.15f, 0.25f));
            }
        }
        // This keeps running for the boss's whole life, including after a hatch.
        Invoke("GrowHatcher", hatcherDelay);
    }

    /***Spawns a baby crab for the hatcher***/
    private void SpawnBabyCrab()
    {
        GameObject holder = Instantiate(minion);
        // Random.Range(1, n) gives 1 to n-1, so at the start chance 6 picks this crab 1 time in 5.
        if (minionThrow == null && UnityEngine.Random.Range(1, pickupCrabChance) == 1)
        {
            minionThrow = holder;
        }
        // This loop fills every empty slot with the same crab, and resizing adds one slot per full
        // pass.
        for (int i = 0; i < babyCrabs.Length; i++)
        {
            if (babyCrabs[i] == null)
            {
                babyCrabs[i] = holder;
            }
            else if (babyCrabs.Length - 1 == i)
            {
                Array.Resize(ref babyCrabs, (babyCrabs.Length + 1));
            }
        }
    }

    private void NextStage()
    {
        animatorArms[0].SetTrigger("Throw");
        animatorArms[1].SetTrigger("Throw");
        // brainStages must have an entry for every stage value the boss can reach.
        brain.GetComponent<SpriteRenderer>().sprite = brainStages[boss.stage];
        // Each stage makes the bob faster and picking up crabs more likely. After three stages
        // pickupCrabChance reaches 0, so Range(1,0) never returns 1.
        armBobDelay -= 0.15f;
        pickupCrabChance -= 2;
        minMaxEggSpawn = new Vector2(minMaxEggSpawn.x + 1, minMaxEggSpawn.y + 1.5f);
    }

    /***Handles when the boss dies***/
    private void OnDeath()
    {
        KillBabyCrabs();
    }

    /***Kills all baby crabs***/
    private void KillBabyCrabs()
    {
        for (int i = 0; i < babyCrabs.Length; i++)
        {
            if (babyCrabs[i] != null)
            {
                Destroy(babyCrabs[i]);
            }
        }
    }
}
