using Garledor.Controls;

namespace Garledor.UI.Controls
{
    /// <summary>
    /// Rounded label with a font name and a line spacing multiplier (1 unless set).
    /// </summary>
    public class CustomLabel : RoundedLabel
    {
        public string FontName { get; set; }

        public float LineSpacing { get; set; } = 1;
    }
}
