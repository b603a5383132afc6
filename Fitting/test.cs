/*
 * Renders a camera into a texture and saves it as a PNG file in persistent storage; the static
 * Instance points at the instance that last ran Awake, and OnRenderImage sets IsPhoto while
 * passing each frame through unchanged.
 */
using UnityEngine;
using System.Collections;
public class test : MonoBehaviour
{

  private static test instance;

  public static test Instance{
    get{
      return instance;
    }
  }

  void Awake()
  {
    instance = this;
  }

  void OnPostRender()
  {



  }
  public bool IsPhoto;
  [ImageEffectOpaque]
  void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    // Marks that a frame was rendered and passes the frame on unchanged.
    IsPhoto = true;
    Graphics.Blit(source, destination);



  }

  public IEnumerator CaptureByCamera(Camera mCamera, Rect mRect, string mFileName)
  {
    bool photo = true;
    mFileName = Application.persistentDataPath + "/photo.png";
    // Yields a bool, which Unity treats as waiting one frame before continuing.
    yield return IsPhoto == photo;

    // The texture is sized to mRect's far edges so the rectangle fits inside; a rect at (10,20)
    // sized 100x50 gives a 110x70 texture.
    RenderTexture mRender = new RenderTexture((int)(mRect.x + mRect.width), (int)(mRect.y + mRect.height), 0);
    mCamera.targetTexture = mRender;
    mCamera.Render();

    RenderTexture.active = mRender;
    Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height,TextureFormat.RGB24, false);
    mTexture.ReadPixels(mRect, 0, 0);
    mTexture.Apply();

    // Both references are cleared before the texture is destroyed, so the camera and later reads
    // do not keep using it.
    mCamera.targetTexture = null;
    RenderTexture.active = null;

    GameObject.Destroy(mRender);
    byte[] bytes = mTexture.EncodeToPNG();
    GameObject.Destroy(mTexture);
    System.IO.File.WriteAllBytes(mFileName, bytes);
  }
}
