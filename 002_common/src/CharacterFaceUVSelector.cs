/*
 * Changes a character's face by shifting the main texture offset of its renderer's material when
 * the CharacterFaceUVTrigger on the ancestor named main_3d fires.
 */
using UnityEngine;

public class CharacterFaceUVSelector : MonoBehaviour
{
    [System.Serializable]
    public class FaceUVData
    {
        public string _face_name;
        public float _uv_offset_x;
        public float _uv_offset_y;
    }

    public FaceUVData[] Face_List;
	
	private Renderer _renderer;

	private void Awake()
	{
		_renderer = GetComponent<Renderer>();
	}

    private void Start()
    {
        Transform main_3d = util.FindParentRecursive(transform, "main_3d");
        CharacterFaceUVTrigger faceTrigger = main_3d.GetComponent<CharacterFaceUVTrigger>();
        faceTrigger.eventFaceSelector += FaceSelector;
    }

    public void FaceSelector(string face_name)
    {
        for(int i = 0; i < Face_List.Length; i++)
        {
            // Every entry with a matching name is applied, so the last match wins; an unknown name
            // leaves the offset unchanged.
            if(Face_List[i]._face_name == face_name &&
				null != _renderer)
            {
                _renderer.material.SetTextureOffset("_MainTex", new Vector2(Face_List[i]._uv_offset_x, Face_List[i]._uv_offset_y));
            }
        }
    }
}
