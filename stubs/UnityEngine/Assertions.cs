// Stand-in for the Unity engine's assertions (UnityEngine.Assertions): the namespace a script imports; nothing in it is called.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
