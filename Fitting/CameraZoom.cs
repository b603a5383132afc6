/*
 * A double-click toggles between a near and a far camera position, and the camera then glides
 * there during FixedUpdate. While zoomed in, a one-finger vertical drag pans the camera within a
 * height band, and out-of-band heights creep back once touches end. While it zooms out, the role
 * also eases toward the world origin.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
	/// <summary>
	/// zoomIn and zoomOut start opposite and are flipped together, so exactly one is true at a
	/// time.
	/// </summary>
	private bool zoomIn = false;
	private bool zoomOut = true;
	private bool gliding = false;
	private bool touchReleased = false;
	public GameObject role;

	Vector3 farPoint = new Vector3 (-0.05f, 1.88f, 6.5f);
	Vector3 nearPoint = new Vector3 (-0.05f, 1.88f, 2.85f);

	void Start()
	{
		zoomIn=false;
		zoomOut=true;
		gliding = false;
	}

	void FixedUpdate()
	{
		if(zoomIn)
		{
			if(gliding)
			{
				if(Vector3.Distance(transform.position,nearPoint) > 0.1f)
				{
					// Lerp by deltaTime*2 eases in and only stops once within 0.1 units, when
					// gliding clears.
					transform.position= Vector3.Lerp(transform.position,nearPoint,Time.deltaTime*2.0f);
				}
				else
				{
					gliding = false;
					touchReleased = false;
				}
				if(Input.touchCount==0)
					touchReleased = true;
			}

			// A new touch after every finger has lifted during the glide cancels it and hands
			// control to the drag below.
			if(touchReleased&&Input.touchCount>0)
			{
				gliding=false;
				touchReleased = false;
			}


			if (Input.touchCount == 1) {
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					// Drag applies only while y is between 0.88 and 1.88; dragging up 100 pixels
					// lowers the camera by 0.05.
					if(transform.position.y>=0.88f)
					{	
						if(transform.position.y<=1.88f)
						{
							gameObject.transform.Translate (new Vector3 (0, -Input.GetTouch(0).deltaPosition.y*0.0005f, 0));
						}
					}
				}
			}

			// With no touch, a y past either bound moves back by 0.01 per fixed step.
			if (Input.touchCount == 0) {
				if (gameObject.transform.position.y > 1.88f) {
					gameObject.transform.position -= new Vector3 (0, 0.01f, 0);
					
				} else if (gameObject.transform.position.y<0.88f) {
					gameObject.transform.position  += new Vector3 (0, 0.01f, 0);
				}
			}
		}
	
		if(zoomOut&&gliding)
		{
			if(Vector3.Distance(transform.position,farPoint) > 0.1f)
			{
				transform.position= Vector3.Lerp(transform.position,farPoint,Time.deltaTime*2.0f);
			}
			else
			{
				gliding = false;
			}

			// While gliding out, the role eases toward the origin at the same rate as the camera.
			role.transform.position = Vector3.Lerp(role.transform.position,Vector3.zero,Time.deltaTime*2.0f);
		}

	}

	void OnGUI()
	{
		Event e = Event.current;  
		if (e.isMouse)  
		{  
			if (e.type == EventType.MouseDown && e.clickCount == 2)  
			{  
				zoomIn=!zoomIn;
				zoomOut=!zoomOut;
				gliding=true;
			}  
		}  
	}

}
