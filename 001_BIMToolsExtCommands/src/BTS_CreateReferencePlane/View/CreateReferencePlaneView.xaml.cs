using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace BIMTools.ExtCommands.BTS_CreateReferencePlane.View
{
    public partial class CreateReferencePlaneView
    {
        public CreateReferencePlaneView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the text as it would look after this keystroke by inserting the typed characters
        /// at the caret. The key is blocked unless the result is digits with at most one dot or
        /// comma and no more than three digits after it.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = (System.Windows.Controls.TextBox)sender;
            var newText = textBox.Text.Insert(textBox.SelectionStart, e.Text);
            var regex = new Regex(@"^\d*(\.|,)?\d{0,3}$");
            int initIndexDOT = newText.IndexOf('.');
            int initIndexVIRG = newText.IndexOf(',');
            int initIndex = Math.Max(initIndexDOT, initIndexVIRG);
            // The length check rejects anything past three characters after the separator. For
            // "12.3456", the index is 2 and the length 7 exceeds 6, so it is rejected.
            if (initIndex != -1 && newText.Length > initIndex + 4)
                e.Handled = true;
            else
                e.Handled = !regex.IsMatch(newText);
        }

        /// <summary>
        /// Returns true when the text does not match the pattern, and also when the pattern cannot
        /// be parsed.
        /// </summary>
        private static bool IsTextAllowed(string Text, string AllowedRegex)
        {
            try
            {
                var regex = new Regex(AllowedRegex);
                return !regex.IsMatch(Text);
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// On Enter, rewrites the value with a dot and exactly three decimals. Blank input becomes
        /// "0.000" but keeps focus and lets the key through.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var textBox = (System.Windows.Controls.TextBox)sender;
                string currentText = textBox.Text;

                if (string.IsNullOrWhiteSpace(currentText))
                {
                    textBox.Text = "0.000";
                }
                else
                {
                    currentText = currentText.Replace(',', '.');
                    var parts = currentText.Split('.');

                    string integerPart = parts[0];
                    string decimalPart = parts.Length > 1 ? parts[1] : string.Empty;

                    integerPart = integerPart == string.Empty ? "0" : integerPart;
                    // Cuts the decimals to three, then pads with zeros. For example, ",25" becomes
                    // "0.250" and "5,1" becomes "5.100".
                    decimalPart = decimalPart.Substring(0, Math.Min(3, decimalPart.Length)).PadRight(3, '0');

                    textBox.Text = $"{integerPart}.{decimalPart}";

                    // TAKE AWAY THE SELECTED TEXT BOX
                    Keyboard.ClearFocus();
                    e.Handled = true;
                }
            }
        }

        private bool IsModal()
        {
            // Reads a non-public WPF Window field through reflection. If the field is not found,
            // the method returns false.
            var dialogField = typeof(Window).GetField("_showingAsDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return dialogField != null && (bool)dialogField.GetValue(this);
        }
    }
}
