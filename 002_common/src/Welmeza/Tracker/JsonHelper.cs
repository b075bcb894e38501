/*
 * Lets Unity's JsonUtility handle arrays, which it cannot serialize at top level. The array is
 * wrapped in an object with a single "logs" field, so ToJson produces {"logs":[...]}, and FromJson
 * reads that field back from the same shape.
 */
using System;
using UnityEngine;

namespace Welmeza.Tracker
{
    public static class JsonHelper
    {
        [Serializable]
        class Wrapper<T>
        {
            public T[] logs;
        }

        public static T[] FromJson<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.logs;
        }

        public static string ToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.logs = array;
            return JsonUtility.ToJson(wrapper);
        }

        public static string ToJson<T>(T[] array, bool prettyPrint)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.logs = array;
            return JsonUtility.ToJson(wrapper, prettyPrint);
        }
    }
}
