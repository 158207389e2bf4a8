// Stand-in for the UnityScript runtime (UnityScript.Lang): Extensions.get_length, the `.length`
// of a UnityScript array as decompiled code calls it.
using System;

namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(Array a)
        {
            return a.Length;
        }
    }
}
