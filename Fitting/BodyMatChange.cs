using UnityEngine;

public class BodyMatChange : MonoBehaviour
{
	public Texture2D basicTexture;
	public Texture2D CutoffTexture;
	public SkinnedMeshRenderer body; 

	/// <summary>
	/// True shows the cutoff texture on the body, false restores the basic one.
	/// </summary>
	public void ChangeBodyTexture(bool value)
	{
		if(value)
		{
			body.material.mainTexture = CutoffTexture;
		}
		else
		{
			body.material.mainTexture = basicTexture;
		}
	}
}
