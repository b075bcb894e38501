/*
 * Loads a character's large portrait prefab by character ID, attaches this component to the new
 * instance, and then drives its expressions, eye blinking, transparency, draw depth and tint.
 * Create clears the parent, instantiates the prefab, and calls Initialize before StopAnimation.
 * Initialize caches the body texture, every sprite and texture in the hierarchy (inactive ones
 * included), and the face objects under "story_face" that SetFace and SetFaceStory toggle. SetFace
 * cancels every coroutine on the component first, so each call replaces both a pending timed
 * return to the normal face and the blink loops. Alpha and depth changes reach only the components
 * cached by Initialize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class GUICharacterLargePrefab : MonoBehaviour {
    /// <summary>
    /// Set by Create to the ID whose entry named the loaded prefab.
    /// </summary>
    public int _charID = -1;

    /// <summary>
    /// Body texture: SetDepth gives it the base depth and puts everything else one above it.
    /// </summary>
    UITexture _texCharacter;
    UISprite[] _sprites;
    UITexture[] _textures;

    GameObject _goStoryFace;

    /// <summary>
    /// One entry per non-NORMAL face, found under "story_face"; a value is null when the prefab
    /// lacks that face, and NORMAL has no entry at all.
    /// </summary>
    Dictionary<FACE_TYPE, GameObject> _dicFace = new Dictionary<FACE_TYPE, GameObject>();


    /// <summary>
    /// SetFaceStory(int) casts a raw number straight to this enum, so these values must stay in
    /// step with the numbers callers pass.
    /// </summary>
    public enum FACE_TYPE
    {
        NORMAL      = 1,
        WORRY       = 2,
        SHOCK       = 3,
        SMILE       = 4,
        IGNORE      = 5,
        SHAME       = 6,
        LIGHT       = 7,
        ANGER       = 8,
        SAD         = 9,
        SUSPICION   = 10,
        DESPAIR     = 11,
        SERIOUS     = 12,
        BAD         = 13,
    }


    //---------------------------------------------------------------

    public static GUICharacterLargePrefab Create(int charID, Transform parent, int depth = -1) {
        
        string strLargePortraitName = DataManager.instance._itemCharacterMap[charID].largeportraitName;
        string path = string.Format("Prefab/CharacterLarge/{0}", strLargePortraitName);
        GameObject prefab = ResourceManager.Load(path) as GameObject;

        // Destroying the existing children first leaves only one portrait under the parent.
        parent.DestroyChildren();

        GameObject inst = ResourceManager.Instantiate(prefab,parent,parent.gameObject.layer,false);

        // The component is added at runtime rather than authored on the prefab, so Initialize has
        // to be called here by hand.
        GUICharacterLargePrefab charLarge = inst.AddComponent<GUICharacterLargePrefab>();
        charLarge._charID = charID;
        charLarge.Initialize(depth);
        // The prefab's Animation stays stopped and disabled until PlayAnimation is called.
        charLarge.StopAnimation();

        return charLarge;
    }

    //---------------------------------------------------------------

    public void Initialize(int depth = -1) {

        // Falls back to a UITexture on the root object when the prefab has no "char_body" child.
        Transform charBody = transform.Find("char_body");
        if (charBody == null) {
            _texCharacter = gameObject.GetComponent<UITexture>();
        }
        else {
            _texCharacter = charBody.gameObject.GetComponent<UITexture>();
        }
        // Passing true includes inactive objects, so hidden faces and closed-eye frames are also
        // faded and re-depthed.
        _sprites = transform.GetComponentsInChildren<UISprite>(true);
        _textures = transform.GetComponentsInChildren<UITexture>(true);

        // 표정 관련 처리
        _dicFace.Add(FACE_TYPE.WORRY, gameObject.Find("story_face/worry",true));
        // Dictionary.Add throws on a key that is already present, so Initialize can run only once
        // per instance.
        _dicFace.Add(FACE_TYPE.SHOCK, gameObject.Find("story_face/shock", true));
        _dicFace.Add(FACE_TYPE.SMILE, gameObject.Find("story_face/smile", true));
        _dicFace.Add(FACE_TYPE.IGNORE, gameObject.Find("story_face/ignore", true));
        _dicFace.Add(FACE_TYPE.SHAME, gameObject.Find("story_face/shame", true));
        _dicFace.Add(FACE_TYPE.LIGHT, gameObject.Find("story_face/light", true));
        _dicFace.Add(FACE_TYPE.ANGER, gameObject.Find("story_face/anger", true));
        _dicFace.Add(FACE_TYPE.SAD, gameObject.Find("story_face/sad", true));
        _dicFace.Add(FACE_TYPE.SUSPICION, gameObject.Find("story_face/suspicion", true));
        _dicFace.Add(FACE_TYPE.DESPAIR, gameObject.Find("story_face/despair", true));
        _dicFace.Add(FACE_TYPE.SERIOUS, gameObject.Find("story_face/serious", true));
        _dicFace.Add(FACE_TYPE.BAD, gameObject.Find("story_face/bad", true));

        _goStoryFace = gameObject.Find("story_face", true);

        // With the default of -1 the prefab keeps its authored depths.
        if (depth >= 0) {
            SetDepth(depth);
        }
    }
    
    public void StopAnimation() {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().enabled = false;
    }

    public void PlayAnimation(){
        GetComponent<Animation>().enabled = true;
        GetComponent<Animation>().Play();
    }

    public void SetAlpha(float val) {
        if (_sprites != null) {
            for (int i = 0; i < _sprites.Length; i++) {
                _sprites[i].alpha = val;
            }
        }
        if (_textures != null) {
            for (int i = 0; i < _textures.Length; i++) {
                _textures[i].alpha = val;
            }
        }
    }

    /// <summary>
    /// Example: depth 10 gives the body depth 10 and every cached sprite and texture depth 11, so
    /// details draw over the body.
    /// </summary>
    public void SetDepth(int depth) {
        if (_sprites != null) {
            for (int i = 0; i < _sprites.Length; i++) {
                _sprites[i].depth = depth + 1;
            }
        }
        if (_textures != null) {
            for (int i = 0; i < _textures.Length; i++) {
                _textures[i].depth = depth + 1;
            }
        }
        // _textures also holds the body texture, because it lives in the same hierarchy; the loop
        // above raises it to depth + 1, and this line has to run after the loop to put it back to
        // the base depth.
        _texCharacter.depth = depth;
    }

    /// <summary>
    /// Returns 0 when there is no body texture. GetCharacterTextureDepth returns -1 in that case,
    /// so callers can pick the sentinel they need.
    /// </summary>
    public int GetDepth() {
        if (_texCharacter == null) {
            return 0;
        }
        return _texCharacter.depth;
    }

    /// <summary>
    /// 캐릭터 몸 depth값 리턴
    /// </summary>
    public int GetCharacterTextureDepth() {
        if (_texCharacter == null) {
            return -1;
        }
        return _texCharacter.depth;
    }

    //---------------------------------------------------------------

    public void SetFace(FACE_TYPE faceType , float duration = 0 ) {
        
        // Cancels the timed revert and both blink loops; StopEyeAnimation then leaves the eyes
        // drawn open.
        StopAllCoroutines();
        StopEyeAnimation();

        // NORMAL hides every face overlay and restarts blinking. The other faces leave blinking
        // stopped while they show.
        if (faceType == FACE_TYPE.NORMAL) {
            foreach (KeyValuePair<FACE_TYPE,GameObject> pair in _dicFace ) {
                if (pair.Value == null) {
                    continue; // 해당 오브젝트가 없으니 배제
                }
                pair.Value.gameObject.SetActive(false);
            }
            PlayEyeAnimation();
        }
        else {
            if (!_dicFace.ContainsKey(faceType)) {
                return; // 해당 표정이 없으니 배제
            }
            if (_dicFace[faceType] == null) {
                return; // 해당 오브젝트가 없으니 배제
            }
            // Only the requested face is switched on; a face shown earlier stays active until a
            // NORMAL call hides it.
            _dicFace[faceType].gameObject.SetActive(true);

            if (duration > 0) {
                // Example: SetFace(SMILE, 2) shows the smile, and after 2 seconds
                // CoWaitAndSetFaceNormal calls SetFace(NORMAL), which hides it and restarts
                // blinking. A duration of 0 keeps the face until the next call.
                StartCoroutine("CoWaitAndSetFaceNormal", duration);
            }


        }

    }

    /// <summary>
    /// 표정을 지정된 시간이 지나면 원래대로 되돌림 (CoWaitAndSetFaceNormal)
    /// </summary>
    IEnumerator CoWaitAndSetFaceNormal(float duration) {
        yield return new WaitForSeconds(duration);
        SetFace(FACE_TYPE.NORMAL ,0);
    }

    /// <summary>
    /// 눈 깜빡임을 멈춘다.
    /// </summary>
    private void StopEyeAnimation() {
        // Makes the eye object visible and hides its "close" and "close2" frames, so the eyes are
        // left open.
        GameObject goEyes = gameObject.Find("char_eyes",false);
        goEyes.SetActive(true);
        Transform tfClose = goEyes.transform.Find("close");
        Transform tfClose2 = goEyes.transform.Find("close2");
        if (tfClose != null) {
            tfClose.gameObject.SetActive(false);
        }
        if (tfClose2 != null ) {
            tfClose2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 눈 깜빡임 애니메이션 호출
    /// </summary>
    private void PlayEyeAnimation() {
        GameObject goEyes = gameObject.Find("char_eyes", false);
        goEyes.SetActive(true);
        Transform tfClose = goEyes.transform.Find("close");
        Transform tfClose2 = goEyes.transform.Find("close2");
        // Unity does not start a coroutine on an inactive object, so blinking is started only
        // while this portrait is active.
        if (gameObject.activeSelf) { 
            if (tfClose != null) {
                // Each closed-eye frame runs its own loop and draws its own random timing, so the
                // two frames can blink out of step.
                StartCoroutine("CoPlayEyesAnim", tfClose.gameObject);
            }
            if (tfClose2 != null) {
                StartCoroutine("CoPlayEyesAnim", tfClose2.gameObject);
            }
        }
        
    }

    /// <summary>
    /// 눈 깜빡임 애니메이션을 돌린다.
    /// </summary>
    /// <param name="goEye"></param>
    /// <returns></returns>
    private IEnumerator CoPlayEyesAnim(GameObject goEye) {

        CharacterEyesInfo eyeInfo = null;

        while (true) {
            // 랜덤 갯수
            int winkType = util.GetRandomNum(0, DataManager.instance._charEyesList.Count-1);
            // Each cycle picks a random entry: the eye stays open for openTime, then the closed
            // frame shows for closeTime. The loop runs until StopAllCoroutines or until the object
            // is deactivated.
            eyeInfo = DataManager.instance._charEyesList[winkType];
        
            // A null entry logs an error and ends only this eye's loop.
            if (eyeInfo == null) {
                MLog.LogError("eyeInfo == null // winkType : " + winkType.ToString());
                yield break;
            }

            // 다음 애니메이션 간격
            yield return new WaitForSeconds(eyeInfo.openTime);
            goEye.SetActive(true);
            yield return new WaitForSeconds(eyeInfo.closeTime);
            goEye.SetActive(false);

        }
    }


    // 스토리모드용 처리

    public void SetStoryMode() {
        // Shows the optional "story_parts" child; a prefab without one is left unchanged.
        GameObject goStory = gameObject.Find("story_parts", true);
        if (goStory != null) {
            goStory.SetActive(true);
        }
    }

    public void SetFaceStory(int faceID) {
        // faceID 1 (NORMAL) hides the whole "story_face" container instead of its individual
        // faces.
        if (faceID == 1) {
            _goStoryFace.SetActive(false);
            return;
        }
        // faceID must be 2 to 13; any other value has no key in the dictionary, and the indexer
        // throws.
        if (_dicFace[(FACE_TYPE)faceID] == null) {
            return; // 해당 오브젝트가 없으니 배제
        }
        _goStoryFace.SetActive(true);

        foreach (KeyValuePair<FACE_TYPE, GameObject> pair in _dicFace) {
            if (pair.Value == null) {
                continue; // 해당 오브젝트가 없으니 배제
            }
            pair.Value.gameObject.SetActive(false);
        }

        // Example: faceID 4 casts to SMILE, so only "story_face/smile" ends up active.
        _dicFace[(FACE_TYPE)faceID].SetActive(true);
    }
    /// <summary>
    /// Lower-cases the name and looks it up among the children of "story_face", so it can show
    /// children that are not in the dictionary. When nothing matches, the container stays hidden.
    /// </summary>
    public void SetFaceStory(string faceStr) {
        if (_goStoryFace == null) {
            return;
        }
        _goStoryFace.SetActive(false);
        faceStr = faceStr.ToLower();

        foreach (KeyValuePair<FACE_TYPE, GameObject> pair in _dicFace) {
            if (pair.Value == null) {
                continue; // 해당 오브젝트가 없으니 배제
            }
            pair.Value.gameObject.SetActive(false);
        }

        if (_goStoryFace.Find(faceStr,true) != null) {
            _goStoryFace.SetActive(true);
            _goStoryFace.Find(faceStr,false).SetActive(true);
        }
    }

    public void SetCover(bool isOn) {

        if (isOn) {
            // A gray of 120/255, about 0.47, multiplies the texture colors and darkens them. White
            // restores them. Sprites are not tinted.
            float colorValue = (float)120 / 255; // 120
            FindUITexture(transform, new Color(colorValue, colorValue, colorValue));
        }
        else {
            FindUITexture(transform, new Color(1f, 1f, 1f));
        }

    }

    /// <summary>
    /// Colors this node's UITexture, then recurses into each child that has children and also
    /// colors each child directly; a child is sometimes set twice, with the same result.
    /// </summary>
    void FindUITexture(Transform transform,Color color) {

        if (transform.gameObject.GetComponent<UITexture>() != null) {
            transform.gameObject.GetComponent<UITexture>().color = color;
        }

        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).childCount > 0) {
                FindUITexture(transform.GetChild(i), color);
            }
            if (transform.GetChild(i).gameObject.GetComponent<UITexture>() != null ) {
                transform.GetChild(i).gameObject.GetComponent<UITexture>().color = color;
            }
        }
    }
}
