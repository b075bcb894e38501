/*
 * Builds the account-guide popup's hierarchy in code, attaches the popup component and drives its
 * next and prev buttons through UICamera clicks, checking the guide sprite and tip label after
 * each.
 */
using UnityEngine;
using Xunit;

// A screen of the game bound to the NGUI stand-in: a click on its UIEventListener changes its widgets.
public class ScreenClickTests
{
	[Fact]
	public void NextAndPrevOnTheAccountGuideTurnItsPages()
	{
		var root = new GameObject("POPUP_OTHER_ACCOUNT");
		// While inactive, the popup's Awake and OnEnable wait until SetActive(true), after the
		// component is added.
		root.SetActive(false);
		root.AddComponent<Animation>();
		NGUITools.AddChild(root).name = "img_tip";
		root.transform.Find("img_tip").gameObject.AddComponent<UISprite>();
		var box = NGUITools.AddChild(root);
		box.name = "label_box";
		var label = NGUITools.AddChild(box);
		label.name = "Label";
		label.AddComponent<UILabel>();
		foreach (var name in new[] { "btn_close", "btn_prev", "btn_next", "btn_ok" })
			NGUITools.AddChild(root).name = name;

		var popup = root.AddComponent<POPUP_other_account>();
		root.SetActive(true);
		var sprite = root.transform.Find("img_tip").GetComponent<UISprite>();
		Assert.Equal("account_guide_img_01", sprite.spriteName);

		UICamera.Click(root.transform.Find("btn_next").gameObject);
		Assert.Equal("account_guide_img_02", sprite.spriteName);
		Assert.Equal("Account_tip2", label.GetComponent<UILabel>().text);

		// Two prevs from page 2 go to page 1 and then wrap to page 3, the last.
		UICamera.Click(root.transform.Find("btn_prev").gameObject);
		UICamera.Click(root.transform.Find("btn_prev").gameObject);
		Assert.Equal("account_guide_img_03", sprite.spriteName);
		// Destroy takes effect only at the end of a frame, so one tick carries it out.
		Object.Destroy(root);
		Engine.Tick(0.1f);
	}
}
