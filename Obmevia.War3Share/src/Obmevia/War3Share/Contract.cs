namespace Obmevia.War3Share
{
    public static class Contract
    {
        /// <summary>
        /// Throws ContractBrokenException with the description when the condition is false.
        /// </summary>
        public static void Assert(string description, bool condition)
        {
            if (!condition)
            {
                throw new ContractBrokenException(description);
            }
        }
    }
}
