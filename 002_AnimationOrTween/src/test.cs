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
    // This only marks that a frame was rendered; it never copies source into destination.
    IsPhoto = true;



  }

  public IEnumerator CaptureByCamera(Camera mCamera, Rect mRect, string mFileName)
  {
    bool photo = true;
    // The mFileName argument is always replaced, so every capture writes to the same file.
    mFileName = Application.persistentDataPath + "/photo.jpg";
    // Yielding a bool waits exactly one frame whatever its value.
    yield return IsPhoto == photo;

    RenderTexture mRender = new RenderTexture((int)mRect.width, (int)mRect.height, 0);
    mCamera.targetTexture = mRender;
    mCamera.Render();

    RenderTexture.active = mRender;
    Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height,TextureFormat.RGB24, false);
    // ReadPixels reads from RenderTexture.active, so the texture must be made active first.
    mTexture.ReadPixels(mRect, 0, 0);
    mTexture.Apply();

    mCamera.targetTexture = null;
    RenderTexture.active = null;

    GameObject.Destroy(mRender);
    // The data is PNG even though the file name ends in .jpg.
    byte[] bytes = mTexture.EncodeToPNG();
    System.IO.File.WriteAllBytes(mFileName, bytes);
  }
}
