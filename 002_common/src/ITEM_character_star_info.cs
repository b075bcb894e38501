/*
 * Shows the star graphic that matches a character grade. The child objects are looked up on the
 * first Initialize call, and each later call switches on only the one for the given grade. Grades
 * 6, 7 and 8 use three separate five-star variants.
 */
using UnityEngine;
using System.Collections.Generic;

public class ITEM_character_star_info : MonoBehaviour
{
    public GameObject _goStar5Dia; // 마지막 단계 테일러 이펙트
    public GameObject _goStar5Gold;
    public GameObject _goStar5Platinum;

    private bool _initialized = false;
    public Dictionary<Define.CHARACTER_GRADE_TYPE, GameObject> _dicGoStar = new Dictionary<Define.CHARACTER_GRADE_TYPE, GameObject>();

    private void InitComponent()
    {
        // Clearing first keeps Add from throwing on duplicate keys if this ever runs twice.
        _dicGoStar.Clear();

        // Maps enum values 0 to 3 to the children "2star" to "5star"; for example, value 3 finds
        // "5star". A grade outside 0 to 3 hides all four.
        for (int i = 0; i <= 3; ++i)
        {
            GameObject _goStar = util.Find(gameObject, string.Format("{0}star", i + 2));
            _dicGoStar.Add((Define.CHARACTER_GRADE_TYPE)(i), _goStar);
        }

        _goStar5Gold = util.Find(gameObject, "5gold");
        _goStar5Platinum = util.Find(gameObject, "5platinum");
        _goStar5Dia = util.Find(gameObject, "5dia");
    }

    public void Initialize(Define.CHARACTER_GRADE_TYPE grade)
    {
        if (!_initialized)
        {
            _initialized = true;
            InitComponent();
        }
        
        var iter = _dicGoStar.GetEnumerator();
        while (iter.MoveNext())
        {
            bool isCurrentGrade = iter.Current.Key == grade;
            iter.Current.Value.SetActive(isCurrentGrade);
        }

        // These three are checked apart from the dictionary, so for grades 6, 7 or 8 every
        // numbered star object is off.
        _goStar5Gold.SetActive(grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6);
        _goStar5Platinum.SetActive(grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7);
        _goStar5Dia.SetActive(grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8);
    }    
}
