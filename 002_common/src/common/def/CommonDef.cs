/*
 * Shared codes for interleague reward kinds and for nations.
 */
namespace common.def
{
    public enum interleague_reward_type
    {
        nation = 0,
        personal = 1,
        /// <summary>
        /// eof equals the number of reward kinds, 2.
        /// </summary>
        eof = 2,
    }

    public enum nation_code
    {
        NA = 0,
        GB = 234,
        DE = 262,
        CA = 302,
        US = 310,
        JP = 440,
        KR = 450,
        VN = 452,
        HK = 454,
        CN = 460,
        TW = 466,
        MY = 502,
        AU = 505,
        ID = 510,
        PH = 515,
        TH = 520,
        SG = 525,
        GLOBAL = 999,
        /// <summary>
        /// eof (1000) sits one above GLOBAL (999), past every nation code; NA (0) marks no nation.
        /// </summary>
        eof = 1000,
    }
}
