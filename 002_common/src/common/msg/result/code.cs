/*
 * Result codes for siege requests: ok is 0, fail is 1, and specific failures follow.
 */
namespace common.msg.result
{
    public enum code
    {
        ok = 0,
        fail = 1,
        /// <summary>
        /// Auction failures take 2 to 9 and daily reward failures take 10 to 16, so each request
        /// kind has its own contiguous band.
        /// </summary>
        siege_auction_failed_to_bidding = 2,
        siege_auction_not_time_to_bid = 3,
        siege_auction_not_enough_guild_member = 4,
        siege_auction_not_a_guild_member = 5,
        siege_auction_not_enough_guild_level = 6,
        siege_auction_exceeded_max_bid_count = 7,
        siege_auction_bid_amount_is_invalid = 8,
        siege_auction_not_enough_bid_point = 9,
        siege_daily_reward_not_a_guild_user = 10,
        siege_daily_reward_not_find_office = 11,
        siege_daily_reward_not_occupied_guild = 12,
        siege_daily_reward_not_compensation_time = 13,
        siege_daily_reward_not_exists_reward_info = 14,
        siege_daily_reward_failed_to_get_the_reward = 15,
        siege_daily_reward_failed_to_get_the_mvp_reward = 16,
    }
}
