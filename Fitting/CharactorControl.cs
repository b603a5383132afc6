/*
 * Plays named clips on the object's Animation component and turns the object about the vertical
 * axis while the right mouse button is held or a single finger moves.
 */
using UnityEngine;

public class CharactorControl : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY=0,
		MouseX=1,
		MouseY=2
	}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float rotationX = 0;
	public float rotationY = 0;
	public float sensitivityX = 15F;
	public float sensitivityY = 1F;
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;

	public void PlayStandAnim()
	{
		gameObject.GetComponent<Animation>().Play("stand");
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.Loop;

	}
	public void PlayClothAnim()
	{
		gameObject.GetComponent<Animation>().Play("cloth");
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
		if(!gameObject.GetComponent<Animation>().IsPlaying("cloth"))
		{
			PlayStandAnim();
		}
	}
	public void PlayPantAnim()
	{
		gameObject.GetComponent<Animation>().Play("pant");
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
	}
	public void PlayBagAnim()
	{
		gameObject.GetComponent<Animation>().Play("bag");
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
	}

	void FixedUpdate()
	{
		if (Input.GetMouseButton(1)||(Input.touchCount==1&&Input.GetTouch(0).phase==TouchPhase.Moved)) {

			if (axes == RotationAxes.MouseXAndY) {
				// Horizontal input is scaled by sensitivityX; rotationX is never clamped.
				rotationX += Input.GetAxis("Mouse X") * sensitivityX;
				// AngleAxis normalizes the axis, so up*-0.01 acts as a downward axis and the turn
				// runs against rotationX's sign; for example, rotationX 90 turns the object 90
				// degrees the opposite way about up.
				Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up*-0.01f);
				// localRotation is replaced rather than accumulated, so rotationX carries the
				// total turn.
				transform.localRotation =  xQuaternion;
			} 
		}
	}
	
	/// <summary>
	/// Wraps the angle by 360 at most once and then clamps it: -400 with limits -60..60 becomes
	/// -40, and 200 clamps to 60.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}


}
