namespace BRADEZO.Utility
{
    public static class Conversions
    {
        /// <summary>
        /// False, with number 0, when the text is not a whole number.
        /// </summary>
        public static bool IntgerFromString(string text, out int number)
        {
            return int.TryParse(text, out number);
        }
    }
}
