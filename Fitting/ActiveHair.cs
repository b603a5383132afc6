/*
 * Switches the avatar's visible hairstyle and glasses, and at startup picks one of two button
 * pairs by screen width.
 */
using UnityEngine;

public class ActiveHair : MonoBehaviour
{
	public GameObject[] hairs;
	public GameObject hair6Tile;

	public GameObject hair7Tile;

	public GameObject Glass;
	public GameObject btnC1;
	public GameObject btnO1;

	public GameObject btnC2;
	public GameObject btnO2;

	void Awake(){
		// Screens narrower than 900 pixels show the C1/O1 pair and wider ones show C2/O2, so
		// exactly one pair is active.
		if (Screen.width < 900) {
			btnC1.SetActive(true);
			btnO1.SetActive(true);
			btnC2.SetActive(false);
			btnO2.SetActive(false);
		}
		else
		{
			btnC2.SetActive(true);
			btnO2.SetActive(true);
			btnC1.SetActive(false);
			btnO1.SetActive(false);
		}
	}

	/// <summary>
	/// hs is one-based: 0 only toggles Glass and leaves the hairs alone, 3 activates hairs[2] and
	/// hides the rest, and a value above hairs.Length hides every hair.
	/// </summary>
	public void SetHair(int hs)
	{
		if(hs==0)
		{
			Glass.SetActive(!Glass.activeSelf);
			return;
		}
		for(int i=0;i<hairs.Length;i++)
		{
			if(i==hs-1)
			{
				hairs[i].SetActive(true);
			}
			else
			{
				hairs[i].SetActive(false);
			}
		}

		// The chosen style's tile is detached to the scene root; otherwise it is hidden and put
		// back under the parent of hairs[0].
		if(hs==6)
		{
			hair6Tile.SetActive(true);
			hair6Tile.transform.parent = null;
		}
		else
		{
			hair6Tile.SetActive(false);
			hair6Tile.transform.parent = hairs[0].transform.parent;
		}

		if(hs==7)
		{
			hair7Tile.SetActive(true);
			hair7Tile.transform.parent = null;
		}
		else
		{
			hair7Tile.SetActive(false);
			hair7Tile.transform.parent = hairs[0].transform.parent;
		}
	}
}
