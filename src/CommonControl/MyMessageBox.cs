/*
 * Wraps WPF message boxes; an exception shows its message as an error with only an OK button.
 */
using System;
using System.Windows;

namespace CommonControl
{
    public static class MyMessageBox
    {
        public static void Show(Exception ex)
        {
            MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult Show(string text, MessageBoxButton button, Window owner)
        {
            // The owner window's title serves as the caption.
            return MessageBox.Show(owner, text, owner.Title, button);
        }
    }
}
