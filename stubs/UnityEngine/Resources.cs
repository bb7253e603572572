// Stand-in for the Unity engine's Resources (UnityEngine): the assets the host registered with Engine.RegisterResource.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object asset) ? asset : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}
