// Stand-in for Odin Inspector's SerializedScriptableObject (Odin is not to be had here): in Unity it
// serializes what Unity can't; here every asset lives in memory, so it is a plain ScriptableObject.
namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : UnityEngine.ScriptableObject
    {
    }
}
