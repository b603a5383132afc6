/*
 * Loads configuration JSON, textures, icons, asset bundles and UI prefabs. Network and file loads
 * run as coroutines on the ExternalInteraction object, so that MonoBehaviour must be alive for
 * them to progress. Each coroutine waits on a WWW request. On success it passes the result to a
 * delegate; on failure it logs, and in several cases it also hides the loading mask. Bundled
 * config paths point inside the Android APK through jar:file URLs. The app configuration and
 * server-fetched module configs are cached as .json files in persistentDataPath through
 * CreateFile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.IO;



    public class LoadManager : TSingleton<LoadManager>
    {
        public string ConfigPath;

        public string TexPathHair;

        public string TexPathFace;

        public string TexPathSkin; 



        public LoadManager()
        {
            ConfigPath = "jar:file://" + Application.dataPath + "!/assets/Config/";
            TexPathHair = "jar:file://" + Application.dataPath + "!/assets/Texture/Hair/";
            TexPathFace = "jar:file://" + Application.dataPath + "!/assets/Texture/Face/";
            TexPathSkin = "jar:file://" + Application.dataPath + "!/assets/Texture/Skin/";
        }

        public void LoadConfig(string fileName, CallBack callBack)
        {
            // Returns at once; the callback runs on a later frame, and is not called at all if the
            // request fails.
            ExternalInteraction.Instance.StartCoroutine(GetConfig(fileName, callBack));
        }

        IEnumerator GetConfig(string fileName, CallBack callBack)
        {
            string suffix = ".json";
            WWW www = new WWW(ConfigPath + fileName + suffix);
            // Yielding a WWW suspends the coroutine until the request has finished or failed.
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // The callback is called only when error is null or empty; on failure the caller
                // gets no notice, only a log line.
                callBack(www.text.ToString());
            }
            else
            {
                Debug.Log(@"LoadManager 41 line out error [telronor dsb] " + www.error + "[]" + ConfigPath + fileName + suffix);
            }
            www = null;
        }

        /// <summary>
        /// 获取头像
        /// </summary>
        /// <param name="url"></param>
        /// <param name="callBack"></param>
        public void LoadIcon(string url, GetAssetCallBack callBack)
        {
            ExternalInteraction.Instance.StartCoroutine(GetIcon(url, callBack));
        }

        IEnumerator GetIcon(string url, GetAssetCallBack callBack)
        {
            // The mask opens before the request and closes after either branch, so callers of
            // LoadIcon do not need to close it.
            TSingleton<UIManager>.Instance.OpenLoadingUI();
            // Cache version 1: a bundle already cached for this URL and version is read from disk
            // instead of downloaded.
            WWW www = WWW.LoadFromCacheOrDownload(url, 1);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // Icons reuse the asset callback type without a ClothCfg, so that callback must
                // accept a null cfg.
                callBack(null, www);
            }
            else
            {
                Debug.Log(www.error + "[]" + url);
            }
            www = null;
            TSingleton<UIManager>.Instance.CloseLoadingUI();
        }

        /// <summary>
        /// 获取发色
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        IEnumerator GetTextureHair(string fileName, GetTextureCallBack callBack)
        {
            string suffix = ".jpg";
            WWW www = new WWW(TexPathHair + fileName + suffix);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                callBack(www.texture);
            }
            else
            {
                Debug.Log(@"LoadManager 73 line out error [telronor dsb] " + www.error);
            }
            www = null;
        }

        /// <summary>
        /// 获取面部
        /// </summary>
        /// <param name="url"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        IEnumerator GetTextureFace(string url, GetTextureCallBack callBack)
        {
           
            // Takes a full bundle URL rather than a file name, with the same cache version 1 as
            // icons.
            WWW www = WWW.LoadFromCacheOrDownload(url, 1);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                
                // Only the first texture in the bundle is passed on; an empty bundle throws here.
                // The bundle is unloaded (its textures kept), so the same bundle can load again.
                Texture[] arrTex = www.assetBundle.LoadAllAssets<Texture>();
                www.assetBundle.Unload(false);
                callBack(arrTex[0]);
            
                
            }
            else
            {
                Debug.Log(@"LoadManager 88 line out error [telronor dsb] " + www.error);
            }
            www = null;
        }

        /// <summary>
        /// 获取皮肤
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        IEnumerator GetTextureSkin(string fileName, GetTextureCallBack callBack)
        {
            string suffix = ".jpg";
            WWW www = new WWW(TexPathSkin + fileName + suffix);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                callBack(www.texture);
            }
            else
            {
                Debug.Log(@"LoadManager 108 line out error [telronor dsb] " + www.error);
            }
            www = null;
        }

        #region 读取界面资源，预制体资源的方法
        /// <summary>
        /// Each loader returns the prefab asset from a fixed Resources folder, or null if nothing
        /// is found there or it is not a GameObject. Callers must instantiate the result
        /// themselves.
        /// </summary>
        public GameObject LoadPanel(string name)
        {
            return Resources.Load("UI/Panel/" + name) as GameObject;
        }

        public GameObject LoadItem(string name)
        {
            return Resources.Load("UI/Item/" + name) as GameObject;
        }

        public GameObject LoadPrefab(string name)
        {
            return Resources.Load("UI/Prefab/" + name) as GameObject;
        }
        #endregion


        /// <summary>
        /// 获取AppConfig
        /// </summary>
        IEnumerator GetAppConfig(string fileName, GetConfigCallBack callBack)
        {
            // firstLoad tells the callback whether the text came from the server (true) or from
            // the local copy (false).
            bool firstLoad = false;
            // First tries the copy saved earlier in persistentDataPath as fileName.json.
            WWW appCfg = new WWW("File:///" + Application.persistentDataPath + "/" + fileName + ".json");
            yield return appCfg;
            string appCfgStr = null;

            if (string.IsNullOrEmpty(appCfg.error))
            {
                appCfgStr = appCfg.text.Trim();
                firstLoad = false;
            }
            else
            {
                // No local copy could be read, so the config is requested by POST. The platform
                // string goes in the field named by GetAppConfigFunctionName.
                firstLoad = true;
                WWWForm form = new WWWForm();
                Debug.Log(GlobeData.PlatformStr);
                form.AddField(GlobeData.GetAppConfigFunctionName, GlobeData.PlatformStr);
                appCfg = new WWW(GlobeData.AppConfigUrl, form);
                yield return appCfg;
                if (string.IsNullOrEmpty(appCfg.error))
                {
                    appCfgStr = appCfg.text.Trim();
                    Debug.Log(GlobeData.AppConfigUrl);
                    Debug.Log(appCfgStr);

                    if (!string.IsNullOrEmpty(appCfgStr))
                    {
                        Debug.Log("这里编写本地保存配置文件逻辑！");
                        // Saves the response as AppConfig.json, so a later call with fileName
                        // "AppConfig" takes the local branch above.
                        CreateFile(Application.persistentDataPath, "AppConfig", appCfgStr);
                    }
                }
                else
                {
                    Debug.Log("读取不到AppConfig配置文件 exp = " + appCfg.error);

                    // Both sources failed; appCfgStr stays null, so the callback below is skipped.
                    TSingleton<UIManager>.Instance.CloseLoadingUI();
                }


            }

            // The callback is skipped when both sources fail or the text is empty after trimming.
            if (callBack != null && !string.IsNullOrEmpty(appCfgStr))
            {
                callBack(appCfgStr, firstLoad);
            }
        }

        /// <summary>
        /// Plain GET whose trimmed text goes to the callback. On failure the loading mask closes
        /// and the callback is skipped.
        /// </summary>
        IEnumerator GetUrl(string url, CallBack callBack)
        {
            Debug.Log("8888888888888888888888888888888888" + url);
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                callBack(www.text.Trim());
            }
            else
            {
                Debug.Log(www.error);
                TSingleton<UIManager>.Instance.CloseLoadingUI();
            }
        }

        IEnumerator GetModuleConfigByServer(string url, string fileName, CallBack callBack)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                callBack(www.text.Trim());
                // The text is passed to the callback first and only then written under fileName,
                // replacing any earlier copy.
                CreateFile(Application.persistentDataPath, fileName, www.text.Trim());
            }
            else
            {
                Debug.Log(www.error);
                TSingleton<UIManager>.Instance.CloseLoadingUI();
            }
        }

        public void CreateFile(string path,string name,string info)
        {
            StreamWriter sw;
            // The full path is path/name.json.
            FileInfo file = new FileInfo(path + "/" + name + ".json");
            if (!file.Exists)
            {
                //如果此文件不存在则创建
                sw = file.CreateText();
            }
            else
            {
                // An existing file is deleted and created again, so the new text replaces the old
                // content rather than being appended. WriteLine adds a trailing line break.
                file.Delete();
                sw = file.CreateText();
            }
            sw.WriteLine(info);
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Unlike GetAppConfig, this always asks the server and never reads or writes the local
        /// copy; the caller supplies the POST field name.
        /// </summary>
        IEnumerator GetNewAppConfig(string functionName,string url, CallBack callBack)
        {
            WWWForm form = new WWWForm();
            form.AddField(functionName, GlobeData.PlatformStr);
            WWW newAppConfig = new WWW(url,form);
            yield return newAppConfig;

            if (string.IsNullOrEmpty(newAppConfig.error))
            {
                if (callBack != null)
                {
                    callBack(newAppConfig.text.Trim());
                }
            }
            else
            {
                Debug.Log("获取最新的AppConfig失败,用现有列表初始化本地数据！");
                
                // On failure the refresh button is shown through DressPanel's static instance, the
                // mask is closed and the callback is not called.
                DressPanel.Instance.RefranceBtn.SetActive(true);

                TSingleton<UIManager>.Instance.CloseLoadingUI();
            }
  
        }


        public void LoadModulesConfig(string fileName, CallBack callBack)
        {
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="cfg"></param>
        /// <param name="url"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        IEnumerator GetAsset(ClothCfg cfg, string url, GetAssetCallBack callBack)
        {
            // Uses cache version 0, where the icon and face loads use 1.
            WWW www = WWW.LoadFromCacheOrDownload(url, 0);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // The ClothCfg given to GetAsset comes back with the WWW, so the callback knows
                // which item the bundle belongs to.
                callBack(cfg, www);
                Debug.Log("获取资源成功！ " + url + www.error);
            }
            else
            {
                Debug.Log("获取资源失败！ " + url + www.error);
            }
        }

        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="str"></param>
        public delegate void CallBack(string str);
        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isbool"></param>
        public delegate void GetConfigCallBack(string str, bool isbool);

        /// <summary>
        /// Receives the texture from GetTextureHair, GetTextureFace or GetTextureSkin.
        /// </summary>
        public delegate void GetTextureCallBack(Texture texture);

        /// <summary>
        /// Receives the ClothCfg given to GetAsset, or null from GetIcon, together with the
        /// finished WWW to read the bundle from.
        /// </summary>
        public delegate void GetAssetCallBack(ClothCfg cfg, WWW www); 
    }
