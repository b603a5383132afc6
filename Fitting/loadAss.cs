/*
 * On start, downloads one asset bundle, reusing a cached copy at version 1, and places its main
 * asset as a garment beside the body. It adds clip dc to the garment, plays "Take 001" on the
 * body, and enables the garment's Cloth and capsule colliders. If the download fails, it stops
 * without logging.
 */
using UnityEngine;
using System.Collections;

public class loadAss : MonoBehaviour {

	GameObject garment;
	public GameObject body;
	public AnimationClip dc;
	// Use this for initialization
	IEnumerator Start () {


		WWW www = WWW.LoadFromCacheOrDownload ("http://assetserver.example/ios-.assetbundle", 1);
		yield return www;
		if (!string.IsNullOrEmpty (www.error))
			yield break;
		Animation bodyAnimation = body.GetComponent<Animation> ();

		garment = Instantiate (www.assetBundle.mainAsset) as GameObject;
		// Once the garment is instantiated, the bundle and the request are released; the garment
		// itself stays.
		www.assetBundle.Unload (false);
		www.Dispose ();
		garment.GetComponent<Animation> ().AddClip (dc, "dc");
		// Waits a frame before parenting the garment and enabling the cloth simulation.
		yield return garment;
		garment.transform.parent = body.transform.parent;
		bodyAnimation.Play ("Take 001");
		garment.GetComponentInChildren<Cloth> ().enabled = true;
		CapsuleCollider[] caps = garment.GetComponentsInChildren<CapsuleCollider> ();
		foreach (CapsuleCollider ca in caps) {
			ca.enabled = true;
		}
	}
}
