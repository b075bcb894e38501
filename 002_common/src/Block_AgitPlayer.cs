/*
 * One slot of an AgitMap: it spawns its collider prefab once, lets the block and character
 * colliders be switched on and off, and forwards press and drag-start events from either collider
 * to the owning map together with itself. Initialize must run before the setters, since they use
 * the objects it looks up.
 */
using UnityEngine;

public class Block_AgitPlayer : MonoBehaviour
{
	public enum TYPE
	{
		NORMAL = 0,
		RANKER_1,
		RANKER_2,
		RANKER_3,
	}

	public int _index { get; private set; }
	public TYPE _type;
	public ITEM_agit_block _ui;

	GameObject _goCollider;
	GameObject _goColliderBlock;
	GameObject _goColliderCharacter;
	GameObject _goHighlight;

	AgitMap _owner;

	public void Initialize(AgitMap owner, int index)
	{
		_owner = owner;
		_index = index;

		// The prefab lookup runs only once, so reinitializing with a new owner or index just
		// rebinds handlers and resets the colliders.
		if (null == _goCollider)
		{
			var prefabInstance = util.GetComponent<PrefabInstance>(gameObject);
			prefabInstance.Initialize();
			_goCollider = prefabInstance.Instance;
			_goHighlight = util.Find(_goCollider, "highlight");
			_goColliderBlock = util.Find(_goCollider, "collider_block");
			_goColliderCharacter = util.Find(_goCollider, "collider_character");
		}

		SetColliderBlockActive(false);
		SetColliderCharacterActive(false);

		// Both colliders share one handler, so the map can't tell which of them was pressed.
		UIEventListener.Get(_goColliderBlock).onPress = OnPressBlock;
		UIEventListener.Get(_goColliderCharacter).onPress = OnPressBlock;
		UIEventListener.Get(_goColliderBlock).onDragStart = OnDragStartBlock;
		UIEventListener.Get(_goColliderCharacter).onDragStart = OnDragStartBlock;
	}

	public void SetColliderBlockActive(bool flag)
	{
		_goColliderBlock.SetActive(flag);
	}

	public void SetColliderCharacterActive(bool flag)
	{
		_goColliderCharacter.SetActive(flag);
	}

	public void SetHighlight(bool flag)
	{
		_goHighlight.SetActive(flag);
		var tween = _goHighlight.GetComponent<TweenAlpha>();
		if (null != tween)
		{
            // 먼저 강제로 리셋시키면서 타임을 멈춘놈을 킨다음에 0프로에서 시작
			tween.enabled = false;
			tween.ResetToBeginning();
			tween.tweenFactor = 0.0f;
			tween.enabled = true;
		}
	}

	void OnPressBlock(GameObject go, bool pressed)
	{
		_owner.OnPressBlock(this, pressed);
	}

	void OnDragStartBlock(GameObject go)
	{
		_owner.OnDragStartBlock();
	}
}
