/// <summary>
/// Values of the mission info's skip_complete_popup flag.
/// </summary>
public class exSkipPopup
{
	public enum eEXSKIP_POPUP
	{
		SKIPPED = 1,
	}
}
