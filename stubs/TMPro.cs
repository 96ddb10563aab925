// A stand-in for the TextMeshPro package, not the package: a world-space text that holds a string.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
    }
}
