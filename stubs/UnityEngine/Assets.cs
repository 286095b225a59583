// Stand-in for Unity's Sprite and Material (UnityEngine): plain named assets.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }
}
