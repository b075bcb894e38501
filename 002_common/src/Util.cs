/*
 * Static helpers for a Unity client built on NGUI; the methods whose first parameter is marked
 * this also work as extension methods. One group walks and edits Transform hierarchies and
 * GameObjects. Another is coroutines that move objects, play Animation or Animator clips, or wait
 * out particle effects frame by frame; some nest their waits through
 * GameGlobal.Instance().StartCoroutine. A larger group reads shared state from GameGlobal,
 * DataManager and other singletons to decide whether an item fits the inventory, a wallet covers a
 * price, a content is level-locked or a mall item can be bought, and often shows a toast or popup
 * through PopupManager as a side effect. Shared static state is a lazily built map from reward
 * type to popup handler, a string-keyed registry of single-instance coroutines, a last-error code
 * and one StringBuilder reused for object dumps.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using ObveVik;
using ObveVik.Packet;
using common.dto;
using common.def;
using Welmeza;
using Newtonsoft.Json;

/// <summary>
/// Declared static, so every method that marks its first parameter with this can be called as an
/// extension on GameObject, Animation, Component, MonoBehaviour or int.
/// </summary>
public static class util
{
	/// <summary>
	/// Instantiates prefab. When both the copy and parent exist, it parents the copy and resets its
	/// local position, rotation and scale so it sits exactly at the parent's origin. With a null
	/// parent the copy is returned unparented, at the transform stored in the prefab.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = GameObject.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			// Setting Transform.parent keeps the world transform, so without the three local
			// resets that follow, the child would keep the prefab's world placement instead of
			// snapping onto the parent.
			t.parent = parent.transform;
			t.localPosition	= Vector3.zero;
			t.localRotation	= Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// Depth-first, pre-order search: the node itself is tested first, then each child's whole
	/// subtree in index order, so the first match in that order wins. With exactly false the test
	/// is a substring match, so searching for "bg" also matches a node named "bg_top".
	/// </summary>
	public static UnityEngine.Transform FindChildRecursive(UnityEngine.Transform This, string name, bool exactly = false)
	{
		if (This == null)
		{
			return null;
		}

		if (exactly)
		{
			if (This.name.Equals(name))
			{
				return This;
			}
		}
		else
		{
			if (This.name.Contains(name))
			{
				return This;
			}
		}

		for (int i = 0; i < This.childCount; i++)
		{
			UnityEngine.Transform child = FindChildRecursive(This.GetChild(i), name, exactly);
			// Unity's bool conversion on Transform is false for both null and destroyed objects,
			// so only a live match stops the search.
			if (child)
			{
				return child;
			}
		}

		return null;
	}

	/// <summary>
	/// Tests the node itself, then climbs one parent at a time until a name matches or the root's
	/// null parent ends the walk. It uses the same exact-versus-substring rule as
	/// FindChildRecursive.
	/// </summary>
	public static UnityEngine.Transform FindParentRecursive(UnityEngine.Transform This, string name, bool exactly = false)
	{
		if (This == null)
		{
			return null;
		}

		if(exactly)
		{
			if(This.name.Equals(name))
			{
				return This;
			}
		}
		else
		{
			if(This.name.Contains(name))
			{
				return This;
			}
		}

		UnityEngine.Transform parent = FindParentRecursive(This.parent, name, exactly);
		if(parent != null)
		{
			return parent;
		}

		return null;
	}

	/// <summary>
	/// Calls action on the node before its children (pre-order) and then recurses through the whole
	/// subtree in child index order. A null start does nothing.
	/// </summary>
	public static void ActionChildRecursive(UnityEngine.Transform This, Action<Transform> action)
	{
		if (This == null)
		{
			return;
		}

		action(This);

		for (int i = 0; i < This.childCount; i++)
		{
			UnityEngine.Transform child = This.GetChild(i);
			ActionChildRecursive(child, action);
		}
	}

	/// <summary>
	/// Only Renderer.enabled is switched, so the objects stay active and their scripts and
	/// colliders keep running. GetComponentsInChildren without true skips renderers on inactive
	/// children.
	/// </summary>
	public static void SetObjectVisible(GameObject go, bool visible)
	{
		Renderer []renderers = go.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers)
		{
			renderer.enabled = visible;
		}
	}

	/// <summary>
	/// Moves at a constant speed of dis/time units per second, fixed once from the starting
	/// distance, until the object is within float.Epsilon of dst, then snaps to dst. Example: 10
	/// units over 2 seconds gives step 5, so a 0.02-second frame advances 0.1 units.
	/// </summary>
	public static IEnumerator MovePosition(GameObject go, Vector3 dst, float time)
	{
		float dis = Vector3.Distance(dst, go.transform.position);
		float step = dis / (time);

		while (dis > float.Epsilon)
		{
			go.transform.position = Vector3.MoveTowards(go.transform.position, dst, step * Time.deltaTime);
			dis = Vector3.Distance(dst, go.transform.position);
			// Each pass resumes after the frame renders. Time.deltaTime scales the step, so the
			// speed does not depend on the frame rate.
			yield return new WaitForEndOfFrame();
		}

		// The final assignment removes any leftover floating-point error from the loop.
		go.transform.position = dst;
	}

	/// <summary>
	/// Moves, scales and rotates go toward dst's current values for about time seconds, then snaps
	/// all three to dst. dst is read every frame, so a moving target is followed. A time of 0 skips
	/// the animation and only snaps.
	/// </summary>
	public static IEnumerator UIMoveTo(GameObject go, Transform dst, float time)
	{
		if (time != 0)
		{
			// Position and scale speeds are fixed from the starting distances, so both cover their
			// distance in about time seconds.
			float dis = Vector3.Distance(dst.position, go.transform.position);
			float disStep = dis / time;

			float scaleDis = Vector3.Distance(dst.localScale, go.transform.localScale);
			float scaleStep = scaleDis / time;

			// rotateStep * elaspedTime grows from 0 toward 1 and is used as the Lerp factor from
			// the current rotation, not from the start rotation. Example with time 2: at 1 second
			// each frame closes half of the remaining angle.
			float rotateStep = 1 / time;

			float elaspedTime = 0;
			// The loop ends on accumulated time, not on arrival, so the three assignments after it
			// settle any shortfall or overshoot.
			while (elaspedTime < time)
			{
				// If go is destroyed mid-move, the coroutine ends here, and yield break also skips
				// the final snap.
				if (go == null)
				{
					yield break;
				}

				go.transform.rotation = Quaternion.Lerp(go.transform.rotation, dst.rotation, rotateStep * elaspedTime);
				go.transform.localScale = Vector3.MoveTowards(go.transform.localScale, dst.localScale, scaleStep * Time.deltaTime);
				go.transform.position = Vector3.MoveTowards(go.transform.position, dst.position, disStep * Time.deltaTime);
				elaspedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			} 
		}

		go.transform.localScale = dst.localScale;
		go.transform.rotation = dst.rotation;
		go.transform.position = dst.position;
	}

	/// <summary>
	/// Position-only version: constant speed from the starting distance, ended by summed deltaTime,
	/// then snapped to dst. A time of 0 only snaps.
	/// </summary>
	public static IEnumerator UIMoveTo(GameObject go, Vector3 dst, float time)
	{
		if (time != 0)
		{
			float dis = Vector3.Distance(dst, go.transform.position);
			float disStep = dis / time;

			float elaspedTime = 0;
			while (elaspedTime < time)
			{
				go.transform.position = Vector3.MoveTowards(go.transform.position, dst, disStep * Time.deltaTime);
				elaspedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			} 
		}

		go.transform.position = dst;
	}

	/// <summary>
	/// Position-and-scale version with both speeds fixed from their starting distances, followed by
	/// a snap of both values.
	/// </summary>
	public static IEnumerator UIMoveTo(GameObject go, Vector3 dst, Vector3 dstScale, float time)
	{
		if (time != 0)
		{
			float dis = Vector3.Distance(dst, go.transform.position);
			float disStep = dis / time;

			float scaleDis = Vector3.Distance(dstScale, go.transform.localScale);
			float scaleStep = scaleDis / time;

			float elaspedTime = 0;
			while (elaspedTime < time)
			{
				go.transform.position = Vector3.MoveTowards(go.transform.position, dst, disStep * Time.deltaTime);
				go.transform.localScale = Vector3.MoveTowards(go.transform.localScale, dstScale, scaleStep * Time.deltaTime);
				// The elapsed counter sums Time.smoothDeltaTime while the movement steps use
				// Time.deltaTime, so the loop's length follows the smoothed frame time.
				elaspedTime += Time.smoothDeltaTime;
				yield return new WaitForEndOfFrame();
			} 
		}

		go.transform.position = dst;
		go.transform.localScale = dstScale;
	}

	/// <summary>
	/// Counts the label from before to after over about time seconds. When forMoney is set it
	/// formats through StringManager's money formatter (forBMFont passes through); otherwise it
	/// uses plain ToString. The label always ends showing exactly after.
	/// </summary>
	public static IEnumerator ChangeNumberLabel(UILabel uiLabel, long before, long after, double time = 1, bool forMoney = true, bool forBMFont = true)
	{
		if (forMoney)
		{
			uiLabel.text = StringManager.Instance().GetStringFromMoney(before, forBMFont);
		}
		else
		{
			uiLabel.text = before.ToString();
		}

		double fBefore = (double)before;
		double fAfter = (double)after;
		// speed is in units per second and is negative when counting down. Example: before 100,
		// after 600, time 1 gives speed 500, so a 0.016-second frame adds 8. If before equals
		// after, speed is 0, the else branch sees fBefore >= fAfter on the first pass, and the
		// loop ends at once.
		double speed = (fAfter - fBefore) / time;
		
		while (true)
		{
			double dValue = Time.deltaTime * speed;
			fBefore += dValue;

			// The sign of speed picks which comparison ends the loop, so an overshoot in either
			// direction stops it, and the exact after value is written below.
			if (speed < 0)
			{
				if (fBefore <= fAfter)
				{
					break;
				}
			}
			else
			{
				if (fBefore >= fAfter)
				{
					break;
				}
			}

			if (forMoney)
			{
				uiLabel.text = StringManager.Instance().GetStringFromMoney((long)fBefore, forBMFont);
			}
			else
			{
				uiLabel.text = ((long)fBefore).ToString();
			}
			// yield return null resumes on the next frame before rendering, unlike the
			// WaitForEndOfFrame used by the movement helpers.
			yield return null;
		}

		if (forMoney)
		{
			uiLabel.text = StringManager.Instance().GetStringFromMoney(after, forBMFont);
		}
		else
		{
			uiLabel.text = after.ToString();
		}
	}

	/// <summary>
	/// Shows go at once and hides it after delayTime seconds. WaitForSeconds counts scaled time, so
	/// a timeScale of 0 keeps go visible indefinitely.
	/// </summary>
	public static IEnumerator DelayDeactive(GameObject go, float delayTime)
	{
		go.SetActive(true);
		yield return new WaitForSeconds(delayTime);
		go.SetActive(false);
	}

	/// <summary>
	/// Activates go, plays the named legacy Animation clip, and deactivates go once the clip's
	/// state reaches normalizedTime 1 or stops being enabled. A missing Animation component or clip
	/// hides go immediately.
	/// </summary>
	public static IEnumerator DelayDeactiveByAnimation(GameObject go, string name)
	{
		if (go == null)
		{
			yield break;
		}
		
		go.SetActive(true);

		if (go.GetComponent<Animation>() == null ||
			go.GetComponent<Animation>().GetClip(name) == null)
		{
			go.SetActive(false);
			yield break;
		}

		go.GetComponent<Animation>().Play(name);
		AnimationState state;
		// The do-while yields before reading the state, so even an instantly finished clip keeps
		// go visible for one frame.
		do
		{
			yield return new WaitForEndOfFrame();
			state = go.GetComponent<Animation>()[name];
		}
		while(state.normalizedTime < 1 && state.enabled);
		
		go.SetActive(false);
	}

	/// <summary>
	/// Extension coroutine that plays the clip and waits until its state reaches the end or is
	/// disabled. cbFinish runs after a normal end, and also when ani is destroyed or the state
	/// disappears mid-wait, but not when ani or the clip is missing at the start.
	/// </summary>
	public static IEnumerator WaitAnimation(this Animation ani, string name, Action cbFinish = null)
	{
		if (ani == null ||
			ani.GetClip(name) == null)
		{
			yield break;
		}

		ani.Play(name);
		AnimationState state;
		do
		{
			yield return new WaitForEndOfFrame();

			if (ani == null)
			{
				break;
			}

			state = ani[name];

			if (state == null)
			{
				break;
			}
		}
		while(state.normalizedTime < 1 && state.enabled);

		if (cbFinish != null)
		{
			cbFinish();
		}
	}

	/// <summary>
	/// Checks that a clip of this name exists in the controller, plays the state of the same name
	/// on layer 0 from its start, and waits until it finishes or layer 0 leaves that state.
	/// Animator.Play takes a state name while the check uses clip names, so the state and the clip
	/// must share the name for the wait to begin.
	/// </summary>
	public static IEnumerator WaitAnimation(Animator ani, string name, Action cbFinish = null)
	{
		if (ani == null)
		{
			yield break;
		}

		bool findAniclip = false;

		for (int i = 0; i < ani.runtimeAnimatorController.animationClips.Length; i++)
		{
			AnimationClip clip = ani.runtimeAnimatorController.animationClips[i];
			if (clip.name == name)
			{
				findAniclip = true;
				break;
			}
		}

		if (findAniclip == false)
		{
			yield break;
		}

		// Update(0) applies the Play right away, so the following GetCurrentAnimatorStateInfo
		// reports the new state rather than the previous one.
		ani.Play(name, -1, 0);
		ani.Update(0f);
		AnimatorStateInfo state = ani.GetCurrentAnimatorStateInfo(0);

		do
		{
			yield return new WaitForEndOfFrame();
			state = ani.GetCurrentAnimatorStateInfo(0);
		}
		while(state.normalizedTime < 1 && state.IsName(name));
		
		if (cbFinish != null)
		{
			cbFinish();
		}
	}

	/// <summary>
	/// Plays both clips together and returns as soon as either one ends or is disabled, not when
	/// both have. If either clip is missing up front, neither is played. There is no callback.
	/// </summary>
	public static IEnumerator WaitTwoAnimation(this Animation ani, string name, Animation ani2, string name2)
	{
		if (ani == null ||
			ani.GetClip(name) == null)
		{
			yield break;
		}

		if (ani2 == null ||
			ani2.GetClip(name2) == null)
		{
			yield break;
		}

		ani.Play(name);
		ani2.Play(name2);
		AnimationState state;
		AnimationState state2;
		do
		{
			yield return new WaitForEndOfFrame();
			if (ani == null ||
				ani2 == null)
			{
				break;
			}
			state = ani[name];
			state2 = ani2[name2];

			if (state == null ||
				state2 == null)
			{
				break;
			}
		}
		while(state.normalizedTime < 1 && state.enabled && state2.normalizedTime < 1 && state2.enabled);
	}

	/// <summary>
	/// Plays three clips at once. With waitAll false it returns when the first of the three ends.
	/// With waitAll true the nested loops wait for the first clip, then the second, then the third;
	/// every frame rereads all three states, so it returns only after all three have ended or been
	/// disabled.
	/// </summary>
	public static IEnumerator WaitThreeAnimation(this Animation ani, string name, Animation ani2, string name2, Animation ani3, string name3
		, bool waitAll = false)
	{
		if (ani == null ||
			ani.GetClip(name) == null)
		{
			yield break;
		}

		if (ani2 == null ||
			ani2.GetClip(name2) == null)
		{
			yield break;
		}

		if (ani3 == null ||
			ani3.GetClip(name3) == null)
		{
			yield break;
		}

		ani.Play(name);
		ani2.Play(name2);
		ani3.Play(name3);
		AnimationState state;
		AnimationState state2;
		AnimationState state3;

		if (waitAll)
		{
			do
			{
				do
				{
					do
					{
						yield return new WaitForEndOfFrame();

						if (ani == null ||
							ani2 == null ||
							ani3 == null)
						{
							// In waitAll mode a destroyed component or a missing state ends the
							// whole coroutine. A plain break would leave only the innermost loop,
							// and the outer conditions would then test stale state values.
							yield break;
						}

						state = ani[name];
						state2 = ani2[name2];
						state3 = ani3[name3];

						if (state == null ||
							state2 == null ||
							state3 == null)
						{
							yield break;
						}
					}
					while(state.normalizedTime < 1 && state.enabled);
				}
				while(state2.normalizedTime < 1 && state2.enabled);
			}
			while(state3.normalizedTime < 1 && state3.enabled);
		}
		else
		{
			do
			{
				yield return new WaitForEndOfFrame();

				if (ani == null ||
					ani2 == null ||
					ani3 == null)
				{
					break;
				}

				state = ani[name];
				state2 = ani2[name2];
				state3 = ani3[name3];

				if (state == null ||
					state2 == null ||
					state3 == null)
				{
					break;
				}
			}
			while(state.normalizedTime < 1 && state.enabled 
				&& state2.normalizedTime < 1 && state2.enabled 
				&& state3.normalizedTime < 1 && state3.enabled);
		}
	}

	/// <summary>
	/// Returns the longest estimated lifetime among all particle systems under effect, inactive
	/// ones included. A system with emission enabled and a nonzero rate counts duration +
	/// startDelay + startLifetime; any other system counts only startDelay + startLifetime.
	/// Example: duration 2, delay 0.5, lifetime 1 gives 3.5, and the largest value over all systems
	/// is returned.
	/// </summary>
	public static float GetParticleEffectAliveTime(GameObject effect)
	{
		float maxAliveTime = 0;

		ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>(true);
		if (ps == null)
		{
			return 0;
		}

		foreach (ParticleSystem ups in ps)
		{
			float effectTime = 0;
			if (ups.emission.enabled && ups.emissionRate != 0)
			{
				effectTime = ups.duration + ups.startDelay + ups.startLifetime;
			}
			else
			{
				effectTime = ups.startDelay + ups.startLifetime;
			}

			if (maxAliveTime < effectTime)
			{
				maxAliveTime = effectTime;
			}
		}

		return maxAliveTime;
	}

	/// <summary>
	/// Waits for the estimate from GetParticleEffectAliveTime, counting scaled deltaTime, and stops
	/// early if effect is destroyed or set inactive. It never polls the particle systems; it only
	/// waits out that estimate.
	/// </summary>
	public static IEnumerator WaitParticleEffectAlive(GameObject effect)
	{
		if (effect == null)
		{
			yield break;
		}

		float aliveTime = GetParticleEffectAliveTime(effect);

		float startTime = 0;
		while (startTime < aliveTime)
		{
			if (effect == null ||
				effect.activeSelf == false)
			{
				yield break;
			}

			startTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Loads a prefab by resource path and spawns it under goParent on goParent's layer. It waits
	/// out the particle estimate in a coroutine hosted on GameGlobal, then destroys the spawned
	/// copy. A path that does not load a GameObject does nothing.
	/// </summary>
	public static IEnumerator DelayDestoryByEffectAlive(GameObject goParent, string path)
	{
		GameObject goPrefab = ResourceManager.Load(path) as GameObject;
		if (goPrefab == null)
		{
			yield break;
		}
		
		GameObject go = ResourceManager.Instantiate(goPrefab, goParent.transform, goParent.layer, false);
		go.SetActive(true);

		yield return GameGlobal.Instance().StartCoroutine(WaitParticleEffectAlive(go));

		// Other code may have destroyed the copy during the wait; Unity's overloaded null check
		// covers that case.
		if (go != null)
		{
			GameObject.Destroy(go);
		}
	}

	/// <summary>
	/// Activates go and waits out its particle estimate. When clearParticleSystem is set, it calls
	/// Clear() on every particle system under go, inactive ones included. Finally it deactivates
	/// go. A null go is logged and nothing else happens.
	/// </summary>
	public static IEnumerator DelayDeactiveByEffectAlive(GameObject go, bool clearParticleSystem = false)
	{
		if (go == null)
		{
			MLog.LogError("DelayDeactiveByEffectAlive null");
			yield break;
		}
		
		go.SetActive(true);

		yield return GameGlobal.Instance().StartCoroutine(WaitParticleEffectAlive(go));

		if (clearParticleSystem)
		{
			ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem ps in pss)
			{
				ps.Clear();
			}
		}
		
		go.SetActive(false);
	}

	/// <summary>
	/// Same sequence as the overload above, then invokes callBackAction after go is deactivated.
	/// Nothing is invoked when go is null at the start.
	/// </summary>
	public static IEnumerator DelayDeactiveByEffectAlive(GameObject go, Action callBackAction, bool clearParticleSystem = false)
	{
		if (go == null)
		{
			MLog.LogError("DelayDeactiveByEffectAlive null");
			yield break;
		}
		
		go.SetActive(true);

		yield return GameGlobal.Instance().StartCoroutine(WaitParticleEffectAlive(go));

		if (clearParticleSystem)
		{
			ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem ps in pss)
			{
				ps.Clear();
			}
		}
		
		go.SetActive(false);

		if (callBackAction != null)
		{
			callBackAction();
		}
	}

	/// <summary>
	/// Same sequence again, passing the now-inactive go to callBackAction.
	/// </summary>
	public static IEnumerator DelayDeactiveByEffectAlive(GameObject go, Action<GameObject> callBackAction, bool clearParticleSystem = false)
	{
		if (go == null)
		{
			MLog.LogError("DelayDeactiveByEffectAlive null");
			yield break;
		}
		
		go.SetActive(true);

		yield return GameGlobal.Instance().StartCoroutine(WaitParticleEffectAlive(go));

		if (clearParticleSystem)
		{
			ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem ps in pss)
			{
				ps.Clear();
			}
		}
		
		go.SetActive(false);

		if (callBackAction != null)
		{
			callBackAction(go);
		}
	}

	/// <summary>
	/// Wraps a UnityEngine.Object in an NGUI EventDelegate.Parameter. expectedType stays null
	/// unless a type is given.
	/// </summary>
	public static EventDelegate.Parameter MakeParameter(UnityEngine.Object _value, Type _type = null)
	{
		EventDelegate.Parameter param = new EventDelegate.Parameter();
		param.obj = _value;
		param.expectedType = _type;

		return param;
	}

	/// <summary>
	/// Places uiObj over worldObj on screen. worldObj's position is projected to viewport
	/// coordinates with the camera that renders worldObj's layer (held in the variable named
	/// UICamera), then unprojected with the camera for uiObj's layer. The result is raised 0.1
	/// world units and its z is forced to 0.
	/// </summary>
	public static void TransToUIWorldPoint(GameObject uiObj, GameObject worldObj)
	{
		Camera UICamera = NGUITools.FindCameraForLayer(worldObj.layer);
		Camera cam = NGUITools.FindCameraForLayer(uiObj.layer);

		// ViewportToWorldPoint takes its depth from the viewport z, which here is the distance
		// from the first camera. The z = 0 assignment below overrides that depth anyway.
		Vector3 screenPos = UICamera.WorldToViewportPoint(worldObj.transform.position);
		Vector3 ptWorldPos = cam.ViewportToWorldPoint(screenPos);
		ptWorldPos.y += 0.1f;
		ptWorldPos.z = 0;
		uiObj.transform.position = ptWorldPos;
	}

	public static void Unused<T>(T t)
	{
	}

	/// <summary>
	/// Looks up T on val itself, with no path. It logs an error and returns null when val is null
	/// or has no T; the missing-component log passes val as context.
	/// </summary>
	public static T GetComponent<T> (GameObject val) where T : Component
	{
		if (null == val)
		{
			MLog.LogError("val is Null");
			return null;
		}

		T t= val.GetComponent(typeof(T)) as T;
		if (t == null)
		{
			MLog.LogError("GetComponent return null." , val);
			return null;
		}


		return t;
	}

	/// <summary>
	/// Resolves path with Transform.Find relative to val, using slash-separated names of
	/// descendants, inactive ones included, and returns that object's T. Every failure returns
	/// null; isIgnoreLog only suppresses the error logs, for lookups that are allowed to miss.
	/// </summary>
	public static T GetComponent<T>(this GameObject val, string path, bool isIgnoreLog = false) where T : Component
	{
		if (null == val)
		{
			if(false == isIgnoreLog)
			{
				MLog.LogError("val is Null");
			}
			return null;
		}
		
		Transform trTarget = val.transform.Find(path);
		if (null == trTarget)
		{
			if(false == isIgnoreLog)
			{
				MLog.LogError("trTarget is Null");
			}
			return null;
		}
		
		T t= trTarget.GetComponent(typeof(T)) as T;
		if (t == null)
		{
			if(false == isIgnoreLog)
			{
				MLog.LogError("GetComponent return null.");
			}
			return null;
		}

		return t;
	}

	/// <summary>
	/// Same path lookup as the single-component version, but returns every T on the target object;
	/// a target with none yields an empty array.
	/// </summary>
	public static T[] GetComponents<T>(GameObject val, string path) where T : Component
	{
		if (null == val)
		{
			MLog.LogError("val is Null");
			return null;
		}
		
		Transform trTarget = val.transform.Find(path);
		if (null == trTarget)
		{
			MLog.LogError("trTarget is Null");
			return null;
		}
		
		T[] t = trTarget.GetComponents<T>();
		if (t == null)
		{
			MLog.LogError("GetComponents return null.");
			return null;
		}
		
		return t;
	}

	/// <summary>
	/// Returns the GameObject at path under target, or null, logging the missing path unless
	/// isIgnoreNullLog is set. target itself must not be null.
	/// </summary>
	public static GameObject Find(this GameObject target, string path, bool isIgnoreNullLog = false)
	{
		Transform tr = target.transform.Find(path);
		if (tr == null)
		{
			if(false == isIgnoreNullLog)
			{
				MLog.LogError("Find fail: " + path);
			}
			return null;
		}

		return tr.gameObject;
	}

	/// <summary>
	/// The resell price is the character's _sellPrice field as it stands, with no adjustment here.
	/// </summary>
	public static long GetCharacterResellPrice(Character character)
	{
		long resellprice = character._sellPrice;

		return resellprice;
	}

	/// <summary>
	/// The maximum level is the row count of the user level table. GetUserLevel treats row i-1 as
	/// the lower exp bound of level i.
	/// </summary>
	public static int GetUserMaxLevel()
	{
		return DataManager.instance._userLevelInfoList.Count;
	}

	/// <summary>
	/// Level i is held by exp in [limitExp of row i-1, limitExp of row i); exp at or past the last
	/// row's limit gets maxLevel. Example with limits 0, 100 and 300: exp 150 misses the first band
	/// (0 to 100), matches the second (100 to 300), and returns 2, while exp 500 falls through and
	/// returns 3. An empty table returns 0.
	/// </summary>
	public static int GetUserLevel(long exp)
	{
		int maxLevel = GetUserMaxLevel();
		for (int i = 1; i < DataManager.instance._userLevelInfoList.Count; ++i)
		{
			int beforeIdx = i - 1;
			if (i == maxLevel)
			{
				return maxLevel;
			}

			USER_LEVEL_INFO beforeInfo = DataManager.instance._userLevelInfoList[beforeIdx];
			USER_LEVEL_INFO nextInfo = DataManager.instance._userLevelInfoList[beforeIdx + 1];

			if (beforeInfo.limitExp <= exp && exp < nextInfo.limitExp)
			{
				return i;
			}
		}

		return maxLevel;
	}

	/// <summary>
	/// The sprite name is taken from the COMMUNITY_ICON entry of DataManager's URL table.
	/// </summary>
	public static void SetCommunityIco(UISprite sp)
	{
		sp.spriteName = DataManager.instance.GetUrl(Define.eURL_TYPE.COMMUNITY_ICON);
	}

	/// <summary>
	/// Clears the texture for a null info. Otherwise it resolves info.displayResource under the
	/// rank-icon path and hands the name to UtilForNGUI.SetTexture2.
	/// </summary>
	public static void SetGuildRankIco(UITexture tex, RANK_REWARD_GUILD_INFO info)
	{
		if(info == null)
		{
			tex.mainTexture = null;
			return ;
		}

		string textureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.RANK_ICON, info.displayResource);
		UtilForNGUI.SetTexture2(tex, textureName);
	}

	/// <summary>
	/// Fills a rank widget whose children are lb_rank and ico_rank. Ranks 1 to 3 show only the
	/// icon; every other rank shows only the label, with "-" for rank 0 or below. The icon texture
	/// is still assigned for other ranks, and there the rank-icon helpers pass an empty name.
	/// </summary>
	public static void SetRank(GameObject go, int rank, bool isCommon = false)
	{
		UILabel lbRank = GetComponent<UILabel>(go, "lb_rank");
		UITexture itexRank = GetComponent<UITexture>(go, "ico_rank");
		lbRank.text = (rank > 0) ? rank.ToString() : "-";
		if(isCommon)
		{
			SetCommonRankIco(itexRank, rank);
		}
		else
		{
			SetRankIco(itexRank, rank, 0);
		}

		// This gate must match the 1-to-3 range the icon helpers use, or a rank would show an
		// empty icon or hide its number.
		bool isTicker = (rank == 1 || rank == 2 || rank == 3);

		lbRank.gameObject.SetActive(isTicker == false);
		itexRank.gameObject.SetActive(isTicker);
	}

	/// <summary>
	/// Builds common_rank_{rank} under the rank-icon path for ranks 1, 2 and 3 only; any other rank
	/// gets an empty texture name.
	/// </summary>
	public static void SetCommonRankIco(UITexture tex, long rank)
	{
		string rankText = String.Format("common_rank_{0}", rank);
		string rankIcon = (rank == 1 || rank == 2 || rank == 3) ? StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.RANK_ICON, rankText) : String.Empty;
		UtilForNGUI.SetTexture2(tex, rankIcon);
	}

	/// <summary>
	/// With isAsset set, the asset-rank reward row for rank supplies displayResource, prefixed with
	/// "Sprite" and used without the rank-icon path; a missing row clears the texture. Otherwise
	/// ranks 1 to 3 map to common_rank_best_{rank} under the rank-icon path, and any other rank to
	/// an empty name.
	/// </summary>
	public static void SetRankIco(UITexture tex, long rank, long rankPoint, bool isAsset = false)
	{
		string texName = null;
		if(isAsset)
		{
			RANK_REWARD_ASSET_INFO assetReward = DataManager.instance.GetRankRewardAssetInfo((int)rank);
			if(assetReward == null)
			{
				tex.mainTexture = null;
				return ;
			}

			texName = String.Format("Sprite{0}", assetReward.displayResource);
		}
		else
		{
			string rankText = String.Format("common_rank_best_{0}", rank);
			texName = (rank == 1 || rank == 2 || rank == 3) ? StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.RANK_ICON, rankText) : String.Empty;
		}

		UtilForNGUI.SetTexture2(tex, texName);
	}

	/// <summary>
	/// The int is cast to Define.ITEM_TYPE, and StringManager maps that type to its texture name.
	/// </summary>
	public static void SetPriceIco(UITexture tex, int itemType)
	{
		string resPath = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)itemType);
		UtilForNGUI.SetTexture2(tex, resPath);
	}

	/// <summary>
	/// Looks up the flag row by mcc and builds the full texture name; the large variant appends
	/// "_L" after the path is resolved. GetNationalFlagInfo must return a row for mcc, because
	/// flagInfo is used without a check.
	/// </summary>
	public static void SetNationalFlag(UITexture tex, int mcc, bool isLarge = false)
	{
		NationalFlagInfo flagInfo = DataManager.instance.GetNationalFlagInfo(mcc);
		string textureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, flagInfo.resourcePath);
		if(isLarge)
		{
			textureName += "_L";
		}
		UtilForNGUI.SetTexture2(tex, textureName);
	}

	/// <summary>
	/// Copies key, picture URL, picture reject flag, sex, VIP exp and guild sequence from a guild
	/// member record into a new UserInfo, under UserInfo's field names. Other UserInfo fields keep
	/// their defaults.
	/// </summary>
	public static UserInfo MakeUserPicInfo(GuildUserInfo inputInfo)
	{
		UserInfo userInfo = new UserInfo();
		userInfo.userkey = inputInfo.account_seq;
		userInfo.picture_url = inputInfo.picture_url;
		userInfo.picture_reject_flag = inputInfo.picture_reject_flag;
		userInfo.sex = inputInfo.sex;
		userInfo.vip_exp = inputInfo.vip_exp;
		userInfo.guildseq = inputInfo.guild_seq;
		return userInfo;
	}

	/// <summary>
	/// Same copy from an interleague ranking row. There the reject flag is an integer, and only 1
	/// counts as true.
	/// </summary>
	public static UserInfo MakeUserPicInfo(interleague_user_ranking inputInfo)
	{
		UserInfo userInfo = new UserInfo();
		userInfo.userkey = inputInfo.account_seq;
		userInfo.picture_url = inputInfo.picture_url;
		userInfo.picture_reject_flag = (inputInfo.picture_reject_flag == 1) ? true : false;
		userInfo.sex = inputInfo.sex;
		userInfo.vip_exp = inputInfo.vip_exp;
		userInfo.guildseq = inputInfo.guildseq;
		return userInfo;
	}

	/// <summary>
	/// Copies from the record's nested userInfo. guildseq is not copied and keeps its default.
	/// </summary>
	public static UserInfo MakeUserPicInfo(GuildMercenaryUserInfo inputInfo)
	{
		UserInfo userInfo = new UserInfo();
		userInfo.userkey = inputInfo.userInfo.userkey;
		userInfo.picture_url = inputInfo.userInfo.picture_url;
		userInfo.picture_reject_flag = inputInfo.userInfo.picture_reject_flag;
		userInfo.sex = inputInfo.userInfo.sex;
		userInfo.vip_exp = inputInfo.userInfo.vip_exp;
		return userInfo;
	}

	/// <summary>
	/// Chooses between a photo loaded from a URL and a costume portrait sprite. For the local
	/// account the choice comes from the ShowProfilePhoto preference (default 1, photo shown), the
	/// equipped character and DradevoController's profile image. For anyone else it comes from the
	/// cached UserInfo. For another user with no cached info, imageURL stays null and the null URL
	/// goes to SetProfileImageFromURL.
	/// </summary>
	private static void SetUserPic(UITexture tex, long seq, UserInfo userInfo)
	{
		string imageURL = null;
		bool isSelectDefaultPic = false;
		int equipCostumeID = 0;

		if(seq == GameGlobal.Instance()._account_Seq)
		{
			// A stored 1 means show the photo; any other stored value selects the portrait.
			isSelectDefaultPic = (PlayerPrefs.GetInt("ShowProfilePhoto", 1) == 1) ? false : true;
			equipCostumeID = GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID;
			imageURL = DradevoController.instance.GetProfileImage();
		}
		else if(userInfo != null)
		{
			imageURL = userInfo.picture_url;
			isSelectDefaultPic = userInfo.picture_reject_flag;
			equipCostumeID = userInfo.iteminfo_char_ID;
		}

		if(isSelectDefaultPic)
		{
			ITEM_CHARACTER itemCharInfo;
			int resourceCostumeID = 0;
			// An equipped ID of 0 is replaced by item 1. For example, 0 loads item 1's portrait
			// and 57 loads item 57's.
			resourceCostumeID = (equipCostumeID == 0) ? 1 : equipCostumeID;

			if (!DataManager.instance.GetItemInfo(resourceCostumeID, out itemCharInfo))
			{
				// The log shows the original equipCostumeID, so it reads 0 when the lookup of the
				// fallback item 1 failed.
				MLog.LogError("Invalid item info id: " + equipCostumeID);
				return ;
			}

			string textureName = String.Format("Sprite{0}", itemCharInfo.portraitName);
			UtilForNGUI.SetTexture2(tex, textureName);
		}
		else
		{
			UtilForNGUI.SetProfileImageFromURL(tex, imageURL);
		}
	}

	/// <summary>
	/// Takes the local user's current VIP info, or derives it from vip_exp for others. It sets the
	/// sex badge from the VIP row's male or female icon, or clears it for private, then sets the
	/// VIP frame. If the user's guild holds a siege office in SiegeManager's data, the frame is
	/// replaced with that office's winner border. A null vipInfo returns before anything is drawn.
	/// </summary>
	private static void SetUserFrame(long accountSeq, UITexture texSex, UITexture texFrame, UserInfo userInfo)
	{
		VIP_INFO vipInfo = null;
		if(userInfo == null)
		{ 
			// A null userInfo is replaced by a new empty one, so the field reads below need no
			// null checks.
			userInfo = new UserInfo();
		}

		if(GameGlobal.Instance()._account_Seq == accountSeq)
		{
			vipInfo = GameGlobal.Instance().curUserVipInfo;
		}
		else
		{
			vipInfo = DataManager.instance.ExpToVipInfo(userInfo.vip_exp);
		}

		if(vipInfo == null)
		{
			return ;
		}

		// For the local account, sex comes from OwnerInfo, not userInfo. Values other than
		// private, male and female leave texSex untouched.
		int sex = (GameGlobal.Instance()._account_Seq == accountSeq) ? GameGlobal.Instance().OwnerInfo.sex : userInfo.sex;
		if(sex == (int)Define.SEX_TYPE.SEX_TYPE_PRIVATE)
		{
			texSex.mainTexture = null;
		}
		else if(sex == (int)Define.SEX_TYPE.SEX_TYPE_MALE)
		{
			string sexIcon = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.VIP_ICON, vipInfo.vip_uiframeicon_male);
			UtilForNGUI.SetTexture2(texSex, sexIcon);
		}
		else if(sex == (int)Define.SEX_TYPE.SEX_TYPE_FEMALE)
		{
			string sexIcon = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.VIP_ICON, vipInfo.vip_uiframeicon_female);
			UtilForNGUI.SetTexture2(texSex, sexIcon);
		}

		string frame = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.VIP_ICON, vipInfo.vip_uiframe);
		UtilForNGUI.SetTexture2(texFrame, frame);

		if(userInfo.guildseq > 0)
		{
			// Linear search over the siege data for the entry whose office belongs to the user's
			// guild; the first match wins, and the office row must exist in _dicSiegeOfficeInfo.
			SiegeManager.DATA matchingData = SiegeManager.instance._dicData.Values.Find(x => x._siegeOffice.guild_seq == userInfo.guildseq);
			if(matchingData != null)
			{
				SIEGE_OFFICE_INFO officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(matchingData._siegeOffice.office_id);
				string siegeFrame = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SIEGE_FRAME, officeInfo.winnerBorder);
				UtilForNGUI.SetTexture2(texFrame, siegeFrame);
			}
		}
	}

	/// <summary>
	/// For another user with no cache entry in FriendManager, it sends a users-info request and
	/// returns without drawing. The request's callback stores the first returned user in the cache
	/// and then draws. A cache hit, or the local account, draws immediately from the cache.
	/// </summary>
	public static void SetUserPicFromCache(UITexture texImg, UITexture texSex, UITexture texFrame, long seq)
	{
		if(seq != GameGlobal.Instance().OwnerInfo.accountSeq)
		{
			UserInfo userInfo = FriendManager.instance.GetUserPic(seq);
			if(userInfo == null)
			{
				WebNetworkMgr.instance.SendGetUsersInfo((PacketWrapper pw) =>
				{
					// The callback is dropped, and the textures stay as they were, when the
					// disconnect popup is up, the request failed or the result is empty.
					if (NetworkProcess.Instance()._showDisconnectPopup == true)
					{
						return ;
					}

					if(pw._Success == false)
					{
						return ;
					}

					ReceiveGetUsersInfoPacket receivePacket = pw._ReceivePacket as ReceiveGetUsersInfoPacket;
					if(receivePacket.lstUserInfo.Count == 0)
					{
						return ;
					}
					FriendManager.instance.UpdateUserPic(receivePacket.lstUserInfo[0]);
					OnFinishSendGetUsersInfo_SetUserPicFromCache(texImg, texSex, texFrame, seq);
				}, seq.ToString(), false);
				return ;
			}
		}

		OnFinishSendGetUsersInfo_SetUserPicFromCache(texImg, texSex, texFrame, seq);
	}

	/// <summary>
	/// Reads the cache again, so the immediate path and the network callback both draw from the
	/// same source.
	/// </summary>
	private static void OnFinishSendGetUsersInfo_SetUserPicFromCache(UITexture texImg, UITexture texSex, UITexture texFrame, long seq)
	{
		UserInfo userInfo = FriendManager.instance.GetUserPic(seq);
		SetUserPic(texImg, seq, userInfo);
		SetUserFrame(seq, texSex, texFrame, userInfo);
	}

	/// <summary>
	/// Checks capacity before a grant. For each listed type it adds receiveVal to the current
	/// inventory count or wallet balance and compares the sum with that type's maximum; on overflow
	/// it shows a toast when showMessage is set and returns false. Unlisted types always pass.
	/// Example: 48 characters, a max of 50 and receiveVal 3 for character tickets gives 51 &gt; 50,
	/// so it fails.
	/// </summary>
	public static bool CanReceiveItem(Define.ITEM_TYPE itemType, long receiveVal, bool showMessage = true)
	{
		if (itemType == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
		{
			long characterCount = GameGlobal.Instance().Inventory._characterList.Count;
			long maxCharacterCount = GameGlobal.Instance().InventoryCount.max_character;

			if (characterCount + receiveVal > maxCharacterCount)
			{
				if (showMessage)
				{
					// Toast s1936 takes a localized label as its format argument. The character,
					// skill card, goods, time box and enchant material checks reuse it with
					// different labels.
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("b1273")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
		{
			long characterCount = GameGlobal.Instance().Inventory._characterList.Count;
			long maxCharacterCount = GameGlobal.Instance().InventoryCount.max_character;
			
			// A plain character reward counts as one slot whatever receiveVal is.
			if (characterCount + 1 > maxCharacterCount)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("b1273")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
		{
			long skillCnt = GameGlobal.Instance().Inventory._skillCardList.Count;
			long maxSkillCnt = GameGlobal.Instance().InventoryCount.max_skillcard;
			
			if (skillCnt + receiveVal > maxSkillCnt)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("b1274")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
		{
			long skillCnt = GameGlobal.Instance().Inventory._skillCardList.Count;
			long maxSkillCnt = GameGlobal.Instance().InventoryCount.max_skillcard;

			if (skillCnt + receiveVal > maxSkillCnt)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("b1274")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SOCIAL)
		{
			// Currency caps are read from DataManager._globalDataList by fixed index, one index
			// per currency, so that list's order must stay aligned with these branches and with
			// CanBuyShopItem and IsEnableHiddenDiceEquip.
			long maxSocial = DataManager.instance._globalDataList[5].value;
			long curSocial = GameGlobal.Instance().WalletInfo.social_value;

			if (receiveVal + curSocial > maxSocial)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1937");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_CASH)
		{
			// Cash and paid cash are checked against separate caps and separate balances here,
			// while CheckWallet and GetWalletCount pool the two balances.
			long maxMoney = DataManager.instance._globalDataList[0].value;
			long curMoney = GameGlobal.Instance().WalletInfo.cash_value;

			if (receiveVal + curMoney > maxMoney)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1938");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_CASH_P)
		{
			long maxMoney = DataManager.instance._globalDataList[1].value;
			long curMoney = GameGlobal.Instance().WalletInfo.cash_p_value;
			
			if (receiveVal + curMoney > maxMoney)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1938");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_GOLD)
		{
			long maxGold = DataManager.instance._globalDataList[2].value;
			long curGold = GameGlobal.Instance().WalletInfo.gold_value;

			if (receiveVal + curGold > maxGold)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1939");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST)
		{
			long maxDust = DataManager.instance._globalDataList[4].value;
			long curDust = GameGlobal.Instance().WalletInfo.dust_value;
			
			if (receiveVal + curDust > maxDust)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1940");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_JOY)
		{
			long maxJoy = DataManager.instance._globalDataList[3].value;
			long curJoy = GameGlobal.Instance().WalletInfo.joy_value;

			if (receiveVal + curJoy > maxJoy)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s2179");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT)
		{
			long maxVal = DataManager.instance._globalDataList[10].value;
			long curVal = GameGlobal.Instance().WalletInfo.mileage_value;

			if (receiveVal + curVal > maxVal)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("MAX_MILEAGE_POINT");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_GOODS)
		{
			long goodsCnt = GameGlobal.Instance().Inventory._lstGoods.Count;
			long maxGoodsCnt = GameGlobal.Instance().InventoryCount.max_goods;
			
			if (goodsCnt + receiveVal > maxGoodsCnt)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("b1307")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET)
		{
			long goodsCnt = GameGlobal.Instance().Inventory._lstGoods.Count;
			long maxGoodsCnt = GameGlobal.Instance().InventoryCount.max_goods;
			
			if (goodsCnt + receiveVal > maxGoodsCnt)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("b1307")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER)
		{
			long maxValue = DataManager.instance._globalDataList[11].value;
			long curVal = GameGlobal.Instance().WalletInfo.mystic_powder_value;
			
			if (receiveVal + curVal > maxValue)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("MAX_MYSTIC_POWDER");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_TOPAZ)
		{
			long maxVal = DataManager.instance._globalDataList[12].value;
			long curVal = GameGlobal.Instance().WalletInfo.topaz_vlaue;
			
			if (receiveVal + curVal > maxVal)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("MAX_TOPAZ");
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX)
		{
			// Time box and skill enchant material capacities come from their own info rows, and
			// the held amount from Inventory.GetOtherItemCount.
			long capacity = DataManager.instance._timeBoxGifPointInfo.maxTimeBoxCount;
			long hadAmount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX);

			if (receiveVal + hadAmount > capacity)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("Time_Capsule11")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL)
		{
			long capacity = DataManager.instance._skillEnchantInfo.inventoryCount;
			long hadAmount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL);
			
			if (receiveVal + hadAmount > capacity)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("s1936", new object[]{StringManager.Instance().GetString("craft3187")});
				}
				return false;
			}
		}
		else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT)
		{
			long maxVal = DataManager.instance._globalDataList[14].value;
			long curVal = GameGlobal.Instance().WalletInfo.skillmix_mileage_value;
			
			if (receiveVal + curVal > maxVal)
			{
				if (showMessage)
				{
					PopupManager.ShowToastID("MAX_SKILL_MIX_MILEAGE_POINT");
				}
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only gold is handled: the same gold cap check as CanReceiveItem, with a shop-specific toast.
	/// Any other type shows a fixed text toast and returns false.
	/// </summary>
	public static bool CanBuyShopItem(Define.ITEM_TYPE itemType, long receiveVal)
	{
		if (itemType == Define.ITEM_TYPE.ITEM_TYPE_GOLD)
		{
			long maxGold = DataManager.instance._globalDataList[2].value;
			long curGold = GameGlobal.Instance().WalletInfo.gold_value;
			
			if (receiveVal + curGold > maxGold)
			{
				PopupManager.ShowToastID("s2180");
				return false;
			}
		}
		else
		{
			PopupManager.ShowToast("T:Invalid CanBuyShopItem");
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Records in GameGlobal that the shortage came from the JOY_RECOVERY popup; other popup types
	/// leave the stored value unchanged.
	/// </summary>
	private static void SetLackPropertyPreviousSequence(PopupInfo popupInfo, GameGlobal.SHOP_SLOT_TYPES shopSlotType)
	{
		if(popupInfo.popupType == PopupManager.POPUPTYPE.JOY_RECOVERY)
		{
			GameGlobal.Instance()._lackPropertyPreviousSequence = GameGlobal.LACK_PROPERTY_PREVIOUS_SEQUENCE.JOY_RECOVERY;
		}
	}

	/// <summary>
	/// Returns whether the wallet covers value. Cash and paid cash are pooled, so 30 cash plus 20
	/// paid cash covers a price of 50. Types without a case count as not affordable. Outside the
	/// in-game scene a shortfall also shows an offer: OK/cancel popups that move to the shop, the
	/// gold shop or the banner mall for cash, gold and topaz, a friends-page popup for social
	/// points, and a low-wallet toast for other types.
	/// </summary>
	public static bool CheckWallet(Define.ITEM_TYPE itemType, long value, POPUP_Base ownerPopup = null, bool isJoymall = false)
	{
		WALLET_INFO wallet = GameGlobal.Instance().WalletInfo;
		
		bool isPossiblePurchase = false;
		
		switch(itemType)
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:
		case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
			isPossiblePurchase = (value <= (wallet.cash_p_value + wallet.cash_value) ? true : false);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
			isPossiblePurchase = (value <= wallet.gold_value ? true : false);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:
			isPossiblePurchase = (value <= wallet.joy_value ? true : false);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:
			isPossiblePurchase = (value <= wallet.social_value ? true : false);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:
			isPossiblePurchase = (value <= wallet.mileage_value ? true : false);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
			isPossiblePurchase = (value <= wallet.topaz_vlaue ? true : false);
			break;
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT:
			isPossiblePurchase = (value <= wallet.skillmix_mileage_value ? true : false);
			break;
		}

		// In the in-game scene the result is returned without any popup.
		if(false == isPossiblePurchase && GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			if(itemType == Define.ITEM_TYPE.ITEM_TYPE_CASH || itemType == Define.ITEM_TYPE.ITEM_TYPE_CASH_P)
			{
				PopupManager.ShowPopupEx (new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetLowWalletMessage(itemType, isJoymall),
					okAction = () =>
					{
						DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, UIDefine.DIRECT_MOVE_TYPE.SHOP, string.Empty);
					},
				});
			}
			else if(itemType == Define.ITEM_TYPE.ITEM_TYPE_GOLD)
			{
				PopupManager.ShowPopupEx (new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetLowWalletMessage(itemType, isJoymall),
					okAction = () =>
					{
						DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, UIDefine.DIRECT_MOVE_TYPE.SHOP_GOLD, string.Empty);
					}
				});
			}
			else if(itemType == Define.ITEM_TYPE.ITEM_TYPE_TOPAZ)
			{
				PopupManager.ShowPopupEx (new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetLowWalletMessage(itemType, isJoymall),
					okAction = () =>
					{
						DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, UIDefine.DIRECT_MOVE_TYPE.BANNER_MALL, string.Empty);
					}
				});
			}
			else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SOCIAL)
			{
				long communityFriendGetAmount = DataManager.instance._globalDataList[7].value;
				// Integer division floors the result, so an amount below 3600 shows 0 per hour.
				long value_hour = communityFriendGetAmount / 3600L;	//1시간에 획득하는 커뮤니티 포인트
				string result = StringManager.Instance().GetSpecialString("Time_Capsule21", value_hour);

				PopupManager.ShowPopupEx (new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = result,
					okAction = () =>
					{
						DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, UIDefine.DIRECT_MOVE_TYPE.FRIEND, string.Empty);
					}
				});
			}
			else
			{
				string lowWalletMessage = StringManager.Instance().GetLowWalletMessage(itemType, isJoymall);
				PopupManager.ShowToast(lowWalletMessage);
			}
		}

		return isPossiblePurchase;
	}

	/// <summary>
	/// Adds a LockBack child holding a 10000 by 10000 black sprite at depth -1 and a trigger
	/// BoxCollider of the same size, which puts a dark backdrop behind go's widgets and gives NGUI
	/// a collider to catch touches there. Returns the sprite's object, which AddSprite created as a
	/// child of LockBack.
	/// </summary>
	public static GameObject AddLockBack(GameObject go)
	{
		GameObject goLockBack = new GameObject("LockBack");
		goLockBack.layer = go.layer;
		goLockBack.transform.parent = go.transform;
		
		UIAtlas atlasTopMenu = ResourceManager.Load("Atlas/outgame_lobby", typeof(UIAtlas)) as UIAtlas;
		UISprite sprite = NGUITools.AddSprite(goLockBack, atlasTopMenu, "popup_black_bg");
		sprite.width = 10000;
		sprite.height = 10000;
		
		sprite.depth = -1;
		BoxCollider spriteBox = sprite.gameObject.AddComponent<BoxCollider>();
		spriteBox.center = new Vector3(0, 0, 0);
		spriteBox.size = new Vector3(10000, 10000, 0);
		spriteBox.isTrigger = true;
		// SetLayer applies go's layer recursively to LockBack and the sprite object beneath it.
		NGUITools.SetLayer(goLockBack, go.layer);
		return sprite.gameObject;
	}

	/// <summary>
	/// Adds an invisible LockInput widget at depth 1000 with a 10000 by 10000 trigger collider, so
	/// it takes input across the whole area above lower-depth widgets. Returns the LockInput object
	/// itself.
	/// </summary>
	public static GameObject AddLockInput(GameObject go)
	{
		GameObject goLockBack = new GameObject("LockInput");
		goLockBack.layer = go.layer;
		goLockBack.transform.parent = go.transform;
		UIWidget uiWidget = goLockBack.AddComponent<UIWidget>();
		uiWidget.depth = 1000;
		BoxCollider spriteBox = goLockBack.AddComponent<BoxCollider>();
		spriteBox.center = new Vector3(0, 0, 0);
		spriteBox.size = new Vector3(10000, 10000, 0);
		spriteBox.isTrigger = true;

		return goLockBack;
	}

	/// <summary>
	/// Draws an integer in [min, max]. It redraws up to 10 times while the value equals restrictNum
	/// and returns min after ten hits; the default -1 only excludes a draw of -1.
	/// </summary>
	public static int GetRandomNum(int min, int max, int restrictNum = -1)
	{
		int MAX_TRY_COUNT = 10;
		for (int i = 0; i < MAX_TRY_COUNT; ++i)
		{
			// Random.Range's int overload excludes its upper bound, so max+1 makes max itself
			// reachable.
			int drawn = UnityEngine.Random.Range(min, max+1);
			if (drawn != restrictNum)
			{
				return drawn;
			}
		}

		return min;
	}

	/// <summary>
	/// Rounds to the nearest multiple of 10: 1234.0 gives (long)(123.4 + 0.5) * 10 = 1230, and
	/// 1235.0 gives 1240.
	/// </summary>
	public static long GetMoneyFromDoubleType(double dValue)
	{
		return (long)((dValue * 0.1f) + 0.5) * 10;
	}
	
	/// <summary>
	/// Applies color variant colorIndex to every ModifyColor sprite and every Modify3DColor
	/// renderer under the character, inactive children included. colorIndex must be a valid index
	/// into each component's color arrays. A null character does nothing.
	/// </summary>
	public static void SetSDCharacterColor(GameObject goSDCharacter, int colorIndex)
	{
		if (goSDCharacter == null)
		{
			return;
		}

		ModifyColor[] colors = goSDCharacter.GetComponentsInChildren<ModifyColor>(true);
		foreach (ModifyColor color in colors)
		{
			SpriteRenderer sprite = color.gameObject.GetComponent<SpriteRenderer>();
			if (sprite == null)
			{
				continue;
			}

			// Components whose object has no SpriteRenderer are skipped by the continue above.
			sprite.color = color._colors[colorIndex];
		}

		Modify3DColor[] colors3D = goSDCharacter.GetComponentsInChildren<Modify3DColor>(true);
		
		for(int i = 0; i < colors3D.Length; ++i)
		{
			Renderer render = colors3D[i].GetComponent<Renderer>();
			if (render == null)
			{
				continue;
			}
			
			// Renderer.material creates a per-renderer material instance, so the four channel
			// colors change only this renderer's copy.
			render.material.SetColor("_ColorR", colors3D[i]._color_data[colorIndex]._color_r);
			render.material.SetColor("_ColorG", colors3D[i]._color_data[colorIndex]._color_g);
			render.material.SetColor("_ColorB", colors3D[i]._color_data[colorIndex]._color_b);
			render.material.SetColor("_ColorA", colors3D[i]._color_data[colorIndex]._color_a);
		}
	}

	/// <summary>
	/// Daily draw count is the base dailyUseCount plus the current VIP level's extra count.
	/// </summary>
	public static int GetMaxGpRewardDrawCount()
	{
		return DataManager.instance._timeBoxGifPointInfo.dailyUseCount + GameGlobal.Instance().curUserVipInfo.extraTimeboxGPCount;
	}
	
	/// <summary>
	/// Passes useGPLimitTime and the current time plus one DAY_SEC to TimeManager.IsDayPassed. When
	/// that reports true, the full daily count is returned; otherwise the count already used is
	/// subtracted.
	/// </summary>
	public static int GetRemainedGpUseCountForTimeBox()
	{
		bool isResetTime = false;
		long tomorrowTime = TimeManager.GetCurrntUTCTime() + TimeManager.DAY_SEC;
		if (TimeManager.IsDayPassed(GameGlobal.Instance().Inventory._userEquipTimeBox.useGPLimitTime, tomorrowTime))
		{
			isResetTime = true;
		}

		if (isResetTime)
		{
			return util.GetMaxGpRewardDrawCount();
		}
		else
		{
			return util.GetMaxGpRewardDrawCount() - GameGlobal.Instance().Inventory._userEquipTimeBox.useGPCount;
		}
	}

	/// <summary>
	/// The last use time is stored in PlayerPrefs as a string, and a missing key or unparsable text
	/// leaves 0. The limit counts as reset when IsDayPassed reports true for that time alone, or
	/// for the gift reset time against it; otherwise the server's usecount_gift is subtracted from
	/// the limit.
	/// </summary>
	public static int GetRemainedGpRewardDrawCount()
	{
		string lastUseTimeStr = PlayerPrefs.GetString(PlayerPrefsKey.GIFT_MALL_USE_TIME, "0");
		
		long lastUseTime = 0;
		long.TryParse(lastUseTimeStr, out lastUseTime);
		
		bool isResetTime = false;
		
		if(TimeManager.IsDayPassed(lastUseTime) || TimeManager.IsDayPassed(GameGlobal.Instance().ResetTime_Gift, lastUseTime))
		{
			isResetTime = true;
		}
		
		if(isResetTime == true)
		{
			return DataManager.instance.GetGiftPointMallLimitCount();
		}
		else
		{
			return DataManager.instance.GetGiftPointMallLimitCount() - GameGlobal.Instance().userChargeInfo.usecount_gift;
		}
	}

	/// <summary>
	/// True while at least one incoming friend request is pending.
	/// </summary>
	public static bool IsFriendAlertOn()
	{
		if( 0 < FriendManager.instance._lstRequestedFriend.Count)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// On once the daily charge limit time is at or before now. Example: a limit of 1000 with now
	/// at 1000 gives remainTime 0, which turns it on.
	/// </summary>
	public static bool IsDailyAlertOn()
	{
		long remainTime = GameGlobal.Instance().userChargeInfo.limitchargetime_daily - TimeManager.GetCurrntUTCTime();
		if (0 < remainTime)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Chooses one stamp track: newbie while IsNewbeStampUser holds, else comeback while
	/// IsCombackStampUser holds, else normal. The row for the next reward (count + 1) supplies
	/// delaySec, and the reward is ready once stamp time + delaySec has passed. A newbie or
	/// comeback user whose track's IsTime check fails keeps time 0 and delay 0, which makes the
	/// result true.
	/// </summary>
	public static bool IsTimeRewardOn()
	{
		int dailyRewardCount = 0;
		long normalStampTime = 0;
		long delaySec = 0;

		TIME_STAMP_COMMON_INFO commonStampInfo = null;

		if (IsNewbeStampUser())
		{
			if (GameGlobal.Instance().IsTimeNewbeStamp())
			{
				dailyRewardCount = GameGlobal.Instance().monthStampInfo.newbeStampCount + 1;
				normalStampTime = GameGlobal.Instance().monthStampInfo.newbeStampTime;
				commonStampInfo = DataManager.instance.GetNewbeTimeStampInfo(dailyRewardCount);

				if(commonStampInfo != null)
				{
					delaySec = commonStampInfo.delaySec;
				}
			}
		}
		else if (IsCombackStampUser())
		{		
			if (GameGlobal.Instance().IsTimeCombackStamp())
			{
				dailyRewardCount = GameGlobal.Instance().monthStampInfo.comebackuserStampCount + 1;
				normalStampTime = GameGlobal.Instance().monthStampInfo.comebackuserStampTime;
				commonStampInfo = DataManager.instance.GetComebackTimeStampInfo(dailyRewardCount);

				if(commonStampInfo != null)
				{
					delaySec = commonStampInfo.delaySec;
				}
			}
		}
		else
		{
			dailyRewardCount = GameGlobal.Instance().monthStampInfo.normalStampCount + 1;
			normalStampTime = GameGlobal.Instance().monthStampInfo.normalStampTime;
			commonStampInfo = DataManager.instance.GetNormalTimeStampInfo(dailyRewardCount);

			if(commonStampInfo != null)
			{
				delaySec = commonStampInfo.delaySec;
			}
		}

		long lastRewardTime = normalStampTime + delaySec;
		long remainSec = lastRewardTime - TimeManager.GetCurrntUTCTime();
		// The extra decrement counts the exact second as ready: a remaining time of 0 becomes -1,
		// which is below 0.
		--remainSec;

		bool isCharge = remainSec < 0;

		return isCharge;
	}

	/// <summary>
	/// Calls cb at once when seq is already a cached friend or guild member. Otherwise it reloads
	/// the friend list, then the guild user list, and calls cb after the guild request whether it
	/// succeeded or not. cb may be null.
	/// </summary>
	public static void LoadCommunityUserInfo(long seq, Action cb)
	{
		UserInfo friendInfo = FriendManager.instance.GetFriend(seq);
		if(friendInfo != null)
		{
			if(cb != null)
			{
				cb();
			}
			return ;
		}

		GuildUserInfo guildUserInfo = GuildManager.instance.GetGuildUserInfo(seq);
		if(guildUserInfo != null)
		{
			if(cb != null)
			{
				cb();
			}
			return ;
		}

		FriendManager.instance.LoadFriend(() =>
		{
			GuildManager.instance.SendGuildUserInfoList((bool isSucess) =>
			{
				if(cb != null)
				{
					cb();
				}
			}, true);
		}, true);
	}

	public static Define.CHANNEL_ENTER_TYPE GetChannelEnterType(Define.PLAY_TYPE playType, long curJoy = -1)
	{
		return Define.CHANNEL_ENTER_TYPE.POSSIBLE;
	}

	public static long GetUserItemChannelTicketSeq(Define.PLAY_TYPE playType)
	{
		return 0;
	}

	public static void PlayPopupInSound()
	{
		SoundManager.instance.PlayEffect("FX_Popup_In");
	}

	public static void PlayPopupOutSound()
	{
		SoundManager.instance.PlayEffect("FX_Popup_Out");
	}

	/// <summary>
	/// Returns the existing T on go or adds one, so repeated calls do not stack duplicates.
	/// </summary>
	public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if(comp == null)
		{
			comp = go.AddComponent<T>();
		}
		return comp;
	}

	/// <summary>
	/// Path-relative version that returns null, without logging, when go or the object at path is
	/// missing.
	/// </summary>
	public static T GetOrAddComponent<T> (GameObject go, string path) where T : Component
	{
		if (null == go)
		{
			return null;
		}

		Transform trTarget = go.transform.Find(path);
		if (null == trTarget)
		{
			return null;
		}

		return GetOrAddComponent<T>(trTarget.gameObject);
	}

	/// <summary>
	/// True when the component is null or destroyed (Unity's overloaded ==), when its gameObject is
	/// gone, or while NetworkProcess shows the disconnect popup.
	/// </summary>
	public static bool Disconnected(this Component c)
	{
		if (c == null ||
		    c.gameObject == null ||
		    NetworkProcess.Instance()._showDisconnectPopup)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows a character stat buff badge. go_buff_stat is hidden first and shown only if the
	/// character has a buff row whose window contains now. The CHARACTER_STAT_INFO child is reused
	/// if a substring search finds it anywhere below, otherwise it is instantiated from the prefab,
	/// and then it is filled from the buff row. In every case a winning_buff child, if present,
	/// ends up hidden.
	/// </summary>
	public static void ShowBuffStat(GameObject go_buff_stat, int char_id, int depth = -1, bool show_remain_time = true)
	{
		if (go_buff_stat == null)
		{
			MLog.LogError("ShowBuffStat buff stat object null");
			return ;
		}
		
		// 캐릭터 스탯 버프 보여주는 처리
		go_buff_stat.SetActive(false);
		if (DataManager.instance._mapCharacterStatBuffInfoMap.ContainsKey(char_id))
		{
			// Both bounds go through TimeManager.ToUTCTime before the comparison with the current
			// UTC seconds. The window is inclusive at both ends: start <= now <= end shows the
			// badge.
			long start_time = TimeManager.ToUTCTime(DataManager.instance._mapCharacterStatBuffInfoMap[char_id].start_time);
			long end_time = TimeManager.ToUTCTime(DataManager.instance._mapCharacterStatBuffInfoMap[char_id].end_time);
			long now_time = TimeManager.GetCurrntUTCTime();

			if ((now_time > end_time) || (now_time < start_time))
			{
				go_buff_stat.SetActive(false);

				Transform tr_stat_info = go_buff_stat.transform.Find("CHARACTER_STAT_INFO");
				if (tr_stat_info != null)
				{
					tr_stat_info.gameObject.SetActive(false);
				}
			}
			else
			{
				go_buff_stat.SetActive(true);
				GameObject charater_buff_info_prefab = null;
				Transform tr_exist_character_buff_info = util.FindChildRecursive(go_buff_stat.transform, "CHARACTER_STAT_INFO");
				if (tr_exist_character_buff_info != null)
				{
					charater_buff_info_prefab = tr_exist_character_buff_info.gameObject;
				}

				if (charater_buff_info_prefab == null)
				{
					GameObject charater_buff_prefab = ResourceManager.Load("Prefab/CHARACTER_STAT_INFO") as GameObject;
					charater_buff_info_prefab = ResourceManager.Instantiate(charater_buff_prefab, go_buff_stat.transform);
					charater_buff_info_prefab.name = "CHARACTER_STAT_INFO";
				}
				
				NGUITools.SetLayer(charater_buff_info_prefab, go_buff_stat.layer);
				// Switching off and then on fires OnDisable and OnEnable on the info object, even
				// if it was already active.
				charater_buff_info_prefab.SetActive(false);
				charater_buff_info_prefab.SetActive(true);
				ITEM_character_stat_buff_info character_buff_info = util.GetOrAddComponent<ITEM_character_stat_buff_info>(charater_buff_info_prefab);
				if (character_buff_info != null)
				{
					UISprite sprBg = util.GetComponent<UISprite>(charater_buff_info_prefab, "bg");
					// A depth above -1 puts the background one above the caller's depth; otherwise
					// the prefab's own depth is kept. That final depth is passed to SetInfo.
					sprBg.depth = (depth>-1) ? depth+1 : sprBg.depth;

					character_buff_info.SetInfo(DataManager.instance._mapCharacterStatBuffInfoMap[char_id], sprBg.depth, show_remain_time);
				}
			}
		}

		// Find with true suppresses the log, because the winning_buff child is optional.
		GameObject goWinningBuff = util.Find(go_buff_stat, "winning_buff", true);
		if (goWinningBuff == null)
		{
			return ;
		}
		
		goWinningBuff.SetActive(false);
	}

	/// <summary>
	/// Dice counterpart of ShowBuffStat, using DICE_STAT_INFO and the dice buff map. The badge is
	/// hidden when no row exists or the inclusive window excludes now. The clone is not renamed,
	/// and depth goes straight to SetInfo.
	/// </summary>
	public static void ShowBuffStatDice(GameObject go_buff_stat, int dice_id, int depth = -1, bool show_remain_time = true)
	{
		if (go_buff_stat == null)
		{
			MLog.LogError("ShowBuffStatDice buff stat object null");
			return ;
		}
		
		// 다이스 스탯 버프 보여주는 처리
		if (DataManager.instance._mapDiceStatBuffInfoMap.ContainsKey(dice_id))
		{
			long start_time = TimeManager.ToUTCTime(DataManager.instance._mapDiceStatBuffInfoMap[dice_id].start_time);
			long end_time = TimeManager.ToUTCTime(DataManager.instance._mapDiceStatBuffInfoMap[dice_id].end_time);
			long now_time = TimeManager.GetCurrntUTCTime();
			if ((now_time > end_time) || (now_time < start_time))
			{
				go_buff_stat.SetActive(false);
			}
			else
			{
				go_buff_stat.SetActive(true);
				GameObject dice_buff_info_prefab = null;
				Transform tr_exist_character_buff_info = util.FindChildRecursive(go_buff_stat.transform, "DICE_STAT_INFO");
				if (tr_exist_character_buff_info != null)
				{
					dice_buff_info_prefab = tr_exist_character_buff_info.gameObject;
				}
				
				if (dice_buff_info_prefab == null)
				{
					GameObject dice_buff_prefab = ResourceManager.Load("Prefab/DICE_STAT_INFO") as GameObject;
					dice_buff_info_prefab = ResourceManager.Instantiate(dice_buff_prefab, go_buff_stat.transform);
				}
				
				NGUITools.SetLayer(dice_buff_info_prefab, go_buff_stat.layer);
				ITEM_dice_stat_buff_info dice_buff_info = util.GetOrAddComponent<ITEM_dice_stat_buff_info>(dice_buff_info_prefab);
				if (dice_buff_info != null)
				{
					dice_buff_info.SetInfo(DataManager.instance._mapDiceStatBuffInfoMap[dice_id], depth, show_remain_time);
				}
			}
		}
		else
		{
			go_buff_stat.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the trial badge for a goods item and restarts the caller's countdown co on mono. The
	/// inventory's Goods is used when present; otherwise one is built from userItemGoods. Outside
	/// trial time the badge is hidden. With showRemainTime false the time label is blanked and
	/// nothing is started.
	/// </summary>
	public static void ShowTrialGoods(MonoBehaviour mono, IEnumerator co, GameObject goTrial, USER_ITEM_GOODS userItemGoods, bool showRemainTime = true)
	{
		if (goTrial == null)
		{
			MLog.Log("ShowBuffStatGoods buff stat object null");
			return ;
		}

		Goods goods = GameGlobal.Instance().Inventory.GetGoods(userItemGoods.seq);
		if (goods == null)
		{
			goods = Goods.Create(userItemGoods, false);
		}

		if (goods.IsTrialTime() == false)
		{
			goTrial.SetActive(false);
			return ;
		}

		goTrial.SetActive(true);
		UILabel lblRemainTime = util.GetComponent<UILabel>(goTrial, "event_hologram/time");
		UILabel lblTrialText = util.GetComponent<UILabel>(goTrial, "event_hologram/event");
		lblTrialText.text = goods._trialString;

		if(showRemainTime == false)
		{
			lblRemainTime.text = string.Empty;
			return ;
		}

		lblRemainTime.gameObject.SetActive(showRemainTime);

		// co is stopped before it is started again, so only one countdown runs. It is started only
		// while mono's object is active in the hierarchy, because Unity cannot start a coroutine
		// on an inactive object.
		mono.StopCoroutine(co);

		if(mono.gameObject.activeInHierarchy)
		{
			mono.StartCoroutine(co);
		}
	}

	/// <summary>
	/// Endless countdown for the trial time label; the caller must stop it. Above 86400 seconds
	/// (one day) it uses the day format; otherwise hours, minutes and seconds inserted into the
	/// SKILL_EVENT_TIME_HOUR template. It refreshes once per second of scaled time.
	/// </summary>
	public static IEnumerator CoRefreshTrial(GameObject go, Goods goods)
	{
		UILabel lblRemainTime = util.GetComponent<UILabel>(go, "event_hologram/time");

		while(true)
		{
			long remainTime = goods._userItemGoods.trialtime - TimeManager.GetCurrntUTCTime();
			if (remainTime > 86400)
			{
				lblRemainTime.text = StringManager.Instance().TimeToStrDay(remainTime, "SKILL_EVENT_TIME");
			}
			else
			{
				string strHMSWithKeyHour = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
				lblRemainTime.text = strHMSWithKeyHour;
			}
			
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Looks up the goods event buff for goods_id at this star grade that is active now. If found,
	/// it shows the badge with a color-tagged remaining time and the stat text formatted from
	/// stat_string_key_2 and stat_value. Otherwise it hides the badge.
	/// </summary>
	public static bool ShowBuffStatGoods(GameObject go_buff_stat, int goods_id, int star, bool show_remain_time = true)
	{
		if (go_buff_stat == null)
		{
			MLog.Log("ShowBuffStatGoods buff stat object null");
			return false;
		}

		EVENT_GRADE_STAT_BUFF_INFO stat_bufe_info = DataManager.instance.GetGoodsEventStatBuff(goods_id, star, TimeManager.GetCurrntUTCTime());
		if (stat_bufe_info != null)
		{
			go_buff_stat.SetActive(true);
			UILabel lblRemainTime = util.GetComponent<UILabel>(go_buff_stat, "event_hologram/time");
			UILabel lblTrialText = util.GetComponent<UILabel>(go_buff_stat, "event_hologram/event");
			long end_time = TimeManager.ToUTCTime(stat_bufe_info.end_time);
			long now_time = TimeManager.GetCurrntUTCTime();
			long remain_time = end_time - now_time;
			if (remain_time > 86400)
			{
				// [{0}]...[-] is NGUI's inline color markup: color_string_key opens a color and
				// [-] closes it.
				lblRemainTime.text = String.Format("[{0}]{1}[-]", stat_bufe_info.color_string_key, StringManager.Instance().TimeToStrDay(remain_time, "SKILL_EVENT_TIME"));
			}
			else
			{
				string strHMSWithKeyHour = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remain_time));
				lblRemainTime.text = String.Format("[{0}]{1}[-]", stat_bufe_info.color_string_key, strHMSWithKeyHour);
			}

			lblRemainTime.gameObject.SetActive(show_remain_time);
			lblTrialText.text = String.Format(StringManager.Instance().GetString(stat_bufe_info.stat_string_key_2), stat_bufe_info.stat_value);
		}
		else
		{
			go_buff_stat.SetActive(false);
		}

		// Returns activeInHierarchy, so the result is false under an inactive parent even when a
		// buff exists.
		return go_buff_stat.activeInHierarchy;
	}

	/// <summary>
	/// Free-use check for VIP privilege slot 1, which requires an item ID above 0 in the VIP row's
	/// slot. Once now is past vip_privilege_limittime, all three local used counters in GameGlobal
	/// are zeroed and true is returned. Before that, it returns true only while the slot's used
	/// count is below the row's count.
	/// </summary>
	public static bool IsAbleVipEnhanceFreeSkillCard()
	{
		VIP_INFO vip_info = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);
		if (vip_info != null &&
			vip_info.vipPrivilege[1].iteminfoID > 0)
		{
			if (TimeManager.GetCurrntUTCTime() > GameGlobal.Instance().privileageInfo.vip_privilege_limittime)
			{
				for (int i = 0; i < 3; ++i)
				{
					GameGlobal.Instance().privileageInfo.vip_privilege[i] = 0;
				}
				return true;
			}
			else if (GameGlobal.Instance().privileageInfo.vip_privilege[1] < vip_info.vipPrivilege[1].count)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same rule as the skill card check, for privilege slot 0.
	/// </summary>
	public static bool IsAbleVipEnhanceFreeCharacter()
	{
		VIP_INFO vip_info = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);
		if (vip_info != null &&
			vip_info.vipPrivilege[0].iteminfoID > 0)
		{
			if (TimeManager.GetCurrntUTCTime() > GameGlobal.Instance().privileageInfo.vip_privilege_limittime)
			{
				for (int i = 0; i < 3; ++i)
				{
					GameGlobal.Instance().privileageInfo.vip_privilege[i] = 0;
				}
				return true;
			}
			else if (GameGlobal.Instance().privileageInfo.vip_privilege[0] < vip_info.vipPrivilege[0].count)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// General form of the two checks above for any slot. vip_privilege_type must be a valid index
	/// into both the VIP row's privilege list and the user's counters. Past the limit time, any
	/// slot's check zeroes all three counters.
	/// </summary>
	public static bool IsAbleVipEnhanceFree(int vip_privilege_type)
	{
		VIP_INFO vip_info = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);
		if (vip_info != null &&
			vip_info.vipPrivilege[vip_privilege_type].iteminfoID > 0)
		{
			if (TimeManager.GetCurrntUTCTime() > GameGlobal.Instance().privileageInfo.vip_privilege_limittime)
			{
				for (int i = 0; i < 3; ++i)
				{
					GameGlobal.Instance().privileageInfo.vip_privilege[i] = 0;
				}
				return true;
			}
			else if (GameGlobal.Instance().privileageInfo.vip_privilege[vip_privilege_type] < vip_info.vipPrivilege[vip_privilege_type].count)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hides go; a null go is ignored.
	/// </summary>
	public static void MyCardOnOff(GameObject go)
	{
		if (go == null)
		{
			return;
		}

		go.SetActive(false);
	}

	/// <summary>
	/// Maps the play type's guild category: Minor gives ROOKIE, Major gives MASTER, and anything
	/// else, or an unknown play type, gives NONE.
	/// </summary>
	public static Define.PLAY_TYPE_GRADE GetPlayTypeGrade(Define.PLAY_TYPE playType)
	{
		PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(playType);
		if(category == null)
		{
			return Define.PLAY_TYPE_GRADE.NONE;
		}
		
		if(PlayTypeHelper.PlayTypeCategory.GuildType.None < category.guildType)
		{
			if(category.guildType == PlayTypeHelper.PlayTypeCategory.GuildType.Minor)
			{
				return Define.PLAY_TYPE_GRADE.ROOKIE;
			}
			else if(category.guildType == PlayTypeHelper.PlayTypeCategory.GuildType.Major)
			{
				return Define.PLAY_TYPE_GRADE.MASTER;
			}
		}
		
		return Define.PLAY_TYPE_GRADE.NONE;
	}

	/// <summary>
	/// Sets target's depth to the nearest UIPanel above it plus plusDepth. Example: a parent panel
	/// at depth 10 with plusDepth 2 gives 12.
	/// </summary>
	public static void RedepthPanel(UIPanel target, int plusDepth)
	{
		if(target == null)
		{
			return ;
		}
		
		Transform parent = target.transform.parent;
		if(parent == null)
		{
			return ;
		}
		
		// The search starts from the parent because GetComponentInParent also checks the object it
		// is called on and would otherwise return target itself.
		UIPanel parentPanel = parent.GetComponentInParent<UIPanel>();
		if(parentPanel == null)
		{
			return ;
		}
		
		target.depth = parentPanel.depth + plusDepth;
	}

	/// <summary>
	/// True only for play types with a known category that is not a team mode.
	/// </summary>
	public static bool CanQuickMatch(Define.PLAY_TYPE playType, long curJoy, bool win = false)
	{
		PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(playType);
		if(category == null)
		{
			return false;
		}
		
		if(category.isTeam == false)
		{
			return true;
		}
		
		return false;
	}

	public static GameGlobal.SCENE GetQuickMatchScene(Define.PLAY_TYPE playType)
	{
		return GameGlobal.SCENE.SCENE_CHANNEL;
	}

	public static bool IsNewbeStampUser()
	{
		// 뉴비라는 플래그 체크
		if (GameGlobal.Instance().monthStampInfo.isNewbe == false)
		{
			return false;
		}

		// 시간 체크
		long currentTime = TimeManager.GetCurrntUTCTime();
		long newbe_stamp_limittime = GameGlobal.Instance().monthStampInfo.newbeStampLimittime;
		// The limit time is exclusive: at exactly newbeStampLimittime the user no longer counts as
		// newbie.
		if (newbe_stamp_limittime <= currentTime)
		{
			return false;
		}

		return true;
	}

	public static bool IsCombackStampUser()
	{
		// 복귀유저 플래그 체크
		if (GameGlobal.Instance().monthStampInfo.comebackuserDate <= 0)
		{
			return false;
		}

		// 복귀유저 index
		COMEBACK_STAMP_USER_INFO comeback_stamp_info = DataManager.instance._comebackUserInfo;
		// Requires a comeback stamp index above 0 in the configuration as well as a positive
		// comeback date for the user.
		if (comeback_stamp_info.comebackStampIndex <= 0)
		{
			return false;
		}
	
		// 시간 체크
		long currentTime = TimeManager.GetCurrntUTCTime();
		long comeback_stamp_limittime = GameGlobal.Instance().monthStampInfo.comebackuserStampLimittime;
		// Unlike the newbie check, now equal to the limit time still counts; only a limit strictly
		// before now fails.
		if (comeback_stamp_limittime < currentTime)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Locked when the content's required level is above the user's level from GetUserLevel.
	/// Example: limit 10 locks level 9 but not level 10. Scenes without a case, and contents
	/// without a limit row, are never locked. Both guild scenes share the guild limit.
	/// </summary>
	public static bool IsUserLevelLocked(GameGlobal.SCENE scene)
	{
		int userLevel = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);

		switch (scene)
		{
			case GameGlobal.SCENE.SCENE_GOODS:
			{
				ContentLevelLimitInfo levelLimit = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GOODS);
				if (levelLimit == null)
				{
					return false;
				}
				return levelLimit.limitLevel > userLevel;
			}
			case GameGlobal.SCENE.SCENE_GUILD_CREATE:
			case GameGlobal.SCENE.SCENE_GUILD_AGIT:
			{
				ContentLevelLimitInfo levelLimit = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GUILD);
				if (levelLimit == null)
				{
					return false;
				}
				return levelLimit.limitLevel > userLevel;
			}
			case GameGlobal.SCENE.SCENE_COMPLETE:
			{
				ContentLevelLimitInfo levelLimit = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_CRAFT);
				if (levelLimit == null)
				{
					return false;
				}
				return levelLimit.limitLevel > userLevel;
			}
			case GameGlobal.SCENE.SCENE_TIMEBOX:
			{
				ContentLevelLimitInfo levelLimit = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_TIMECAPSULE);
				if (levelLimit == null)
				{
					return false;
				}
				return levelLimit.limitLevel > userLevel;
			}
		}

		return false;
	}

	/// <summary>
	/// Wraps IsUserLevelLocked and, outside the in-game scene, shows the lock toast. The goods case
	/// formats its string with the required level; the others pass the row's string ID to
	/// ShowToastID. Returns true whenever the scene is locked, with or without a toast.
	/// </summary>
	public static bool ProcessIsUserLevelLocked(GameGlobal.SCENE scene)
	{
		if (IsUserLevelLocked(scene))
		{
			if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
			{
				switch(scene)
				{
					case GameGlobal.SCENE.SCENE_GOODS:
					{
						ContentLevelLimitInfo levelLimit = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GOODS);
						PopupManager.ShowToast(string.Format(StringManager.Instance().GetString(levelLimit.stringIndex), levelLimit.limitLevel));
						break;
					}
					case GameGlobal.SCENE.SCENE_GUILD_CREATE:
					case GameGlobal.SCENE.SCENE_GUILD_AGIT:
					{
						PopupManager.ShowToastID(DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GUILD).stringIndex);
						break;
					}
					case GameGlobal.SCENE.SCENE_COMPLETE:
					{
						PopupManager.ShowToastID(DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_CRAFT).stringIndex);
						break;
					}
					case GameGlobal.SCENE.SCENE_TIMEBOX:
					{
						PopupManager.ShowToastID(DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_TIMECAPSULE).stringIndex);
						break;
					}
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Writes the LEVEL_LOCK text, formatted with level, into the "label" child, which must exist.
	/// </summary>
	public static void SetLevelLock(GameObject go, int level)
	{
		UILabel label = util.GetComponent<UILabel>(go, "label");
		label.text = StringManager.Instance().GetSpecialString("LEVEL_LOCK", level);
	}

	/// <summary>
	/// Returns the balance for a currency, pooling cash and paid cash as CheckWallet does. Types
	/// without a case, social points among them, return 0.
	/// </summary>
	public static long GetWalletCount(Define.ITEM_TYPE wallet_type)
	{
		switch (wallet_type)
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH:
			case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
			{
				return GameGlobal.Instance().WalletInfo.cash_value + GameGlobal.Instance().WalletInfo.cash_p_value;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
			{
				return GameGlobal.Instance().WalletInfo.gold_value;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_JOY:
			{
				return GameGlobal.Instance().WalletInfo.joy_value;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:
			{
				return GameGlobal.Instance().WalletInfo.mileage_value;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
			{
				return GameGlobal.Instance().WalletInfo.mystic_powder_value;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
			{
				return GameGlobal.Instance().WalletInfo.topaz_vlaue;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Blocks the toast during any tutorial and while an in-game loading object exists.
	/// </summary>
	public static bool CanWinningBoastToast()
	{
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() == true)
		{
			return false;
		}		

		if (GameGlobal.Instance().isIngameTutorial == true)
		{
			return false;
		}
		if (GameGlobal.Instance()._ingameLoading != null)
		{
			return false;
		}
		// The <= comparison relies on the SCENE enum order: SCENE_GAME and every scene with a
		// lower enum value block the toast.
		if (GameGlobal.Instance().GetCurrentScene() <= GameGlobal.SCENE.SCENE_GAME)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Picks the map ID of the channel with the most players... no: the map ID of the stats entry
	/// with the highest count for playType.
	/// </summary>
	public static int GetRecommendMatchingGuideMapID(P_GC_MATCH_CHANNEL_STATS p, Define.PLAY_TYPE playType)
	{
		//A. 인터셉터에서 해당 플레이 타입의 통계들과 채널수를 뽑아낸다.
		List<MATCH_CHANNEL_STATS> matchChannelList = new List<MATCH_CHANNEL_STATS>();
		// Only the first p.count entries of matchChannelStats are read.
		for (int i = 0; i < p.count; ++i)
		{
			if (p.matchChannelStats[i].playType != (int)playType)
			{
				continue;
			}
			matchChannelList.Add(p.matchChannelStats[i]);
		}
		
		//B. 만약 없으면 연습대전을 한다.
		if (matchChannelList.Count == 0)
		{
			return 1;
		}
		
		//C. 채널 수 비교하여 최대 값 뽑아낸다.
		matchChannelList.Sort((MATCH_CHANNEL_STATS lhs, MATCH_CHANNEL_STATS rhs) =>
		                      {
								// The negated comparison sorts by count in descending order.
								// List.Sort is unstable, so among equal counts any of the tied
								// maps may come first.
								return -(lhs.count.CompareTo(rhs.count));
			});

		return matchChannelList[0].mapID;
	}

	/// <summary>
	/// Newbie status needs a positive NEWBIE_LEVEL_LIMIT and an equipped skill level total below
	/// NEWBIE_SKILL_LEVEL_LIMIT. Given those, a level below the limit, no games played, or a win
	/// rate below NEWBIE_WIN_RATE_LIMIT makes it true. Example: 30 wins in 100 games gives winRate
	/// 30, so a limit of 40 returns true.
	/// </summary>
	public static bool IsNewbie()
	{
		int AgingLevel = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.NEWBIE_LEVEL_LIMIT);
		if (AgingLevel <= 0)
		{
			return false;
		}

		int equipSkillLevel = 0;
		for (int i = 0; i < GameGlobal.Instance().EquipInfo.skillList.skillList.Length; ++i)
		{
			USER_ITEM_SKILL userItemSkill = GameGlobal.Instance().EquipInfo.skillList.skillList[i];
			// Empty slots have seq 0 or below and add nothing. Each filled slot's card must be a
			// key of _itemSkillCardMap, or the indexer throws.
			if (userItemSkill.seq <= 0)
			{
				continue;
			}
			
			ITEM_SKILLCARD itemSkillCard = DataManager.instance._itemSkillCardMap[userItemSkill.iteminfo_skill_ID];
			equipSkillLevel += itemSkillCard.level;
		}

		int equipSkillLevelLimit = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.NEWBIE_SKILL_LEVEL_LIMIT);
		if (equipSkillLevelLimit <= equipSkillLevel)
		{
			return false;
		}

		int userLevel = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		if (AgingLevel > userLevel)
		{
			return true;
		}

		long win = GameGlobal.Instance().gameRecordInfo.totalWin;
		long gameTotal = win + GameGlobal.Instance().gameRecordInfo.totalLose;

		if (gameTotal == 0)
		{
			return true;
		}

		// The cast truncates, so 2 wins in 3 games gives 66, not 67.
		long winRate = (long)((double)win / (double)gameTotal * 100);

		int AgingWinRateLimit = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.NEWBIE_WIN_RATE_LIMIT);
		if (AgingWinRateLimit > winRate)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Latency bucket 1 maps to sprite _04, bucket 2 to _03, bucket 3 to _02, and any other index
	/// to _01. The buckets come from DataManager.GetPingLatencyIndex.
	/// </summary>
	public static string GetPingSpriteName(long latency)
	{
		int iPingIndex = DataManager.instance.GetPingLatencyIndex(latency);
		
		if (iPingIndex == 1)
		{
			return "lobby_ico_ping_04";
		}
		else if(iPingIndex == 2)
		{
			return "lobby_ico_ping_03";
		}
		else if(iPingIndex == 3)
		{
			return "lobby_ico_ping_02";
		}
		return "lobby_ico_ping_01";
	}

	/// <summary>
	/// Parses RRGGBBAA hex into a Color32, which converts implicitly to Color. Example: "FF800080"
	/// gives r 255, g 128, b 0, a 128. Null or any length other than 8 returns opaque black. A
	/// non-hex character makes Convert.ToByte throw.
	/// </summary>
	public static Color GetColorFromHexStr(string rgba)
	{
		if(rgba == null ||
		   rgba.Length != 8)
		{
			return Color.black;
		}
		byte r = System.Convert.ToByte(rgba.Substring(0, 2), 16);
		byte g = System.Convert.ToByte(rgba.Substring(2, 2), 16);
		byte b = System.Convert.ToByte(rgba.Substring(4, 2), 16);
		byte a = System.Convert.ToByte(rgba.Substring(6, 2), 16);
		return new Color32(r, g, b, a);
	}

	/// <summary>
	/// Walks the Animation's states in iteration order and returns the clip name at position
	/// find_index, or an empty string when the index is past the end.
	/// </summary>
	public static string GetAnimationClip(int find_index, Animation ani_array)
	{
		int index = 0;
		foreach (AnimationState ani in ani_array)
		{
			if (find_index == index)
			{
				return ani.clip.name;
			}
			index++;
		}
		return string.Empty;
	}

	/// <summary>
	/// Opens the item info popup for one item. grade defaults to 0 and level to 1.
	/// </summary>
	public static void ShowPopupItemGetInfo(int item_type, int item_info_id, int grade = 0, int level = 1)
	{
		POPUP_common_popup_item_get_info.ARG arg = new POPUP_common_popup_item_get_info.ARG();
		arg.itemType = item_type;
		arg.itemInfoID = item_info_id;
		arg.grade = grade;
		arg.level = level;
		PopupManager.ShowPopupEx(new PopupInfo() 
		                         {
			popupType = PopupManager.POPUPTYPE.ITEM_GET_INFO,
			arg = arg,
		});
	}

	/// <summary>
	/// Runs the type-specific package handler first and falls back to the plain item info popup
	/// only when the reward type has no handler.
	/// </summary>
	public static void OnPackageOrItemGetInfo(REWARD_ITEM_INFO reward)
	{
		if (util.OnPackage(reward) == false)
		{
			util.ShowPopupItemGetInfo(reward.reward_ItemType, reward.reward_iteminfoID);
		}
	}

	/// <summary>
	/// vipGrade is 1-based, so grade 1 reads _vipInfoList[0]. A reward whose grade_limit is not -1
	/// is enabled once vipGrade reaches that limit; otherwise the answer comes from the switch.
	/// Types without a case return false. Exceptions, such as a grade outside the list or a missing
	/// reward row, are logged and return false.
	/// </summary>
	public static bool IsVipRewardEnabled(VIP_REWARD_TYPE type, int vipGrade)
	{
		try
		{
			// Indexes with vipGrade - 1; a grade of 0 or one past the list throws and goes to the
			// catch below.
			VIP_INFO vipInfo = DataManager.instance._vipInfoList[vipGrade - 1];
			VipRewardsInfo vipRewardInfo = DataManager.instance.GetVipReward(type);

			if(vipRewardInfo.grade_limit != -1 && vipGrade >= vipRewardInfo.grade_limit)
			{
				return true;
			}
			
			switch(type)
			{
			case VIP_REWARD_TYPE.FREE_CHARGE_JOY:
				return vipInfo.freeChargeCount > 0;
	
			case VIP_REWARD_TYPE.SHIELD_JOY:
				return vipInfo.joyShieldCount > 0;

			case VIP_REWARD_TYPE.RECOVERY_JOY:
				return vipInfo.joyRecoveryCount > 0;
	
			case VIP_REWARD_TYPE.TRESURE_CUBE:
				return vipInfo.discountChargeTime_dice > 0;
	
			case VIP_REWARD_TYPE.CHARACTER_ENCHANT_DISCOUNT:
				return vipInfo.discountEnchant_character > 0;

			case VIP_REWARD_TYPE.ONEDAY_FREE_CHARACTER:
				return vipInfo.vipPrivilege[0].count > 0;
	
			case VIP_REWARD_TYPE.ONEDAY_FREE_SKILL:
				return vipInfo.vipPrivilege[1].count > 0;
	
			case VIP_REWARD_TYPE.ONEDAY_FREE_GOODS:
				return vipInfo.vipPrivilege[2].count > 0;
	
			case VIP_REWARD_TYPE.HIGHLIGHT_CHATTING_NAME:
				return vipInfo.use_vip_chatcolor;
	
			case VIP_REWARD_TYPE.USER_FRAME:
				return vipInfo.vip_uiframe_grade > 0;
	
			case VIP_REWARD_TYPE.GIFT_POINT:
			case VIP_REWARD_TYPE.DAYILY_REWARD:
			case VIP_REWARD_TYPE.DAYILY_STAMP:
			case VIP_REWARD_TYPE.GEM_PURCHASE_BONUS:
			case VIP_REWARD_TYPE.DICE_ENCHANT_DISCOUNT:
			case VIP_REWARD_TYPE.JOYMALL:
			case VIP_REWARD_TYPE.START_ITEM_RELEASE_LOCK:
			case VIP_REWARD_TYPE.DICE_DUST_DRAW:
			case VIP_REWARD_TYPE.SKILLCARD_DECK_INCREASE:
			case VIP_REWARD_TYPE.BUY_JOY:
			case VIP_REWARD_TYPE.VIP_CHARACTER_DRAW_RELEASE_LOCK:
			case VIP_REWARD_TYPE.VIP_SKILLCARD_DRAW_RELEASE_LOCK:
			case VIP_REWARD_TYPE.VIP_GOODS_DRAW_RELEASE_LOCK:
				// With grade_limit -1 this comparison is true for any grade that got past the list
				// lookup above.
				return vipGrade >= vipRewardInfo.grade_limit;
			}
		}
		catch (Exception ex)
		{
			MLog.LogError(ex);
		}

		return false;
	}

	/// <summary>
	/// True when the start package can be bought. Also true when a monthly limited package exists,
	/// the stored package record is for the current year and month, and at least one of its low,
	/// mid or high product IDs is 0 or below.
	/// </summary>
	public static bool HasBannerMallItem()
	{
		if(IapStartPackageHelper.CanBuy())
		{
			return true;
		}

		MONTHLY_LIMITED_PACKAGE monthLimitedPackageInfo = GameGlobal.Instance().AllMall.GetMonthLimitedInAppPackage();
		if(monthLimitedPackageInfo != null &&
		   GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_year == TimeManager.NowYear() &&
		   GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_month == TimeManager.NowMonth())
		{
			if(GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_low_product_id <= 0 ||
			   GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_mid_product_id <= 0 ||
			   GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_high_product_id <= 0)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Claimable when the current guide mission's value has reached its completion value and its
	/// reward flag rval is still false.
	/// </summary>
	public static bool CanReceiveRewardGuideMission()
	{
		MissionInfo guideMission = GetProgressingGuideMission();
		if(guideMission == null)
		{
			return false;
		}

		return (guideMission.cval >= guideMission.complete.value && !guideMission.rval);
	}

	/// <summary>
	/// True when any configured extra-reward guide mission exists in the mission dictionary, is
	/// completed, and has no entry with its sequence in the user's extra-reward list.
	/// </summary>
	public static bool CanReceiveExtraRewardGuideMission()
	{
		foreach(var v in DataManager.instance._lstMissionGuideExtraReward)
		{
			MissionInfo missionInfo = null;
			MissionPrimaryKey missionKey = new MissionPrimaryKey(Define.USER_MISSION_TYPE.MT_GUIDE, v.missionSeq);
			if(GameGlobal.Instance()._missionManager._dicMissionInfo.TryGetValue(missionKey, out missionInfo))
			{
				// FindIndex returns -1 when the mission has no entry, so isActive is false exactly
				// when no extra reward has been recorded for it.
				bool isActive = (GameGlobal.Instance()._missionManager._lstUserMissionGuideExtraReward.FindIndex(x => x.mission_seq == v.missionSeq) != -1) ? true : false;
				if(!isActive && missionInfo.IsCompleted())
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first guide mission, in the mission manager's list order, whose rval is false;
	/// null entries are logged and skipped. That list order decides which mission counts as
	/// current.
	/// </summary>
	public static MissionInfo GetProgressingGuideMission()
	{
		List<MissionInfo> lstMissionInfo = GameGlobal.Instance()._missionManager.GetMissionList(new Define.MISSION_CATEGORY[]{Define.MISSION_CATEGORY.MC_GUIDE});
		foreach(var missionInfo in lstMissionInfo)
		{
			if(missionInfo == null)
			{
				MLog.LogCritical("MissionInfo is null in MissionManager.Type.GUIDE");
				continue;
			}

			if(missionInfo.rval == false)
			{
				return missionInfo;
			}
		}

		return null;
	}

	/// <summary>
	/// True only when a current guide mission exists and its tutorial file name equals fileName.
	/// </summary>
	public static bool CanGuideMissionTutorial(string fileName)
	{
		if(GetProgressingGuideMission() == null)
		{
			return false;
		}
		else if(GetProgressingGuideMission().tutorial_filename == fileName)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static int GetVipDispLevel(int vipGrade)
	{
		return vipGrade;
	}

	/// <summary>
	/// Returns the server-provided recovery_able_joy only when the channel grade of the last game
	/// type allows joy recovery and the VIP level has recovery uses. lastGameType must be a key of
	/// _channelGradeInfoMap, or the indexer throws.
	/// </summary>
	public static long GetRecoverableJoy()
	{
		CHANNEL_GRADE_INFO channelGradeInfo = DataManager.instance._channelGradeInfoMap[GameGlobal.Instance().gameRecordInfo.lastGameType];
		if (channelGradeInfo.joyRecovery <= 0)
		{
			return 0;
		}

		if(GameGlobal.Instance().curUserVipInfo.joyRecoveryCount <= 0)
		{
			return 0;
		}

		return GameGlobal.Instance().gameRecordInfo.recovery_able_joy;
	}

	/// <summary>
	/// Writes every recommend mall entry as "productID;endDate|" into one PlayerPrefs string,
	/// replacing the previous value; for example, two items give "12;100|34;200|". The entry order
	/// follows the dictionary's enumeration order.
	/// </summary>
	public static void UpdateRecommendShopMarkList()
	{
		string mallIDlist = string.Empty;
		Dictionary<int, MALL_INFO> dicMallInfo = GameGlobal.Instance().AllMall.GetMallInfoDictionary(Define.MALL_TYPE.MALL_TYPE_RECOMMEND, 0);
		foreach(var iter in dicMallInfo)
		{
			mallIDlist += (iter.Value.productID + ";" + iter.Value.endDate + "|");
		}

		PlayerPrefs.SetString("RECOMMEND_SHOP_MARK_LIST", mallIDlist);
	}

	/// <summary>
	/// Uses reflection over obj's public and private instance fields to blank UILabel text,
	/// MojitoLocalize text, UITexture textures and UISprite names. A field must be declared with
	/// exactly one of those types; fields declared with a derived type are skipped. GetFields on
	/// the runtime type does not list private fields declared in base classes.
	/// </summary>
	public static void SetEmpty(object obj)
	{
		Type oType = obj.GetType();
		FieldInfo[] info = oType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		foreach(FieldInfo field in info)
		{
			if(field.FieldType == typeof(UILabel))
			{
				UILabel label = field.GetValue(obj) as UILabel;
				if(label != null)
				{
					label.text = string.Empty;
				}
			}
			else if(field.FieldType == typeof(MojitoLocalize))
			{
				MojitoLocalize mojitoLocalize = field.GetValue(obj) as MojitoLocalize;
				if(mojitoLocalize != null)
				{
					mojitoLocalize.SetText(string.Empty);
				}
			}
			else if(field.FieldType == typeof(UITexture))
			{
				UITexture tex = field.GetValue(obj) as UITexture;
				if(tex != null)
				{
					tex.mainTexture = null;
				}
			}
			else if(field.FieldType == typeof(UISprite))
			{
				UISprite sp = field.GetValue(obj) as UISprite;
				if(sp != null)
				{
					sp.spriteName = null;
				}
			}
		}
	}

	/// <summary>
	/// Joins names from the root down to go with "/", for example "UIRoot/Panel/Button", with no
	/// leading slash. A null go gives an empty string.
	/// </summary>
	public static string GetFullPath(GameObject go)
	{
		if(go == null)
		{
			return string.Empty;
		}
		
		string path = go.name;

		Transform tr = go.transform;
		while(tr.parent != null)
		{
			path = tr.parent.name + "/" + path;
			tr = tr.parent;
		}

		return path;
	}

	/// <summary>
	/// Writes srcScale with x negated when flip is set, so (2,1,1) becomes (-2,1,1), and passes
	/// that x to the _PivotFactor float on every renderer's material underneath, inactive ones
	/// included. srcScale must be the unflipped scale, so a call with flip false restores it.
	/// </summary>
	public static void FlipMesh(GameObject renderObject, bool flip, Vector3 srcScale)
	{
		float flip_scale = srcScale.x;

		if(flip == true)
		{
			flip_scale = -1 * srcScale.x;
		}
		
		srcScale.x = flip_scale;
		renderObject.transform.localScale = srcScale;

		Renderer[] renders = renderObject.GetComponentsInChildren<Renderer>(true);
		for(int i = 0; i < renders.Length; ++i)
		{
			renders[i].material.SetFloat("_PivotFactor", flip_scale);
		}
	}

	// Move cause of a skill card that sets the destination; the first step then takes Next(), as
	// direction_player does for cause 2013.
	public enum DIRECTION_TYPE
	{
		DIRECTION_USING_SKILLCARD_DEST = 2013,
	}

	/// <summary>
	/// Result of IsPackage: NONE for types without a handler, DETAIL when a ticket's detail row has
	/// no -1 in lstTicketContainsID, and INFO otherwise.
	/// </summary>
	public enum PACKAGE_TYPE
	{
		NONE = 0,
		INFO = 1,
		DETAIL = 2,
	}
	/// <summary>
	/// Filled lazily by MakePackageDetail on first use by IsPackage or OnPackage; maps reward item
	/// types to the action that opens their info popup.
	/// </summary>
	private static Dictionary<Define.ITEM_TYPE, Action<REWARD_ITEM_INFO>> _mapPackageDetail = null;
	
	/// <summary>
	/// Predicts which kind of popup OnPackage would open, without opening anything. The ticket
	/// branches mirror the checks in the matching handlers, so the two must change together.
	/// </summary>
	public static PACKAGE_TYPE IsPackage(REWARD_ITEM_INFO reward)
	{
		if (_mapPackageDetail == null)
		{
			_mapPackageDetail = new Dictionary<Define.ITEM_TYPE, Action<REWARD_ITEM_INFO>>();
			MakePackageDetail();
		}
		
		Define.ITEM_TYPE type = (Define.ITEM_TYPE)reward.reward_ItemType;
		if (_mapPackageDetail.ContainsKey(type))
		{
			if (type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
			{
				if (DataManager.instance._itemCharacterTicketMap.ContainsKey(reward.reward_iteminfoID) &&
				    0 < DataManager.instance._itemCharacterTicketMap[reward.reward_iteminfoID].itemCharacterID)
				{
					return PACKAGE_TYPE.INFO;
				}
				else if (DataManager.instance._mapTicketDetail_Character.ContainsKey(reward.reward_iteminfoID))
				{
					TICKET_DETAIL_CHAR_INFO detail_info = DataManager.instance._mapTicketDetail_Character[reward.reward_iteminfoID];
					if (detail_info.lstTicketContainsID.Contains(-1) == false)
					{
						return PACKAGE_TYPE.DETAIL;
					}
				}
				return PACKAGE_TYPE.INFO;
			}
			else if (type == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
			{
				if (DataManager.instance._mapTicketDetail_SkillCard.ContainsKey(reward.reward_iteminfoID))
				{
					TICKET_DETAIL_INFO detail_info = DataManager.instance._mapTicketDetail_SkillCard[reward.reward_iteminfoID];
					if (detail_info.lstTicketContainsID.Contains(-1) == false)
					{
						return PACKAGE_TYPE.DETAIL;
					}
				}
				return PACKAGE_TYPE.INFO;
			}
			else if (type == Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET)
			{
				if (DataManager.instance._mapTicketDetail_Goods.ContainsKey(reward.reward_iteminfoID))
				{
					TICKET_DETAIL_INFO detail_info = DataManager.instance._mapTicketDetail_Goods[reward.reward_iteminfoID];
					if (detail_info.lstTicketContainsID.Contains(-1) == false)
					{
						return PACKAGE_TYPE.DETAIL;
					}
				}
				return PACKAGE_TYPE.INFO;
			}
			return PACKAGE_TYPE.INFO;
		}
		
		return PACKAGE_TYPE.NONE;
	}

	/// <summary>
	/// Runs the reward type's handler and returns true, or returns false for a type without one so
	/// the caller can fall back.
	/// </summary>
	public static bool OnPackage(REWARD_ITEM_INFO reward)
	{
		if (_mapPackageDetail == null)
		{
			_mapPackageDetail = new Dictionary<Define.ITEM_TYPE, Action<REWARD_ITEM_INFO>>();
			MakePackageDetail();
		}
		
		Define.ITEM_TYPE type = (Define.ITEM_TYPE)reward.reward_ItemType;
		if (_mapPackageDetail.ContainsKey(type))
		{
			_mapPackageDetail[type](reward);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Registers one handler per reward type. Dictionary.Add throws on a duplicate key, so this
	/// must run only once; the null checks in IsPackage and OnPackage ensure that.
	/// </summary>
	private static void MakePackageDetail()
	{
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET, (reward) =>
		                      {
			// A character ticket naming a single character shows that character's info at the
			// ticket's grade. itemCharacterID must resolve to an existing character, because the
			// out value is used directly.
			if (DataManager.instance._itemCharacterTicketMap.ContainsKey(reward.reward_iteminfoID) &&
			    0 < DataManager.instance._itemCharacterTicketMap[reward.reward_iteminfoID].itemCharacterID)
			{
				ITEM_CHARACTER_TICKET item_character_ticket = DataManager.instance._itemCharacterTicketMap[reward.reward_iteminfoID];
				ITEM_CHARACTER itemCharacter;
				DataManager.instance.GetItemInfo(item_character_ticket.itemCharacterID, out itemCharacter);
				
				util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, itemCharacter.itemInfoID, item_character_ticket.itemCharacterGrade);
			}
			else if (DataManager.instance._mapTicketDetail_Character.ContainsKey(reward.reward_iteminfoID))
			{
				TICKET_DETAIL_CHAR_INFO detail_info = DataManager.instance._mapTicketDetail_Character[reward.reward_iteminfoID];
				if (detail_info.lstTicketContainsID.Contains(-1) == false)
				{
					POPUP_complete_character_info popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.CHARACTER_TICKET_INFO) as POPUP_complete_character_info;
					// The detail popup opens only when one of that type is not already shown.
					// Either way the handler returns without the plain item popup.
					if (popup == null)
					{
						PopupManager.ShowPopupEx (new PopupInfo () 
						                          {
							popupType = PopupManager.POPUPTYPE.CHARACTER_TICKET_INFO,
							arg = reward.reward_iteminfoID,
						});
					}

					return ;
				}
			}
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET, reward.reward_iteminfoID);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (reward) =>
		                      {
			// reward_iteminfo_value is passed as the grade for character rewards.
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, reward.reward_iteminfoID, (int)reward.reward_iteminfo_value);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, (reward) =>
		                      {
			ITEM_SKILLCARD item_skillcard;
			if (DataManager.instance.GetItemInfo(reward.reward_iteminfoID, out item_skillcard))
			{
				util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, reward.reward_iteminfoID, item_skillcard.level);
			}
			else
			{
				MLog.LogError("Didn't find SkillCard Data");
			}
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, (reward) =>
		                      {
			if (DataManager.instance._mapTicketDetail_SkillCard.ContainsKey(reward.reward_iteminfoID))
			{
				TICKET_DETAIL_INFO detail_info = DataManager.instance._mapTicketDetail_SkillCard[reward.reward_iteminfoID];
				if (detail_info.lstTicketContainsID.Contains(-1) == false)
				{
					POPUP_skillcard_popup_luxury_info popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_SHOP_SKILL_INFO) as POPUP_skillcard_popup_luxury_info;
					if (popup == null)
					{
						PopupManager.ShowPopupEx (new PopupInfo () 
						                          {
							popupType = PopupManager.POPUPTYPE.LUXURY_SHOP_SKILL_INFO,
							arg = reward.reward_iteminfoID,
						});
					}

					return ;
				}
			}
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, reward.reward_iteminfoID);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_GOODS, (reward) =>
		                      {
			ITEM_GOODS item_goods;
			if (DataManager.instance.GetItemInfo(reward.reward_iteminfoID, out item_goods))
			{
				util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_GOODS, reward.reward_iteminfoID, item_goods.grade);
			}
			else
			{
				MLog.LogError("Didn't find Goods Data");
			}
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET, (reward) =>
		                      {
			if (DataManager.instance._mapTicketDetail_Goods.ContainsKey(reward.reward_iteminfoID))
			{
				TICKET_DETAIL_INFO detail_info = DataManager.instance._mapTicketDetail_Goods[reward.reward_iteminfoID];
				if (detail_info.lstTicketContainsID.Contains(-1) == false)
				{
					POPUP_goods_popup_luxury_info popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_SHOP_GOODS_INFO) as POPUP_goods_popup_luxury_info;
					if (popup == null)
					{
						PopupManager.ShowPopupEx (new PopupInfo () 
						                          {
							popupType = PopupManager.POPUPTYPE.LUXURY_SHOP_GOODS_INFO,
							arg = reward.reward_iteminfoID,
						});
					}
					return ;
				}
			}
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET, reward.reward_iteminfoID);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET, (reward) =>
		                      {
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET, reward.reward_iteminfoID);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX, (reward) =>
		                      {
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX, reward.reward_iteminfoID);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_INSTANCE, (reward) =>
		                      {
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_INSTANCE, reward.reward_iteminfoID);
		});
		
		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, (reward) =>
		                      {
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, reward.reward_iteminfoID);
		});


        _mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT, (reward) =>
                              {
            util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT, reward.reward_iteminfoID);
		});

		_mapPackageDetail.Add(Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX, (reward) =>
		                      {
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX, reward.reward_iteminfoID);
		});
	}

	/// <summary>
	/// Opens the package contents popup with the reward list and display name.
	/// </summary>
	public static void ShowPackagePopup(REWARD_ITEM_INFO[] rewardItemInfos, string packageName)
	{
		POPUP_common_popup_package_info.Arg arg = new POPUP_common_popup_package_info.Arg();
		arg.rewardItemInfos = rewardItemInfos;
		arg.packageName = packageName;
		
		PopupManager.ShowPopupEx (new PopupInfo () 
		                          {
			popupType = PopupManager.POPUPTYPE.COMMON_POPUP_PACKAGE_INFO,
			arg = arg,
		});
	}

	/// <summary>
	/// Adds a component of original's runtime type to destination and copies its public fields by
	/// reflection. Properties and non-public fields are not copied.
	/// </summary>
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		
		return copy as T;
	}

	/// <summary>
	/// Copies writable properties and all fields declared on comp's exact type from other into
	/// comp; DeclaredOnly leaves inherited members out. Returns null when the runtime types differ,
	/// and comp otherwise.
	/// </summary>
	public static T GetCopyOf<T>(this Component comp, T other) where T : Component
	{
		Type type = comp.GetType();
		if (type != other.GetType())
		{
			return null; // type mis-match
		}

		System.Reflection.BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
		PropertyInfo[] pinfos = type.GetProperties(flags);
		foreach (var pinfo in pinfos) {
			if (pinfo.CanWrite) {
				try {
					pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
				}
				catch { } // In case of NotImplementedException being thrown. For some reason specifying that
						  // exception didn't seem to catch it, so I didn't catch anything specific.
			}
		}
		
		FieldInfo[] finfos = type.GetFields(flags);
		foreach (var finfo in finfos) {
			finfo.SetValue(comp, finfo.GetValue(other));
		}
		
		return comp as T;
	}

	/// <summary>
	/// True while customEventInfo.eventEndTime is still in the future.
	/// </summary>
	public static bool IsTenTenEventTime()
	{
		long endtime = GameGlobal.Instance().customEventInfo.eventEndTime;
		long remain = endtime - TimeManager.GetCurrntUTCTime();
		
		if(0 >= remain)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Last client error stored as 10000 plus the raw code; -1 until SetLastError runs.
	/// </summary>
	private static int _clientLastError = -1;
	/// <summary>
	/// Maps a code without storing it; for example, 5 becomes 10005.
	/// </summary>
	public static int GetClientErrorCode(int errorCode)
	{
		return 10000 + errorCode;
	}

	public static void SetLastError(int errorCode)
	{
		_clientLastError = 10000 + errorCode;
	}

	/// <summary>
	/// Formats the stored code in parentheses, for example "(10005)", or "(-1)" before any error is
	/// set.
	/// </summary>
	public static string GetLastError()
	{
		return "(" + _clientLastError.ToString() + ")";
	}

	/// <summary>
	/// Plays each named clip in order and waits for each to finish before starting the next, then
	/// calls finishcallback with the component. WaitAnimation returns at once for a missing clip,
	/// so the sequence moves on to the next name.
	/// </summary>
	public static IEnumerator ProgressivePlayAnimation(Animation aniComp, string[] aniNameList, System.Action<Animation> finishcallback = null)
	{
		if(aniComp == null || aniNameList == null)
		{
			yield break;
		}

		for(int i = 0 ; i < aniNameList.Length ; ++i)
		{
			yield return util.WaitAnimation(aniComp, aniNameList[i]);
		}

		if(finishcallback != null)
		{
			finishcallback(aniComp);
		}
	}

	/// <summary>
	/// Encrypts the account sequence with DradevoCrypto.AESEncrypt, inserts it into the customer
	/// center URL template from the URL table, and opens the result with Application.OpenURL.
	/// </summary>
	public static void ShowCustomerCenterPopup()
	{
		string encodedUserKey = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
		string CC_url = StringManager.Instance().GetSpecialString(DataManager.instance.GetUrl(Define.eURL_TYPE.CUSTOMER_CENTER), encodedUserKey);
		Application.OpenURL(CC_url);
	}

	/// <summary>
	/// True only when every equipped skill slot has a seq above 0; a single empty slot makes it
	/// false.
	/// </summary>
	public static bool IsValidEquipSkillCard()
	{
		int finded = Array.FindIndex(GameGlobal.Instance().EquipInfo.skillList.skillList, x => x.seq <= 0);
		return finded == -1;
	}

	/// <summary>
	/// Scrolls a UIScrollView to a normalized position on its movement axis through the matching
	/// scroll bar. A view without a bar gets a UIProgressBar added to its own object and assigned
	/// as that bar. Set then updates the bar, and OnScrollBar moves the content to match.
	/// </summary>
	public static void MoveScroll(UIScrollView scrollView, float value)
	{
		bool isVerticalMove = (scrollView.movement == UIScrollView.Movement.Vertical);

		UIProgressBar scrollBar = null;
		if(isVerticalMove)
		{
			scrollBar = scrollView.verticalScrollBar;
		}
		else
		{
			scrollBar = scrollView.horizontalScrollBar;
		}

		if(scrollBar == null)
		{
			scrollBar = scrollView.gameObject.AddComponent<UIProgressBar>();
			scrollBar.value = -1.0f;
			
			if(isVerticalMove)
			{
				scrollView.verticalScrollBar = scrollBar;
			}
			else
			{
				scrollView.horizontalScrollBar = scrollBar;
			}
		}
		
		scrollBar.Set(value, true);
		scrollView.OnScrollBar();
	}
	
	/// <summary>
	/// Where the target cell should land in the view for MoveGrid: at the leading edge, centered,
	/// or at the trailing edge.
	/// </summary>
	public enum MOVE_GRID_TYPE
	{
		START = 0,
		CENTER = 1,
		END = 2,
	}
	
	/// <summary>
	/// Scrolls so the cell at index lands where moveType asks. Only active children are counted,
	/// and index is clamped to the last one. The offset is index * cellSize, minus half the spare
	/// view for CENTER or all of it for END, clamped to [0, content size - view size]. Example:
	/// cells of 100, a view of 400, 10 cells, index 5, CENTER: 500 - 150 = 350, which lies inside 0
	/// to 600.
	/// </summary>
	public static void MoveGrid(UIGrid grid, int index, MOVE_GRID_TYPE moveType = MOVE_GRID_TYPE.CENTER)
	{
		UIScrollView scrollView = grid.transform.GetComponentInParent<UIScrollView>();
		bool isVerticalMove = (scrollView.movement == UIScrollView.Movement.Vertical);

		float cellSize = (isVerticalMove) ? grid.cellHeight : grid.cellWidth;
		float gridViewSize = (isVerticalMove) ? scrollView.panel.baseClipRegion.w : scrollView.panel.baseClipRegion.z;

		int gridCnt = 0;
		for(int i = 0; i < grid.transform.childCount; ++i)
		{
			if(grid.transform.GetChild(i).gameObject.activeSelf == false)
			{
				continue;
			}

			++gridCnt;
		}

		grid.GetChildList();
		// Max with 0 keeps the index at 0 when no child is active.
		int maxIdx = Mathf.Max((0), (gridCnt - 1));
		index = Mathf.Min(index, maxIdx);
		
		// The offset assumes every cell has the same size and the grid starts at the view's start
		// edge.
		float newPosition = index * cellSize;
		if (moveType == MOVE_GRID_TYPE.CENTER)
		{
			newPosition -= (gridViewSize - cellSize) * 0.5f;
		}
		else if (moveType == MOVE_GRID_TYPE.END)
		{
			newPosition -= (gridViewSize - cellSize);
		}

		float maxPosition = (gridCnt * cellSize) - gridViewSize;
		maxPosition = Mathf.Max(0, maxPosition);
		newPosition = Mathf.Min(maxPosition, newPosition);
		newPosition = Mathf.Max(0, newPosition);

		Vector3 newOffset = Vector3.zero;
		if(isVerticalMove)
		{
			newOffset.y = newPosition;
		}
		else
		{
			newOffset.x = -newPosition;
		}

		// ResetPosition comes first, so MoveRelative applies the offset from the start position
		// rather than from the current scroll.
		scrollView.ResetPosition();
		scrollView.MoveRelative(newOffset);
	}

	/// <summary>
	/// Current nesting depth during LogObjValueRecursively. Past _logObjTabLevelMax an object is
	/// printed with ToString only, which also stops reference cycles from recursing further.
	/// </summary>
	public static int _logObjTabLevel = 0;
	public const int _logObjTabLevelMax = 6;
	/// <summary>
	/// Shared buffer reused by every LogObj call and emptied before and after each one.
	/// </summary>
	private static StringBuilder _sbLog = new StringBuilder();
	/// <summary>
	/// Appends a text dump of obj to sb, indenting two spaces per nesting level. Value types, and
	/// anything past the depth limit, are printed with ToString. Byte arrays go through
	/// Utility.ByteToString, other arrays are dumped item by item with "[i]" prefixes, and classes
	/// field by field with "name:" prefixes.
	/// </summary>
	public static void LogObjValueRecursively(object obj, StringBuilder sb)
	{
		if(obj == null)
		{
			sb.AppendLine("null");
			return ;
		}

		Type type = obj.GetType();
		// Depth is checked before the array and class branches, so the limit caps recursion
		// through both.
		if(type.IsValueType || _logObjTabLevel > _logObjTabLevelMax)
		{
			sb.AppendLine(obj.ToString());
			return ;
		}
		else if(type.IsArray)
		{
			if(type == typeof(byte[]))
			{
				sb.AppendLine(Utility.ByteToString(obj as byte[], -1));
			}
			else
			{
				sb.AppendLine(String.Format("ARRAY:{0}", type));

				IEnumerator itor = (obj as IEnumerable).GetEnumerator();
				int i = 0;

				++_logObjTabLevel;
				while(itor.MoveNext())
				{
					for(int j = 0; j < _logObjTabLevel; ++j)
					{
						sb.Append("  ");
					}

					sb.Append(String.Format("[{0}]", i));
					LogObjValueRecursively(itor.Current, sb);
					++i;
				}

				--_logObjTabLevel;
			}
		}
		else if(type.IsClass)
		{
			sb.AppendLine(String.Format("CLASS:{0}", type));

			FieldInfo[] infos = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			IEnumerator itor = infos.GetEnumerator();

			++_logObjTabLevel;
			while(itor.MoveNext())
			{
				for(int i = 0; i < _logObjTabLevel; ++i)
				{
					sb.Append("  ");
				}

				FieldInfo info = itor.Current as FieldInfo;
				sb.Append(String.Format("{0}:", info.Name.ToString()));

				LogObjValueRecursively(info.GetValue(obj), sb);
			}

			--_logObjTabLevel;
		}
	}

	/// <summary>
	/// Resets the depth and the buffer, dumps obj starting on a new line, logs the text through
	/// MLog, and empties the buffer again.
	/// </summary>
	public static void LogObj(object obj)
	{
		_logObjTabLevel = 0;
		_sbLog.Length = 0;
		_sbLog.AppendLine();
		LogObjValueRecursively(obj, _sbLog);
		MLog.Log(_sbLog.ToString());
		_sbLog.Length = 0;
	}

	/// <summary>
	/// A package is unavailable when the product ID field for the configured market is "-1", or
	/// when CheckSubDollarPricing rejects it. Markets without a branch only get the pricing check.
	/// </summary>
	public static bool IsEnableIAPPackageInfo(IAP_PACKAGE_INFO packageInfo)
	{
		if(DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE ||
		   DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.UC ||
		   DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_IN ||
		   DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_AMAZON)
		{
			if (packageInfo.productID_Google == "-1")
			{
				return false;
			}
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.ONESTORE)
		{
			if (packageInfo.productID_OneMarket == "-1")
			{
				return false;
			}
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_ALL)
		{
			if(packageInfo.productID_Google == "-1")
			{
				return false;
			}
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.APPSTORE)
		{
			if (packageInfo.productID_Apple == "-1")
			{
				return false;
			}
		}

		// 달러 계산
		if (!CheckSubDollarPricing(packageInfo))
			return false;

		return true;
	}
	
	/// <summary>
	/// Same per-market product ID test for a single IAP item, without the pricing check.
	/// </summary>
	public static bool IsEnableIAPInfo(IAP_INFO iapInfo)
	{
		if(DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE ||
		   DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.UC ||
		   DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_IN ||
		   DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_AMAZON)
		{
			if (iapInfo.productID_Google == "-1")
			{
				return false;
			}
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.ONESTORE)
		{
			if (iapInfo.productID_OneMarket == "-1")
			{
				return false;
			}
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_ALL)
		{
			if(iapInfo.productID_Google == "-1")
			{
				return false;
			}
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.APPSTORE)
		{
			if (iapInfo.productID_Apple == "-1")
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Linear search by exact name; returns null when no sprite matches.
	/// </summary>
	public static Sprite FindSpriteByName(Sprite[] spriteList, string spriteName)
	{
		for(int i = 0; i < spriteList.Length; ++i)
		{
			if(spriteList[i].name == spriteName)
			{
				return spriteList[i];
			}
		}

		return null;
	}	

	/// <summary>
	/// Animator version of DelayDeactiveByAnimation. It activates go, plays the state with the
	/// clip's name from its start on layer 0, and deactivates go when the state reaches
	/// normalizedTime 1 or layer 0 leaves it. go is hidden at once when the controller, its clips
	/// or the named clip is missing.
	/// </summary>
	public static IEnumerator DelayDeactiveByAnimator(GameObject go, Animator ani, string name)
	{
		go.SetActive(true);
		
		if (ani == null ||
		    ani.runtimeAnimatorController == null ||
		    ani.runtimeAnimatorController.animationClips == null)
		{
			go.SetActive(false);
			yield break;
		}
		
		bool findAniclip = false;
		for (int i = 0; i < ani.runtimeAnimatorController.animationClips.Length; i++)
		{
			AnimationClip clip = ani.runtimeAnimatorController.animationClips[i];
			if (clip.name == name)
			{
				findAniclip = true;
				break;
			}
		}
		
		if (findAniclip == false)
		{
			go.SetActive(false);
			yield break;
		}
		
		ani.Play(name, -1, 0);
		ani.Update(0f);
		AnimatorStateInfo state = ani.GetCurrentAnimatorStateInfo(0);
		
		do
		{
			yield return new WaitForEndOfFrame();
			state = ani.GetCurrentAnimatorStateInfo(0);
		}
		while(state.normalizedTime < 1 && state.IsName(name));
		
		go.SetActive(false);
	}

	/// <summary>
	/// Sub-dollar lookups use the lowercased productID_Google for every market.
	/// </summary>
	public static bool IsSubDollarPriceProduct(IAP_PACKAGE_INFO packageInfo)
	{
		return DataManager.instance._mapSubDollarPricingInfo.ContainsKey(packageInfo.productID_Google.ToLower());
	}

	/// <summary>
	/// Returns the pricing entry whose _currency contains the product's store currency, or null
	/// when the billing controller reports an empty currency or no entry matches. The product must
	/// be in _mapSubDollarPricingInfo, or the indexer throws; IsSubDollarPriceProduct checks that.
	/// </summary>
	public static SUB_DOLLAR_PRICING_INFO.SUB_PRICING_INFO GetSubDollarPriceInfo(IAP_PACKAGE_INFO packageInfo)
	{
		string packageInfoCurrency = DradevoBillingController.instance.GetIapPackageCurrency(packageInfo.productID_Google.ToLower());

		if(packageInfoCurrency == string.Empty)
			return null;

		SUB_DOLLAR_PRICING_INFO info = DataManager.instance._mapSubDollarPricingInfo[packageInfo.productID_Google.ToLower()];
		if (info != null)
		{
			return info._pricingInfoList.Find(x => x._currency.Contains(packageInfoCurrency) == true);
		}

		return null;
	}

	/// <summary>
	/// Products absent from the sub-dollar table always pass. A listed product passes only when the
	/// billing controller reports its currency and some pricing entry's _currency contains that
	/// text; for example, "KRW" passes only if an entry's currency string includes "KRW".
	/// </summary>
	public static bool CheckSubDollarPricing(IAP_PACKAGE_INFO packageInfo)
	{
		if (DataManager.instance._mapSubDollarPricingInfo.ContainsKey(packageInfo.productID_Google.ToLower()))
		{
			string packageInfoCurrency = DradevoBillingController.instance.GetIapPackageCurrency(packageInfo.productID_Google.ToLower());

			if(packageInfoCurrency == string.Empty)
				return false;

			SUB_DOLLAR_PRICING_INFO info = DataManager.instance._mapSubDollarPricingInfo[packageInfo.productID_Google.ToLower()];
			if (info != null)
			{
				SUB_DOLLAR_PRICING_INFO.SUB_PRICING_INFO pricingInfo = info._pricingInfoList.Find(x => x._currency.Contains(packageInfoCurrency) == true);

				if (pricingInfo == null)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Item types in the case list count as wallet types; every other type returns false.
	/// </summary>
	public static bool IsWalletType(Define.ITEM_TYPE type)
	{
		//CHANNEL_TICKET은 DIRECT_MOVE_TYPE 충전으로 보내야 한다.
		switch(type)
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET:
		case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:
		case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
		case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
		case Define.ITEM_TYPE.ITEM_TYPE_CRAFT:
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL:
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_TICKET:
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:
		case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:
		case Define.ITEM_TYPE.ITEM_TYPE_INSTANCE:
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Comparison helper that orders items matching the predicate first: -1 when only lhs matches,
	/// 1 when only rhs matches, and 0 when both or neither match, which leaves ties to the caller's
	/// next key.
	/// </summary>
	public static int BoolCompare<T>(T lhs, T rhs, Predicate<T> match)
	{
		bool bLhs = match(lhs);
		bool bRhs = match(rhs);
		
		bool isEqual = (bLhs && bRhs);
		if (!isEqual && bLhs)
		{
			return -1;
		}
		else if (!isEqual && bRhs)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Half-open window, start inclusive and end exclusive; for example, start 10 and end 20 accept
	/// 10 through 19.
	/// </summary>
	public static bool CheckInTime(long startTime, long endTime, long checkTime)
	{
		if (startTime <= checkTime && checkTime < endTime)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Dictionary.TryGetValue that logs a missing key together with the calling method, file and
	/// line.
	/// </summary>
	public static bool TryGetValue<TKey, TValue>(Dictionary<TKey, TValue> dic, TKey key, out TValue outValue)
	{
		bool ret = dic.TryGetValue(key, out outValue);
		if (ret == false)
		{
			System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(true);
			System.Diagnostics.StackFrame[] frames = trace.GetFrames();
			string log = null;
			if (1 <= trace.FrameCount)
			{
				// frames[0] is this method, so frames[1] is its caller. StackTrace(true) supplies
				// file and line only when debug symbols are available.
				log = String.Format("Invalid dictionary key:{0}. from {1}():{2}:{3}", key, frames[1].GetMethod().Name, frames[1].GetFileName(), frames[1].GetFileLineNumber());
			}
			else
			{
				log = String.Format("Invalid dictionary key:{0}. from {1}", key, dic);
			}
			MLog.LogError(log);
		}
		return ret;
	}

	/// <summary>
	/// Searches each child's subtree in child order, inactive objects included, and skips target's
	/// own components. Returns default(T) when nothing is found.
	/// </summary>
	public static T GetComponentInChildrenExceptMe<T>(Transform target)
	{
		for (int i = 0; i < target.childCount; ++i)
		{
			T childComponent = target.GetChild(i).GetComponentInChildren<T>(true);
			if (childComponent != null)
			{
				return childComponent;
			}
		}
		
		return default(T);
	}

	/// <summary>
	/// When the universe channel setting is not 1, this always returns true. Otherwise it is true
	/// when now falls in either of the two phases, each running from startSecond up to, but not
	/// including, endSecond seconds after TimeManager.NowDayTime(). Example: a phase of 3600 to
	/// 7200 covers offsets 3600 through 7199.
	/// </summary>
	public static bool IsUniverseTime()
	{
		//모든 유니버셜 체크는 이 함수에서 한다.
		if(DataManager.instance._channelOpenInfo.isUseUniverseChannel != 1)
		{
			return true;
		}

		long curTime = TimeManager.GetCurrntUTCTime();
		long dayTime = TimeManager.NowDayTime();
		
		for(int i = 0 ; i < 2 ; ++i)
		{
			long startTime = dayTime + DataManager.instance._channelOpenInfo.universePhase[i].startSecond;
			long endTime = dayTime + DataManager.instance._channelOpenInfo.universePhase[i].endSecond;
			
			if(startTime <= curTime && curTime < endTime)
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Forgets every registered single coroutine without stopping any of them.
	/// </summary>
	public static void ClearSingleCoroutine()
	{
		_dicSingleCoroutine.Clear();
	}

	/// <summary>
	/// Registry keyed by routine.ToString(). For an iterator method's enumerator that string is its
	/// type name, the same for every call of the method, so all calls of one iterator method share
	/// a slot regardless of their arguments.
	/// </summary>
	private static Dictionary<string, IEnumerator> _dicSingleCoroutine = new Dictionary<string, IEnumerator>();
	/// <summary>
	/// Stops the routine registered under the same key, registers this one, and starts it, so at
	/// most one per key runs through these helpers. StopCoroutine acts on mb only, so the old
	/// routine stops only if mb also started it.
	/// </summary>
	public static Coroutine StartSingleCoroutine(this MonoBehaviour mb, IEnumerator routine)
	{
		string strKey = routine.ToString();

		// 하나씩만 실행되는 코루틴.
		IEnumerator coroutine = _dicSingleCoroutine.Get(strKey);
		if (coroutine != null)
		{
			// 이전에 실행됐던 것이 있다면 종료.
			mb.StopCoroutine(coroutine);
		}

		// 실행할 코루틴 setting.
		_dicSingleCoroutine[strKey] = routine;
		// 실행.
		return mb.StartCoroutine(routine);
	}

	/// <summary>
	/// Stops whatever routine is registered under the same key; the routine passed in only supplies
	/// the key. The registry entry is kept.
	/// </summary>
	public static void StopSingleCoroutine(this MonoBehaviour mb, IEnumerator routine)
	{
		string strKey = routine.ToString();
		
		// 하나씩만 실행되는 코루틴.
		IEnumerator coroutine = _dicSingleCoroutine.Get(strKey);
		if (coroutine != null)
		{
			// 이전에 실행됐던 것이 있다면 종료.
			mb.StopCoroutine(coroutine);
		}
	}

	/// <summary>
	/// Shows or hides the "new" badge child, which must exist. When num is not -1, it writes num
	/// into the badge's "label" child if that child is present.
	/// </summary>
	public static void SetActiveNew(GameObject go, bool flag, int num = -1)
	{
		GameObject goNew = util.Find(go, "new", false);

		goNew.SetActive(flag);
		if (num != -1)
		{
			UILabel lblNew = util.GetComponent<UILabel>(goNew, "label", true);
			if (lblNew != null)
			{
				lblNew.text = num.ToString();
			}
		}
	}

	/// <summary>
	/// One-shot flag for coroutines. Wait yields every frame until SetFinish is called; after that,
	/// every current and later Wait ends at its next check. Nothing resets the flag.
	/// </summary>
	public class Synchronizer
	{
		public Synchronizer()
		{
		}

		public void SetFinish()
		{
			_finished = true;
		}

		/// <summary>
		/// Returns at once, without yielding a frame, when SetFinish has already been called.
		/// </summary>
		public IEnumerator Wait()
		{
			while(!_finished)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		private bool _finished;
	}

	/// <summary>
	/// Returns false only when both GameGlobal conditions below hold; IsAppleReview returns the
	/// opposite result for the same pair.
	/// </summary>
	public static bool IsShowInReview()
	{
		bool returnValue = true;

		if (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && 
		    GameGlobal.Instance().patch_review_hide == true)
		{
			returnValue = false;
		}

		return returnValue;
	}

	/// <summary>
	/// Apple 리뷰
	/// </summary>
	/// <returns><c>true</c>, if apple review was ised, <c>false</c> otherwise.</returns>
	public static bool IsAppleReview()
	{
		bool returnValue = false;
		bool serverValue = true;
		if (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && 
			GameGlobal.Instance().patch_review_hide == serverValue)
		{
			returnValue = true;
		}
		return returnValue;

	}

	/// <summary>
	/// Four color names indexed 0 to 3; TeamColorName below has the same size, so both accept the
	/// same indices.
	/// </summary>
	public static string[] NormalColorName =
	{
		"red",
		"blue",
		"green",
		"yellow",
	};

	public static string[] TeamColorName =
	{
		"red",
		"pink",
		"blue",
		"skyblue",
	};

	/// <summary>
	/// Virtual UI size: the height is UIRoot.activeHeight and the width scales it by the screen's
	/// aspect ratio, truncated. Example: activeHeight 720 on a 2340 by 1080 screen gives (1560,
	/// 720). Uses the first UIRoot that FindObjectOfType returns.
	/// </summary>
	public static Vector2 GetUIResolution()
	{
		UIRoot root = GameObject.FindObjectOfType<UIRoot>();
		int height = root.activeHeight;
		float deviceRatio = (float)Screen.width/(float)Screen.height;
		return new Vector2((int)(deviceRatio * height), height);
	}

	// logic > CheckGuildRule
	public static int GetGuildStaminaCount()
	{
		// chargePlayTime is the moment the play count is full again. Each started
		// chargePlayCountTime interval still to go costs one play from limitPlayCount, and the
		// result is clamped at 0. Once that moment has passed, the full count is returned.
		long serverTime = TimeManager.GetCurrntUTCTime();
		long chargePlayTime = GameGlobal.Instance().userGuildInfo.chargePlayTime;

		if(chargePlayTime <= serverTime)
		{
			return DataManager.instance._rank_info_guild.limitPlayCount;
		}

		int count = 0;
		long dt = chargePlayTime - serverTime;
		if(dt <= 0)
		{
			count = DataManager.instance._rank_info_guild.limitPlayCount;
		}
		else
		{				
			// Example: limit 5, interval 600, 1300 seconds to go: 1300 / 600 is 2 remainder 100,
			// the remainder adds one, so 3 plays are missing and 2 remain.
			long mod = dt % DataManager.instance._rank_info_guild.chargePlayCountTime;

			if(0 < mod)
				++count;

			int calc = (int)(dt/DataManager.instance._rank_info_guild.chargePlayCountTime);

			count += calc;
			count = DataManager.instance._rank_info_guild.limitPlayCount - count;

			if(count <= 0)
				count = 0;
		}

		return count;
	}
	
	/// <summary>
	/// Gate before the guild game settings popup. Not being in a guild, being outside a guild match
	/// day, or having no stamina each shows a message and returns false; with no stamina, the
	/// ticket charge popup is offered only when sellPlayCount is above 0. Otherwise it opens
	/// SETTINGS with _IsGuild set and returns true.
	/// </summary>
	public static bool ShowGuildSettingPopup()
	{
		if (GuildManager.instance.IsGuildJoin() == false)
		{
			PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("Guild_Guide_Popup1"),
				});
			return false;
		}
		else if (GuildManager.instance.IsGuildMatchDay() == false)
		{
			PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("NONE_GUILD_TIME"),
				});	
			return false;
		}
		else if (util.GetGuildStaminaCount() <= 0)
		{
			if (DataManager.instance._rank_info_guild.sellPlayCount > 0)
			{
				PopupManager.ShowPopupEx(new PopupInfo()
					{
						popupType = PopupManager.POPUPTYPE.CHARGE_GUILD_TICKET,
					});
			}
			else
			{
				PopupManager.ShowToast(StringManager.Instance().GetString("Guild_NoMoreStamina_Alert"));
			}
			return false;
		}

		PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.SETTINGS,
				arg = new POPUP_common_popup_setting.ARG()
				{
					_IsGuild = true,
				},
			});	

		return true;
	}

	/// <summary>
	/// Finds the always-on-top layer: GUIManager's pivot outside a game, or the AlwaysOnTop node
	/// under the in-game UI root during one. It reuses an existing POPUP_other_account child or
	/// creates one from the prefab, then activates it. In a game an object named MainMessage must
	/// exist, because GetComponent is called on it directly.
	/// </summary>
	public static void ShowOtherAccountPopup()
	{
		Transform tr = null;
		
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			tr = GUIManager.Instance._PivotAlwaysOnTop;
		}
		else
		{
			ingame_main mainObj = GameObject.Find("MainMessage").GetComponent<ingame_main>();
			if (mainObj != null)
			{
				tr = util.FindChildRecursive(mainObj.GetUIRoot().transform, "AlwaysOnTop");
			}
		}		

		if (tr != null)
		{
			// isIgnoreNullLog is true, so a miss on the first call stays out of the error log.
			GameObject go = util.Find(tr.gameObject, "POPUP_other_account", true);
			if (go == null)
			{
				go = util.AddChild(tr.gameObject, ResourceManager.Load("Prefab/POPUP_other_account") as GameObject);
				go.name = "POPUP_other_account";
			}

			if (go != null)
			{
				go.SetActive(true);
			}
		}
	}

	/// <summary>
	/// True when the in-game tutorial's flag in privileageInfo.tutorial is 1, and also when the
	/// tutorial row is missing, so a missing row counts as cleared.
	/// </summary>
	public static bool IsClearIngameTutorial()
	{
		TUTORIAL_INFO ingameInfo = DataManager.instance.GetTutorial("tutorial_ingame");
		if (ingameInfo == null)
		{
			MLog.LogError("Fail Start InGameTutorial");
			return true;
		}
		
		if (GameGlobal.Instance().privileageInfo.tutorial[ingameInfo.tutorialIndex] == 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds "/Root/Child/go" from go up to the root. Unlike GetFullPath it starts with "/" and
	/// does not accept null.
	/// </summary>
	public static string GetGameObjectFullPath(GameObject go)
	{
		string fullPath = "/" + go.name;
		while (go.transform.parent != null)
		{
			go = go.transform.parent.gameObject;
			fullPath = "/" + go.name + fullPath;
		}
		return fullPath;
	}

	/// <summary>
	/// Picks the script list by time. While hologramTime is after timeLimit, the hologram scripts
	/// are used. For a card with an illusion time, the normal scripts are used while illusionTime
	/// is after timeLimit, and a fixed script parsed from a string literal once it has passed.
	/// Cards without an illusion time use the normal scripts.
	/// </summary>
	public static List<SKILL_SCRIPT> GetSkillScript(ITEM_SKILLCARD itemSkillCard, long timeLimit)
	{
		if (itemSkillCard.hologramTime > timeLimit)
		{
			return itemSkillCard.scriptListWhenHologram;
		}
		else if (itemSkillCard.illusionTime > 0L)
		{
			if (itemSkillCard.illusionTime > timeLimit)
			{
				return itemSkillCard.scriptListWhenUseSkill;
			}
			else
			{
				List<SKILL_SCRIPT> scriptList = new List<SKILL_SCRIPT>();
				// The literal is parsed into a new list on every call, so callers never share or
				// change a cached list here.
				DataManager.instance.parseScriptString("select(bank),receive(0,30)", ref scriptList);
				return scriptList;
			}
		}
		else
		{
			return itemSkillCard.scriptListWhenUseSkill;
		}
	}

	/// <summary>
	/// Hologram restrictions follow the same hologramTime &gt; timeLimit rule as GetSkillScript;
	/// there is no illusion branch here.
	/// </summary>
	public static List<SKILL_USE_RESTRICTION> GetSkillUseRestriction(ITEM_SKILLCARD itemSkillCard, long timeLimit)
	{
		if (itemSkillCard.hologramTime > timeLimit)
		{
			return itemSkillCard.useRestrictionListWhenHologram;
		}
		else
		{
			return itemSkillCard.useRestrictionList;
		}
	}

	/// <summary>
	/// Counts enum names, so aliases with equal values each count; an enum with A = 0, B = 1 and C
	/// = 1 gives 3.
	/// </summary>
	public static int GetEnumCount<T>()
	{
		return System.Enum.GetNames(typeof(T)).Length;
	}

	/// <summary>
	/// Opens the skill card tooltip with the hologram time base from GetHologramLimitTime. Returns
	/// the popup object, or null for an unknown card. The isLock argument goes into the popup's
	/// arg, while the popup itself always opens with isLock false.
	/// </summary>
	public static GameObject ShowSkillDesc(Transform trOwner, int skillcardId, int enchantAbilityID = 0, bool isLock = true)
	{
		ITEM_SKILLCARD skillcard;
		if (!DataManager.instance._itemSkillCardMap.TryGetValue(skillcardId, out skillcard))
		{
			return null;
		}

		long limitTime = util.GetHologramLimitTime();

		POPUP_skillcard_popup_desc_tooltip.ARG arg = new POPUP_skillcard_popup_desc_tooltip.ARG();
		arg.trOwner = trOwner;
		arg.skillcardID = skillcardId;
		arg.enchantAblityID = enchantAbilityID;
		arg.limitTime = limitTime;
		arg.isLock = isLock;
		
		return PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.SKILLCARD_DESC_TOOLTIP,
			arg = arg,
			isLock = false,
		});
	}

	/// <summary>
	/// In a game the room start time is used, so hologram checks stay fixed for the whole match;
	/// elsewhere the current UTC time is used.
	/// </summary>
	public static long GetHologramLimitTime()
	{
		bool isInGame = (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME);
		long limitTime = (isInGame) ? GameGlobal.Instance().RoomInfo.roomStartTime : TimeManager.GetCurrntUTCTime();
		return limitTime;
	}

	/// <summary>
	/// Window example: ladder_limittime 10000, prevLimitMin 30 and durationMin 60 give a start of
	/// 8200 and an end of 11800, and both ends are inclusive.
	/// </summary>
	public static bool IsJoymallLimitTime()
	{
		// B. 구매가 가능한 기본 시간 구하기
		long userLadderTime = GameGlobal.Instance().gameRecordInfo.ladder_limittime;
		
		// B.1 사용 가능한 시작 시간 구하기
		long startAbleTime = userLadderTime - (DataManager.instance._joymallBuyLimit.prevLimitMin * 60);
		
		// B.2 사용 가능한 종료 시간 구하기
		long endAbleTime = startAbleTime + (DataManager.instance._joymallBuyLimit.durationMin * 60);
		
		// C. 현재 시간 구하기
		long curTime = TimeManager.GetCurrntUTCTime();
		
		// C. 시작 종료 시간 비교하여 구매가능 여부 알려주기
		if(curTime < startAbleTime || endAbleTime < curTime)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Out of range when a positive minLevel is above the user's level or a positive maxLevel is
	/// below it; a bound of 0 or less is ignored. The level comes from DataManager.ExpToUserLevel,
	/// not GetUserLevel.
	/// </summary>
	public static bool IsUserLevelLimitAllMall(MALL_INFO mallInfo, ALL_MALL_INFO allMallInfo)
	{
		int userLevel = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		
		if(0 < allMallInfo.minLevel && allMallInfo.minLevel > userLevel)
		{
			return true;
		}
		
		if(0 < allMallInfo.maxLevel && allMallInfo.maxLevel < userLevel)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Purchase gate checked in this order, with a toast for each failure: VIP grade, level range
	/// (no toast), wallet through CheckWallet (which shows its own offer), ladder point minimum,
	/// buy limit, end date. Null mall data returns false silently.
	/// </summary>
	public static bool ProcessCanBuyAllMall(MALL_INFO mallInfo, ALL_MALL_INFO allMallInfo)
	{
		if(allMallInfo == null || mallInfo == null)
		{
			return false;
		}
		
		//중국 구분 짓는 루틴 때메 이리됨ㅋ
		Define.MALL_TYPE type = (Define.MALL_TYPE)mallInfo.mallType;
		
		// VipLevel 체크
		if(allMallInfo.vipGrade > GameGlobal.Instance().curUserVipInfo.grade)
		{
			PopupManager.ShowToastID("s_VIP_level");
			return false;
		}
		
		// User Level 체크
		if(IsUserLevelLimitAllMall(mallInfo, allMallInfo) == true)
		{
			return false;
		}
		
		//구매 횟수를 구하자
		int BuyCount = mallInfo.userInfo.buyCount;
		// Price and ladder minimum are indexed by the buy count capped at 11, so sell_value and
		// lp_limit need at least 12 entries. A buy count of 3 reads index 3; counts of 11 and
		// above all read index 11.
		int BuyCountIndex = Mathf.Min(11, BuyCount);
		
		//살라고 하는 가격을 구하자!
		long BuyValue = allMallInfo.sell_value[BuyCountIndex];
		
		//나 이걸 살 능력이 되나?
		//payType == 지갑타입 && payValue <= 지갑보유금액
		if(util.CheckWallet((Define.ITEM_TYPE)allMallInfo.sell_ItemType, BuyValue, null, type == Define.MALL_TYPE.MALL_TYPE_JOYMALL) == false)
		{
			return false;
		}
		
		// 겔럭시티켓 체크
		int ladderPoint	= allMallInfo.lp_limit[BuyCountIndex];
		if((ladderPoint > 0) && (GameGlobal.Instance().gameRecordInfo.ladder_point < ladderPoint))
		{
			PopupManager.ShowToastID("JOYMall_LP_Buy");
			return false;
		}

		// B.구매 가능 유무 체크
		//0 < mall.buyLimit	구매 제한 횟수
		//0 < mall.endDate	사용 종료 시간

		long cur_time = TimeManager.GetCurrntUTCTime();
		// At the buy limit, an item with refresh 0 cannot be bought again; a refreshing item can
		// be bought again only once userInfo.limitTime is at or before now.
		if (0 < mallInfo.buyLimit && mallInfo.buyLimit <= mallInfo.userInfo.buyCount)
		{
			if(allMallInfo.refresh == 0)
			{
				PopupManager.ShowToastID("buy_count_error");
				return false;
			}

			//유저의 구매카운트 초기화 시간보다 작으면 바로 팔자
			if(mallInfo.userInfo.limitTime > cur_time)
			{
				PopupManager.ShowToastID("buy_count_error");
				return false;
			}
		}
		
		// An endDate of 0 or below is never treated as expired.
		if (0 < mallInfo.endDate && mallInfo.endDate < cur_time)
		{
			PopupManager.ShowToastID("shop_0980");
			return false;
		}

		return true;
	}

	/// <summary>
	/// Sorts in place: purchasable items first (no limit, or buy count under the limit), then by
	/// displayOrder ascending.
	/// </summary>
	public static void SortAllMall(ref List<MALL_INFO> lst, Define.MALL_TYPE mallType, int mallIndex = 0)
	{
		lst.Sort(delegate(MALL_INFO lhs, MALL_INFO rhs)
		{
			int ret = BoolCompare<MALL_INFO>(lhs, rhs, x => (x.buyLimit <= 0) || 
			                                                (x.userInfo.buyCount < x.buyLimit));
			if(ret != 0)
			{
				return ret;
			}

			return lhs.displayOrder.CompareTo(rhs.displayOrder);
		});
	}
	
	/// <summary>
	/// Removes every direct child named childName by repeating Find until none is left. In play
	/// mode the child is detached first, because Destroy takes effect only at the end of the frame
	/// and Find would otherwise return the same child forever. In edit mode DestroyImmediate
	/// removes it at once.
	/// </summary>
	public static void DestoryChildren(Transform tr, string childName)
	{
		while(true)
		{
			Transform trFind = tr.Find(childName);
			if(trFind == null)
			{
				break;
			}

			if(Application.isPlaying)
			{
				trFind.parent = null;
				GameObject.Destroy(trFind.gameObject);
			}
			else
			{
				GameObject.DestroyImmediate(trFind.gameObject);
			}
		}
	}

	/// <summary>
	/// Queues a rank-change message on a single interleague toast. It looks for an existing toast,
	/// inactive ones included, under the in-game AlwaysOnTop/Panel or under GUIManager's
	/// always-on-top pivot, and opens a new always-on-top, non-locking popup only if none exists.
	/// It then activates the toast and queues data. In a game it returns silently when the UI root
	/// or the panel path is missing.
	/// </summary>
	public static void ShowToastInterleague(POPUP_interleague_popup_rank_changed.DATA data)
	{
		PopupInfo info  = new PopupInfo();
		info.popupType	= PopupManager.POPUPTYPE.TOAST_INTERLEAGUE;
		info.isLock		= false;
		info.alwaysOnTop = true;

		POPUP_interleague_popup_rank_changed _popup = null;

		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			// 인게임 UI 구조가 달라서 예외처리.
			ingame_main _main = GameObject.Find ("MainMessage").GetComponent<ingame_main> ();
			if (_main == null)
			{
				return;
			}

			GameObject uiRoot = _main.GetUIRoot();
			if (uiRoot == null)
			{
				return;
			}

			Transform tr = uiRoot.transform.Find("AlwaysOnTop/Panel");
			if (tr == null)
			{
				return;
			}

			_popup = tr.GetComponentInChildren<POPUP_interleague_popup_rank_changed>(true);
		} 
		else
		{
			_popup = GUIManager.Instance._PivotAlwaysOnTop.GetComponentInChildren<POPUP_interleague_popup_rank_changed>(true);
		}

		if (_popup == null)
		{
            GameObject popup = PopupManager.ShowPopupEx(info);
			_popup = popup.GetComponent<POPUP_interleague_popup_rank_changed>();
		}

		_popup.gameObject.SetActive(true);
		_popup.QueueMsg(data);
	}

	/// <summary>
	/// Siege counterpart of ShowToastInterleague with the same lookup and reuse, queuing a text
	/// message on the siege result toast.
	/// </summary>
	public static void ShowToastSiege(string msg)
	{
		PopupInfo info  = new PopupInfo();
		info.popupType	= PopupManager.POPUPTYPE.TOAST_SIEGE_RESULT;
		info.isLock		= false;
		info.alwaysOnTop = true;
		
		POPUP_siege_popup_toast_result _popup = null;
		
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			// 인게임 UI 구조가 달라서 예외처리.
			ingame_main _main = GameObject.Find ("MainMessage").GetComponent<ingame_main> ();
			if (_main == null)
			{
				return;
			}
			
			GameObject uiRoot = _main.GetUIRoot();
			if (uiRoot == null)
			{
				return;
			}
			
			Transform tr = uiRoot.transform.Find("AlwaysOnTop/Panel");
			if (tr == null)
			{
				return;
			}
			
			_popup = tr.GetComponentInChildren<POPUP_siege_popup_toast_result>(true);
		} 
		else
		{
			_popup = GUIManager.Instance._PivotAlwaysOnTop.GetComponentInChildren<POPUP_siege_popup_toast_result>(true);
		}

		if (_popup == null)
		{
			GameObject popup = PopupManager.ShowPopupEx(info);
			_popup = popup.GetComponent<POPUP_siege_popup_toast_result>();
		}

		_popup.gameObject.SetActive(true);
		_popup.QueueMsg(msg);
	}

	/// <summary>
	/// Picks the product ID field for the configured market (productID_Google for the GOOGLE
	/// variants and UC, productID_OneMarket for ONESTORE, productID_Apple for APPSTORE). It then
	/// starts the purchase with the mall sequence, a price tier from displayPrice and the display
	/// name. For any other market the product ID stays empty.
	/// </summary>
	public static void BuyIAPPackage(IAP_PACKAGE_INFO info)
	{
		string productID = string.Empty;
		string msg = StringManager.GetDisplayString(info.nameIndex, info.rewardItemInfo);
		int PriceTier = DataManager.instance.GetPriceTier_MyCardPoint(info.displayPrice);

		//JoyMarket 분기ㅋ
		if(DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE)
		{
			productID = info.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_IN)
		{
			productID = info.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_AMAZON)
		{
			productID = info.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_ALL)
		{
			productID = info.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.ONESTORE)
		{
			productID = info.productID_OneMarket;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.APPSTORE)
		{
			productID = info.productID_Apple;
		}
		else if(DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.UC)
		{
			productID = info.productID_Google;
		}
		
		DradevoBillingController.instance.BuyPackageItem(info.mallSeq, productID, PriceTier, msg);
	}

	/// <summary>
	/// Clears the mission manager's tutorial, then acts on the current guide mission. If it is
	/// completed, its reward-forced setting either opens the guide popup (FORCED) or runs the
	/// reward finger tutorial (FORCED_FINGER). If it is not completed, its mission-forced setting
	/// does the same for the mission itself. Other settings, or no current mission, do nothing
	/// more.
	/// </summary>
	public static void ShowGuideMissionPopupForce()
	{
		GameGlobal.Instance()._missionManager.ClearTutorial();

		MissionInfo guideMission = util.GetProgressingGuideMission();
		if(guideMission != null)
		{
			if(guideMission.IsCompleted())
			{
				if(guideMission.guide_mission_reward_forced == GUIDE_MISSION_FORCED_TYPE.FORCED)
				{					
					PopupManager.ShowPopupEx(new PopupInfo()
					{
						popupType = PopupManager.POPUPTYPE.GUIDE_MISSION,
					});
				}
				else if(guideMission.guide_mission_reward_forced == GUIDE_MISSION_FORCED_TYPE.FORCED_FINGER)
				{
					GameGlobal.Instance()._missionManager.ProcessTutorial("guide_guide_mission_reward");
				}
			}
			else if(guideMission.guide_mission_forced == GUIDE_MISSION_FORCED_TYPE.FORCED)
			{
				PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.GUIDE_MISSION,
				});
			}
			else if(guideMission.guide_mission_forced == GUIDE_MISSION_FORCED_TYPE.FORCED_FINGER)
			{
				GameGlobal.Instance()._missionManager.ProcessTutorial("guide_guide_mission");
			}
		}
	}

	/// <summary>
	/// Wide means width divided by height is above 1.7777778. A 1920 by 1080 screen gives
	/// 1.7777778, which is not wide; 2340 by 1080 gives about 2.17, which is.
	/// </summary>
	public static bool isWideScreen()
	{
		float deviceRatio = (float)Screen.width / (float)Screen.height;
		
		float devideBasicRatio = 1.7777778f;
		if (deviceRatio > devideBasicRatio)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True once per ended league the user joined: the league ID must be positive, its state must
	/// be end, the user must have a record for it, and PlayerPrefs INTERLEAGUE_REWARD_ID must not
	/// already hold that ID. This method does not write that key.
	/// </summary>
	public static bool CanShowInterleagueResult()
	{
		InterleagueManager im = InterleagueManager.instance;
		
		if(im._info.id <= 0)
		{
			return false;
		}
		
		if(im._info.state != (int)InterleagueManager.league_state.end)
		{
			return false;
		}
		
		//참가 안한 인터리그 일 경우
		bool isJoined = 0 <= GameGlobal.Instance().UserInterleagueDatas.FindIndex(x => x.league_id == im._info.id);
		
		int lastResultID = PlayerPrefs.GetInt(PlayerPrefsKey.INTERLEAGUE_REWARD_ID, 0);
		
		return isJoined && lastResultID != im._info.id;
	}

	/// <summary>
	/// Opens the result popup only when CanShowInterleagueResult allows it.
	/// </summary>
	public static void ShowInterleagueResult()
	{
		if(CanShowInterleagueResult())
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			                         {
				popupType = PopupManager.POPUPTYPE.INTERLEAGE_RESULT,
			});
		}
	}

	/// <summary>
	/// Smaller positive numbers rank higher, and 0 or below ranks lowest. A me of 0 or below is
	/// never higher; any positive me beats a target of 0 or below. For example, 3 beats 7 and 3
	/// beats 0, while 0 beats nothing.
	/// </summary>
	public static bool IsHigherRankThan(this int me, int target)
	{
		if(me <= 0)
		{
			return false;
		}
		
		if(target <= 0)
		{
			return true;
		}
		
		return me < target;
	}

	/// <summary>
	/// Validates a guild name in order: length from 2 to MAX_GUILD_NAME inclusive, counted in
	/// UTF-16 units; no character from Define.GUILD_NAME_UNPERMITTED_CHARACTERS; and no banned word
	/// per FilterChatting. Each failure opens an OK popup describing the problem and returns false.
	/// </summary>
	public static bool IsPossibleGuildName(string inputName)
	{
		if(inputName.Length < 2 || inputName.Length > DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MAX_GUILD_NAME))
		{
			string str_msg = StringManager.Instance().GetSpecialString("GUILD_CREATE_NAME_LIMIT", Define.GUILD_CREATE_NAMELENGTH_MIN, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MAX_GUILD_NAME));
			PopupInfo msg = new PopupInfo();
			msg.popupType = PopupManager.POPUPTYPE.OK;
			msg.message = str_msg;
			
			PopupManager.ShowPopupEx(msg);
			return false;
		}

		char[] guildFilterChar = Define.GUILD_NAME_UNPERMITTED_CHARACTERS.ToCharArray();
		for(int i=0; i<guildFilterChar.Length; ++i)
		{
			if(inputName.Contains(guildFilterChar[i]))
			{
				string str_msg = StringManager.Instance().GetSpecialString("ERROR_FILTER_STRING", guildFilterChar[i].ToString());
				PopupInfo msg = new PopupInfo();
				msg.popupType = PopupManager.POPUPTYPE.OK;
				msg.message = str_msg;
				
				PopupManager.ShowPopupEx(msg);
				return false;
			}
		}				

		// 금지단어
		string filteredChatting = StringManager.Instance().FilterChatting(inputName, false);
		
		// A non-empty result from FilterChatting is shown as the offending text; only an empty
		// result lets the name through.
		if(false == filteredChatting.Equals(string.Empty))
		{
			string str_msg = StringManager.Instance().GetSpecialString("ERROR_FILTER_STRING", filteredChatting);
			PopupInfo msg = new PopupInfo();
			msg.popupType = PopupManager.POPUPTYPE.OK;
			msg.message = str_msg;
			
			PopupManager.ShowPopupEx(msg);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// The listed goods type numbers give HIGHLIGHT, 83 gives MAX_GOODS_ALERT_TYPE, and every other
	/// type gives DEFAULT.
	/// </summary>
	public static GamePlayer.GOODS_ALERT_TYPE GetGoodsAlertType(int goodsType)
	{
		if (goodsType == 1 ||
			goodsType == 2 ||
			goodsType == 5 ||
			goodsType == 22 ||
			goodsType == 32 ||
			goodsType == 40 ||
			goodsType == 42 ||
			goodsType == 44 ||
			goodsType == 48 ||
			goodsType == 49 ||
			goodsType == 55 ||
			goodsType == 57 ||
			goodsType == 58 ||
			goodsType == 62 ||
			goodsType == 65 ||
			goodsType == 70 ||
			goodsType == 71 ||
			goodsType == 72 ||
			goodsType == 73 ||
			goodsType == 74 ||
			goodsType == 75 ||
			goodsType == 79 ||
			goodsType == 80 ||
			goodsType == 82 || 
			goodsType == 86)
		{
			return GamePlayer.GOODS_ALERT_TYPE.HIGHLIGHT;
		}
		else if (goodsType == 83)
		{
			return GamePlayer.GOODS_ALERT_TYPE.MAX_GOODS_ALERT_TYPE;
		}

		return GamePlayer.GOODS_ALERT_TYPE.DEFAULT;
	}

	/// <summary>
	/// Chooses at most one guild skin toast. On the very first call, while the PlayerPrefs flag is
	/// unset, it picks the guild open or guild create alert and sets the flag. Otherwise, in the
	/// agit scene, a skin missing from _lstShownDirectionSkin triggers a skin-open alert; failing
	/// that, an equipped skin that differs from the stored previous ID triggers a skin-change alert
	/// and stores the new ID.
	/// </summary>
	public static void ShowGuildSkinAlert()
	{
		POPUP_guild_toast_skin_alert.ARG arg = new POPUP_guild_toast_skin_alert.ARG();
		arg._type = POPUP_guild_toast_skin_alert.TYPE.NONE;

		if (PlayerPrefs.GetInt(PlayerPrefsKey.GUILD_SKIN_ALERT_SHOWN, 0) == 0)
		{
			arg._type = GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GUILD_CREATE ? POPUP_guild_toast_skin_alert.TYPE.GUILD_OPEN : POPUP_guild_toast_skin_alert.TYPE.GUILD_CREATE;
			PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_SKIN_ALERT_SHOWN, 1);
		}

		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
		{
			if (arg._type == POPUP_guild_toast_skin_alert.TYPE.NONE)
			{
				// Every unseen skin is reported to the server through SendInsertSkinDirect, but
				// only the last one in the list is named in the alert.
				foreach(int skinID in GuildManager.instance._ownerGuildInfo.skin_id_list)
				{
					if (GuildManager.instance._lstShownDirectionSkin.Contains(skinID) == false)
					{
						arg._type = POPUP_guild_toast_skin_alert.TYPE.GUILD_SKIN_OPEN;
						arg._skinID = skinID;
						GuildManager.instance.SendInsertSkinDirect(null, skinID, false);
					}
				}
			}

			if (arg._type == POPUP_guild_toast_skin_alert.TYPE.NONE)
			{
				int prevSkinID = PlayerPrefs.GetInt(PlayerPrefsKey.GUILD_SKIN_PREV_ID, 0);
				if (GuildManager.instance._ownerGuildInfo.equip_skin_id != prevSkinID)
				{
					arg._type = POPUP_guild_toast_skin_alert.TYPE.GUILD_SKIN_CHANGE;
					arg._skinID = GuildManager.instance._ownerGuildInfo.equip_skin_id;
					PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_SKIN_PREV_ID, GuildManager.instance._ownerGuildInfo.equip_skin_id);

				}
			}
		}

		if (arg._type != POPUP_guild_toast_skin_alert.TYPE.NONE)
		{
			PopupManager.ShowPopupEx(new PopupInfo() 
				{
					popupType = PopupManager.POPUPTYPE.GUILD_TOAST_SKIN_ALERT,
					isLock = false,
					arg = arg,
				});			
		}
	}

	/// <summary>
	/// Plays a reward on the mission reward popup, first creating it as a non-locking,
	/// always-on-top popup when absent and fetching it again after creation. Does nothing outside a
	/// valid scene.
	/// </summary>
	public static void ShowMissionRewardToast(REWARD_ITEM_INFO rewardItemInfo)
	{
		if(GUIManager.IsValidScene() == false)
		{
			return ;
		}

		POPUP_lobby_popup_mission_reward popup = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_mission_reward>();
		if(popup == null)
		{
			PopupManager.ShowPopupEx (new PopupInfo () 
			                          {
				popupType = PopupManager.POPUPTYPE.MISSION_REWARD,
				isLock = false,
				alwaysOnTop = true,
			});
			popup = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_mission_reward>();
		}

		popup.Play(rewardItemInfo);
	}

	/// <summary>
	/// Allowed when enchantValue + 1 reaches the global value at index 22; with that value at 10,
	/// enchant 9 is allowed and 8 is not.
	/// </summary>
	public static bool IsEnableHiddenDiceEquip(long enchantValue)
	{
		long hiddenFinalLevel = DataManager.instance._globalDataList[22].value;
		
		if ((enchantValue + 1) < hiddenFinalLevel)
		{
			return false;
		}
		
		return true;
	}
}
