using UnityEngine;
using UnityEngine.SceneManagement;

/***Allows for the credits to scroll and finish at boss act completion***/
public class CreditScroll : MonoBehaviour
{
    public GameObject bottomText;
    [SerializeField]
    private float divider;
    private void Start()
    {
        Invoke("StartCredits", 0.01f);
    }

    /***Moves credits and check when to stop***/
    private void Update()
    {
        // A larger divider scrolls more slowly. For example, a divider of 2 moves half a unit per
        // second.
        transform.position += Vector3.up * Time.deltaTime / divider;
        // The credits end once the last text reaches world height 8.
        if (bottomText.transform.position.y >= 8)
        {
            LoadMenu();
        }
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            LoadMenu();
        }
    }

    /***Starts music***/
    private void StartCredits()
    {
        FindObjectOfType<AudioManager>().PlaySound("MenuMusic1");
    }

    /***Loads main menu***/
    private void LoadMenu()
    {
        FindObjectOfType<AudioManager>().StopSound("MenuMusic1");
        SceneManager.LoadScene("MainMenu");
    }
}
