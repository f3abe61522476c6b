using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Collections;

/***Handles all drops in the game***/
public class Drops : MonoBehaviour
{
    /***Used to balance***/
    [SerializeField]
    private Vector2 movePosition;
    private float collectSpeed = 1.2f;
    private float gravityScale = 0.08f;
    [SerializeField]
    private Vector2 sizePotential;

    /***Sets up ranges for drops***/
    private float ground;
    private bool pickup;

    /***Sets up variables***/
    /***Imports to other objects***/
    public Animator animator;
    private SpriteRenderer spriteRenderer;
    public AudioManager audioManager;
    private Rigidbody2D rb;
    public StatManager statManager;

    /***Sets up references on start***/
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        statManager.roundOver.AddListener(Collect);
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = gravityScale;
        // Each drop gets its own resting height between -4.5 and -3.5.
        ground = UnityEngine.Random.Range(-3.5f, -4.5f);
        // Drops lower on screen get a higher sorting order. For example, ground -4 gives order
        // 400.
        spriteRenderer.sortingOrder = (int)(ground * -100f);
        if(CompareTag("Heart"))
        {
            // Hearts start collecting straight away, after a 1 to 2.2 second wait.
            Collect();
        }
        float size = Random.Range(sizePotential.x, sizePotential.y);
        transform.localScale = new Vector2(size, size);
        // The collider is turned back on after one second, so a new drop is not caught by the
        // pickup at once.
        Invoke("Pickup", 1f);
    }

    /***Checks to see if drop should freeze in place***/
    private void Update()
    {
        if (transform.position.y <= ground)
        {
            rb.gravityScale = 0f;
            rb.velocity = new Vector2(0, 0);
            if (CompareTag("Coin"))
            {
                animator.SetTrigger("CoinStop");
            }
        }
    }

    /***Moves drop towards player on pickup***/
    private void FixedUpdate()
    {
        if (pickup)
        {
            // MoveTowards with 1.2 per fixed step reaches the target exactly, which lets the
            // equality check below pass.
            transform.position = Vector2.MoveTowards(transform.position, movePosition, collectSpeed);
            if (CompareTag("Coin"))
            {
                animator.SetTrigger("CoinMove");
            }
            if (new Vector2(transform.position.x, transform.position.y) == movePosition)
            {
                switch (tag)
                {
                    case "Coin":
                        statManager.ChangeCoin(1);
                        audioManager.PlaySound("CoinPickup");
                        break;
                    case "Heart":
                        statManager.ChangeHealth(1);
                        break;
                    case "Item":
                        break;
                }
                // Any other tag is destroyed with no reward. The round end no longer collects it.
                statManager.roundOver.RemoveListener(Collect);
                Destroy(gameObject);
            }
        }
    }

    /***Checks when the drop has been picked up***/
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "Pickup")
        {
            pickup = true;
            rb.gravityScale = 0f;
            rb.velocity = new Vector2(0, 0);
            // Turning off the collider stops the trigger from firing again while the drop travels.
            GetComponent<CircleCollider2D>().enabled = false;
            if (CompareTag("Coin"))
            {
                audioManager.PlaySound("CoinRub");
            }
        }
    }

    /***Enables collider so it can be picked up - used for UI falling animation***/
    private void Pickup()
    {
        GetComponent<CircleCollider2D>().enabled = true;
    }

    /***Forces collect***/
    private void Collect()
    {
        StartCoroutine(WaitForPickup());
    }

    IEnumerator WaitForPickup()
    {
        // The random delay spreads out the collection of drops at the end of a round.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2.2f));
        pickup = true;
    }
}
