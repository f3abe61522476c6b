using UnityEngine;
using TMPro;

/***Used for debugging the game***/
public class DebugMenu : MonoBehaviour
{
    public TextMeshProUGUI FPS;

    /***Calculates FPS***/
    private void Update()
    {
        // This is the rate for a single frame, so the number jumps around. For example, a 0.016 s
        // frame shows 62.
        FPS.text = string.Format("FPS: {0}", (int)(1f / Time.deltaTime));
    }
}
