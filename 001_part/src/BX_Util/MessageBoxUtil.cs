/*
 * Static helpers that show a WPF message box: one takes caption, buttons and icon and returns the
 * clicked button, the other takes text only.
 */
using System.Windows;

namespace BX_Util
{
    public class MessageBoxUtil
    {
        
        public static MessageBoxResult MessageFourArgs(string messageText = "默认", string caption = "信息", MessageBoxButton button = MessageBoxButton.YesNoCancel, MessageBoxImage waring = MessageBoxImage.Asterisk)
        {
            return MessageBox.Show(messageText, caption, button, waring);


        }
        public static void MessageShow(string text)
        {
            MessageBox.Show(text);
        }
    }
}
