using UnityEngine;
using TMPro;

/***The number shown when something is hit***/
public class Hitpoints : MonoBehaviour
{
    public string number;

    /***Shows the number***/
    private void Start()
    {
        GetComponent<TextMeshProUGUI>().text = number;
    }
}
