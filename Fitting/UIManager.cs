//======================================
//介        绍: UI管理
//=====================================
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// Singleton that opens and closes NGUI panels under the UI camera. It tracks each open panel
    /// by EnumUIType, so a type is open at most once, and it toggles the shared loading mask.
    /// </summary>
    public class UIManager : TSingleton<UIManager>
    {
        /// <summary>
        /// 游戏世界中UIRoot
        /// </summary>
        public UIRoot RootUI;

        public Camera UICamera;

        /// <summary>
        /// 目前打开的窗体
        /// </summary>
        private Dictionary<EnumUIType, BaseUI> openUIDic;

        public bool IsNetworkLoading;  

        /// <summary>
        /// 是否接收点击事件(防止快速点击跳转界面bug)
        /// </summary>
        public bool WhetherToAcceptTouchHandle;

        public UIManager()
        {
            // Needs a scene object named "UI Root" with a UIRoot and a child named "Camera" when
            // the singleton is first created. Any Rigidbody on the root is destroyed.
            RootUI = GameObject.Find("UI Root").GetComponent<UIRoot>();
            Object.Destroy(RootUI.transform.GetComponent<Rigidbody>());
            UICamera = RootUI.transform.FindChild("Camera").GetComponent<Camera>();
            openUIDic = new Dictionary<EnumUIType, BaseUI>();

            WhetherToAcceptTouchHandle = true;
        }

        /// <summary>
        /// 打开窗体
        /// </summary>
        /// <param name="type"></param>
        public void OpenUI(EnumUIType type)
        {
            // Asking for a type that is already open only logs.
            if (openUIDic.ContainsKey(type))
            {
                Debug.Log("UIManager.cs line 23 []" + type.ToString() + "OnOpen");
                return;
            }
            string path = GetPanelPath(type);
            GameObject panel = TSingleton<LoadManager>.Instance.LoadPanel(path);
            // AddChild instantiates the prefab as a child of the UI camera and returns the new
            // instance.
            panel = NGUITools.AddChild(UICamera.gameObject, panel);
            BaseUI ui = panel.GetComponent<BaseUI>();
            // The key is the type the panel reports about itself. CloseUI and GetOpenUI find the
            // panel by that type.
            openUIDic.Add(ui.GetUIType(), ui);
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="type"></param>
        public void CloseUI(EnumUIType type)
        {
            BaseUI panel = null;
            if (openUIDic.ContainsKey(type))
            {
                openUIDic.TryGetValue(type, out panel);

                // Destroy is deferred to the end of the frame, but the entry is removed now, so
                // the same type can be opened again at once.
                Object.Destroy(panel.gameObject);
                openUIDic.Remove(type);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 关闭所有窗体
        /// </summary>
        public void CloseAllUI()
        {
            // Clears the tracking, then destroys every child of the UI camera, including children
            // that were not opened through OpenUI.
            openUIDic.Clear();
            for (int i = UICamera.transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(UICamera.transform.GetChild(i).gameObject);
            }
        }

        public void CloseAllUIButDontCloseByType(params EnumUIType[] listType)
        {
            // Types to close are collected first and closed afterwards. CloseUI removes dictionary
            // entries, and doing that during the foreach would throw.
            List<EnumUIType> typesToClose = new List<EnumUIType>();
            foreach (var item in openUIDic)
            {
                bool keep = false;
                for (int i = 0; i < listType.Length; i++)
				{
					if(item.Key == listType[i])
					{
                        keep = true;
                        break;
					}
				}
                if (!keep)
                {
                    typesToClose.Add(item.Key);
                }
            }

            for (int i = 0; i < typesToClose.Count; i++)
            {
                CloseUI(typesToClose[i]);
            }
        }

        /// <summary>
        /// 得到打开的窗口 , 属性访问
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public T GetOpenUI<T>(EnumUIType type)
            where T : class, new()
        {
            BaseUI ui = null;
            // Returns null when the type is not open or the panel is not a T.
            if (openUIDic.ContainsKey(type))
            {
                openUIDic.TryGetValue(type,out ui);
            }

            return ui as T;
        }


        /// <summary>
        /// 得到页面对应的Prefab名字
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetPanelPath(EnumUIType type)
        {
            // MIN, SETFIGUREUI, MAX and any unlisted type keep the empty string.
            string path = string.Empty;
            switch (type)
            {
                case EnumUIType.MIN:
                    break;
                case EnumUIType.LOADUI:
                    path = "LoadUI";
                    break;
                case EnumUIType.MAINUI:
                    path = "MainUI";
                    break;
                case EnumUIType.SETROLEPROPERTYUI:
                    path = "SetHeadUI";
                    break;
                case EnumUIType.SETFIGUREUI:
                    break;
                case EnumUIType.SCENEUI:
                    path = "SceneUI";
                    break;
                case EnumUIType.SHOWPRICEUI:
                    path = "ShowPriceUI";
                    break;
                case EnumUIType.WALKSCENEUI:
                    path = "WalkSceneUI";
                    break;
                case EnumUIType.PHOTOUI:
                    path = "PhotoUI";
                    break;
                case EnumUIType.OCCUI:
                    path = "OcclusionUI";
                    break;
                case EnumUIType.MAX:
                    break;
                default:
                    break;
            }
            return path;
        }

        /// <summary>
        /// 黑色背景遮罩
        /// </summary>
        public void OpenLoadingUI()
        {
            // The mask is a separate LoadingUI object and is shown by activating it.
            LoadingUI.Instance.gameObject.SetActive(true);
        }

        /// <summary>
        /// 关闭遮罩
        /// </summary>
        public void CloseLoadingUI()
        {
            LoadingUI.Instance.gameObject.SetActive(false);
        }

        /// <summary>
        /// 获取遮罩打开状态
        /// </summary>
        /// <returns></returns>
        public bool GetLoadingUIState()
        {
           // activeInHierarchy is also false when a parent of the mask is inactive.
           return LoadingUI.Instance.gameObject.activeInHierarchy;
        }

    }
