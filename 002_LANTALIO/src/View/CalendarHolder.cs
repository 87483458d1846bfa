using System.ComponentModel;
using Day = Hockey_Legacy_2.Model.Day;

namespace LANTALIO.View
{
    /// <summary>
    /// One week row (seven cells) of the Calendar page list; the page's CalendarItems bind to
    /// these arrays by column (Date[i], Logo[i], ...). Colours are hex strings.
    /// </summary>
    public class CalendarHolder : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string[] Date { get; set; }
        public string[] Logo { get; set; }
        public string[] Description { get; set; }
        public string[] BackgroundColor { get; set; }
        public string[] DateColor { get; set; }
        public string[] OutsideColor { get; set; }
        public Day[] Day { get; set; }
        public int Row { get; set; }

        public CalendarHolder(string[] date, string[] logo, string[] description, string[] backgroundColor, string[] dateColor, string[] outsideColor, Day[] day, int row)
        {
            Date = date;
            Logo = logo;
            Description = description;
            BackgroundColor = backgroundColor;
            DateColor = dateColor;
            OutsideColor = outsideColor;
            Day = day;
            Row = row;
        }

        /// <summary>
        /// Changes cell column: the day number colour (kept when empty), the game text and the
        /// logo. New arrays are set so the bound cells read them again.
        /// </summary>
        public void Update(int column, string dateColor, string description, string logo)
        {
            if (!string.IsNullOrEmpty(dateColor))
            {
                var colors = (string[])DateColor.Clone();
                colors[column] = dateColor;
                DateColor = colors;
                OnPropertyChanged(nameof(DateColor));
            }

            var descriptions = (string[])Description.Clone();
            descriptions[column] = description;
            Description = descriptions;
            OnPropertyChanged(nameof(Description));

            var logos = (string[])Logo.Clone();
            logos[column] = logo;
            Logo = logos;
            OnPropertyChanged(nameof(Logo));
        }
    }
}
