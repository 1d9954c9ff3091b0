using System;
using System.Globalization;

namespace Traceability
{
    /// <summary>
    /// Turns the licence's order number into the five-byte user id a log record holds and back,
    /// and session times into the minutes a record holds. A regular order number is "order" or
    /// "order/sub-order"; an alphabetic one is a letter followed by a number, as in "E12345".
    /// </summary>
    internal static class OrderIdCodec
    {
        /// <summary>
        /// Session times count minutes from the start of 2020; a record holds up to 0x7FFFFF of
        /// them, about sixteen years.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(2020, 1, 1);

        // Bit 39 marks an alphabetic user id: its letter (a = 0) stands in the five bits below that
        // and its number in the 34 bits under those.
        private const long ALPHABETIC_FLAG = 1L << 39;
        private const int PREFIX_SHIFT = 34;
        private const long NUMBER_MASK = (1L << PREFIX_SHIFT) - 1;

        // A regular user id holds the order in its upper bits and the sub-order in the lowest twelve.
        private const int SUB_ORDER_BITS = 12;
        private const int MAX_SUB_ORDER = (1 << SUB_ORDER_BITS) - 1;
        private const long MAX_ORDER = (ALPHABETIC_FLAG >> SUB_ORDER_BITS) - 1;
        private const char SUB_ORDER_SEPARATOR = '/';

        internal static long ToTimestampMinutes(DateTime time)
        {
            return (long)(time - Epoch).TotalMinutes;
        }

        internal static DateTime FromTimestamp(int minutes)
        {
            return Epoch.AddMinutes(minutes);
        }

        internal static bool IsAlphabeticUserId(long userId)
        {
            return (userId & ALPHABETIC_FLAG) != 0;
        }

        /// <summary>
        /// Gives the number of an alphabetic user id and its letter in lower case.
        /// </summary>
        internal static long ExtractUserIdPrefix(long userId, out string prefix)
        {
            prefix = ((char)('a' + (userId >> PREFIX_SHIFT & 0x1F))).ToString();
            return userId & NUMBER_MASK;
        }

        /// <summary>
        /// Gives the order and sub-order of a regular user id; they are valid unless the order is 0,
        /// which names no order.
        /// </summary>
        internal static void SplitUserId(long userId, out long orderId, out int subOrderId, out bool validOrderIds)
        {
            orderId = userId >> SUB_ORDER_BITS;
            subOrderId = (int)(userId & MAX_SUB_ORDER);
            validOrderIds = orderId != 0;
        }

        /// <summary>
        /// True when the order number begins with a letter from a to z, given in lower case.
        /// </summary>
        internal static bool TryGetPrefix(string orderString, out string prefix)
        {
            char first = string.IsNullOrEmpty(orderString) ? '\0' : char.ToLowerInvariant(orderString[0]);
            prefix = first >= 'a' && first <= 'z' ? first.ToString() : null;
            return prefix != null;
        }

        /// <summary>
        /// The digits after the letter; anything else throws FormatException.
        /// </summary>
        internal static long ParseNumericPart(string orderString)
        {
            return long.Parse(orderString.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture);
        }

        internal static long ComposeUserIdFromPrefix(long numericPart, string prefix)
        {
            if (numericPart > NUMBER_MASK)
                throw new ArgumentOutOfRangeException(nameof(numericPart));
            return ALPHABETIC_FLAG | (long)(prefix[0] - 'a') << PREFIX_SHIFT | numericPart;
        }

        /// <summary>
        /// Reads "order" or "order/sub-order"; an empty or malformed number throws FormatException.
        /// </summary>
        internal static void ParseOrderId(string orderString, out long orderId, out int subOrderId)
        {
            string[] parts = orderString.Split(SUB_ORDER_SEPARATOR);
            if (parts.Length > 2)
                throw new FormatException(orderString);
            orderId = long.Parse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture);
            subOrderId = parts.Length == 2 ? int.Parse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture) : 0;
        }

        internal static long ComposeUserId(long orderId, int subOrderId)
        {
            if (orderId > MAX_ORDER || subOrderId > MAX_SUB_ORDER)
                throw new ArgumentOutOfRangeException(nameof(orderId));
            return orderId << SUB_ORDER_BITS | (long)subOrderId;
        }
    }
}
