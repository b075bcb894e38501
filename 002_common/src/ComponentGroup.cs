using UnityEngine;

//Popup이나 Ui에서 여러개의 모드중 하나만 활성화 해야할 때 사용.
public class ComponentGroup : MonoBehaviour
{
    [System.Serializable]
    public class OnOffGroupComponents
    {
        public GameObject _go;
        public MojitoLocalize _mll;
    };

    public OnOffGroupComponents[] _groups;

    public void SetActiveOnly(int groupIndex)
    {
        for(int i = 0; i < _groups.Length; ++i)
        {
            _groups[i]._go.SetActive(i == groupIndex);
        }
    }
}
