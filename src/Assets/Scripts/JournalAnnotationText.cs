using System.Text;

public static class JournalAnnotationText
{
    // Annotation sur une ligne : blancs et retours ramenés à un seul espace
    public static string FormatAnnotationText(string rawText)
    {
        StringBuilder builder = new StringBuilder(rawText.Length);
        foreach (char c in rawText)
        {
            if (!char.IsWhiteSpace(c) && !char.IsControl(c))
                builder.Append(c);
            else if (builder.Length > 0 && builder[builder.Length - 1] != ' ')
                builder.Append(' ');
        }
        return builder.ToString();
    }
}
