using HLMCore.Model;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// One inbox row: the message and the values Inbox.xaml binds. Colours are read from the
    /// theme when the row is made.
    /// </summary>
    public class MessageTemplate
    {
        public Message Message { get; set; }
        public string From { get; set; }
        public string Title { get; set; }
        public string ShortContent { get; set; }
        public string DateString { get; set; }
        /// <summary>
        /// The dot beside an unread message; transparent once it is read.
        /// </summary>
        public Color NewEmailColor { get; set; }
        public Color TextColor { get; set; }
        public Color LightTextColor { get; set; }

        public MessageTemplate(Message message)
        {
            Message = message;
            From = message.From;
            Title = message.Title;
            ShortContent = message.ShortContent;
            DateString = message.DateTime.ToShortDateString();
            NewEmailColor = message.New ? Controller.Theme.HLMRed : Color.Transparent;
            TextColor = Controller.Theme.MainTextColor;
            LightTextColor = Controller.Theme.LightTextColor;
        }
    }
}
