using UnityEngine;
using Xunit;

// The game's own components on the engine stand-in's player loop.
public class PlayerLoopTests
{
	[Fact]
	public void FinallyActiveSwitchesItsObjectOffAfterTheDelay()
	{
		var go = new GameObject("toast");
		var component = go.AddComponent<FinallyActive>();
		component.type = FinallyActive.TYPE.Off;
		component.seconds = 1.0f;

		Engine.Tick(0.5f);
		Assert.True(go.activeSelf);
		// With the first tick that makes 1.1 seconds, past the 1.0 delay; the check still waits
		// one more frame.
		Engine.Tick(0.6f);
		Engine.Tick(0.1f);
		Assert.False(go.activeSelf);
		Object.Destroy(go);
		Engine.Tick(0.1f);
	}

	[Fact]
	public void FixObjectPostionPutsTheObjectBackWhereItStarted()
	{
		var go = new GameObject("collider");
		go.transform.position = new Vector3(1, 2, 3);
		go.AddComponent<FixObjectPostion>();
		// A first frame runs before the move, so the position the component starts from is (1, 2,
		// 3).
		Engine.Tick(0.1f);

		go.transform.position = new Vector3(5, 5, 5);
		Engine.Tick(0.1f);
		Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
		Object.Destroy(go);
		Engine.Tick(0.1f);
	}

	[Fact]
	public void DeadTimeRemovesItsObjectAtTheEndOfTheFrameAfterItsTime()
	{
		var go = new GameObject("effect");
		// The component is added to an inactive object, so its deadTime is set before activation
		// enables it.
		go.SetActive(false);
		go.AddComponent<DeadTime>().deadTime = 1.0f;
		go.SetActive(true);

		Engine.Tick(0.5f);
		Assert.False(go == null);
		Engine.Tick(0.6f);
		// Unity's overloaded == reports a destroyed object as null once 1.1 seconds have passed
		// the 1.0 time.
		Assert.True(go == null);
	}

	[Fact]
	public void ABuffEffectThatClearsItselfStillPlaysItsSubEffect()
	{
		const string sub = "Effect/Prefab/map/eff_skill_Charm_invoke_loop";
		BuildSetting._useResources = true;
		var go = new GameObject("effects");
		var control = go.AddComponent<buffEffect_control>();
		control.StartCoroutine(control.StartBuffEffect(3, "eff_skill_WailingWall", sub));
		for (int i = 0; i < 5; i++)
			Engine.Tick(0.1f);
		Assert.Contains(go.GetComponentsInChildren<Transform>(true), t => t.name == sub);
		Object.Destroy(go);
		Engine.Tick(0.1f);
	}

	[Fact]
	public void AFlipSpriteActivatorFlipsTheSpritesUnderItsOwnObjectOnly()
	{
		Sprite front = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), back = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
		FlipSprite Part(Transform parent)
		{
			var go = new GameObject("part");
			go.transform.parent = parent;
			go.AddComponent<SpriteRenderer>().sprite = front;
			var flip = go.AddComponent<FlipSprite>();
			flip.flip_sprite = back;
			return flip;
		}
		var body = new GameObject("body");
		var activator = body.AddComponent<FlipSpriteActivator>();
		// The second part hangs under an object with no activator, so it keeps its front sprite.
		FlipSprite own = Part(body.transform), other = Part(new GameObject("other body").transform);
		Engine.Tick(0.1f);

		activator.Flip_Active = true;
		Engine.Tick(0.1f);
		Assert.Same(back, own.GetComponent<SpriteRenderer>().sprite);
		Assert.Same(front, other.GetComponent<SpriteRenderer>().sprite);
		Object.Destroy(body);
		Object.Destroy(other.transform.parent.gameObject);
		Engine.Tick(0.1f);
	}
}
