/*
 * Defines integer codes: ALL is 0, six others are 1 through 6.
 */
namespace Welmeza
{
    public enum eMARKET_DRADEVO : int
    {
        ALL  = 0,
        GOOGLE = 1,
        APPLE_IOS = 2,
        APPLE_IPAD = 3,
        NAVER = 4,
        SKT = 5,
        LGUPLUS = 6
    }
}
