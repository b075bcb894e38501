/// <summary>
/// Seven states numbered 0 through 6, combining in, out and after-collision variants.
/// </summary>
public enum FadeInOutStatus
{
	In = 0,			
	Out,			
	InOut,			
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision
};   
