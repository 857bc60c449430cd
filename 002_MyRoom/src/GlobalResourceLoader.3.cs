using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public partial class GlobalResourceLoader : MonoBehaviour
{
    public void LanguageTypeLoad(LanguageType type) { StringTable.languageType = type; }
    public void StringTableLoad(byte[] bytes, int index){ StringTable.StringTableLoad(bytes, index); }
    public IEnumerator WordingDataLoad(byte[] bytes, int index, Action<float> progress)
    {
        return StringTable.WordingDataLoad(bytes, index, progress);
    }
    /// <summary>
    /// Hides MonoBehaviour.StartCoroutine so callers holding this type get a public entry point;
    /// the coroutine still runs on this component and stops if it is disabled or destroyed.
    /// </summary>
    public new Coroutine StartCoroutine(IEnumerator sub_function)
    {
        return base.StartCoroutine(sub_function);
    }
}
