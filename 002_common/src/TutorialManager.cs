/*
 * Loads a tutorial script from a JSON text resource into an ordered list of TutorialPhase records,
 * then steps through them by index, handing each phase to a director MonoBehaviour through
 * SendMessage. Init supplies the director and LoadPhaseList fills the list before ProcessPhase
 * runs. Phases with no end triggers advance immediately. Running past the last phase, or calling
 * BreakTutorial, clears the list and sends TerminateTutorialPhase. Every ProcessPhase call also
 * blocks UI camera input for half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using GodSimpleJSON;
using SimpleJSON;

/// <summary>
/// index equals the phase's position in the list, which ProcessPhase and MoveNextPhase rely on to
/// find the following phase.
/// </summary>
public class TutorialPhase
{
	public int index = 0;
	public int lineCount = 0;
	public TUTORIAL_PHASE_TYPE type = TUTORIAL_PHASE_TYPE.NONE;
	public List<string> _argList = new List<string>();
	public List<string> _argListEx = new List<string>();
	
	public List<TutorialPhaseEndTrigger> _endTriggerList = new List<TutorialPhaseEndTrigger>();
}

public class TutorialManager : MonoBehaviour {
		
	public void Init(MonoBehaviour dBehaviour)
	{
		_directionBehaviour = dBehaviour;
	}
	

	MonoBehaviour _directionBehaviour;
	TutorialPhase _curTutorialPhase;
	int _curIndex;
	
	List<TutorialPhase> _tutorialPhaseList = new List<TutorialPhase>();
	
	public string _filePath { get; private set; }

	public TutorialPhase CurTutorialPhase
	{
		get
		{
			return _curTutorialPhase;
		}
	}
	/// <summary>
	/// Returns null when the current index is the last one or the list is empty.
	/// </summary>
	public TutorialPhase NextTutorialPhase
	{
		get
		{
			if (_curIndex + 1 >= _tutorialPhaseList.Count)
			{
				return null;	
			}
			
			return _tutorialPhaseList[_curIndex + 1];
		}
	}
	
	
	/// <summary>
	/// Reads "Data/Tutorial/" plus fileName. The list is cleared only after the asset is found, so
	/// a missing file keeps the previous list and returns false. The JSON root is iterated as an
	/// array of phase objects. Enum.Parse throws on an unknown type string, which stops the load
	/// with the list only partly filled.
	/// </summary>
	public bool LoadPhaseList(string fileName)
	{
        string filePath = "Data/Tutorial/" + fileName;
		this._filePath = filePath;
		
		TextAsset txtAsset = ResourceManager.Load<TextAsset>(filePath);
		if( null == txtAsset )
		{
			
			MLog.LogError ("Not Exist Tutorial JSON : " + filePath);
			return false;
		}
		
		string jsonText = txtAsset.text;
		
		_tutorialPhaseList.Clear();
		
		JSONNode jsonNode = JSONNode.Parse(jsonText);
		
		
		for (int i = 0; i < jsonNode.Count; i++)
		{
			TutorialPhase tp = new TutorialPhase();
			JSONNode ph = jsonNode[i];
			
			tp.index = i;
			tp.lineCount = ph.Linecount;
			
			MLog.Log(tp.index + ":" + ph["type"].Value);

            tp.type = (TUTORIAL_PHASE_TYPE)System.Enum.Parse(typeof(TUTORIAL_PHASE_TYPE), ph["type"].Value);
			foreach (JSONNode node in ph["args"].AsArray)
			{
				tp._argList.Add(node.Value);
			}
			
			foreach (JSONNode node in ph["argsEx"].AsArray)
			{
				tp._argListEx.Add(node.Value);
			}
			
			foreach (JSONNode triggerNode in ph["endTriggers"].AsArray)
			{
				TutorialPhaseEndTrigger endTrigger = new TutorialPhaseEndTrigger();
				
                endTrigger.type = (TUTORIAL_PHASE_END_TRIGGER_TYPE)System.Enum.Parse(typeof(TUTORIAL_PHASE_END_TRIGGER_TYPE), triggerNode["type"].Value);
				endTrigger._argList = new List<string>();
				foreach (JSONNode node in triggerNode["args"].AsArray)
				{
					endTrigger._argList.Add(node.Value);
				}
				
				endTrigger._argListEx = new List<string>();
				foreach (JSONNode node in triggerNode["argsEx"].AsArray)
				{
					endTrigger._argListEx.Add(node.Value);
				}
								
				tp._endTriggerList.Add(endTrigger);
			}
			
			_tutorialPhaseList.Add(tp);
		}
		
		return true;
	}
	
	/// <summary>
	/// Clears all progress and tells the director to end; input is re-enabled immediately without
	/// stopping a running block coroutine.
	/// </summary>
	public void BreakTutorial()
	{
		GameGlobal.Instance().SetActiveUICameraInput(true);
		_tutorialPhaseList.Clear();
		_curIndex = 0;
		_curTutorialPhase = null;
		
		if (_directionBehaviour != null)
		{
			_directionBehaviour.SendMessage("TerminateTutorialPhase");
		}
	}
	
	/// <summary>
	/// _curIndex is stored even when out of range. Phases without end triggers recurse straight
	/// into the next one in the same call, restarting the input block each time. Example: phase 0
	/// has no triggers and phase 1 has one; ProcessPhase(0) sends phase 0, recurses to sends phase
	/// 1, and stops there waiting for phase 1's trigger.
	/// </summary>
	public void ProcessPhase(int index)
	{
		StopCoroutine("CoOnProcessPhase_BlockInput");
		StartCoroutine("CoOnProcessPhase_BlockInput");
		
		_curIndex = index;
		if (index < _tutorialPhaseList.Count)
		{		
			this._curTutorialPhase = _tutorialPhaseList[index];
			if (this._curTutorialPhase != null)
			{			
				if (_directionBehaviour != null)
				{
					_directionBehaviour.SendMessage("ProcessTutorialPhase", _curTutorialPhase);
				}
				if (this._curTutorialPhase != null && 
					this._curTutorialPhase._endTriggerList.Count == 0)
				{
					ProcessPhase(_curTutorialPhase.index + 1);
				}
			}
		}
		else
		{
			//Terminate.
			_curTutorialPhase = null;
			_tutorialPhaseList.Clear();
			if (_directionBehaviour != null)
			{
				_directionBehaviour.SendMessage("TerminateTutorialPhase");				
			}
		}
		
	}
	
	/// <summary>
	/// Does nothing once the tutorial has terminated or been broken, since both leave
	/// _curTutorialPhase null.
	/// </summary>
	public void MoveNextPhase()
	{
		if (_curTutorialPhase != null)
		{
			ProcessPhase(_curTutorialPhase.index + 1);		
		}
	}
	
	/// <summary>
	/// Started by name so ProcessPhase can stop a previous run by name; otherwise an older run
	/// could re-enable input before the new half-second ends.
	/// </summary>
	IEnumerator CoOnProcessPhase_BlockInput()
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);
		//ProcessPhase 할때마다 input block.
		yield return new WaitForSeconds(0.5f);
		GameGlobal.Instance().SetActiveUICameraInput(true);
	}
}
