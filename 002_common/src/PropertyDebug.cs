/*
 * Shows a target component's readable properties in the Inspector. Each frame it reflects over
 * them and stores "Name:value" strings in a serialized list.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class PropertyDebugField
{
    public List<string> _v = new List<string>();
    public PropertyDebugField()
    { }
}

[System.Serializable]
public class PropertyDebug : MonoBehaviour
{
    [Header("Target의 최상위 Compoent Property를 보여줌")]
    public MonoBehaviour _target = null;
    public PropertyDebugField _fields = new PropertyDebugField();

    public void Init(MonoBehaviour target)
    {
        _target = target;
    }

    void Update()
    {
        if (_target == null)
            return;

        _fields._v.Clear();

        System.Type type = _target.GetType();
        PropertyInfo[] properties = type.GetProperties(
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < properties.Length; i++)
        {
            // Keeps only properties whose module name contains Assembly-CSharp.dll, Unity's
            // default assembly for project scripts, so properties inherited from engine base
            // classes are skipped.
            if (!properties[i].Module.ToString().Contains("Assembly-CSharp.dll"))
                continue;

            if (properties[i].CanRead)
            {
                var en = string.Format("{0}:{1}", properties[i].Name, properties[i].GetValue(_target, null));
                _fields._v.Add(en);
            }
        }
    }

}
