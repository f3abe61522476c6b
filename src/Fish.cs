using UnityEngine;

/***Handles all fish including heart fish, minions and boss***/
/***Each type is exactly the same but assigned different values in inspector***/
public class Fish : MonoBehaviour
{
    /***vaiable declaration***/
    public FishSpawner fishSpawner;
    /***import variables***/
    public StatManager statManager;
    /***Prefabs***/
    public GameObject drop;
    public GameObject healthBar;
    public GameObject hitTextPrefab;
    /***Instances of prefabs***/
    public GameObject healthBarInstance;
    public GameObject healthBarFill;
    /***Game objects***/
    public GameObject healthBarCanvas;
    /***Audio***/
    public AudioManager audioManager;

    /***Sets up ranges***/
    [SerializeField]
    private Vector2 minMaxSpeed;
    [SerializeField]
    private Vector2 minMaxScale;
    [SerializeField]
    private Vector2 minMaxPosition;

    /***Sets up values changed in the inspector for easier balancing***/
    public string type;
    public int baseMaxHealth;
    public int xpValue;
    public int maxDropCount;
    public float extraHealthMultiplier;
    public float healthBarHeight;

    /***Sets up health variables***/
    public float maxHealth;
    public float health;

    /***Decides if fish is moving, if it can take damage or if it is on land (used for spiders - can be one)***/
    public bool isLandCreature;
    public bool isMinion;
    public bool isMoving = true;
    public bool isMortal = true;
    private float speed;
    private float scale;
    private int dropCount;
    public bool isThrown;

    /***Sets up behaviour for start***/
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>(); // sets up audio manager
        healthBarCanvas = GameObject.Find("HealthBars");
        fishSpawner = GameObject.Find("Spawner").GetComponent<FishSpawner>();
        // The count goes up on every spawn and down in Die, so it tracks the fish that are alive.
        fishSpawner.spawnedFishCount++;
        if (isLandCreature)
        {
            audioManager.PlaySound("SandWalk");
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = UnityEngine.Random.Range(0, 4);
        }
        if (!fishSpawner.menu)
        {
            /***Imports references***/
            statManager = GameObject.Find("Manager").GetComponent<StatManager>();
            healthBar = statManager.HealthBar;
            hitTextPrefab = statManager.hitText;
            /***Sets up values dependant on rounds/weeks***/
            speed = UnityEngine.Random.Range(minMaxSpeed.x, minMaxSpeed.y) * ((statManager.day * (statManager.week / 4 + 1)) / 8f + 1);
            scale = UnityEngine.Random.Range(minMaxScale.x, minMaxScale.y);
            // week/6 is integer division, so health only scales up from week 6 onward.
            maxHealth = (int)(baseMaxHealth * (((statManager.round * (statManager.week / 6)) / 12f) + 1f));
            health = maxHealth;
        }
        else
        {
            speed = UnityEngine.Random.Range(minMaxSpeed.x, minMaxSpeed.y) * (13f / 12f);
            scale = UnityEngine.Random.Range(minMaxScale.x, minMaxScale.y);
        }
        transform.localScale = new Vector2(scale, scale);
        // Fish spawn at x 9.7. The flip below mirrors this to -9.7 and reverses direction.
        transform.position = new Vector2(9.7f, UnityEngine.Random.Range(minMaxPosition.x, minMaxPosition.y));
        if (isMinion)
        {
            // Minions spawn near the center and wait frozen and unhurt for a random delay before
            // moving.
            transform.position = new Vector2(UnityEngine.Random.Range(-0.3f, 0.3f), transform.position.y);
            isMoving = false;
            GetComponent<Animator>().enabled = false;
            isMortal = false;
            Invoke("StartMoving", UnityEngine.Random.Range(0.6f, 1.8f));
        }
        if (fishSpawner.credits)
        {
            transform.position = new Vector2(9.7f, UnityEngine.Random.Range(-15f, 3.2f));
        }
        // Range(1,3) gives 1 or 2, so half of all fish swim the other way.
        if (UnityEngine.Random.Range(1, 3) == 1)
        {
            transform.localScale = new Vector2((transform.localScale.x * -1), transform.localScale.y);
            speed *= -1;
            transform.position = new Vector2((transform.position.x * -1), transform.position.y);
        }
        // Land creatures are sorted once their scale and spawn y are set.
        if (isLandCreature)
        {
            GetComponent<SpriteRenderer>().sortingOrder = (int)(transform.position.y + (scale / 10) * -100);
        }
    }

    /***Manages the automatic fish mobement and health bar fill amount***/
    private void Update()
    {
        if (isMoving)
        {
            transform.Translate(Vector3.left * Time.deltaTime * speed);
        }
        if(isThrown)
        {
            transform.Find("Sprite").Rotate(0, 0, speed);
        }
        if (fishSpawner.credits)
        {
            transform.Translate(Vector3.up * Time.deltaTime / 2.5f);
        }
        if (healthBarInstance != null)
        {
            healthBarInstance.transform.position = new Vector2(transform.position.x, transform.position.y + healthBarHeight); ;
        }
    }

    /***Handles fish health bar behaviour since update differs***/
    private void FixedUpdate()
    {
        if (healthBarInstance != null)
        {
            // Each fixed step the bar covers a third of the gap to the real health fraction, so it
            // eases down.
            healthBarFill.GetComponent<UnityEngine.UI.Image>().fillAmount = ((healthBarFill.GetComponent<UnityEngine.UI.Image>().fillAmount - (health / maxHealth)) / 1.5f) + (health / maxHealth);
        }
    }

    /***Kills fish if it collides with the trigger***/
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("FishDeleter") && isMortal)
        {
            Die(false);
        }
    }

    /***Sets that the fish are starting to move and animate this is called by a delayed timer when spawned so they don't all move at once***/
    void StartMoving()
    {
        isMortal = true;
        isMoving = true;
        GetComponent<Animator>().enabled = true;
    }

    /***Allows the minions to attack and fish to take damage***/
    public void Damage(bool isShot, float damage)
    {
        if (isMortal)
        {
            if (isShot)
            {
                GameObject hitTextInstance = Instantiate(hitTextPrefab);
                hitTextInstance.transform.SetParent(healthBarCanvas.transform);
                hitTextInstance.transform.position = transform.position;
                hitTextInstance.transform.localScale = new Vector3(8, 8, 1);
                float clampDamage = Mathf.Clamp(health, 0, damage);
                hitTextInstance.GetComponent<Hitpoints>().number = ((int)(clampDamage * 10)).ToString();
                audioManager.PlaySound("FishShot");
                Instantiate(statManager.bloodParticles, transform.position, transform.rotation);
                gameObject.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f);
                Invoke("ColourBright", 0.07f);
            }
            // A health bar is only made on the first hit that leaves the fish alive.
            if (health == maxHealth)
            {
                if (health - damage > 0)
                {
                    healthBarInstance = Instantiate(healthBar);
                    healthBarInstance.transform.SetParent(healthBarCanvas.transform);
                    healthBarInstance.transform.localScale = new Vector3(1, 1, 1);
                    healthBarFill = healthBarInstance.transform.Find("HealthBar").gameObject;
                }
            }
            health -= damage;
            if (health <= 0)
            {
                Die(isShot);
            }
        }
    }

    /***Destroys the fish instance, adds health to the player on bullet damage, spawns drops and deletes the health bar on the fish if there is one***/
    public void Die(bool isShot)
    {
        // A dead fish is no longer mortal, so a second bullet or the deleter in the same frame
        // does not kill it again.
        isMortal = false;
        if (!fishSpawner.menu)
        {
            // A fish that leaves the screen without being shot costs the player one health, except
            // heart fish.
            if (!isShot)
            {
                if (type != "HeartFish")
                {
                    statManager.ChangeHealth(-1);
                }
            }
            if (drop != null)
            {
                if (isShot)
                {
                    // This rolls between 1 and maxDropCount drops, inclusive.
                    dropCount = UnityEngine.Random.Range(1, (maxDropCount + 1));
                    for (int i = 0; i < dropCount; i++)
                    {
                        GameObject instance = Instantiate(drop, transform.position, transform.rotation);
                        // Drops fly backwards against the fish's direction of travel.
                        instance.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(speed * -1 / UnityEngine.Random.Range(2.5f, 5.5f), UnityEngine.Random.Range(0.2f, 0.4f));
                    }
                    statManager.ChangeScore(xpValue);
                }
            }
            if (healthBarInstance != null)   
            {
                Destroy(healthBarInstance);
            }
            if(isLandCreature)
            {
                audioManager.StopSound("SandWalk");
            }
        }
        // This runs in menu mode too, so the spawn count stays balanced.
        fishSpawner.spawnedFishCount--;
        Destroy(gameObject);
    }

    /***Brightens fish color on damage***/
    void ColourBright()
    {
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
    }
}
