/*
 * Tints this object's renderer material with four shader colours, _ColorR, _ColorG, _ColorB and
 * _ColorA, taken from one entry of a palette table. Apply takes a player or team index and chooses
 * the team table or the normal table. Each default entry repeats a single colour in all four
 * slots, so the whole material gets one tint.
 */
using UnityEngine;

public class Modify3DColor : MonoBehaviour {

	[System.Serializable]
	public class ColorData
	{
		public Color32 _color_r = new Color32 (255, 97, 78, 255);
		public Color32 _color_g = new Color32 (59, 135, 233, 255);
		public Color32 _color_b = new Color32 (143, 219, 87, 255);
		public Color32 _color_a = new Color32 (255, 199, 77, 255);

		public ColorData(Color32 color_r, Color32 color_g, Color32 color_b, Color32 color_a)
		{
			_color_r = color_r;
			_color_g = color_g;
			_color_b = color_b;
			_color_a = color_a;
		}
	}


	/// <summary>
	/// Inspector-serialized. Apply indexes this array directly, so idx must be below its length,
	/// which is four by default.
	/// </summary>
	public ColorData[] _color_data = new ColorData[]{
		new ColorData(new Color32 (255, 97, 78, 255), new Color32 (255, 97, 78, 255), new Color32 (255, 97, 78, 255), new Color32 (255, 97, 78, 255)),
		new ColorData(new Color32 (59, 135, 233, 255), new Color32 (59, 135, 233, 255), new Color32 (59, 135, 233, 255), new Color32 (59, 135, 233, 255)),
		new ColorData(new Color32 (143, 219, 87, 255), new Color32 (143, 219, 87, 255), new Color32 (143, 219, 87, 255), new Color32 (143, 219, 87, 255)),
		new ColorData(new Color32 (255, 199, 77, 255), new Color32 (255, 199, 77, 255), new Color32 (255, 199, 77, 255), new Color32 (255, 199, 77, 255)),
	};

	public ColorData[] _color_data_team = new ColorData[]{
		new ColorData(new Color32 (255, 97, 78, 255), new Color32 (255, 97, 78, 255), new Color32 (255, 97, 78, 255), new Color32 (255, 97, 78, 255)),
		new ColorData(new Color32 (255, 139, 171, 255), new Color32 (255, 139, 171, 255), new Color32 (255, 139, 171, 255), new Color32 (255, 139, 171, 255)),
		new ColorData(new Color32 (59, 135, 233, 255), new Color32 (59, 135, 233, 255), new Color32 (59, 135, 233, 255), new Color32 (59, 135, 233, 255)),
		new ColorData(new Color32 (114, 211, 254, 255), new Color32 (114, 211, 254, 255), new Color32 (114, 211, 254, 255), new Color32 (114, 211, 254, 255)),
	};

	public Color32[] _colors = new Color32[]{ 
		new Color32 (255, 97, 78, 255), 
		new Color32 (59, 135, 233, 255), 
		new Color32 (143, 219, 87, 255),
		new Color32 (255, 199, 77, 255)
	};

	public Color32[] _colors_Team = new Color32[]{ 
		new Color32 (255, 97, 78, 255),
		new Color32 (255, 139, 171, 255),
		new Color32 (59, 135, 233, 255),
		new Color32 (114, 211, 254, 255)
	};

	/// <summary>
	/// Writes through renderer.material, which Unity turns into a copy owned by this renderer, so
	/// other objects sharing the material keep their colours. Without a Renderer, nothing happens.
	/// </summary>
	public void Apply(int idx, bool is_team)
	{
		Renderer renderer = GetComponent< Renderer > ();
		if (renderer != null)
		{
			if(is_team)
			{
				renderer.material.SetColor ("_ColorR", _color_data_team[idx]._color_r);
				renderer.material.SetColor ("_ColorG", _color_data_team[idx]._color_g);
				renderer.material.SetColor ("_ColorB", _color_data_team[idx]._color_b);
				renderer.material.SetColor ("_ColorA", _color_data_team[idx]._color_a);
			}
			else
			{
				renderer.material.SetColor ("_ColorR", _color_data[idx]._color_r);
				renderer.material.SetColor ("_ColorG", _color_data[idx]._color_g);
				renderer.material.SetColor ("_ColorB", _color_data[idx]._color_b);
				renderer.material.SetColor ("_ColorA", _color_data[idx]._color_a);
			}
		}
	}

}
