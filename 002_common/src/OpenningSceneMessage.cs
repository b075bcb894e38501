/*
 * Plays opening_1 through opening_4 on the OpenningMain animation one after another, then switches
 * to the login scene.
 */
using UnityEngine;
using System.Collections;

public class OpenningSceneMessage : MonoBehaviour 
{
	public const int MAX_OPENNING = 4;

	private GameObject _openningMain;
	private int _curOpenning;


	void Awake()
	{	
		_openningMain	= GameObject.Find("OpenningMain");
		_curOpenning	= 0;

		NextOpenning();
	}
		
	void Start()
	{
	}
	
	void Update()
	{
	}

	private void NextOpenning()
	{
		// Awake moves _curOpenning from 0 to 1; after opening_4 ends it becomes 5, which exceeds
		// MAX_OPENNING and ends the sequence.
		_curOpenning++;
		if(_curOpenning > MAX_OPENNING)
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOGIN);
		else
			StartCoroutine(PlayOpenning());
	}
	
	public IEnumerator PlayOpenning()
	{	
		yield return StartCoroutine(util.WaitAnimation(_openningMain.animation, string.Format("opening_{0}", _curOpenning)));

		NextOpenning();
	}
		
}
