namespace ZoomLa.Common
{
    public static class DataConverter
    {
        /// <summary>
        /// The whole number in input, or 0 when it is null, empty or not a number.
        /// </summary>
        public static int CLng(string input)
        {
            int result;
            int.TryParse(input, out result);
            return result;
        }
    }
}
