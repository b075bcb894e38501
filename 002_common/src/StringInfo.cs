/// <summary>
/// A default instance has null index and text and a fontSize of 0.
/// </summary>
public struct StringInfo
{
	public string index;
	public string text;
	public int	  fontSize;//폰트 번호가 아닌, 폰트 사이즈
}
