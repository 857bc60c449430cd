namespace SystemExtension.Text.StringBuilder
{
    public static class Extension
    {
        /// <summary>
        /// Appends the formatted text followed by a line break.
        /// </summary>
        public static System.Text.StringBuilder AppendLineFormat(this System.Text.StringBuilder builder, string format, params object[] args)
        {
            return builder.AppendFormat(format, args).AppendLine();
        }
    }
}
