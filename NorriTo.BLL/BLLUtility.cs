namespace NorriTo.BLL
{
    public static class BLLUtility
    {
        /// <summary>
        /// Left-pads str with padding until it reaches size. For example, ("42", 4) gives "0042". A
        /// longer string comes back unchanged.
        /// </summary>
        public static string Format(string str, int size, string padding = "0")
        {
            // 获取左移的数
            int moveCount = size - str.Length;

            for (int i = 0; i < moveCount; ++i)
            {
                str = padding + str;
            }

            return str;
        }
    }
}
