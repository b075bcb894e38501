// Stand-in for the SimpleJSON copy that the platform SDK keeps in namespace Welmeza.Tracker (not
// its code): its JSONObject and JSONArray are the SimpleJSON nodes above under the names that
// DradevoTrackerFacebookGameroomHelper.cs uses.
namespace Welmeza.Tracker
{
	public class JSONObject : SimpleJSON.JSONClass
	{
	}

	public class JSONArray : SimpleJSON.JSONArray
	{
	}
}
