using System;

namespace AdventureMiner
{
    /// <summary>
    /// Short money text, as YcIntegerExtensions writes it: 1.5K, 2M.
    /// </summary>
    public static class StringFormat
    {
        public static string ShortNumber(double value)
        {
            return ((int)Math.Round(value)).ToStringWithSuffix();
        }
    }

    public static class ExtensionMethods
    {
        public static string FormatString(float value)
        {
            return StringFormat.ShortNumber(value);
        }
    }

    public static class Bank
    {
        /// <summary>
        /// A money amount to the cent.
        /// </summary>
        public static double FormatString(double value)
        {
            return Math.Round(value, 2);
        }
    }

    /// <summary>
    /// The currency as the HUD shows it.
    /// </summary>
    public static class Currency
    {
        public static double Value => CurrencyManager.Currency;

        public static string Multiplier(int amount)
        {
            return StringFormat.ShortNumber(amount);
        }
    }

    /// <summary>
    /// Scales the stack upgrades' price inflation for the whole game; nothing scales it here.
    /// </summary>
    public static class side_Global
    {
        public static float SideInflation(float inflation)
        {
            return inflation;
        }
    }
}
