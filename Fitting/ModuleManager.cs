/*
 * Registry of modules keyed by EnumModuleType. Either Init overload builds a new dictionary, which
 * drops earlier registrations, and registers a fresh HeadModule. The parameterless overload also
 * opens the main UI and sets ConfigManager.IsInit. Get returns the module cast to T, or null when
 * the type is missing or the module is of another class.
 */
using System.Collections.Generic;


    public class ModuleManager : TSingleton<ModuleManager>
    {

        private Dictionary<EnumModuleType, BaseModule> dicMod;

        public ModuleManager()
        {

        }
        /// <summary>
        /// 模块部分面板除游戏主面板以外均默认关闭
        /// </summary>
        public void Init()
        {
            //打开主面板
            TSingleton<UIManager>.Instance.CloseLoadingUI();
            dicMod = new Dictionary<EnumModuleType, BaseModule>();
            Register();
            TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);


            //通知ConfigManager配置信息初始化结束，后面可以请求配置文件了
            TSingleton<ConfigManager>.Instance.IsInit = true;
        }

        public void Init(string str)
        {
            TSingleton<UIManager>.Instance.CloseLoadingUI();
            dicMod = new Dictionary<EnumModuleType, BaseModule>();
            Register();
        }

        /// <summary>
        /// 注册功能块
        /// </summary>
        void Register()
        {
            RegisterOne(new HeadModule());
        }

        /// <summary>
        /// 注册单个模块
        /// </summary>
        /// <param name="module"></param>
        void RegisterOne(BaseModule module)
        {
            // A second module with the same type is ignored, so the first registration is kept.
            if (dicMod.ContainsKey(module.GetModuleType()))
            {
                return;
            }
            dicMod.Add(module.GetModuleType(), module);
        }


        public T Get<T>(EnumModuleType type)
            where T:class
        {
            T t = null;
            if (dicMod.ContainsKey(type))
            {
                BaseModule module = null;
                if (dicMod.TryGetValue(type, out module))
                {   
                    // The as cast gives null rather than throwing when the stored module is not a
                    // T.
                    t = module as T;
                }
            }
            return t;
        }

    }
