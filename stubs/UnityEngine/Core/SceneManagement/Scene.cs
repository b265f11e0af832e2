// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        SceneManager.LoadedScene Data => SceneManager.Loaded(handle);

        public string name => Data?.name;

        public override int GetHashCode() => handle;

        public override bool Equals(object other) => other is Scene s && s.handle == handle;
    }
}
