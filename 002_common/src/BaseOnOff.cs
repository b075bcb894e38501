using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for objects that switch themselves on or off in a batch run by OnOffHelper.
/// </summary>
public abstract class BaseOnOff : MonoBehaviour {

    public abstract void Execute();

}

/**
 * GNB 등에서 On/Off 애니메이션을 작성하기 위해 모든 off 오브젝트가 On/Off 이벤트를 받은 후
 * 한번에 처리해야 하므로, 여기 큐에 BaseOnOff를 넣는다. 이건 LateUpdate 에서 처리된다.
 */
static public class OnOffHelper
{
	/// <summary>
	/// Items stay queued until OnUpdate or Clear; a destroyed item dequeues as null and is skipped.
	/// </summary>
	static Queue<BaseOnOff> _queue = new Queue<BaseOnOff>();
    public static void Register(BaseOnOff item)
    {
        _queue.Enqueue(item);
    }

    public static void Clear()
    {
        _queue.Clear();
    }

    //LateUpdate와 같은 곳에서 불러야함.
    public static void OnUpdate()
    {
        while(_queue.Count > 0)
        {
            var pop = _queue.Dequeue();
            if(pop == null)
            {
                continue;
            }
            if(pop.gameObject == null)
            {
                continue;
            }
            // In this review mode with the hide flag set, objects already inactive are left off
            // instead of running Execute.
            if(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance().patch_review_hide == true && pop.gameObject.activeSelf == false)
            {
                continue;
            }
            pop.Execute();
        }
    }
}
