using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using TMPro;

/***Handles the bosses in game when defeating the three acts***/
public class Boss : MonoBehaviour
{
    /***Sets up references***/
    private GameObject healthBarCanvas;
    private GameObject crossHair;
    private AudioManager audioManager;
    [SerializeField]
    private GameObject hitTextPrefab;
    private GameObject bossBar;
    private Image healthBar;
    /***Health variables***/
    public float health;
    public float maxHealth;    
    [SerializeField]
    private string bossName;
    /***Spawn Variables***/
    private bool immortal;
    /***Stage variables***/
    private float damageMultiplier = 1f;
    public UnityEvent nextStage;
    public UnityEvent death;
    public int stage;
    [SerializeField]
    private int[] healthPercentForNextStage;
    [SerializeField]
    private GameObject coinPrefab;
    private GameObject[] gunItemPrefab = new GameObject[5];

    /***Intialises variables***/
    private void Awake()
    {
        // health is set before any stage checks run, so a boss starts at full health.
        health = maxHealth;
        // The short delay lets Start find the health bar and audio manager before OnLanding uses
        // them.
        Invoke("OnLanding", 0.14f);
        death = new UnityEvent();
        nextStage = new UnityEvent();
    }

    /***Sets up variables***/
    private void Start()
    {
        healthBarCanvas = GameObject.Find("HealthBars");
        bossBar = healthBarCanvas.transform.Find("BossBar").gameObject;
        healthBar = bossBar.transform.Find("HealthBar").gameObject.GetComponent<Image>();
        audioManager = FindObjectOfType<AudioManager>();
        crossHair = GameObject.Find("Gun").transform.Find("CrossHair").gameObject;
    }

    /***Enables UI and creates particle effects on landing***/
    private void OnLanding()
    {
        EnableBossBar();
        audioManager.PlaySound("BossLandThud");
        SpawnLandingParticles();
    }

    /***Enables the health bar***/
    private void EnableBossBar()
    {
        bossBar.SetActive(true);
        healthBar.fillAmount = 1;
        bossBar.transform.Find("BossNameText").gameObject.GetComponent<TextMeshProUGUI>().text = bossName;
    }

    /***Landing particles hook, currently empty***/
    private void SpawnLandingParticles()
    {
    
    }

    /***Allows the health to be changed and triggeres UI + stage changes***/
    public void ChangeHealth(float ammount)
    {
        if (!immortal)
        {
            // Damage arrives as a negative amount and is scaled by the multiplier, then clamped to
            // between 0 and maxHealth. The hit number is made first, from the health the hit finds.
            DamageText(ammount * damageMultiplier);
            health = Mathf.Clamp(health + (ammount * damageMultiplier), 0, maxHealth);
            DamageNoise(ammount * damageMultiplier);
            healthBar.fillAmount = health / maxHealth;
            // stage indexes healthPercentForNextStage, so once every threshold is passed no more
            // stage events fire.
            if (stage < healthPercentForNextStage.Length)
            {
                // Thresholds are whole percents. For example, 50 means a stage change once health
                // drops below half of maxHealth.
                if (health / maxHealth < healthPercentForNextStage[stage] / 100f)
                {
                    stage++;
                    nextStage.Invoke();
                }
            }
            // At zero health the boss turns immortal, so Die is scheduled once and later hits are
            // ignored.
            if (health <= 0)
            {
                immortal = true;
                Invoke("Die", 2f);
            }
        }
    }

    /***Spawns coins and destroys boss***/
    private void Die()
    {
        death.Invoke();
        for (int i = 0; i < 100; i++)
        {
            GameObject coinInstance = Instantiate(coinPrefab, transform.position, transform.rotation);
            coinInstance.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(UnityEngine.Random.Range(-2.5f, 2.5f), UnityEngine.Random.Range(0.2f, 0.4f));
        }

        GameObject.Find("Manager").GetComponent<StatManager>().BossDie();
        bossBar.SetActive(false);
        Destroy(gameObject);
    }

    /***Allows the damage multiplier to be changed by distractions***/
    public void SetDamageMultiplier(float input)
    {
        damageMultiplier = input;
    }

    /***Tells UI to spawn damage text***/
    private void DamageText(float damage)
    {
        GameObject hitText = Instantiate(hitTextPrefab);
        hitText.transform.SetParent(healthBarCanvas.transform);
        hitText.transform.position = crossHair.transform.position;
        hitText.transform.localScale = new Vector3(8, 8, 1);
        if (damage < 0)
        {
            damage *= -1;
        }
        // The shown number is capped by the health the boss had before the hit. It is shown times
        // ten, so 3 damage reads as 30.
        float clampDamage = Mathf.Clamp(health, 0, damage);
        hitText.GetComponent<Hitpoints>().number = ((int)(clampDamage * 10)).ToString();
    }

    /***Tells noise generator to spawn damage noise***/
    private void DamageNoise(float damage)
    {
        // Only zero damage after the multiplier makes the shield sound; other amounts play nothing
        // here.
        if (damage == 0)
        {
            audioManager.PlaySound("ShieldShot");
        }
    }
}
