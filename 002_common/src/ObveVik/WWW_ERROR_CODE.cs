/*
 * Lists the outcome of a web request: 0 for success and three kinds of failure.
 */
namespace ObveVik
{
    public enum WWW_ERROR_CODE
    {
        OK = 0,
        UNKNOWN = 1,
        TIME_OUT = 2,
        SERVER_DOWNED = 3,
    }
}
