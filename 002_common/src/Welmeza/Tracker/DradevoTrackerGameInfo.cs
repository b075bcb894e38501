/*
 * Groups short string keys for tracker log fields, with one nested static class per log category.
 * Each key is a category letter followed by a number counting up from 1, such as c1 to c7 for
 * content logs.
 */
namespace Welmeza.Tracker
{
    public static class DradevoTrackerGameInfo
    {
        public static class Access
        {
            public const string AccessTypeID = "a1";
            public const string GameActivityTime = "a2";
        }

        public static class Contents
        {
            public const string GameContentID = "c1";
            public const string GameContentName = "c2";
            public const string GameContentSubCategoryName = "c3";
            public const string GameContentMainCategoryName = "c4";
            public const string GameContentSuccess = "c5";
            public const string GameContentScore = "c6";
            public const string GameContentPlayTime = "c7";
        }

        /// <summary>
        /// The Funnel keys f1 and f2 pair with the eventID and eventName that TrackerEventFunnelKpi
        /// takes.
        /// </summary>
        public static class Funnel
        {
            public const string EventID = "f1";
            public const string EventName = "f2";
        }

        /// <summary>
        /// Holds the same three strings as Medium (m1 to m3), so a key taken from either class
        /// names the same field.
        /// </summary>
        public static class FunnelEventName
        {
            public const string Media = "m1";
            public const string Campaign = "m2";
            public const string IsSuccess = "m3";
        }

        /// <summary>
        /// Goods and Item share member names such as ActionID but not values (g1 against i1), so
        /// the class used decides the key.
        /// </summary>
        public static class Goods
        {
            public const string ActionID = "g1";
            public const string ActionName = "g2";
            public const string ActionSubCategoryName = "g3";
            public const string ActionMainCategoryName = "g4";
            public const string GameMoneyID = "g5";
            public const string GameMoneyName = "g6";
            public const string GameMoneyCategory = "g7";
            public const string GameMoneyChangeValue = "g8";
        }

        public static class Item
        {
            /// <summary>
            /// Item has the most keys, running from i1 to i9.
            /// </summary>
            public const string ActionID = "i1";
            public const string ActionName = "i2";
            public const string ActionSubCategoryName = "i3";
            public const string ActionMainCategoryName = "i4";
            public const string GameItemID = "i5";
            public const string GameItemName = "i6";
            public const string GameItemSubCategoryName = "i7";
            public const string GameItemMainCategoryName = "i8";
            public const string GameItemChangeValue = "i9";
        }

        public static class Medium
        {
            public const string Media = "m1";
            public const string Campaign = "m2";
            public const string IsSuccess = "m3";
        }

        /// <summary>
        /// Eight keys run from p1 to p8. PayPgID comes last here although pgID is the first
        /// parameter of TrackerEventPay, so key order and parameter order differ.
        /// </summary>
        public static class Payment
        {
            public const string PayProductCode = "p1";
            public const string PayProductName = "p2";
            public const string PayProductSubCategoryName = "p3";
            public const string PayProductMainCategoryName = "p4";
            public const string PayCurrencyCode = "p5";
            public const string PayPrice = "p6";
            public const string PayOrderID = "p7";
            public const string PayPgID = "p8";
        }
    }
}
