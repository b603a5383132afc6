/*
 * A coroutine downloads a texture from a URL and applies it to the head material, falling back to
 * headBasic when the request reports an error.
 */
using UnityEngine;
using System.Collections;

public class ChangeFace : MonoBehaviour
{
	public SkinnedMeshRenderer headSkin;
	
	public Texture2D headBasic;

	public IEnumerator Change(string textureUrl)
	{
		WWW www = new WWW(textureUrl);
		yield return www;
		if(www.error!=null)
		{
			Debug.LogError(www.error);
			Debug.Log("通信失败！！");
			headSkin.material.mainTexture  = headBasic;
			
		}
		else
		{
			headSkin.material.mainTexture  = www.texture;
		}
	}
}
