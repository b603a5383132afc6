/*
 * Plays a full-screen frame animation from shellImag: FixedUpdate steps the shared shellTemp index
 * and OnGUI draws the current frame. CloseShell(true) restarts at frame 0 and plays up to index
 * 22. CloseShell(false) continues from the current index to the last frame, then returns to frame
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public enum Direction
{
    UP,
    LEFT,
}
public class windowShell : MonoBehaviour {

    public Texture2D imgs;
    bool shellOpen;
    bool shellclose;
    float aspect;
    public List<Texture2D> shellImag = new List<Texture2D>();
    float frameTime;
    public int shellTemp;
	// Use this for initialization
	void Start () {
        
        // Start needs at least one texture in shellImag, and opening needs at least 23, since
        // index 22 is reached.
        imgs = shellImag[0];
        shellOpen = false;
        aspect = Screen.width * 1.0f / Screen.height;
        
	}
	
	void FixedUpdate () {

        if (shellOpen)
        {

            if (shellTemp < 22)
            {

                // Advances one frame per 0.08 s of accumulated FixedUpdate time, about 12.5 frames
                // per second; leftover time past 0.08 is dropped when frameTime resets.
                if (frameTime < 0.08f)
                {
                    frameTime += Time.deltaTime;
                }
                else
                {
                    frameTime = 0.0f;
                    shellTemp++;
                    imgs = shellImag[shellTemp];
                }
            }

            else
            {
                shellOpen = false;
            }
        }

        if (shellclose)
        {

            // Closing advances from wherever opening stopped, e.g. index 22, through the remaining
            // frames.
            if (shellTemp < shellImag.Count -1)
            {

                if (frameTime < 0.08f)
                {
                    frameTime += Time.deltaTime;
                }
                else
                {
                    frameTime = 0.0f;
                    shellTemp++;
                    imgs = shellImag[shellTemp];
                }
            }

            else
            {
                imgs = shellImag[0];
                shellTemp = 0;
                shellclose = false;
            }
        }

    }
    void OnGUI()
    {

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), imgs, ScaleMode.ScaleToFit, true, aspect);

    }


    public void CloseShell(bool open)
    {
        shellOpen = open;
        shellclose = !open;

        // Closing keeps the current index so the second half follows on. frameTime is not reset
        // here, so leftover time carries over.
        if (open) shellTemp = 0;
    }
}
