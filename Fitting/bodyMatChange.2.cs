/*
 * Swaps the body's main texture: Start applies basicTexture, and ChangeBodyTexture(true) switches
 * to CutoffTexture.
 */
using UnityEngine;

public class bodyMatChange : MonoBehaviour {
	public Texture2D basicTexture;
	public Texture2D CutoffTexture;
	public SkinnedMeshRenderer body;


	// Use this for initialization
	void Start () {
		body.material.mainTexture = basicTexture;
	}
	public void ChangeBodyTexture(bool value){
		if(value == true){
			body.material.mainTexture = CutoffTexture;
		}else{
			body.material.mainTexture = basicTexture;
		}		
	}
}
