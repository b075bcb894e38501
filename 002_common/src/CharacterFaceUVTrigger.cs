/*
 * Relays a face name to every subscribed selector. The delegate is cleared in Awake, before the
 * selectors subscribe in Start, and again on destroy.
 */
using UnityEngine;

public class CharacterFaceUVTrigger : MonoBehaviour {
    public delegate void EventFaceSelector(string face_sel);
    public EventFaceSelector eventFaceSelector;

    private void Awake()
    {
        eventFaceSelector = null;
    }

	public void FaceSelector(string face_name)
	{
		if(null != eventFaceSelector)
		{
			eventFaceSelector(face_name);
		}
	}

    void OnDestroy()
    {
        eventFaceSelector = null;
    }
}
