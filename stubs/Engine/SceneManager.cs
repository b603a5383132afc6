// Stand-in for Unity's SceneManager: builds <dataPath>/Scenes/<name>.json at the end of the frame.
using System.IO;
using LitJson;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static string pending;
        static AsyncOperation op;
        static SceneManager() { Engine.ResetHooks += () => { Engine.EndOfFrame -= Run; pending = null; }; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            Engine.EndOfFrame -= Run;
            Engine.EndOfFrame += Run;
            pending = name;
            return op = new AsyncOperation();
        }

        public static void LoadScene(string name) => LoadSceneAsync(name);

        // Destroys the scene's objects (not those kept by DontDestroyOnLoad) and builds the named scene now.
        public static void LoadSceneNow(string name)
        {
            Engine.DestroySceneObjects();
            var json = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Application.dataPath, "Scenes", name + ".json")));
            Layout.Build(json["roots"], null, true);
        }

        static void Run()
        {
            Engine.EndOfFrame -= Run;
            var (n, o) = (pending, op);
            pending = null;
            LoadSceneNow(n);
            o.progress = 1;
            o.isDone = true;
        }
    }
}
