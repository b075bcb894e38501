/*
 * Codes for siege branch offices, reward kinds and the phases of a siege cycle.
 */
namespace common.def.siege
{
    public enum branch_office_name
    {
        na = 0,
        seoul = 1,
        tokyo = 2,
        hongkong = 3,
        la = 4,
        /// <summary>
        /// eof equals na plus the four offices, one past the last.
        /// </summary>
        eof = 5,
    }

    public enum siege_reward_type
    {
        reward_win = 0,
        reward_win_mvp = 1,
        reward_dialy = 2,
        reward_distribute_bid = 3,
        refund_bid = 4,
        eof = 5,
    }

    /// <summary>
    /// Phases are numbered in declaration order from auction_ready (1) to siege_end (10), so
    /// integer comparison follows that order.
    /// </summary>
    public enum siege_state
    {
        na = 0,
        auction_ready = 1,
        auction_ingress = 2,
        auction_egress = 3,
        auction_result_open = 4,
        siege_make_match_table = 5,
        siege_ready = 6,
        siege_ingress = 7,
        siege_egress = 8,
        siege_calc_result = 9,
        siege_end = 10,
        eof = 11,
    }
}
