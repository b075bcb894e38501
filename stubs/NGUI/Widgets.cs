// Stand-in for NGUI (not NGUI's code): widgets, labels, sprites, textures, panels, root, atlas and font.
// Written from the game's calls. Widgets keep what is set on them; drawing and clipping are not done.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>Base of widgets and panels: cached transform and an alpha that tweens can drive.</summary>
public abstract class UIRect : MonoBehaviour
{
	Transform mTrans;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public delegate void OnDimensionsChanged();
	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols);

	[System.NonSerialized] public OnDimensionsChanged onChange;
	[System.NonSerialized] public OnPostFillCallback onPostFill;
	public bool autoResizeBoxCollider;

	// The state is serialized, as an instantiated copy keeps it.
	[SerializeField] float mAspectRatio = 1f;
	[SerializeField] AspectRatioSource mKeep = AspectRatioSource.Free;
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	/// <summary>Which side follows the other; turning it on keeps the present width to height ratio.</summary>
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeep; }
		set
		{
			if (mKeep == value) return;
			mKeep = value;
			if (value != AspectRatioSource.Free) mAspectRatio = (float)mWidth / mHeight;
		}
	}
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width
	{
		get { return mWidth; }
		set
		{
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth) SetSize(value, Mathf.RoundToInt(value / mAspectRatio));
			else SetSize(value, mHeight);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight) SetSize(Mathf.RoundToInt(value * mAspectRatio), value);
			else SetSize(mWidth, value);
		}
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public virtual Texture mainTexture { get { return mMat != null ? mMat.mainTexture : null; } set { } }
	public virtual Shader shader { get { return mMat != null ? mMat.shader : null; } set { } }

	protected void SetSize(int w, int h)
	{
		w = Mathf.Max(w, 2);
		h = Mathf.Max(h, 2);
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		if (onChange != null) onChange();
	}

	public void SetDimensions(int w, int h) { SetSize(w, h); }

	/// <summary>Sets the size and puts the widget so that its rectangle starts at (x, y).</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		SetSize(Mathf.RoundToInt(width), Mathf.RoundToInt(height));
		Vector3 pos = cachedTransform.localPosition;
		pos.x = x + po.x * width;
		pos.y = y + po.y * height;
		cachedTransform.localPosition = pos;
	}

	public virtual void MakePixelPerfect() { }
	public virtual void MarkAsChanged() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced, InnerSliced_Mojito }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public Type type { get { return mType; } set { mType = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public virtual Vector4 border { get { return Vector4.zero; } set { } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;
	public UIAtlas atlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;
	[SerializeField] Vector4 mBorder = Vector4.zero;
	// Inner rectangle that the InnerSliced_Mojito type leaves uncovered.
	public Rect _InnerRect = new Rect(0f, 0f, 100f, 100f);

	public override Texture mainTexture { get { return mTexture != null ? mTexture : base.mainTexture; } set { mTexture = value; } }
	public override Shader shader { get { return mShader != null ? mShader : base.shader; } set { mShader = value; } }
	public override Vector4 border { get { return mBorder; } set { mBorder = value; } }

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null) SetSize(tex.width, tex.height);
	}
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	public Font trueTypeFont;
	public UIFont bitmapFont;
	public int fontSize = 16;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Color effectColor = Color.black;
	public bool supportEncoding = true;
	public bool multiLine = true;
	// The label wants the Arial font (the game's MojitoLocalize picks the font by it); only kept here.
	public bool UseArial;
	// Called with the new text whenever text is set (not by SetText).
	[System.NonSerialized] public System.Action<string> _cbTextChange;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			SetText(value);
			if (_cbTextChange != null) _cbTextChange(value);
		}
	}

	public void SetText(string value)
	{
		mText = value ?? "";
		ProcessText();
	}

	/// <summary>Loads this label's font settings into NGUIText for measuring.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = fontSize;
	}

	/// <summary>Resizes the label to its printed text as its overflow method asks.</summary>
	public void ProcessText()
	{
		if (overflowMethod != Overflow.ResizeFreely && overflowMethod != Overflow.ResizeHeight) return;
		UpdateNGUIText();
		string s = supportEncoding ? NGUIText.StripSymbols(mText) : mText;
		Vector2 size = NGUIText.CalculatePrintedSize(s);
		if (overflowMethod == Overflow.ResizeFreely)
		{
			SetSize(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y));
		}
		else
		{
			string wrapped;
			Wrap(s, out wrapped, int.MaxValue);
			SetSize(mWidth, wrapped.Split('\n').Length * fontSize);
		}
	}

	/// <summary>Breaks the text into lines of the label's width; false when they do not all fit in height.</summary>
	public bool Wrap(string text, out string final, int height)
	{
		UpdateNGUIText();
		int maxLines = Mathf.Max(1, height / Mathf.Max(1, fontSize));
		StringBuilder sb = new StringBuilder();
		int lines = 1;
		float x = 0f;
		foreach (char c in text ?? "")
		{
			float w = NGUIText.CalculatePrintedSize(c.ToString()).x;
			if (c == '\n' || (x > 0f && x + w > mWidth))
			{
				if (!multiLine || lines + 1 > maxLines)
				{
					final = sb.ToString();
					return false;
				}
				sb.Append('\n');
				++lines;
				x = 0f;
				if (c == '\n') continue;
			}
			sb.Append(c);
			x += w;
		}
		final = sb.ToString();
		return true;
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = Vector2.zero;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>The clip region moved by the clip offset (the screen when the panel does not clip).</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
		}
	}

	// Redraws the panel; nothing is drawn here.
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth;
	public bool fitHeight = true;

	/// <summary>Height of the virtual screen the UI is laid out in.</summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
			if (fitWidth && !fitHeight && Screen.width > 0) return Mathf.RoundToInt((float)manualWidth * Screen.height / Screen.width);
			return manualHeight;
		}
	}
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}
