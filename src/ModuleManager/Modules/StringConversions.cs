namespace ModuleManager.Modules
{
    public class StringConversions
    {
        /// <summary>
        /// Returns text with only its first oldChar replaced by newChar.
        /// </summary>
        public string ReplaceFirst(string text, char oldChar, char newChar)
        {
            int index = text.IndexOf(oldChar);
            if (index < 0)
                return text;
            return text.Substring(0, index) + newChar + text.Substring(index + 1);
        }
    }
}
