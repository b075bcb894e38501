/*
 * Gives a MonoBehaviour subclass a static Instance. The first Awake registers itself; failing
 * that, the first read searches the scene with FindObjectOfType under a lock and logs when nothing
 * is found. The reference is dropped on application quit.
 */
using UnityEngine;
using GodLib;

/// <summary>
/// 싱글톤을 상속하지 못하는 오브젝트인 경우 상속하여 사용
/// </summary>
/// <typeparam name="T">싱글톤 객체</typeparam>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	public static T Instance
	{
		get
		{
			// .Net Thread Lock
			if (null == s_instance)
			{
				lock (typeof(T))
				{
					if (null == s_instance)
					{
						s_instance = FindObjectOfType(typeof(T)) as T;

						if (null == s_instance)
						{
							MLog.Log("Fail to get '" + typeof(T) + "' instance");
						}
					}
				}
			}

			return s_instance;
		}
	}

	protected void Awake()
	{
        // Later instances leave the first registration in place.
        if (null == s_instance)
        {
            s_instance = this as T;
        }
	}

	void OnApplicationQuit()
	{
		s_instance = null;
	}

	public virtual void Initialize()
	{
	}

	protected void DontDestroyOnLoad()
	{
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private static volatile T s_instance = null;
}
