// Stand-in for the Unity modules and packages the mod imports besides the core: networking
// (single player: this machine is the server) and Addressables (blank named assets).
using System;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active = true;
    }

    /// <summary>Nothing is sent: the game runs on this machine alone.</summary>
    public class NetworkWriter
    {
        public void Write(Vector3 value) { }
    }

    public class NetworkReader
    {
        public Vector3 ReadVector3() => Vector3.zero;
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object =>
            new AsyncOperationHandle<T> { result = AssetBundle.Blank<T>(key.ToString()) };
    }

    public struct AsyncOperationHandle<T>
    {
        internal T result;
        public T WaitForCompletion() => result;
    }
}
